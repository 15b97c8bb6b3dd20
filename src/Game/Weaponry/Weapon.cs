/*
 * Abstract base for weapons that gates firing behind a cooldown and offers helpers to spawn and
 * configure bullet objects. onTouchInput fires only once _fireDelay has reached zero and then
 * resets it, while onPhysicsFrame counts it down by the fixed time step, so the fire rate follows
 * physics steps. A subclass's fire spawns a bullet with addBulletObject, sets its position,
 * velocity, life, lifetime, damage and rotation through the helpers, and plays effects. The other
 * virtual hooks do nothing here.
 */
using UnityEngine;

namespace Game.Weaponry
{
	public abstract class Weapon : MonoBehaviour
	{
		public bool isActive = true;

		public float delayBetweenFire = 1f;
		public const float BASE_FIRE_HEIGHT = 7f;

		public float bulletSpeed = 40f;
		public bool cacheSpeed = false;
		public Bullet bulletToFire;

		/// <summary>
		/// -1 keeps the bullet's own value; see setBulletLifeTimeAndDamage.
		/// </summary>
		public float bulletLife = -1f;
		public float bulletLifeTime = -1f;
		public float bulletDamage = -1f;

		public string onFireSFX = "";
		public GameObject fireGFX;
		public bool fireGFXUsesNGUI = true;

		[HideInInspector]
		public int weaponID = -1;

		protected float _fireDelay;
		/// <summary>
		/// Upward velocity at the bulletSpeed read in Start. The cacheSpeed path in subclasses
		/// rotates this vector, so later changes to bulletSpeed do not reach that path.
		/// </summary>
		protected Vector2 _baseBulletSpeed;

		protected void Start ()
		{
			this._fireDelay = 0f;
			this._baseBulletSpeed = new Vector2(0f, this.bulletSpeed);
		}

		public virtual void onTouchInput (Vector3 _worldPoint)
		{
			// The delay keeps falling below zero while idle, so the first touch after a pause
			// fires at once.
			if (this._fireDelay <= 0f)
			{
				this._fireDelay = this.delayBetweenFire;
				this.fire(_worldPoint);
			}
		}

		public virtual void onTouchEnd (Vector3 _worldPoint)
		{
			//virtual implementation does nothing
		}

		public virtual void onPhysicsFrame ()
		{
			this._fireDelay -= Time.fixedDeltaTime;
		}

		public abstract void fire (Vector3 _worldPoint);
		
		protected virtual GameObject addBulletObject (Bullet _b)
		{
			// Instantiates the prefab under the turret manager's shared parent and hands the new
			// bullet a reference back to this weapon.
			GameObject o = NGUITools.AddChild(TurretManager.Inst.objectParent, _b.gameObject);
			Bullet b = o.GetComponent<Bullet>();
			if (b != null)
			{
				b.firedWeapon = this;
			}
			return o;
		}
		
		protected void setBulletVelocity (GameObject _o, Vector2 _velocity)
		{
			Bullet b = _o.GetComponent<Bullet>();
			if (b != null)
			{
				b.setBulletVelocity(_velocity);
			}
		}
		
		protected void setBulletFirePosition (GameObject _o, Vector3 _finalWorldPosition, Vector3 _offsetData)
		{
			Bullet b = _o.GetComponent<Bullet>();
			if (b != null)
			{
				// Hand-held weapons read this offset back to re-place the bullet.
				b.firePositionOffset =  _offsetData;
			}
			_o.transform.position = _finalWorldPosition;
		}
		
		protected void setBulletLifeTimeAndDamage (GameObject _o, float _life, float _time, float _damage)
		{
			Bullet b = _o.GetComponent<Bullet>();
			if (b != null)
			{
				// Life and lifetime apply only when positive, and damage only when zero or more.
				// So -1 keeps the prefab's values, while a damage of 0 is still applied.
				if (_life > 0f)
				{
					b.setBulletLife(_life);
				}
				if (_time > 0f)
				{
					b.setBulletLifetime(_time);
				}
				if (_damage >= 0f)
				{
					b.setBulletDamage(_damage);
				}
			}
		}

		protected void rotateBullet (GameObject _o, float _angleInDegree)
		{
			_o.transform.Rotate(new Vector3(0f, 0f, _angleInDegree));
		}
		
		public virtual void onBulletHit(Bullet _b, Game.Objects.HostileObject _against) 
		{
			//virtual implementation does nothing
		}

		public virtual void onWeaponEnabled (Vector3 _worldPoint, int _weaponIndex) 
		{
			//virtual implementation does nothing
		}

		public virtual void onWeaponDisabled (Vector3 _worldPoint, int _weaponIndex) 
		{
			//virtual implementation does nothing
		}

		public virtual void unregisterFromConcurrentShot (Bullet _b)
		{
			//virtual does nothing
		}

		public virtual void setFirePositionHeight (float _y)
		{	//virtual does nothing
		}
		
		public virtual int fillBulletByRatio (int _fillAmount, float _fillRatio, bool _allowNegative = false)
		{
			//virtual does nothing
			return 0;
		}
		
		protected virtual void playFireFX ()
		{
			this.playFireSFX();
		}

		protected virtual void playFireFX (Vector3 _position)
		{
			this.playFireSFX();
			this.playFireGFX(_position);
		}
		
		protected virtual void playFireSFX ()
		{
			if (ELNOVO.Manager.SoundMgr.Inst != null && this.onFireSFX.Length > 0)
			{
				ELNOVO.Manager.SoundMgr.Inst.PlaySFX(this.onFireSFX);
			}
		}

		protected virtual void playFireGFX (Vector3 _position)
		{
			if (this.fireGFX != null)
			{
				if (this.fireGFXUsesNGUI)
				{
					Game.FX.NGUIFXContainer.instantiate(this.fireGFX, _position);
				}
				else
				{
					Game.FX.VanillaFXConatiner.instantiate(this.fireGFX, _position);
				}
			}
		}

		protected void countWeaponFireChallenge ()
		{
			Game.Challenge.ActiveChallengeControl.checkBasicWeaponFire();
		}
	}
}
