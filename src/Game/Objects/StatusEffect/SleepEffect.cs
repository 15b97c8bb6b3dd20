/*
 * Puts a hostile object to sleep by zeroing its gravity, cutting its horizontal speed to a tenth
 * and setting it rising at floatVelocity; for example, a velocity of (5, -3) becomes (0.5, 4).
 * When the effect wears off, the saved gravity scale is restored.
 */
using UnityEngine;
using Game.Boosts;
using Game.FX;
using Game.Weaponry;
using Util;


namespace Game.Objects.StatusEffect
{
	/// <summary>
	/// 사라질 때까지 완전히 정지 상태.
	/// </summary>
	public class SleepEffect : HostileObjectStatusEffect
	{
		protected Rigidbody2D _targetBody = null;
		protected float _originalGravity = 0f;

		public float floatVelocity = 4f;

		public SleepEffect( Bullet _inflictor, GameObject _fx, float _floatVelocity = 4f, float _duration = 9999f ) : base(_inflictor, 9999f, _duration)
		{
			statusEffect = _fx;
			floatVelocity = _floatVelocity;
		}

		#region implemented abstract members of HostileObjectStatusEffect

		public override void onApplied(HostileObject _to)
		{
			addFX(statusEffect, _to, true);

			_targetBody = _to.gameObject.GetComponent<Rigidbody2D>();
			if (_targetBody != null)
			{
				_originalGravity = _targetBody.gravityScale;

				Vector2 newVelocity = _targetBody.velocity;
				newVelocity.x /= 10f;
				newVelocity.y = floatVelocity;

				_targetBody.gravityScale = 0f;
				_targetBody.velocity = newVelocity;
			}
		}

		public override void onTick(HostileObject _h)
		{}

		public override void onWornOut(HostileObject _h)
		{
			base.onWornOut(_h);
			Debug.Log("awaken!");

			if (_targetBody != null)
			{
				_targetBody.gravityScale = _originalGravity;
			}
		}
		#endregion

		public override void temperProperty( HostileObject _o, HostileObjectTemperedProperty _p )
		{
			base.temperProperty(_o, _p);

			if (_appliedDuration > 0f)
			{
				_p.damageMultiplier += 1;
			}

			// Setting the applied time to duration makes isWornOut true on the next check, so any
			// call here ends the sleep. The extra damage multiplier applies only if the effect had
			// already been active for some time.
			_appliedDuration = duration;
		}
	}
}
