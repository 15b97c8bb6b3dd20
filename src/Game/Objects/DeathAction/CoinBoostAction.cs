/*
 * When the hostile is destroyed, this starts a coin boost lasting boostDuration seconds.
 */
using UnityEngine;
using Game.Boosts;

namespace Game.Objects.DeathAction
{
	public class CoinBoostAction : HostileObjectOnDeathAction
	{
		public float boostDuration = 15f;

		public override void onDestroyed(HostileObject _object)
		{
			GameBoostStates.addCoinBoost(boostDuration);
		}
	}
}
