/*
 * When destroyed, and after the base handling, grants a score boost lasting boostDuration seconds,
 * 15 by default.
 */
using UnityEngine;
using Game.Boosts;
using Game.FX;

namespace Game.Objects.Special
{
	/// <summary>
	/// 점수 보너스 히로인.
	/// </summary>
	public class ScoreBoosterHostileObject : HostileObject
	{
		public float boostDuration = 15f;

		protected override void onDestroyed()
		{
			base.onDestroyed();

			GameBoostStates.addScoreBoost(boostDuration);
		}
	}
}
