/*
 * Turns ordinary bullet hits into target locks and answers each lock with one homing bullet once
 * the touch is lifted. Start builds a fixed pool of maxLockon LockedObject slots. onBulletHit
 * fills a free slot when a non-homing bullet hits, and frees the slot whose missile made a homing
 * hit. Each physics frame every slot updates its mark, and while no touch is held fireLasers
 * launches a homing bullet for each locked slot that has none yet. The optional counter label
 * follows the finger and shows how many slots are free.
 */
using UnityEngine;
using System.Collections.Generic;

using Game.Objects;
using Game.Weaponry.Bullets;

namespace Game.Weaponry.Weapons {

  // A weapon that locks-on the target automatically.
  // The lock-on mark updates itself if the locking target moves.
  // The fire action happens as long as at least one target has lock-on.
  // A lock-on mark will be invalidated when the laser for the target hit anothe other hostile.
  public class ChargingLockLaserWeapon : BasicWeapon {
    public int maxLockon = 8;
    public GameObject lockMarkPrefab;
    public Transform lockMarkParent;
    public float fireLaserAngle = 180f;
    public float fireLaserSpread = 10f;
    public float laserBulletSpeed = 40f;

    public HomingBullet homingBullet;
    
    public UILabel shotCounterText;

    /// <summary>
    /// Slot pool built once in Start. Every loop indexes it up to maxLockon, which assumes the
    /// count used in Start.
    /// </summary>
    private List<LockedObject> _lasers;
    private Vector2 _baseLaserBulletSpeed;
    private bool _touchInputOnLastFrame;
    private Vector3 _firePoint;
    
    // Use this for initialization
    protected override void Start() {
      base.Start();

      _lasers = new List<LockedObject>();
      for (int i = 0; i < maxLockon; ++i) {
        _lasers.Add(new LockedObject(lockMarkPrefab, lockMarkParent));
      }
      // Unrotated laser velocity, straight along +y; fireLasers rotates it for each shot.
      _baseLaserBulletSpeed = new Vector2(0f, laserBulletSpeed);
    }

    public override void onBulletHit(Bullet _b, HostileObject _against) {
      base.onBulletHit(_b, _against);
      
      if (_b is HomingBullet) {
        for (int i = 0; i < maxLockon; ++i) {
          // Matches the hit bullet to the slot that fired it and frees that slot.
          if (_lasers[i].firedMissile == _b.gameObject) {
            _lasers[i].onLaserHit();
            break;
          }
        }
      } else {
        // Any other bullet's hit locks the first free slot onto the hostile, even one already
        // locked in another slot. With all slots busy the hit is ignored.
        LockedObject _lo = findAvailableLock();
        if (_lo != null) {
          _lo.lockOnTarget(_against.gameObject);
        }
      }
    }
    
    private LockedObject findAvailableLock() {
      for (int i = 0; i < maxLockon; ++i) {
        if (!_lasers[i].isActive) {
          return _lasers[i];
        }
      }
      return null;
    }
    
    private int countFreeLocks() {
      int _ret = 0;
      for (int i = 0; i < maxLockon; ++i) {
        if (!_lasers[i].isActive) {
          ++_ret;
        }
      }
      return _ret;
    }
    
    public override void onTouchInput(Vector3 _worldPoint) {
      base.onTouchInput(_worldPoint);
      
      _touchInputOnLastFrame = true;
      _firePoint = _worldPoint;
    }
    
    public override void onTouchEnd(Vector3 _worldPoint) {
      base.onTouchEnd(_worldPoint);
      
      _touchInputOnLastFrame = false;
    }
    
    public override void onPhysicsFrame() {
      base.onPhysicsFrame();

      for (int i = 0; i < maxLockon; ++i) {
        _lasers[i].onFrame();
      }

      // Runs every frame without a held touch, so a lock made while the finger is up is answered
      // on the same frame.
      if (!_touchInputOnLastFrame) {       // released
        fireLasers(_firePoint);
      }
      
      if (shotCounterText != null) {
        updateCurrentShotCount();
      }
    }
    
    private bool fireLasers(Vector3 _worldPoint) {
      // Lasers always spawn at the fixed BASE_FIRE_HEIGHT under the finger.
      Vector3 _fp = new Vector3(_worldPoint.x, BASE_FIRE_HEIGHT, _worldPoint.z);
      float _fa = fireLaserAngle;
      int _fired = 0;
      
      for (int i = 0; i < maxLockon; ++i) {
        // Only locked slots without a missile fire, so each lock gets at most one shot until it is
        // freed.
        if (_lasers[i].isActive && _lasers[i].firedMissile == null) {
          ++_fired;
          // Offsets fan out on alternating sides using integer division. With spread 10, the 1st
          // to 5th shots get +10, -20, +20, -30 and +30 degrees from fireLaserAngle.
          float _angle = fireLaserSpread * (_fired / 2 + 1) * (_fired % 2 == 0 ? -1 : 1) + _fa;
          float _sinAngle = Mathf.Sin(Mathf.Deg2Rad * _angle);
          float _cosAngle = Mathf.Cos(Mathf.Deg2Rad * _angle);
          // Rotates (0, laserBulletSpeed) by the angle; at the default 180 degrees it is (0,
          // -speed).
          Vector2 _bsp = new Vector2(_baseLaserBulletSpeed.x * _cosAngle - _baseLaserBulletSpeed.y * _sinAngle, _baseLaserBulletSpeed.x * _sinAngle + _baseLaserBulletSpeed.y * _cosAngle);
          
          GameObject _go = addBulletObject(homingBullet);
          _go.transform.position = _fp;
          setBulletVelocity(_go, _bsp);
  
          setBulletLifeTimeAndDamage(_go, bulletLife, bulletLifeTime, bulletDamage);
          if (turnBulletByAngle) {
            rotateBullet(_go, _angle);
          }
          HomingBullet _b = _go.GetComponent<HomingBullet>();
          if (_b != null) {
            _b.setTarget(_lasers[i].lockedTarget);
          }
          
          // Marks the slot as fired so onFrame can free it once the missile is gone.
          _lasers[i].onFired(_go);
        }
      }

      return _fired > 0;
    }
    
    public override void onWeaponEnabled(Vector3 _worldPoint, int _weaponIndex) {
      base.onWeaponEnabled(_worldPoint, _weaponIndex);

      if (shotCounterText != null) {
        shotCounterText.gameObject.SetActive(true);
      }
    }

    public override void onWeaponDisabled(Vector3 _worldPoint, int _weaponIndex) {
      base.onWeaponDisabled(_worldPoint, _weaponIndex);

      if ( shotCounterText != null) {
        shotCounterText.gameObject.SetActive(false);
      }
    }

    private void updateCurrentShotCount() {
      if (shotCounterText != null) {
        Vector3 _pos = shotCounterText.transform.position;
        _pos.x = _firePoint.x;
        shotCounterText.transform.position = _pos;
        
        // Shows the number of free slots, that is, the locks still available.
        shotCounterText.text = countFreeLocks().ToString();
      }
    }
  }
  
  /// <summary>
  /// One lock slot, holding its target, the on-screen mark that follows that target and the homing
  /// bullet sent at it. The mark is created once and recreated if it has been destroyed.
  /// </summary>
  internal class LockedObject {
    public GameObject lockedTarget;
    public GameObject lockMark;
    public GameObject firedMissile;
    public bool isActive;
    public bool isShotFired;

    private GameObject _lockMarkPrefab;
    private Transform _lockMarkParent;
    
    public LockedObject(GameObject _prefab, Transform _parent) {
      _lockMarkPrefab = _prefab;
      _lockMarkParent = _parent;

      checkForLockMark();
    }

    private void checkForLockMark() {
      if (lockMark == null) {
        // NGUITools.AddChild creates the mark under the parent, and the mark stays hidden until a
        // lock.
        lockMark = NGUITools.AddChild(_lockMarkParent.gameObject, _lockMarkPrefab);
        lockMark.SetActive(false);
      }
    }
    
    public void lockOnTarget(GameObject _target) {
      // An active slot ignores new targets.
      if (!isActive) {
        checkForLockMark();
        
        lockedTarget = _target;
        lockMark.transform.position = lockedTarget.transform.position;
        
        isActive = true;
        lockMark.SetActive(true);
      }
    }

    public void onFired(GameObject _missile) {
      if (isActive) {
        firedMissile = _missile;
        // isShotFired tells a slot that has never fired apart from one whose missile has since
        // been destroyed.
        isShotFired = true;
      }
    }
    
    public void onLaserHit() {
      if (isActive) {
        reset();
      }
    }
    
    public void onFrame() {
      if (isActive) {
        checkForLockMark();
        
        if (lockedTarget != null) {
          // A destroyed target, or a fired missile that no longer exists, frees the slot. Unity's
          // == treats destroyed objects as null.
          if (isShotFired && firedMissile == null) {
            reset();
          } else {
            lockMark.transform.position = lockedTarget.transform.position;
          }
        } else {
          reset();
        }
      }
    }
    
    /// <summary>
    /// Returns the slot to the free pool and hides its mark.
    /// </summary>
    private void reset() {
      lockedTarget = null;
      firedMissile = null;
      lockMark.SetActive(false);
      isActive = false;
      isShotFired = false;
    }
    
  }
}
