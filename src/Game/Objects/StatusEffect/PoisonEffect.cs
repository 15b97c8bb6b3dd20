/*
 * Deals damagePerTick to its target every tickInterval seconds, driven by the base onFixedUpdate,
 * until duration elapses. Each tick also reports the hit to GameControl along with whether it
 * killed the target.
 */
using UnityEngine;
using Game.Weaponry;

namespace Game.Objects.StatusEffect
{
	/// <summary>
	/// 지정된 횟수만큼 데미지를 줌.
	/// </summary>
	public class PoisonEffect : HostileObjectStatusEffect
	{
		public float damagePerTick = 5f;										// onTick에서 지정한 데미지만큼 줌.

		public PoisonEffect( Bullet _inflictor, float _tickInterval = 2f, float _damagePerTick = 5f, float _duration = 9999f ) : base(_inflictor, _tickInterval, _duration)
		{
			damagePerTick = _damagePerTick;
		}

		public PoisonEffect( Bullet _inflictor, GameObject _fx, float _tickInterval = 2f, float _damagePerTick = 5f, float _duration = 9999f ) : base(_inflictor, _tickInterval, _duration)
		{
			statusEffect = _fx;
			damagePerTick = _damagePerTick;
		}

		public override void onApplied(HostileObject _to)
		{
			addFX(statusEffect, _to, false);
		}

		#region implemented abstract members of HostileObjectStatusEffect

		public override void onTick(HostileObject _h)
		{
			bool killed = false;
			float modifiedDamage = damagePerTick;
			// A target resisting 99% or more of damage takes exactly 1 per tick, whatever
			// damagePerTick is; with the defaults, 5 every 2 seconds becomes 1 every 2 seconds.
			if (_h.damageRatioResist >= 0.99f)
			{
				modifiedDamage = 1f;			// 관통기 등에서 대미지 0으로 들어와도 1로 들어오게 함.
			}
			killed = _h.getDamaged(inflictorBullet, modifiedDamage);
			GameControl.onHit(inflictorBullet, _h, modifiedDamage, killed);

		}
		#endregion
	}
}
