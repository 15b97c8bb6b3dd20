/*
 * Makes a hostile object heavier with each hit it survives: after the base hit handling, the
 * body's gravity scale grows by damage times damageToGravityRatio plus fixedGravityBonus.
 */
using UnityEngine;
using Game.Weaponry;
namespace Game.Objects
{
	public class WeightingHostileObject : HostileObject
	{
		public float damageToGravityRatio;
		public float fixedGravityBonus;

		public override void onHitBy (Bullet _b, Rigidbody2D _targetBody, Vector2 _modifiedVelocity, float _damage, float _damageMultiplier = 1f)
		{
			base.onHitBy (_b, _targetBody, _modifiedVelocity, _damage, _damageMultiplier);

			if(_health > 0)
			{
				_targetBody.gravityScale += _damage * damageToGravityRatio + fixedGravityBonus;
			}
		}
	}
}
