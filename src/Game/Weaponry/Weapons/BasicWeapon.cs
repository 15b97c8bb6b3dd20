/*
 * Fires straight-line bullets from the touched x at a fixed height, and can cap how many of its
 * bullets exist at once. When concurrentShotLimit is positive, Start allocates one slot per
 * allowed bullet. Input then looks for a slot with findEmptyBulletIndex, fire stores the new
 * bullet there, and unregisterFromConcurrentShot clears it. Without a limit, firing relies on the
 * Weapon cooldown alone. Hand-held mode drags live bullets horizontally to follow the touch.
 */
using UnityEngine;

using Game.Objects;

namespace Game.Weaponry.Weapons
{
	public class BasicWeapon : Weapon
	{
		/// <summary>
		/// Decides what happens when every slot is taken. LOCK_FIRE refuses the shot. REMOVE_OLDEST
		/// destroys the bullet with the least remaining lifetime and reuses its slot.
		/// </summary>
		public enum ConcurrentShotLimitMethod
		{
			LOCK_FIRE,
			REMOVE_OLDEST,
		}
		public float fireAngle = 0f;
		public float fireAngleJittering = 0f;
		public bool turnBulletByAngle = false;
		
		public int concurrentShotLimit = -1;
		public ConcurrentShotLimitMethod concurrentShotLimitMethod;
		
		public float firePositionHeight = BASE_FIRE_HEIGHT;
		public Vector3 firePositionOffset;
		
		[Tooltip("Handheld feature works only if concurrent bullet limit is set")]
		public bool isHandHeld = false;
		
		protected GameObject[] _firedShots;

		/// <summary>
		/// Slot chosen for the next shot. It stays -1 without a limit, so fire records nothing.
		/// </summary>
		protected int _nextShotIndex = -1;

		protected Vector3 _lastTouchedPoint = new Vector3(8f, 0f, 0f);

		/* OVERRIDE METHODS */
		
		protected virtual void Start ()
		{
			base.Start();
			if (this.concurrentShotLimit > 0)
			{
				this._firedShots = new GameObject[this.concurrentShotLimit];
			}
		}
		
		public override void onTouchInput (Vector3 _worldPoint)
		{
			this._lastTouchedPoint = _worldPoint;
			if (this.concurrentShotLimit > 0)
			{
				if (this.isHandHeld)
				{
					this.moveBulletsToHand();
				}
				if (this._fireDelay <= 0f)
				{	//CHECK FOR FIRE COOLDOWN
					this._nextShotIndex = this.findEmptyBulletIndex();
					if (this._nextShotIndex != -1)
					{
						this._fireDelay = this.delayBetweenFire;
						this.fire (_worldPoint);
					}
				}
			}
			else
			{	//DEFAULT DELAY BETWEEN FIRE
				base.onTouchInput (_worldPoint);
			}
		}
		
		protected int findEmptyBulletIndex ()
		{
			int i;
			
			float oldestBulletRemainingLifetime = float.MaxValue;
			int oldestBulletIndex = -1;
			Bullet b;
			for (i = 0; i < this.concurrentShotLimit; i++)
			{
				//looking for null ownership
				if (this._firedShots[i] == null)
				{
					this._firedShots[i] = null;
					return i;
				}
				if (this.concurrentShotLimitMethod == ConcurrentShotLimitMethod.REMOVE_OLDEST)
				{	//finding a bullet with least lifetime remaining
					b = this._firedShots[i].GetComponent<Bullet>();
					if (b != null)
					{
						if (b.getRemainingLifetime() < oldestBulletRemainingLifetime)
						{
							oldestBulletRemainingLifetime = b.getRemainingLifetime();
							oldestBulletIndex = i;
						}
					}
				}
			}
			// Only REMOVE_OLDEST can set oldestBulletIndex. For example, with three slots holding
			// 2.0, 0.5 and 1.2 seconds left, slot 1 is destroyed and returned. Under LOCK_FIRE, or
			// when no slot holds a Bullet, -1 comes back and no shot fires.
			if ((oldestBulletIndex != -1) && this._firedShots[oldestBulletIndex] != null)
			{	//free the oldest bullet if exist
				if (this.concurrentShotLimitMethod == ConcurrentShotLimitMethod.REMOVE_OLDEST)
				{
					b = this._firedShots[oldestBulletIndex].GetComponent<Bullet>();
					if (b != null)
					{
						b.destroySelf(false);
					}
					this._firedShots[oldestBulletIndex] = null;
				}
			}
			return oldestBulletIndex;
		}
		
		protected virtual void moveBulletsToHand ()
		{
			int i;
			for (i = 0; i < this.concurrentShotLimit; i++)
			{
				if (this._firedShots[i] != null)
				{
					Vector3 pos = this._firedShots[i].transform.position;
					Bullet b;
					b = this._firedShots[i].GetComponent<Bullet>();
					if (b != null)
					{
						// Only x follows the touch, using the offset stored on the bullet when it
						// was fired. y and z stay where the bullet has moved.
						pos.x = this._lastTouchedPoint.x + b.firePositionOffset.x;
					}
					else
					{
						pos.x = this._lastTouchedPoint.x + this.firePositionOffset.x;
					}
					this._firedShots[i].transform.position = pos;
				}
			}
		}


		public override void fire (Vector3 _worldPoint)
		{
			GameObject o = this.addBulletObject(this.bulletToFire);
			Vector3 finalPos = new Vector3(_worldPoint.x, _worldPoint.y, _worldPoint.z);
			// x and z come from the touch, and y is replaced. A touch at (3, -2, 0) with height 7
			// and offset (1, 0, 0) spawns the bullet at (4, 7, 0).
			finalPos.y = this.firePositionHeight;

			this.setBulletFirePosition(o, finalPos + this.firePositionOffset, this.firePositionOffset);

			float realAngle = this.fireAngle + Random.Range(-this.fireAngleJittering, this.fireAngleJittering);
			
			float sine = Mathf.Sin (Mathf.Deg2Rad * realAngle);
			float cosine = Mathf.Cos (Mathf.Deg2Rad * realAngle);
			
			Vector2 bulletVelocity;
			// Both branches rotate an upward velocity by realAngle, so angle 0 fires straight up
			// and 90 fires left. The cached branch uses the speed read at Start.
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
			if (this._nextShotIndex != -1)
			{
				this._firedShots[this._nextShotIndex] = o;
			}

			this.playFireFX(finalPos + this.firePositionOffset);
			this.countWeaponFireChallenge();
		}
		
		public override void unregisterFromConcurrentShot (Bullet _b)
		{
			base.unregisterFromConcurrentShot (_b);
			int i;
			if (this._firedShots != null)
			{
				for (i = 0; i < this._firedShots.Length; i++)
				{
					// Matches by GameObject and clears only the first slot holding it.
					if (_b.gameObject == this._firedShots[i])
					{
						this._firedShots[i] = null;
						break;
					}
				}
			}
		}

		public override void setFirePositionHeight (float _y)
		{
			base.setFirePositionHeight (_y);
			this.firePositionHeight = _y;
		}
	}
}
