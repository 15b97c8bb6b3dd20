/*
 * A base projectile that counts down its lifetime, spins and turns its velocity each physics step,
 * and turns each hit into damage and a new velocity for the target. Start hooks the PhysicsEvents
 * collision and trigger callbacks into onCollide. onCollide rate-limits hits per target, rolls for
 * a critical, computes the knock velocity, and then wears down the bullet's life. destroySelf
 * detaches any fused effect, shows the destroy effect and plays the death sound before destroying
 * the object.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using ELNOVO.Manager;
using Game.FX;
using Game.Objects;
using Util;

namespace Game.Weaponry
{
	public abstract class Bullet : MonoBehaviour
	{
		[HideInInspector] public Weapon firedWeapon;
		[HideInInspector] public Vector3 firePositionOffset;
		
		public float criticalChance;
		
		[Header("Turn/spin settings")]
		[Tooltip("This just spins the object")]
		public Vector3 spinEulerAngle;
		public bool randomlyInvertSpinOnStart;
		
		[Tooltip("This will turn the velocity. Turning angle is per second in degree")]
		public float turnAngle;
        #region FX
		public FusedObject fusedFX;
		public GameObject destroyFX;
		public Vector3 destroyFXOffset;
		public GameObject hitFX;
		public Vector3 hitFXOffset;
		#endregion
		
		public bool forceUpdateWhileSleeping;

		[Header("Bullets awarded on kill, referenced by HostileObject")]
		public int bulletBonusOnKill;
		public float bulletBonusRatioOnKill;
		
		/// <summary>
		/// The countdown; lifeTime stays as configured and seeds it in Awake, and setBulletLifetime
		/// overrides only the countdown.
		/// </summary>
		protected float _lifeTime;
		/// <summary>
		/// Maps a target rigidbody's instance ID to the fixedTime before which it cannot be hit
		/// again. It is created only when nextHitDelay is positive in Awake, the same case in which
		/// onCollide reads it.
		/// </summary>
		protected Dictionary<int, float> _nextHitDelayMap;
		protected Rigidbody2D _mainRigidBody;

        #region Bullet System
        [Header("Hit power settings")]
		public float retainDownwardTargetSpeed = 1f;
		public float retainUpwardTargetSpeed = 1f;
		public float retainHorizontalTargetSpeed = 1f;
		public float reflectHeightPower = 4f;
		public float horizontalSpeedConversion = 1f;
		public float damage = 10f;
		public float damageMultiplier = 1f;
		
		[Header("Lifetime settings")]
		public float lifeTime = 4f;
		public float life = 1f;
		public bool spinChildren = true;
		
		[Header("Hit restriction settings")]
		public float nextHitDelay = 0.2f;
		public bool requiresRigidBodyToHit = true;
		public bool destroysSelfOnCollide = true;
		#endregion
		#region SFX
		[Header("FX settings")]
		public string onHitSFX = string.Empty;
		public string onDeathSFX = string.Empty;
		#endregion
		public bool destroyFXUsesNGUI = true;
		public bool destroyFXOnlyOnCollision = true;
		public bool hitFXUsesNGUI = true;

		// this value must be applied hto members like damage, lifestealrate...
		protected float appliedChargeValue = 1f; 

		protected virtual void Awake()
		{
			_lifeTime = lifeTime;
			if (nextHitDelay > 0f)
			{
				_nextHitDelayMap = new Dictionary<int, float>();
			}
		}
		
		protected virtual void Start()
		{
			getMainRigidBody();
			
			PhysicsEvents pe = gameObject.GetComponent<PhysicsEvents>();
			if (pe != null)
			{
				pe.onCollision2DStart += onPhysicalCollision;
				pe.onTrigger2DStart += onTriggerCollision;
				// Sustained trigger overlap calls onCollide every physics step, so nextHitDelay is
				// what spaces out repeated hits on one target.
				pe.onTrigger2DSustain += onTriggerCollision;
			}

			if (randomlyInvertSpinOnStart && UnityEngine.Random.Range(0f, 1f) < 0.5f)
			{
				spinEulerAngle = -spinEulerAngle;
			}

		}

		protected void FixedUpdate()
		{
			if (GameControl.isPlayingGame())
			{
				// A sleeping rigidbody pauses the countdown and motion unless
				// forceUpdateWhileSleeping is set; with no rigidbody the bullet always updates.
				if (forceUpdateWhileSleeping || _mainRigidBody == null || !_mainRigidBody.IsSleeping())
				{
					if (Time.fixedDeltaTime > 0f)
					{
						this.onFixedUpdate();
					}
				}
			}
		}

		protected Rigidbody2D getMainRigidBody()
		{
			if (this._mainRigidBody == null)
			{
				this._mainRigidBody = this.gameObject.GetComponent<Rigidbody2D>();
			}
			return this._mainRigidBody;
		}
		
		public Vector2 getBulletVelocity()
		{
			if (getMainRigidBody() != null)
			{
				return this._mainRigidBody.velocity;
			}
			else
			{
				return new Vector2(0, 0);
			}
		}
		
		public virtual void setBulletVelocity(Vector2 _velocity)
		{
			if (getMainRigidBody() != null)
			{
				this._mainRigidBody.velocity = _velocity;
			}
		}
		
		public void setBulletLife(float _life)
		{
			life = _life;
		}
		
		public void setBulletLifetime(float _time)
		{
			this._lifeTime = _time;
		}
		
		public void setBulletDamage(float _damage)
		{
			this.damage = _damage;
		}
		
		public void setBulletReflectPower(float _power)
		{
			reflectHeightPower = _power;
		}

		public virtual void applyCharge(float _chargeRatio)
		{
			appliedChargeValue = _chargeRatio;
		}

		public float getRemainingLifetime()
		{
			return this._lifeTime;
		}

		protected virtual void onFixedUpdate()
		{
			this._lifeTime -= Time.fixedDeltaTime;
			if (this._lifeTime < 0f)
			{
				// Timing out calls destroySelf without the collision flag, so the destroy effect
				// shows only when destroyFXOnlyOnCollision is false.
				destroySelf();
			}
			else
			{
				if (spinEulerAngle != Vector3.zero)
				{
					// With spinChildren false, the children are counter-rotated so they keep their
					// orientation while the parent spins.
					spinBy(spinEulerAngle * Time.fixedDeltaTime, !spinChildren);
				}

				if (turnAngle != 0f)
				{
					// turnAngle is in degrees per second, so 90 at a 0.02 fixed step turns the
					// velocity and the object by 1.8 degrees each step.
					turnBy(turnAngle  * Time.fixedDeltaTime, true);
				}
			}
		}

		protected void onPhysicalCollision(GameObject _self, PhysicsEvents _evt, Collision2D _collision)
		{
			if (GameControl.isPlayingGame())
			{
				// Uses the first contact point, falling back to the other collider's position when
				// there is none.
				Vector3 p = (_collision.contacts.Length > 0 ? (Vector3)_collision.contacts[0].point : _collision.collider.transform.position);
				this.onCollide(_collision.collider.attachedRigidbody, p);
			}
		}

		protected void onTriggerCollision(GameObject _self, PhysicsEvents _evt, Collider2D _against)
		{
			if (GameControl.isPlayingGame())
			{
				// The point halfway between the other collider's position and the point on its
				// bounds nearest this bullet: a bullet at (0,0), nearest point (1,0) and collider
				// at (3,0) give (2,0).
				Vector3 p2 = (_against.bounds.ClosestPoint(_self.transform.position) + _against.transform.position)/2;
				this.onCollide(_against.attachedRigidbody, p2);
			}
		}

		/// <summary>
		/// Returns false only when the target is still on cooldown; a hit with no rigidbody does no
		/// damage but still reaches the life check.
		/// </summary>
		protected virtual bool onCollide(Rigidbody2D _against, Vector3 _collidePosition)
		{
			if (_against != null)
			{
				if (nextHitDelay > 0f)
				{
					int targetID = _against.GetInstanceID();
					// With nextHitDelay 0.2 and a hit at fixedTime 1.0, that target is ignored
					// until fixedTime reaches 1.2.
					if (_nextHitDelayMap.ContainsKey(targetID) && _nextHitDelayMap[targetID] > Time.fixedTime)
					{
						return false;
					}
					_nextHitDelayMap[targetID] = Time.fixedTime + nextHitDelay;
				}
				float d = this.damage;
				// criticalChance is a probability per hit, so 0.25 gives about one critical in
				// four; the base onCriticalHit returns the plain damage.
				if (UnityEngine.Random.Range(0f, 1f) < criticalChance)
				{
					d = this.onCriticalHit(_against);
				}
				Vector2 v = new Vector2(_against.velocity.x, _against.velocity.y);
				float _horizontalDistance = (_against.transform.position.x - transform.position.x);
				float gravity = _against.gravityScale;
				if (gravity < 0)
				{
					gravity = 0;
				}
				// The launch speed comes from v = sqrt(2gh), with reflectHeightPower as the height
				// and g as 10 times the target's gravityScale: 4 and 1 give sqrt(80), about 8.94.
				// Negative gravity is clamped above so the root stays defined.
				float verticalRaisedSpeed = Mathf.Sqrt(2f * this.reflectHeightPower * gravity * 10f);
				if (v.y < 0f)
				{
					v.y *= this.retainDownwardTargetSpeed;
				}
				if (v.y > 0f)
				{
					v.y *= this.retainUpwardTargetSpeed;
				}
				v.y += verticalRaisedSpeed;
				v.x *= this.retainHorizontalTargetSpeed;
				// Adds sideways speed in proportion to how far the target is from the bullet on x,
				// so a target 2 units to the right with a conversion of 1 gains 2.
				v.x += this.horizontalSpeedConversion * _horizontalDistance;
				HostileObject obj = _against.GetComponent<HostileObject>();
				if (obj != null)
				{
					// A HostileObject receives the computed velocity and damage through onHitBy
					// and costs the bullet damageToBullet life; other bodies get the velocity set
					// directly and cost 1 life.
					obj.onHitBy(this, _against, v, d, this.damageMultiplier);
					inflictSpecialEffect(obj);
					reportHitToWeapon(obj);
					this.life -= obj.damageToBullet;
				}
				else
				{
					_against.velocity = v;
					this.life -= 1f;
				}

				playHitSFX();
				
				this.showHitGFX(_collidePosition);
			}
			if (this.life <= 0f)
			{
				this.destroySelfOnCollide(_against);
			}
			return true;
		}

		public virtual void inflictSpecialEffect(HostileObject _h)
		{
			
		}

		public virtual void onReleasedHolding(Weapon _w)
		{
			
		}

		protected virtual float onCriticalHit(Rigidbody2D _against)
		{
			return this.damage;
		}

		protected virtual void reportHitToWeapon(HostileObject _against)
		{
			if (this.firedWeapon != null)
			{
				firedWeapon.onBulletHit(this, _against);
			}
		}

		protected virtual void destroySelfOnCollide(Rigidbody2D _against)
		{
			// When requiresRigidBodyToHit is set, spent life destroys the bullet only if the hit
			// had a rigidbody.
			if (!this.requiresRigidBodyToHit || _against != null)
			{
				destroySelf(true);
			}
		}

		public virtual void destroySelf(bool _byCollision = false)
		{
			if (fusedFX != null)
			{
				// Moved to the bullet's parent so it outlives Destroy(gameObject) and removes
				// itself after its own fuse time.
				fusedFX.transform.parent = transform.parent;
				fusedFX.destroyIn(fusedFX.fuseTime);
			}
			if (!destroyFXOnlyOnCollision || _byCollision)
			{
				showDestroyGFX();
			}

			playDeathSFX();

			Destroy(gameObject);
		}

		protected virtual void showDestroyGFX()
		{
			if (this.destroyFX != null)
			{
				if (this.destroyFXUsesNGUI)
				{
					Game.FX.NGUIFXContainer.instantiate(this.destroyFX, this.transform.position + this.destroyFXOffset);
				}
				else
				{
					Game.FX.VanillaFXConatiner.instantiate(this.destroyFX, this.transform.position + this.destroyFXOffset);
				}
			}
		}

		protected virtual void showHitGFX(Vector3 _position)
		{
			if (this.hitFX != null)
			{
				if (this.hitFXUsesNGUI)
				{
					Game.FX.NGUIFXContainer.instantiate(this.hitFX, _position + this.hitFXOffset);
				}
				else
				{
					Game.FX.VanillaFXConatiner.instantiate(this.hitFX, _position + this.hitFXOffset);
				}
			}
		}
		
		public void spinBy(Vector3 _spin, bool _reverseChildren = false)
		{
			transform.Rotate(_spin);
			if (_reverseChildren)
			{
				foreach (Transform child in transform)
				{
					child.Rotate(-_spin);
				}
			}
		}
		
		public void turnBy(float _angleInDeg, bool _alsoSpin = true)
		{
			Vector2 v = getBulletVelocity();
			setBulletVelocity(v.rotate(_angleInDeg * Mathf.Deg2Rad));
			if (_alsoSpin)
			{
				spinBy(new Vector3(0f, 0f, _angleInDeg));
			}
		}

		protected virtual GameObject addBulletObject(Bullet _b)
		{
			return NGUITools.AddChild(TurretManager.Inst.objectParent, _b.gameObject);
		}

		protected virtual void playHitSFX()
		{
			// Plays only when a sound manager exists and a clip name is set; the clip names
			// default to empty.
			if (SoundMgr.Inst != null && onHitSFX.Length > 0)
			{
				SoundMgr.Inst.PlaySFX(onHitSFX);
			}
		}
		
		protected virtual void playDeathSFX()
		{
			if (SoundMgr.Inst != null && onDeathSFX.Length > 0)
			{
				SoundMgr.Inst.PlaySFX(onDeathSFX);
			}
		}
	}
}
