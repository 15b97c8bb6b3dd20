/*
 * Ramps up a spray while the touch is held. Over maxHoldingDuration seconds the fire delay, bullet
 * speed and angle jitter move from their Start values toward their max values. Releasing resets
 * the hold time and the fire delay. Reloads are held off while touching.
 */
using UnityEngine;

namespace Game.Weaponry.Weapons
{
	public class HoldingSprayWeapon : MagazinedBasicWeapon {
		
		public float maxDelayBetweenFire = 0.05f;
		public float maxBulletSpeed = 50.0f;
		public float maxFireAngleJittering = 60.0f;
		public float maxHoldingDuration = 5.0f;
		
		protected bool _touchInputOnLastFrame;
		protected float _baseFireDelay;
		protected float _baseBulletSpeedValue;
		protected float _baseFireAngleJittering;
		
		protected float _currentHoldingTime;
		
		
		protected override void Start () {
			base.Start ();
			
			// The base values are captured before any lerp overwrites these public fields, and
			// they stay the reference for every ramp.
			_baseFireDelay = delayBetweenFire;
			_baseBulletSpeedValue = bulletSpeed;
			_baseFireAngleJittering = fireAngleJittering;
		}
		
		public override void onTouchInput(Vector3 _worldPoint) {
			_touchInputOnLastFrame = true;
			
			base.onTouchInput(_worldPoint);
		}
		
		public override void onTouchEnd(Vector3 _worldPoint) {
			_touchInputOnLastFrame = false;
			_currentHoldingTime = 0;
			
			//Reset FireTime.
			delayBetweenFire = _baseFireDelay;
			
			base.onTouchEnd(_worldPoint);
		}
		
		public override void onPhysicsFrame () {
			base.onPhysicsFrame ();
			
			if(_touchInputOnLastFrame) {
				_currentHoldingTime += Time.fixedDeltaTime;
				
				//Lerp speed.
				delayBetweenFire = Mathf.Lerp(_baseFireDelay, maxDelayBetweenFire, _currentHoldingTime / maxHoldingDuration);
			}
		}
		
		public override void fire (Vector3 _worldPoint)
		{
			// The speed and jitter are not reset on release. They are recomputed here on every
			// shot, and the hold time is 0 after release, so the next shot uses the base values
			// again.
			bulletSpeed = Mathf.Lerp(_baseBulletSpeedValue, maxBulletSpeed, _currentHoldingTime / maxHoldingDuration);
			fireAngleJittering = Mathf.Lerp(_baseFireAngleJittering, maxFireAngleJittering, _currentHoldingTime / maxHoldingDuration);
			
			base.fire (_worldPoint);
		}
		
		protected override void reload() {
			// Calls from the base physics step are ignored while touching, so a reload starts only
			// after the touch ends.
			if(!_touchInputOnLastFrame) {
				base.reload();
			}
		}
		
		public override void onWeaponEnabled(UnityEngine.Vector3 _worldPoint, int _weaponIndex) {
			base.onWeaponEnabled(_worldPoint, _weaponIndex);
			
			_currentHoldingTime = 0;
			_touchInputOnLastFrame = false;
		}
	}
}
