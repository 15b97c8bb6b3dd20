/*
 * Spawns one bullet when a touch begins and inflates it with held time, growing its scale, life
 * and damage, then launches it when the touch lifts or the charge passes maxCharge. onTouchInput
 * creates the bullet through justCreateBullet and afterwards keeps it under the finger.
 * onPhysicsFrame adds time to _sustainedCharge, reapplies the charge each step and calls release.
 * Charge-dependent values go through getLerp, which maps the charge between scaleStartingCharge
 * and scaleMaxOutCharge.
 */
using UnityEngine;
using System;

namespace Game.Weaponry.Weapons {

  // A weapon that charges bullets prior to fire them.
  // These bullets become enlarged while the player holds the trigger input.
  // The bullet is fired when the player releases the input.
  public class ChargingInflaterWeapon : BasicWeapon {
    /// <summary>
    /// Below this charge every lerped value sits at its minimum, and at scaleMaxOutCharge it
    /// reaches its maximum.
    /// </summary>
    public float scaleStartingCharge = 0.4f;
    public float scaleMaxOutCharge = 1.4f;
    /// <summary>
    /// Passing this charge while the touch is still held fires the bullet automatically.
    /// </summary>
    public float maxCharge = 2f;
    /// <summary>
    /// Lerped by charge and added to fireAngleJittering at release; the sum never drops below zero.
    /// </summary>
    public float minAngleJitteringPenalty = 0f;
    public float maxAngleJitteringPenalty = 0f;

    public Vector3 minScale = new Vector3(1f, 1f, 1f);
    public Vector3 maxScale = new Vector3(2f, 2f, 1f);

    public float minFireSpeed = -1f;  // Fire speed depends on current charge
    public float maxFireSpeed = -1f;
    public float minDamage = -1f;     // Damage depends on current charge (include sustained damage)
    public float maxDamage = -1f;
    public float minLife = -1f;       // Bullet lifetime depends on current charge
    public float maxLife = -1f;
    public float minLifeTime = -1f;   // Life time means max moving range of bullets
    public float maxLifeTime = -1f;
    
    protected bool _isCharging;
    protected bool _touchInputOnLastFrame;
    protected float _sustainedCharge;
    protected Vector3 _firePoint;

    /// <summary>
    /// The bullet being inflated. It is null when idle or when no shot slot was free.
    /// </summary>
    protected Bullet _holdingShot;
    
    public override void onTouchInput(Vector3 _worldPoint) {
      _touchInputOnLastFrame = true;
      _lastTouchedPoint = _worldPoint;

      _firePoint = _worldPoint;
      
      if (!_isCharging && _fireDelay <= 0f) {
        _isCharging = true;

        // If no slot is free, charging still starts with no bullet, and the next physics frame
        // cancels it.
        _nextShotIndex = findEmptyBulletIndex();
        if (concurrentShotLimit <= 0 || _nextShotIndex != -1) {
          // The cooldown is set at creation, but it only counts down once charging ends.
          _fireDelay = delayBetweenFire;
          _holdingShot = justCreateBullet(_firePoint);
        }
      } else {
        if (_holdingShot != null) {
          moveHoldingBulletToHand();
        }
      }
    }
    
    public override void onTouchEnd(Vector3 _worldPoint) {
      _touchInputOnLastFrame = false;
    }

    public override void onPhysicsFrame() {
      if (_isCharging) {
        if (_holdingShot != null) {
          if (_touchInputOnLastFrame) {
            // The comparison is strict, so the bullet is released on the first step after the
            // charge has passed maxCharge.
            if (_sustainedCharge > maxCharge) {
              release();
            } else {
              _sustainedCharge += Time.fixedDeltaTime;
              applyCharge(_holdingShot, _sustainedCharge);
            }
          } else {
            release();
          }
        } else {
          cancelCharge();
        }
      } else {
        _fireDelay -= Time.fixedDeltaTime;
      }
    }

    protected void moveHoldingBulletToHand() {
      Vector3 _p = _holdingShot.transform.position;
      _p.x = _firePoint.x + _holdingShot.firePositionOffset.x;
      _holdingShot.gameObject.transform.position = _p;
    }

    protected Bullet justCreateBullet(Vector3 _worldPoint) {
      GameObject _g = addBulletObject(bulletToFire);
      Vector3 _p = new Vector3(_worldPoint.x, _worldPoint.y, _worldPoint.z);
      _p.y = firePositionHeight;

      setBulletFirePosition(_g, _p + firePositionOffset, firePositionOffset);
      // Uses the current charge, normally 0 after cancelCharge, so the bullet starts at the
      // minimum values.
      setBulletLifeTimeAndDamage(_g, getLerp(_sustainedCharge, minLife, maxLife), 9999f, getLerp(_sustainedCharge, minDamage, maxDamage));

      _g.transform.localScale = getLerp(_sustainedCharge, minScale, maxScale);
      
      if (_nextShotIndex != -1) {
        _firedShots[_nextShotIndex] = _g;
      }
      
      Bullet _b = _g.GetComponent<Bullet>();
      if (_b != null) {
        // This fraction uses maxCharge rather than scaleMaxOutCharge and is not clamped. At charge
        // 0 with the defaults it is (0 - 0.4) / 1.6 = -0.25.
        _b.applyCharge((_sustainedCharge - scaleStartingCharge) / (maxCharge - scaleStartingCharge));
        _b.forceUpdateWhileSleeping = true;
      }

      countWeaponFireChallenge();

      return _b;
    }
    
    protected void applyCharge(Bullet _b, float _charge) {
      setBulletLifeTimeAndDamage(_b.gameObject, getLerp(_charge, minLife, maxLife), 9999f, getLerp(_charge, minDamage, maxDamage));

      // Bullets of this type grow only their scalingPart transform, leaving the root scale alone.
      if (_b is Game.Weaponry.Bullets.SeparatedExplosiveBullet) {
        Game.Weaponry.Bullets.SeparatedExplosiveBullet _sb = (Game.Weaponry.Bullets.SeparatedExplosiveBullet)_b;
        _sb.scalingPart.localScale = getLerp(_charge, minScale, maxScale);
      } else {
        _b.gameObject.transform.localScale = getLerp(_charge, minScale, maxScale);
      }
      
      _b.applyCharge((_charge - scaleStartingCharge) / (maxCharge - scaleStartingCharge));
    }

    protected virtual void release() {
      float _fCurAngleJittering = fireAngleJittering + getLerp(_sustainedCharge, minAngleJitteringPenalty, maxAngleJitteringPenalty);
      if (_fCurAngleJittering < 0f) {
        _fCurAngleJittering = 0f;
      }

      float _fa = fireAngle + UnityEngine.Random.Range(-_fCurAngleJittering, _fCurAngleJittering);
      float _fs = Mathf.Sin(Mathf.Deg2Rad * _fa);
      float _fc = Mathf.Cos(Mathf.Deg2Rad * _fa);
      float _fm = getLerp(_sustainedCharge, minFireSpeed, maxFireSpeed);
      Vector2 _fp = new Vector2(-_fm * _fs, _fm * _fc);
      setBulletVelocity(_holdingShot.gameObject, _fp);
      
      float _lt = getLerp(_sustainedCharge, minLifeTime, maxLifeTime);
      if (_lt < 0f) {
        _lt = 3f;
      }
      _holdingShot.setBulletLifetime(_lt);
      _holdingShot.onReleasedHolding(this);

      // Captured before cancelCharge clears _holdingShot, so the effect plays where the bullet
      // left.
      Vector3 _releasePosition = _holdingShot.transform.position;

      cancelCharge();

      playFireFX(_releasePosition);
    }

    protected void cancelCharge() {
      _holdingShot = null;
      _isCharging = false;
      _sustainedCharge = 0f;
    }
    
    protected float getLerp(float _charge, float _min, float _max) {
      // Mathf.Lerp clamps the fraction to 0..1. With the defaults, a charge of 0.9 gives 0.5, and
      // anything under 0.4 gives the minimum.
      return Mathf.Lerp(_min, _max, (_charge - scaleStartingCharge) / (scaleMaxOutCharge - scaleStartingCharge));
    }

    protected Vector3 getLerp(float _charge, Vector3 _min, Vector3 _max) {
      return Vector3.Lerp(_min, _max, (_charge - scaleStartingCharge) / (scaleMaxOutCharge - scaleStartingCharge));
    }
    
    public override void onWeaponEnabled(Vector3 _worldPoint, int _weaponIndex) {
      base.onWeaponEnabled(_worldPoint, _weaponIndex);

      // Only forgets the held bullet; the object itself is not destroyed here.
      cancelCharge();
    }
  }
}
