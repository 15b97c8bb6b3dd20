/*
 * Runs a mine that starts arming on its first accepted collision and explodes by spawning a
 * separate explosion bullet. Once arming has begun, the arm countdown decides what sets the mine
 * off: a later hit, the countdown itself when explodesOnArmed is set, or the end of its lifetime.
 * createExplosion copies the mine's position, optionally its scale, and charge-scaled damage and
 * reflect power onto the spawned bullet.
 */
using UnityEngine;

namespace Game.Weaponry.Bullets
{
	public class ProxyMineBullet : Bullet
	{
		public bool explodesOnEndOfLife = false;
		public Bullet explosion;
		public bool explodesOnlyIfArmed = false;
		[Tooltip("Setting explodesOnArmed true will make this a time bomb")]
		public bool explodesOnArmed = false;
		public bool applySelfScaleToExplosion = false;
		public float applyChargeToExplosionDamage = 0.0f;
		public float applyChargeToReflectPower = 0.0f;
		
		// hit behaviour
		public GameObject armingSequenceObject;
		public float armDuration = 0.2f;
		public float lifeAfterArming = 3;
		public bool stopOnFirstHit = true;
		
		private bool _armStarted = false;
		private float _armDuration;
		
		private void Start()
		{
			base.Start();
			
			_armDuration = armDuration;
		}
		
		protected override void onFixedUpdate()
		{
			if( _armStarted )
			{
				_armDuration -= Time.fixedDeltaTime;	
			}
			
			// With explodesOnlyIfArmed off, any mine counts as armed; otherwise arming must have
			// started and the countdown must have reached zero.
			var isArmed = (explodesOnlyIfArmed == false) || (_armStarted && _armDuration <= 0);
						
			if( explodesOnEndOfLife && _lifeTime < Time.fixedDeltaTime && isArmed )
			{
				createExplosion();	
			}
			else if( _armDuration <= 0 && explodesOnArmed )
			{ 
				// This is the time-bomb branch. The countdown only runs after a hit, but an
				// armDuration of zero or less passes this test on the first step. Zeroing
				// _lifeTime ends the mine, and 9999 keeps this branch from firing again.
				createExplosion();
				// destroyMine
				_lifeTime = 0;
				_armDuration = 9999;
			}
			
			base.onFixedUpdate();
		}
		
		// Events
		protected override bool onCollide(Rigidbody2D _against, Vector3 _collidePosition)
		{
			if( _against != null  )
			{
				if( _armStarted && _armDuration <= 0 )
				{
					createExplosion();
					destroySelfOnCollide(_against);
					
					return true;
				}
				else if( _armStarted )
				{
					base.onCollide(_against, _collidePosition);
							
					if( life <= 0 )
					{
						createExplosion();		
					}
				}
				else if( !_armStarted )
				{
					var collideResult = base.onCollide(_against, _collidePosition);
					
					if( collideResult )
					{
						// Only a collision that the base accepts starts arming. From here the mine
						// lives lifeAfterArming seconds.
						_armStarted = true;
						_lifeTime = lifeAfterArming;
						
						if( armingSequenceObject != null )
						{
							armingSequenceObject.SetActive(true);
						}
						
						if( stopOnFirstHit )
						{
							var rigidBody = gameObject.GetComponent<Rigidbody2D>();
							if( rigidBody != null )
							{
								rigidBody.velocity = Vector2.zero;
							}
							
							spinEulerAngle = Vector3.zero;
						}
						
						if( life <= 0 )
						{
							createExplosion();		
						}
					}
					return collideResult;
				}	
			}
			
			return false;
		}
		
		protected void createExplosion()
		{
			if( explosion != null )
			{
				var bulletGO = addBulletObject(explosion);
				bulletGO.transform.position = transform.position;
				
				if( applySelfScaleToExplosion )
				{
					bulletGO.transform.localScale = transform.localScale;
				}
				
				var bulletComp = bulletGO.GetComponent<Bullet>();
				if( bulletComp != null )
				{
					// Example: damage 100, applyChargeToExplosionDamage 0.5 and appliedChargeValue
					// 2 give 100 * (1 + 1) = 200. The int cast drops any fraction.
					var newDamage = (int)(bulletComp.damage * (1 + (applyChargeToExplosionDamage * appliedChargeValue)));
					bulletComp.damage = newDamage;
					
					var newReflection = (int)(bulletComp.reflectHeightPower * (1 + (applyChargeToReflectPower * appliedChargeValue)));
					bulletComp.reflectHeightPower = newReflection;
				}
			}
		}
	}
}
