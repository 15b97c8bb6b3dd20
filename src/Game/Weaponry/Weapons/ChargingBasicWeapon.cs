/*
 * Charge-and-release variant of the basic weapon. Touch input only sets a held flag and the aim
 * point, and onTouchEnd clears the flag. Once the cooldown has expired, onPhysicsFrame grows
 * _sustainedCharge while the touch is held and can spawn a shield bullet that follows the touch.
 * On release it fires one bullet whose speed, life, lifetime, damage and scale are interpolated
 * from the charge. The base class's shot limit and hand-held behaviour still apply.
 */
using UnityEngine;

using Game.Objects;

namespace Game.Weaponry.Weapons
{
	public class ChargingBasicWeapon : BasicWeapon
	{
		public Bullet chargeShieldBullet;
		public float chargeShieldBuildTime = 1f;
		/// <summary>
		/// Set by onTouchInput and cleared only by onTouchEnd, so it means the touch is still held.
		/// </summary>
		private bool _touchInputOnLastFrame = false;
		private float _sustainedCharge = 0f;

		public float scaleStartingCharge = 0.4f;
		public float maxCharge = 2f;

		public Vector3 minScale = new Vector3(1f, 1f, 1f);
		public Vector3 maxScale = new Vector3(2f, 2f, 1f);

		public float minFireSpeed = -1f;
		public float maxFireSpeed = -1f;

		public float minDamage = -1f;
		public float maxDamage = -1f;

		public float minLife = -1f;
		public float maxLife = -1f;

		public float minLifeTime = -1f;
		public float maxLifeTime = -1f;

		private Vector3 _firePoint;
		private GameObject _currentChargeShieldBullet;
		private Vector3 _chargeShieldPosition;
		private bool _shieldActivated = false;

		/* OVERRIDE METHODS */

		public override void onTouchInput (Vector3 _worldPoint)
		{
			//register input
			this._touchInputOnLastFrame = true;
			this._firePoint = _worldPoint;
			this._lastTouchedPoint = _worldPoint;
			if(this.concurrentShotLimit > 0 && this.isHandHeld)
			{
				this.moveBulletsToHand();
			}
		}

		public override void onTouchEnd (Vector3 _worldPoint)
		{
			this._touchInputOnLastFrame = false;
		}

		public override void onPhysicsFrame ()
		{
			// Replaces the base step entirely, so the delay is counted down here.
			this._fireDelay -= Time.fixedDeltaTime;
			// While cooling down nothing happens: charge does not grow. A release during this time
			// waits until the delay runs out, then fires with the charge already held.
			if (this._fireDelay <= 0f)
			{
				if(this._touchInputOnLastFrame)
				{
					this._sustainedCharge += Time.fixedDeltaTime;
					if(this.chargeShieldBullet != null)
					{
						if(this._shieldActivated)
						{
							// The shield was destroyed elsewhere, so the charge restarts from
							// zero.
							if(this._currentChargeShieldBullet == null)
							{
								this._currentChargeShieldBullet = null;
								this._shieldActivated = false;
								this._sustainedCharge = 0f;
							}
							else
							{
								this._currentChargeShieldBullet.transform.position = new Vector3(this._firePoint.x, BASE_FIRE_HEIGHT, this._firePoint.z);
							}
						}
						else  if(this._sustainedCharge >= this.chargeShieldBuildTime)
						{
							//activate shields
							this.makeShieldBullet(this._firePoint);
							this._shieldActivated = true;
						}
					}
				}
				else
				{
					if(this._sustainedCharge > 0)
					{
						// Without a limit this returns -1, which the next check accepts. With a
						// full LOCK_FIRE limit the shot is skipped, but the charge is still reset.
						this._nextShotIndex = this.findEmptyBulletIndex();
						if(this.concurrentShotLimit <= 0 || this._nextShotIndex != -1)
						{
							this._fireDelay = this.delayBetweenFire;
							this.fire (this._firePoint);
						}
						this._sustainedCharge = 0f;
						if(this._currentChargeShieldBullet != null)
						{
							GameObject.Destroy(this._currentChargeShieldBullet);
							this._currentChargeShieldBullet = null;
						}
					}
				}
			}
		}

		public override void fire (Vector3 _worldPoint)
		{
			GameObject o = this.addBulletObject(this.bulletToFire);
			Vector3 finalPos = new Vector3(_worldPoint.x, _worldPoint.y, _worldPoint.z);


			finalPos.y = this.firePositionHeight;
			this.setBulletFirePosition(o, finalPos + this.firePositionOffset, this.firePositionOffset);

			float realAngle = this.fireAngle + Random.Range(-this.fireAngleJittering, this.fireAngleJittering);
			
			float sine = Mathf.Sin (Mathf.Deg2Rad * realAngle);
			float cosine = Mathf.Cos (Mathf.Deg2Rad * realAngle);


			// Speed ignores bulletSpeed and cacheSpeed and comes only from the charge range.
			float bulletSpeedFactor = getLerp(this._sustainedCharge, this.minFireSpeed, this.maxFireSpeed); 
			Vector2 bulletVelocity = new Vector2(-bulletSpeedFactor * sine, bulletSpeedFactor * cosine);

			this.setBulletVelocity(o, bulletVelocity);

			float lifeFactor = getLerp(this._sustainedCharge, this.minLife, this.maxLife);
			float lifeTimeFactor = getLerp(this._sustainedCharge, this.minLifeTime, this.maxLifeTime);
			float damageFactor = getLerp(this._sustainedCharge, this.minDamage, this.maxDamage);

			this.setBulletLifeTimeAndDamage(o, lifeFactor, lifeTimeFactor, damageFactor);

			o.transform.localScale = getLerp(this._sustainedCharge, this.minScale, this.maxScale);
			
			if (this.turnBulletByAngle)
			{
				this.rotateBullet(o, realAngle);
			}
			if (this._nextShotIndex != -1)
			{
				this._firedShots[this._nextShotIndex] = o;
			}
			
			Bullet b = o.GetComponent<Bullet>();
			if(b != null)
			{
				// This ratio is not clamped, so a charge below scaleStartingCharge passes a
				// negative value.
				b.applyCharge((this._sustainedCharge - this.scaleStartingCharge)/(this.maxCharge - this.scaleStartingCharge));
			}

			this.playFireFX(finalPos + this.firePositionOffset);
			this.countWeaponFireChallenge();
		}

		public void makeShieldBullet (Vector3 _worldPoint)
		{
			// The shield uses the base height rather than firePositionHeight, and no offset.
			Vector3 finalPos = new Vector3(_worldPoint.x, BASE_FIRE_HEIGHT, _worldPoint.z);
			
			this._currentChargeShieldBullet = this.addBulletObject(this.chargeShieldBullet);
			this._currentChargeShieldBullet.transform.position = finalPos;
		}

		protected float getLerp (float _charge, float _min, float _max)
		{
			// Mathf.Lerp clamps its factor to 0..1. With a start of 0.4 and a max of 2, a charge
			// of 1.2 gives 0.8 / 1.6 = 0.5, so a min of 20 and a max of 60 yield 40.
			return Mathf.Lerp(_min, _max, (_charge - this.scaleStartingCharge)/(this.maxCharge - this.scaleStartingCharge));
		}

		protected Vector3 getLerp (float _charge, Vector3 _min, Vector3 _max)
		{
			return Vector3.Lerp(_min, _max, (_charge - this.scaleStartingCharge)/(this.maxCharge - this.scaleStartingCharge));
		}
	}
}
