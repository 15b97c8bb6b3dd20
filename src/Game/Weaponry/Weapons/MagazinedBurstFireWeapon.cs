/*
 * Turns a touch into a queued burst of burstSize bullets, provided enough rounds are loaded and
 * the burst cooldown has elapsed. The physics step then fires one queued bullet each time the fire
 * delay runs out. The magazine is charged once when the burst is queued (magazineCostsPerBurst) or
 * once per fired bullet. This class reimplements the physics step without calling the base, and it
 * pauses the reload countdown while queued bullets remain. Its fire() takes the bullet from the
 * queue head and does not call the base fire, so all magazine use happens here.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Game.Weaponry.Weapons
{
	public class MagazinedBurstFireWeapon : MagazinedBasicWeapon {
		public int burstSize = 3;
		public float delayBetweenBurst = 2.0f;
		
		public bool magazineCostsPerBurst;
		
		//Queued bullet burst.
		protected List<Bullet> _burstQueue = new List<Bullet>();
		protected float _burstDelay;
		
		
		public override void onTouchInput (Vector3 _worldPoint)
		{
			_firePoint = _worldPoint;
			_touchedAtLastFrame = true;
			
			// The cooldown starts when the burst is queued, not when its last bullet leaves.
			if(_currentMagazine >= magazineCostPerShot && _burstDelay <= 0) {
				makeBurstQueue();
				_burstDelay = delayBetweenBurst;
			}
		}
		
		public override void onPhysicsFrame ()
		{
			// Both timers keep decreasing every step, even below zero.
			_burstDelay -= Time.fixedDeltaTime;
			_fireDelay -= Time.fixedDeltaTime;
			
			checkForFire();
			
			if(_isReloading == true) {
				// The reload timer is frozen until the queue is empty.
				if(_burstQueue.Count <= 0) {
					_reloadDelay -= Time.fixedDeltaTime;
					
					if(_reloadDelay <= 0) {
						finishReload();
					}
					
					updateCurrentMagazineCount();
				}
			}
			else {
				//non-tap-to-reload handling!
				if(!requiresNonTapToReload || !_touchedAtLastFrame) {
					if(allowNonEmptyReload || _currentMagazine <= 0) {
						if(_currentMagazine < magazineSize)
							reload();
					}
				}
			}
		}
		
		protected virtual void makeBurstQueue() {
			//Fill burst queue;
			for(int i = 0 ; i < burstSize ; i ++) {
				_burstQueue.Add(bulletToFire);
			}
			
			// In per-burst mode, the whole burst is paid for when it is queued, so its bullets
			// fire later without a magazine check.
			if(magazineCostsPerBurst) {
				consumeMagazine(magazineCostPerShot);
				
				_isFirstReloading = true;
				if(_isReloading)
					resetReload();
				
				updateCurrentMagazineCount();
			}
		}
		
		private void checkForFire() { 
			//If bullet queue is filled...
			if(_burstQueue.Count > 0) {
				if(_fireDelay <= 0) {
					//It only works when current magazine is enough.
					if(magazineCostsPerBurst || _currentMagazine >= magazineCostPerShot) {
						_fireDelay = delayBetweenFire;
						fire(_firePoint);
						
						if(!magazineCostsPerBurst) {
							consumeMagazine(magazineCostPerShot);
							_isFirstReloading = true;
							
							//Cancel reload if it was started cauz this weapon will insta-reload!
							if(_isReloading)
								resetReload();
							
							updateCurrentMagazineCount();
						}
					}
					else {
						//Clear burstQueue.
						_burstQueue.Clear();
					}
				}
			}
		}
		
		public override void fire(Vector3 _worldPoint)
		{
			// Expects a non-empty queue, which checkForFire checks before calling fire().
			var _bullet = _burstQueue[0];
			_burstQueue.RemoveAt(0);
			
			var _firedBullet = addBulletObject(_bullet);
			
			//Fire position adjust.
			var _firePointAdjusted = new Vector3(_worldPoint.x, _worldPoint.y, _worldPoint.z);
			_firePointAdjusted.y = firePositionHeight;
			setBulletFirePosition(_firedBullet, _firePointAdjusted + firePositionOffset, firePositionOffset);
			
			//Bullet move speed and velocity.
			float _angle = fireAngle + UnityEngine.Random.Range(-fireAngleJittering, fireAngleJittering);
			float _angleSin = Mathf.Sin(Mathf.Deg2Rad * _angle);
			float _angleCos = Mathf.Cos(Mathf.Deg2Rad * _angle);
			var _velocity = cacheSpeed ? new Vector2(_baseBulletSpeed.x * _angleCos - _baseBulletSpeed.y * _angleSin, _baseBulletSpeed.x * _angleSin + _baseBulletSpeed.y * _angleCos) : new Vector2(-bulletSpeed * _angleSin, bulletSpeed * _angleCos);
			setBulletVelocity(_firedBullet, _velocity);
			
			//Bullet duration and damage.
			setBulletLifeTimeAndDamage(_firedBullet, bulletLife, bulletLifeTime, bulletDamage);
			
			//Bullet rotate.
			if(turnBulletByAngle == true) {
				rotateBullet(_firedBullet, _angle);
			}
			
			//Register shoot bullet.
			if(_nextShotIndex != -1) {
				_firedShots[_nextShotIndex] = _firedBullet;
			}
			
			//Play FX of fire.
			playFireFX(_firePointAdjusted + firePositionOffset);
			countWeaponFireChallenge();
		}
		
		public override void onWeaponEnabled (Vector3 _worldPoint, int _weaponIndex)
		{
			base.onWeaponEnabled (_worldPoint, _weaponIndex);
			
			_burstQueue = new List<Bullet>();
			
			// Zeroing the cooldown lets the first touch after enabling queue a burst immediately.
			_burstDelay = 0.0f;
			_burstQueue.Clear();
		}
	}
}
