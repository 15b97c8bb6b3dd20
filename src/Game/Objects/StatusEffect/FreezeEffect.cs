/*
 * Slows a hostile object. When applied, it adds bonusGravity to the rigidbody's gravity scale and
 * bonusLinearDrag to its drag. When worn out, it subtracts the same amounts, so with the defaults
 * a gravity scale of 1 goes to 2.3 and back to 1.
 */
using UnityEngine;

namespace Game.Objects.StatusEffect
{
	/// <summary>
	/// 사라질 때까지 운동 저하 상태.
	/// </summary>
	public class FreezeEffect : HostileObjectStatusEffect
	{
		protected Rigidbody2D _targetBody = null;

		public float bonusGravity = 1.3f;		// 하강 가속도 추가.
		public float bonusLinearDrag = 0.6f;	// 이동력 제한.

		/// <summary>
		/// The base tick interval is 9999 seconds, and onTick does nothing in any case.
		/// </summary>
		public FreezeEffect( Game.Weaponry.Bullet _inflictor, float _bonusGravity = 1.3f, float _bonusDrag = 0.6f, float _duration = 9999f ) : base(_inflictor, 9999f, _duration)
		{
			bonusGravity = _bonusGravity;
			bonusLinearDrag = _bonusDrag;
		}

		public FreezeEffect( Game.Weaponry.Bullet _inflictor, GameObject _fx, float _bonusGravity = 1.3f, float _bonusDrag = 0.6f, float _duration = 9999f ) : base(_inflictor, 9999f, _duration)
		{
			statusEffect = _fx;
			bonusGravity = _bonusGravity;
			bonusLinearDrag = _bonusDrag;
		}

		public override void onApplied(HostileObject _to)
		{
			addFX(statusEffect, _to, false);

			_targetBody = _to.gameObject.GetComponent<Rigidbody2D>();
			if (_targetBody != null)
			{
				_targetBody.gravityScale += bonusGravity;
				_targetBody.drag += bonusLinearDrag;
			}
		}

		public override void onTick(HostileObject _h)
		{}

		public override void onWornOut(HostileObject _h)
		{
			base.onWornOut(_h);

			if (_targetBody != null)
			{
				_targetBody.gravityScale -= bonusGravity;
				_targetBody.drag -= bonusLinearDrag;
			}
		}

		public override void temperProperty( HostileObject _o, HostileObjectTemperedProperty _p )
		{
			base.temperProperty(_o, _p);

			// Once the effect has run for any time, damage ratio resistance is cleared and fixed
			// resistance drops by the target's full maxHealth.
			if (_appliedDuration > 0f)
			{
				_p.damageRatioResist = 0f;
				_p.damageFixedResist -= _o.maxHealth; // 즉사.
			}
		}

	}
}
