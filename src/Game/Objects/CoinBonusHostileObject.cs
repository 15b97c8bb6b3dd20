/*
 * Adds the wave number to rewardCoins, and each call adds it again.
 */
using UnityEngine;


namespace Game.Objects
{
		public class CoinBonusHostileObject : HostileObject
	{
		public void setCoinValueByWaveNumber(int _waveNumber)
		{
			rewardCoins += _waveNumber;
		}
	}
}
