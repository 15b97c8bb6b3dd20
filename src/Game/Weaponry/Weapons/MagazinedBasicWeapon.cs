/*
 * Adds a magazine and reload cycle to the basic weapon. Unless the unlimited-magazine boost is on,
 * each shot consumes magazineCostPerShot. The physics step counts down an active reload and
 * refills the magazine when it ends. With no reload active, it starts one when the magazine is
 * empty, or when non-full if allowNonEmptyReload is set. If requiresNonTapToReload is set, it
 * waits until the touch is released. Firing during a reload restarts the timer. After any shot,
 * the next reload also includes reloadStartupTime. Every change is pushed to the HUD counter.
 */
using UnityEngine;
using Game.UI;

namespace Game.Weaponry.Weapons
{
	public class MagazinedBasicWeapon : BasicWeapon {
		public int magazineSize = 6;
		public int magazineCostPerShot = 1;
		public int filledBulletsPerReload = -1;
		public float reloadTime = 1.4f;
		public float reloadStartupTime;
		
		public bool allowNonEmptyReload;
		public bool requiresNonTapToReload;
		
		protected int _currentMagazine;
		
		protected float _reloadDelay;
		protected bool _isReloading;
		protected bool _isFirstReloading;
		
		protected Vector3 _firePoint;
		
		protected bool _touchedAtLastFrame;
		
		protected override void Start () {
			base.Start ();
			
			updateCurrentMagazineCount();
		}
		
		public override void onTouchInput(Vector3 _worldPoint) {
			_firePoint = _worldPoint;
			_touchedAtLastFrame = true;
			
			//For effect...
			if(_currentMagazine >= magazineCostPerShot) {
				// The base touch handler runs only when a full shot's cost is available.
				base.onTouchInput(_worldPoint);
			}
		}
		
		public override void onTouchEnd(Vector3 _worldPoint) {
			base.onTouchEnd (_worldPoint);
			_touchedAtLastFrame = false;
		}
		
		public override void onPhysicsFrame ()
		{
			base.onPhysicsFrame ();
			
			if(_isReloading == true) {
				_reloadDelay -= Time.fixedDeltaTime;
				
				if(_reloadDelay <= 0) {
					finishReload();
				}
				
				updateCurrentMagazineCount();
			}
			else {
				//non-tap-to-reload handling!
				if(!requiresNonTapToReload || !_touchedAtLastFrame) {
					// With magazineSize 6, an empty magazine always reloads, while a magazine
					// holding 3 reloads only if allowNonEmptyReload is set.
					if(allowNonEmptyReload || _currentMagazine <= 0) {
						if(_currentMagazine < magazineSize)
							reload();
					}
				}
			}
		}
		
		public override void fire(Vector3 _worldPoint)
		{
			base.fire (_worldPoint);
			
			consumeMagazine(magazineCostPerShot);
			
			_isFirstReloading = true;
			if(_isReloading)
				resetReload();
			
			updateCurrentMagazineCount();
			
			countWeaponFireChallenge();
		}
		
		protected void consumeMagazine(int _amount) {
			if(!Boosts.UnlimitedMagazineBoost.isEnabled) {
				_currentMagazine -= _amount;
			}
		}
		
		protected virtual void reload() {
			if(!_isReloading) {
				_isReloading = true;
				
				// With reloadTime 1.4 and a startup of 0.5, the first reload after shooting takes
				// 1.9 seconds. Chained partial reloads without a shot in between take 1.4 seconds.
				_reloadDelay = reloadTime + (_isFirstReloading ? reloadStartupTime : 0);
				updateCurrentMagazineCount();
			}
		}
		
		protected virtual void resetReload() {
			if(_isReloading) {
				_reloadDelay = reloadTime + (_isFirstReloading ? reloadStartupTime : 0);
				updateCurrentMagazineCount();
			}
		}
		
		protected virtual void finishReload() {
			if(_isReloading) {
				_isReloading = false;
				
				// A negative fill amount refills completely. Otherwise the fill is added and
				// capped: size 6, 4 loaded and a fill of 3 gives 6.
				if(filledBulletsPerReload < 0) {
					_currentMagazine = magazineSize;
				}
				else {
					_currentMagazine += filledBulletsPerReload;
					if(_currentMagazine > magazineSize) {
						_currentMagazine = magazineSize;
					}
				}
				
				updateCurrentMagazineCount();
				
				// Clearing the flag drops the startup delay from the next reload unless a shot
				// sets it again.
				_isFirstReloading = false;
			}
		}
		
		protected virtual void updateCurrentMagazineCount() { 
			//Show reload gauge.
			if(_isReloading && _currentMagazine <= 0 && filledBulletsPerReload < 0) {
				
				// The gauge appears only for a full refill from empty. With the startup delay
				// included it starts below zero: a delay of 1.9 with reloadTime 1.4 gives -0.357.
				var _gaugeValue = 1.0f - _reloadDelay / reloadTime;
				
				InGameHUD.updateMagazineStatus(_gaugeValue);
			}
			//Display currentMag.
			else {
				InGameHUD.updateMagazineStatus(_currentMagazine, magazineSize, false);
			}
		}
		
		public override void onWeaponEnabled (Vector3 _worldPoint, int _weaponIndex)
		{
			base.onWeaponEnabled (_worldPoint, _weaponIndex);
			
			_isReloading = false;
			_isFirstReloading = true;
			
			_touchedAtLastFrame = false;
			
			// Enabling always starts with a full magazine and no reload running.
			_currentMagazine = magazineSize;
			
			InGameHUD.useMagazineCounter(magazineSize);
			updateCurrentMagazineCount();
		}
		
		public override void onWeaponDisabled (Vector3 _worldPoint, int _weaponIndex)
		{
			base.onWeaponDisabled (_worldPoint, _weaponIndex);
		}
		
		public override int fillBulletByRatio(int _fillAmount, float _fillRatio, bool _allowNegative = false){
			base.fillBulletByRatio (_fillAmount, _fillRatio, _allowNegative);
			// The fixed amount is added to a rounded-up share of the magazine: amount 1, ratio
			// 0.25 and size 6 give 1+2 = 3. The returned value is this sum, even when the cap adds
			// fewer rounds.
			int _fillSum = _fillAmount + Mathf.CeilToInt(magazineSize * _fillRatio);
			
			if(_fillSum > 0 || _allowNegative) {
				_currentMagazine += _fillSum;
				if(_currentMagazine > magazineSize) {
					_currentMagazine = magazineSize;
				}
				updateCurrentMagazineCount();
				
				return _fillSum;
			}
			else {
				return 0;
			}
		}
	}
}
