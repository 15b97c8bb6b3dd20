/*
 * Builds charge while the touch is held and, on release, fires a fan of bullets whose count
 * depends on that charge. Past chargeShieldBuildTime a shield bullet appears and is kept at
 * BASE_FIRE_HEIGHT under the finger, and if it is destroyed the charge restarts from zero.
 * onPhysicsFrame sets _fireAmount before calling fire, which reads it to lay out the fan.
 */
using UnityEngine;

using Game.Weaponry.Bullets;

namespace Game.Weaponry.Weapons {
  
  // A weapon that charges energy to create a multi-shot.
  // If the weapon is charged for certain amount, it gives a "shield" around the charged point.
  // Bullets are fired as it meets the required energy.
  public class ChargingMultishotWeapon : Weapon {

    public float chargeShieldBuildTime = 1f;
    public float fireSpread = 10f;
    public float requiredChargePerShot = 0.4f;
    public int maximumShotsPerRelease = 4;

    public Bullet chargeShieldBullet;
    public float fireAngle;
    public float fireAngleJittering;
    public bool turnBulletByAngle;

    public Bullet centerBullet;
    
    private bool _touchInputOnLastFrame;
    private float _sustainedCharge;
    private Vector3 _firePoint;
    /// <summary>
    /// The shot count read by fire; it keeps the last release's value between releases.
    /// </summary>
    private int _fireAmount = 3;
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
      if (_touchInputOnLastFrame) {
        _sustainedCharge += Time.fixedDeltaTime;
        if (chargeShieldBullet != null) {
          if (_shieldActivated) {
            if (_currentChargeShieldBullet == null) {
              // A destroyed shield only compares equal to null, so clearing the field drops the
              // stale reference. Losing the shield also costs the whole charge.
              _currentChargeShieldBullet = null;
              _shieldActivated = false;
              _sustainedCharge = 0f;
            } else {
              _currentChargeShieldBullet.transform.position = new Vector3(_firePoint.x, BASE_FIRE_HEIGHT, _firePoint.z);
            }
          } else {
            if (_sustainedCharge >= chargeShieldBuildTime) {
              makeShieldBullet(_firePoint);
              _shieldActivated = true;
            }
          }
        }
      } else {
        // A release below the threshold fires nothing and leaves the charge and the shield as they
        // are.
        if (_sustainedCharge >= requiredChargePerShot) {
          // Counts whole multiples of requiredChargePerShot, capped at maximumShotsPerRelease: a
          // charge of 1.0 at 0.4 gives 2 shots, and 2.0 gives 5, which is capped to 4.
          _fireAmount = Mathf.FloorToInt(_sustainedCharge / requiredChargePerShot);
          if (_fireAmount > maximumShotsPerRelease) {
            _fireAmount = maximumShotsPerRelease;
          }
          if (_fireAmount > 0) {
            fire(_firePoint);
          }
          _sustainedCharge = 0f;
          
          if (_currentChargeShieldBullet != null) {
            Destroy(_currentChargeShieldBullet);
            _currentChargeShieldBullet = null;
          }
        }
      }
    }
    
    public override void fire(Vector3 _worldPoint) {
      Vector3 _fp = new Vector3(_worldPoint.x, BASE_FIRE_HEIGHT, _worldPoint.z);
      float _fa = fireAngle + UnityEngine.Random.Range(-fireAngleJittering, fireAngleJittering);
      for (int i = 0; i < _fireAmount; ++i) {
        // Spreads shots symmetrically around the jittered angle: 3 shots at spread 10 get -10, 0
        // and +10, and 4 shots get -15, -5, +5 and +15.
        float _angle = fireSpread * (i - (_fireAmount - 1) / 2f) + _fa;
        float _sinAngle = Mathf.Sin(Mathf.Deg2Rad * _angle);
        float _cosAngle = Mathf.Cos(Mathf.Deg2Rad * _angle);
        // Rotates _baseBulletSpeed by the shot angle.
        Vector2 _bsp = new Vector2(_baseBulletSpeed.x * _cosAngle - _baseBulletSpeed.y * _sinAngle, _baseBulletSpeed.x * _sinAngle + _baseBulletSpeed.y * _cosAngle);
        
        GameObject _go;
        // The test uses the absolute angle, not the offset. With fireAngle 0 and no jitter, the
        // middle shot of 3 and the inner two of 4 use centerBullet.
        if (centerBullet != null && Mathf.Abs(_angle) < fireSpread) {
          _go = addBulletObject(centerBullet);
        } else {
          _go = addBulletObject(bulletToFire);
        }
        
        _go.transform.position = _fp;

        setBulletVelocity(_go, _bsp);
        
        setBulletLifeTimeAndDamage(_go, bulletLife, bulletLifeTime, bulletDamage);
        if (turnBulletByAngle) {
          rotateBullet(_go, _angle);
        }
      }

      playFireFX(_fp);

      countWeaponFireChallenge();
    }

    public void makeShieldBullet(Vector3 _worldPoint) {
      Vector3 _fp = new Vector3(_worldPoint.x, BASE_FIRE_HEIGHT, _worldPoint.z);
      _currentChargeShieldBullet = addBulletObject(chargeShieldBullet);
      _currentChargeShieldBullet.transform.position = _fp;
    }
  }
}
