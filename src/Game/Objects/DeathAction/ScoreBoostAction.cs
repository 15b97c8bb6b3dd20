/*
 * When the hostile is destroyed, this starts a score boost lasting boostDuration seconds.
 */
using UnityEngine;
using Game.Boosts;

namespace Game.Objects.DeathAction
{
	public class ScoreBoostAction : HostileObjectOnDeathAction
	{
		public float boostDuration = 15f;

		public override void onDestroyed(HostileObject _object)
		{
			GameBoostStates.addScoreBoost(boostDuration);
		}
	}
}
