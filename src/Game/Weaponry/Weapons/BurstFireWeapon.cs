/*
 * Fires in bursts. A touch queues burstSize bullets when the burst cooldown allows, and each
 * physics step fires one queued bullet whenever the per-shot cooldown from Weapon has expired. The
 * aim point updates on every touch, so later shots in a burst follow the latest touch. For
 * example, burstSize 3, delayBetweenFire 0.1 and delayBetweenBurst 2 give three shots about 0.1 s
 * apart, with the next burst accepted 2 s after the touch that started this one.
 */
using UnityEngine;
using System.Collections.Generic;

using Game.Objects;

namespace Game.Weaponry.Weapons
{
	public class BurstFireWeapon : Weapon
	{
		public int burstSize = 3;
		public float delayBetweenBurst = 2f;

		public float fireAngle = 0f;
		public float fireAngleJittering = 0f;
		public bool turnBulletByAngle = false;

		protected List<Bullet> _burstQueue = new List<Bullet>();
		protected int _remainingBurst;
		protected float _burstDelay;
		protected Vector3 _firePoint;

		/* OVERRIDE METHODS */
		
		public override void onTouchInput (Vector3 _worldPoint)
		{
			this._firePoint = _worldPoint;
			if (this._burstDelay <= 0f)
			{
				this.makeBurstQueue();
				this._burstDelay = delayBetweenBurst;
			}
		}

		public override void onPhysicsFrame ()
		{
			base.onPhysicsFrame ();
			this._burstDelay -= Time.fixedDeltaTime;
			this.checkForFire ();
		}

		/* INTERNAL METHODS */

		protected virtual void makeBurstQueue ()
		{
			int i;
			// Appends rather than replaces, so a burst started before the previous queue has
			// emptied adds to it.
			for (i = 0; i < this.burstSize; i++)
			{
				this._burstQueue.Add (this.bulletToFire);
			}
		}

		private void checkForFire ()
		{
			if(this._burstQueue.Count > 0)
			{
				if (this._fireDelay <= 0f)
				{
					this._fireDelay = this.delayBetweenFire;
					this.fire(this._firePoint);
				}
			}
		}

		public override void fire (Vector3 _worldPoint)
		{
			// Takes from the front; checkForFire calls this only when the queue is not empty.
			Bullet currentBullet = this._burstQueue[0];
			this._burstQueue.RemoveAt(0);
			GameObject o = this.addBulletObject(currentBullet);
			
			Vector3 finalPos = new Vector3(_worldPoint.x, _worldPoint.y, _worldPoint.z);
			// Spawns at the fixed base height with no offset, ignoring the touch's y.
			finalPos.y = BASE_FIRE_HEIGHT;
			o.transform.position = finalPos;
			
			float realAngle = this.fireAngle + Random.Range(-this.fireAngleJittering, this.fireAngleJittering);
			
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

			this.playFireFX(finalPos);
			this.countWeaponFireChallenge();
		}

		public override void onWeaponEnabled (Vector3 _worldPoint, int _weaponIndex)
		{
			base.onWeaponEnabled (_worldPoint, _weaponIndex);
			// Drops shots still queued from before the weapon was disabled.
			this._burstQueue = new List<Bullet>();
		}
	}
}
