/*
 * Raises the weapon's level as the last game's reward coins pass each threshold in levelProps.
 * Each level's modifier overwrites the weapon's firing, reload, magazine and bullet settings. The
 * check runs after every shot, and enabling the weapon reapplies level 0 and then every level
 * already reached.
 */
using UnityEngine;
using Game.FX;
using Game.UI;

namespace Game.Weaponry.Weapons
{
	public class CoinLevelWeapon : MagazinedBasicWeapon {
		
		public WeaponPropertyModifier[] levelProps;
		
		public GameObject levelUpFX;
		public float levelUpFXPosition = 6.0f;
		
		protected int _currentLevel;
		
		public override void onWeaponEnabled(Vector3 _worldPoint, int _weaponIndex)
		{
			base.onWeaponEnabled (_worldPoint, _weaponIndex);
			
			if(levelProps != null && levelProps.Length > 0) {
				// Level 0 props are applied on enable, then the levels already reached again.
				applyProps(levelProps[0]);
				// _currentLevel survives disable and enable, so the levels are replayed in order
				// and the highest level's settings win. This loop expects levelProps to have an
				// entry for every reached level.
				for(int i = 1; i <= _currentLevel; i++) {
					applyProps(levelProps[i]);
				}
			}
		}
		
		public override void fire(Vector3 _worldPoint)
		{
			base.fire (_worldPoint);
			
			findLevel(_worldPoint);
		}
		
		protected void findLevel(Vector3 _worldPoint) {
			if(levelProps != null && levelProps.Length > 0 && GameResult.lastGame != null) {
				// The thresholds must rise with the level, because the loop stops at the first one
				// not met. With requirements [0, 100, 300], level 0 and 150 coins, level 1 is
				// applied and the loop stops at level 2.
				for(int i = _currentLevel + 1, length = levelProps.Length;i < length;i ++) {
					if(GameResult.lastGame.rewardCoins >= levelProps[i].requirementValue) {
						onLevelUp(i, levelProps[i], _worldPoint);
					}
					else {
						break;
					}
				}
			}
		}

		protected void onLevelUp(int _level, WeaponPropertyModifier _prop, Vector3 _worldPoint) {
			applyProps(_prop);
			
			_currentLevel = _level;
			
			if(_level > 0 && levelUpFX != null) {
				var _position = _worldPoint;
				_position.y = levelUpFXPosition;
				
				NGUIFXContainer.instantiate(levelUpFX, _position);
			}
		}
		
		protected void applyProps(WeaponPropertyModifier _p) {
			// Zero, negative or null fields mean "keep the current value", so a modifier can
			// change a single property.
			if(_p.fireDelay > 0) {
				delayBetweenFire = _p.fireDelay;
			}
			
			if(_p.reloadTime > 0) {
				reloadTime = _p.reloadTime;
			}
			
			if(_p.reloadStartupDelay > 0) {
				reloadStartupTime = _p.reloadStartupDelay;
			}
			
			if(_p.magazineSize > 0) {
				magazineSize = _p.magazineSize;
				// A new magazine size also refills the magazine completely and re-sizes the HUD
				// counter.
				_currentMagazine = magazineSize;
				
				InGameHUD.useMagazineCounter(magazineSize);
				updateCurrentMagazineCount();
			}
			
			if(_p.bulletToFire != null) {
				bulletToFire = _p.bulletToFire;
			}
		}
	}
}
