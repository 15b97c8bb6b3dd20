/*
 * Fires each bullet from the fixed firePosition toward the touched point, with optional random
 * angle spread, then sets its speed, life, damage and rotation through the Weapon helpers.
 */
using UnityEngine;

using Game.Objects;

namespace Game.Weaponry.Weapons
{
	public class AimedWeapon : Weapon
	{
		public float fireAngleJittering = 0f;
		public bool turnBulletByAngle = false;
		public Vector3 firePosition;

		/* OVERRIDE METHODS */
		
		public override void fire (Vector3 _worldPoint)
		{
			GameObject o = this.addBulletObject(this.bulletToFire);

			o.transform.position = this.firePosition;
			float dx = _worldPoint.x - this.firePosition.x;
			float dy = _worldPoint.y - this.firePosition.y;
			
			// Atan2 measures from +x, so subtracting 90 makes 0 mean straight up. From (0,0)
			// toward (1,1) this gives 45 - 90 = -45 degrees, and the velocity below comes out as
			// (0.707, 0.707) times the speed.
			float angle = Mathf.Atan2(dy, dx) * Mathf.Rad2Deg - 90f;
			float realAngle = angle + Random.Range(-this.fireAngleJittering, this.fireAngleJittering);
			
			float sine = Mathf.Sin (Mathf.Deg2Rad * realAngle);
			float cosine = Mathf.Cos (Mathf.Deg2Rad * realAngle);
			
			Vector2 bulletVelocity;
			if (this.cacheSpeed)
			{
				bulletVelocity = new Vector2(this._baseBulletSpeed.x * cosine - this._baseBulletSpeed.y * sine,this._baseBulletSpeed.x * sine + this._baseBulletSpeed.y * cosine);
			}
			else
			{
				bulletVelocity = new Vector2(-this.bulletSpeed * sine, this.bulletSpeed * cosine);
			}

			this.setBulletVelocity(o, bulletVelocity);
			this.setBulletLifeTimeAndDamage(o, this.bulletLife, this.bulletLifeTime, this.bulletDamage);

			if (this.turnBulletByAngle)
			{
				this.rotateBullet(o, realAngle);
			}

			this.playFireFX(firePosition);
			this.countWeaponFireChallenge();
		}
	}
}
