/*
 * Implements a charge-and-release shot. Touch callbacks set a held flag and the aim point, and
 * onPhysicsFrame reads them. Once the fire delay has run out, each physics step spent holding adds
 * Time.fixedDeltaTime to _sustainedCharge. If a shield bullet is configured, the shield is spawned
 * after chargeShieldBuildTime and then follows the aim point. On release, fire() reads the
 * accumulated charge to scale the bullet and pass it a charge fraction. Only after that is the
 * charge zeroed and any shield destroyed, so fire() must run before the reset.
 */
using UnityEngine;

using DG.Tweening;
using Game;

namespace Game.Weaponry.Weapons
{
	public class ChargingScalerWeapon : BasicWeapon {
		
		public float chargeShieldBuildTime = 1.0f;
		public Bullet chargeShieldBullet;
		
		public float scaleStartingCharge = 0.4f;
		public float maxCharge = 2.0f;
		
		public Vector3 minimumScale = new Vector3(1.0f, 1.0f, 1.0f);
		public Vector3 maximumScale = new Vector3(2.0f, 2.0f, 1.0f);
		
		private bool _touchInputOnLastFrame;
		private float _sustainedCharge;
		private Vector3 _firePoint;
		
		private GameObject _currentChargeShieldBullet;
		private bool _shieldActivated;
		
		
		public override void onTouchInput(Vector3 _worldPoint) {
			_touchInputOnLastFrame = true;
			_firePoint = _worldPoint;
		}
		
		public override void onTouchEnd(Vector3 _worldPoint) {
			_touchInputOnLastFrame = false;
		}
		
		public override void onPhysicsFrame() {
			_fireDelay -= Time.fixedDeltaTime;
			// Charge only builds once the delay has expired, so holding during the cooldown after
			// a shot adds nothing.
			if(_fireDelay <= 0) {
				if(_touchInputOnLastFrame) {
					_sustainedCharge += Time.fixedDeltaTime;
					
					//이 무기에 실드가 있다면
					if(chargeShieldBullet != null) {
						//충전 완료가 됬다면.
						if(_shieldActivated) {
							//오류 방지를 위해 한번 체크한다.
							if(_currentChargeShieldBullet == null) {
								// A shield destroyed elsewhere compares equal to null under
								// Unity's object equality, so the shield state and the charge
								// reset and charging starts over.
								_currentChargeShieldBullet = null;
								_shieldActivated = false;
								_sustainedCharge = 0;
							}
							else {
								//그렇지 않다면 위치 조정. 항상 고정된 높이를 가는다.
								_currentChargeShieldBullet.transform.position = new Vector3(_firePoint.x, BASE_FIRE_HEIGHT, _firePoint.z);
							}
						}
						//충전이 다 되지 않았다면.
						else {
							//충전 시간이 된다면.
							if(_sustainedCharge >= chargeShieldBuildTime) {
								// Spawned once per charge cycle, because _shieldActivated stays
								// true until the shield disappears.
								makeShieldBullet(_firePoint);
								_shieldActivated = true;
							}
						}
					}
				}
				else {
					//차지된 샷 발사.
					if(_sustainedCharge > 0) {
						
						_nextShotIndex = findEmptyBulletIndex();
						// With no concurrency limit (a limit of 0 or less) a free slot isn't
						// required. When no slot is free, the shot is skipped but the charge is
						// still discarded below.
						if(concurrentShotLimit <= 0 || _nextShotIndex != -1) {
							_fireDelay = delayBetweenFire;
							fire(_firePoint);
						}
						
						_sustainedCharge = 0;
						
						//실드가 생성됬다면 실드 취소.
						if(_currentChargeShieldBullet != null) {
							GameObject.Destroy(_currentChargeShieldBullet);
							_currentChargeShieldBullet = null;
						}
					}
				}
			}
		}
		
		public override void fire(Vector3 _worldPoint) {
			var _bullet = addBulletObject(bulletToFire);
			
			//Fire position adjust.
			var _firePointAdjusted = new Vector3(_worldPoint.x, _worldPoint.y, _worldPoint.z);
			// The touch point's height is ignored, and every shot leaves at firePositionHeight.
			_firePointAdjusted.y = firePositionHeight;
			setBulletFirePosition(_bullet, _firePointAdjusted + firePositionOffset, firePositionOffset);
			
			//Bullet move speed and velocity.
			float _angle = fireAngle + UnityEngine.Random.Range(-fireAngleJittering, fireAngleJittering);
			float _angleSin = Mathf.Sin(Mathf.Deg2Rad * _angle);
			float _angleCos = Mathf.Cos(Mathf.Deg2Rad * _angle);
			// With cacheSpeed, _baseBulletSpeed is rotated by the angle. Otherwise a vector of
			// length bulletSpeed points away from +y: angle 0 gives (0, bulletSpeed) and angle 90
			// gives (-bulletSpeed, 0).
			var _velocity = cacheSpeed ? new Vector2(_baseBulletSpeed.x * _angleCos - _baseBulletSpeed.y * _angleSin, _baseBulletSpeed.x * _angleSin + _baseBulletSpeed.y * _angleCos) : new Vector2(-bulletSpeed * _angleSin, bulletSpeed * _angleCos);
			setBulletVelocity(_bullet, _velocity);
			
			//Bullet duration and damage.
			setBulletLifeTimeAndDamage(_bullet, bulletLife, bulletLifeTime, bulletDamage);
			
			//Bullet rotate.
			if(turnBulletByAngle == true) {
				rotateBullet(_bullet, _angle);
			}
			
			//Register shoot bullet.
			if(_nextShotIndex != -1) {
				// Uses the slot that onPhysicsFrame found just before calling fire().
				_firedShots[_nextShotIndex] = _bullet;
			}
			
			//Bullet scaling...
			_bullet.transform.localScale = getBulletScale(_sustainedCharge);
			
			var _chargeBullet = _bullet.GetComponent<Bullet>();
			if(_chargeBullet != null) {
				// This fraction is not clamped. With the defaults, a charge of 0.2 gives
				// (0.2-0.4)/1.6 = -0.125, and a charge of 2.4 gives 1.25.
				_chargeBullet.applyCharge((_sustainedCharge - scaleStartingCharge) / (maxCharge - scaleStartingCharge));
			}
			
			//Play FX of fire.
			playFireFX(_firePointAdjusted);
			countWeaponFireChallenge();
			
		}
		
		
		public void makeShieldBullet(Vector3 _worldPoint) {
			//This weapon called in onPhysicsFrame, Addbullet does works well at onReleaseFrame.
			var _firePointAdjusted = new Vector3(_worldPoint.x, BASE_FIRE_HEIGHT, _worldPoint.z);
			// The reference is kept so that later physics steps can reposition the shield and a
			// release can destroy it.
			_currentChargeShieldBullet = addBulletObject(chargeShieldBullet);
			_currentChargeShieldBullet.transform.position = _firePointAdjusted;
		}
		
		protected Vector3 getBulletScale(float _charge) {
			// With the defaults, a charge of 1.2 gives (1.2-0.4)/(2.0-0.4) = 0.5, so the scale is
			// (1.5, 1.5, 1).
			float _scaleLerp = (_charge - scaleStartingCharge) / (maxCharge - scaleStartingCharge);
			return Vector3.Lerp(minimumScale, maximumScale, _scaleLerp);
		}
	}
}
