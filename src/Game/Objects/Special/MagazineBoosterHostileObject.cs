using UnityEngine;
using Game.Boosts;
using Game.FX;

namespace Game.Objects.Special
{
	/// <summary>
	/// 탄수 증가 부스터를 주는 히로인. 일정 시간 동안 무제한 탄수가 (탄창 여유 공간이 있으면) 충전됨.
	/// </summary>
	public class MagazineBoosterHostileObject : HostileObject
	{
		public float boostDuration = 15f;			// 몇 초 동안 무제한 탄수를 받을지.

		/// <summary>
		/// Boost is added after the base destruction runs, so it is granted only through this death
		/// path.
		/// </summary>
		protected override void onDestroyed()
		{
			base.onDestroyed();

			GameBoostStates.addMagazineBoost(boostDuration);
		}
	}
}
