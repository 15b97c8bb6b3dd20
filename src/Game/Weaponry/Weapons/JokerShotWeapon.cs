/*
 * Fires volleys whose bullet count grows by one on each call, from 1 up to fireAmount, and then
 * wraps back to 1. Only the wrap sets the fire delay, so the shots within a cycle follow each
 * other without it. Each volley costs as many rounds as it has bullets. A single-bullet volley may
 * roll for a critical bullet.
 */
using UnityEngine;

namespace Game.Weaponry.Weapons
{
	public class JokerShotWeapon : MagazinedBasicWeapon {
		public int fireAmount = 3;
		public float fireSpread = 10.0f;
		
		public float singleCriticalChance = 0.1f;
		
		[Header("This weapon ignores magazine cost per shot")]
		public Bullet centerBullet;
		public Bullet criticalBullet;
		
		public Bullet[] plainBullets;
		
		private int _currentShotAmount = 1;
		
		public override void fire(Vector3 _worldPoint)
		{
			// The cost equals the bullets in this volley, and a volley may overdraw the magazine,
			// which is clamped to 0.
			consumeMagazine(_currentShotAmount);
			if(_currentMagazine < 0){
				_currentMagazine = 0;
			}
			//Target fire point.
			var _firePointAdjusted = new Vector3(_worldPoint.x, BASE_FIRE_HEIGHT, _worldPoint.z);
			float _baseAngle = fireAngle + UnityEngine.Random.Range(-fireAngleJittering, fireAngleJittering);
			//Shot amount is amount of 'Increased' one frame.
			for(int i = 0 ; i < _currentShotAmount ; i ++) {
				//Bullet speed & matrix.
				float _angle = fireSpread * (i - (_currentShotAmount - 1) / 2.0f) + _baseAngle;
				float _angleSin = Mathf.Sin(Mathf.Deg2Rad * _angle);
				float _angleCos = Mathf.Cos(Mathf.Deg2Rad * _angle);
				var _velocity = new Vector2(_baseBulletSpeed.x * _angleCos - _baseBulletSpeed.y * _angleSin, _baseBulletSpeed.x * _angleSin + _baseBulletSpeed.y * _angleCos);
				
				//CriticalShot.
				GameObject _bullet;
				
				// A critical bullet can only appear in a one-bullet volley, with probability
				// singleCriticalChance.
				if(criticalBullet != null && _currentShotAmount == 1 && UnityEngine.Random.Range(0.0f, 1.0f) < singleCriticalChance) {
					_bullet = addBulletObject(criticalBullet);
				}
				else {
					// The plain bullet type depends on the volley size. A three-bullet volley with
					// two plain types uses index (3-1)%2 = 0.
					_bullet = addBulletObject(plainBullets[(_currentShotAmount - 1) % plainBullets.Length]);
				}
				
				// The bullet is placed directly at BASE_FIRE_HEIGHT, with no firePositionHeight or
				// offset.
				_bullet.transform.position = _firePointAdjusted;
				setBulletVelocity(_bullet, _velocity);
				setBulletLifeTimeAndDamage(_bullet, bulletLife, bulletLifeTime, bulletDamage);
				
				if(turnBulletByAngle == true) {
					rotateBullet(_bullet, _angle);
				}
				
			}
			
			_currentShotAmount ++;
			if(_currentShotAmount > fireAmount) {
				_currentShotAmount = 1;
				_fireDelay = delayBetweenFire;
			}
			// Any reload in progress restarts with the startup delay, and an empty magazine starts
			// a reload at once.
			_isFirstReloading = true;
			if(_isReloading)
				resetReload();
			else if(_currentMagazine <= 0)
				reload();

			updateCurrentMagazineCount();
			
			//Don't response to increasing shot amount.
			playFireFX(_firePointAdjusted);
			countWeaponFireChallenge();
		}
	}
}
