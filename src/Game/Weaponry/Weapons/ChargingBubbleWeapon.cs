/*
 * Accumulates bubble bullets while the touch is held and launches them all together when it lifts,
 * with each bubble drawn from a magazine that reloads only between charges. onTouchInput starts a
 * charge once the fire delay has run out, then keeps the held bubbles under the finger.
 * onPhysicsFrame adds time to _sustainedCharge and spawns a bubble through justCreateBullet each
 * time a chargePerBubble step is reached. onTouchEnd prunes destroyed bubbles and calls release,
 * which gives every held bubble its velocity, lifetime and upward float before cancelCharge
 * empties the list and restarts the fire delay. Reload timing and the HUD counter work from
 * _currentMagazine, _reloadDelay and the two reload flags.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using Game.Boosts;
using Game.Objects;
using Game.UI;
using Game.Weaponry.Bullets;

namespace Game.Weaponry.Weapons {
  
  // A weapon which holds the bullet until the player release it.
  public class ChargingBubbleWeapon : BasicWeapon {
      
    public float maxCharge = 2f;
    /// <summary>
    /// Seconds of held touch per bubble. With a 0.02 fixed step, 0.15 is crossed after 8 steps
    /// (0.16), and the 0.01 remainder carries into the next bubble.
    /// </summary>
    public float chargePerBubble = 0.15f;
    public int maximumHoldingBubbles = 15;
    public Vector3 minScale = new Vector3(1f, 1f, 1f);
    public Vector3 maxScale = new Vector3(2f, 2f, 1f);
    public float minFireSpeed = -1f;
    public float maxFireSpeed = -1f;
    public float minDamage = -1f;
    public float maxDamage = -1f;
    public float minLife = -1f;
    public float maxLife = -1f;
    /// <summary>
    /// A negative lifetime range makes release fall back to 3 seconds, and the defaults of -1 give
    /// exactly that.
    /// </summary>
    public float minLifeTime = -1f;
    public float maxLifeTime = -1f;
    /// <summary>
    /// Turned into a negative gravityScale at release, so a bubble drifts upward at a rate between
    /// minFloating and maxFloating.
    /// </summary>
    public float minFloating = 0.05f;
    public float maxFloating = 0.2f;
    public float downwardTargetSpeedRetain = 0.4f;
    public float minReflectPower = 2f;
    public float maxReflectPower = 6f;
    /// <summary>
    /// Sets the size of the random ring each new bubble is placed in, scaled by how many bubbles
    /// are already held.
    /// </summary>
    public float bulletHoldingRadius = 0.1f;
    /// <summary>
    /// Bubbles created during the current charge, in spawn order. Entries read as null once Unity
    /// destroys them, and release expects them pruned first.
    /// </summary>
    protected List<Bullet> _holdingShots = new List<Bullet>();

    // below are copies of BaseWeapon for magazine.
    // The original System sucks and we cannot just simply abstract variables / functions like virtual.
    public int magazineSize = 40;
    public int magazineCostPerShot = 1;
    public int filledBulletsPerReload = 1;
    public float reloadTime = 0.1f;
    public float reloadStartupTime = 0f;            // When the player start to auto-reload
    public bool allowNonEmptyReload = false;
    public bool requiresNonTapToReload = false;
    /// <summary>
    /// Shots left. Each bubble consumes some, and finishReload and fillBulletByRatio refill it with
    /// an upper clamp at magazineSize.
    /// </summary>
    protected int _currentMagazine;
    protected float _reloadDelay;
    protected bool _isReloading;
    protected bool _isFirstReloading;               // It affect the time of auto-reloading

    protected bool _isCharging;
    private bool _touchInputOnLastFrame;
    private float _sustainedCharge;
    private Vector3 _firePoint;

    // Use this for initialization
    protected override void Start () {
      base.Start();
      updateCurrentMagazineCount();
    }
    
    public override void onTouchInput(Vector3 _worldPoint) {
      _touchInputOnLastFrame = true;
      _lastTouchedPoint = _worldPoint;

      // Remembered for the physics step, which spawns new bubbles at this point.
      _firePoint = _worldPoint;
      
      if (_isCharging) {
        filterDeadHoldingShots();
        moveHoldingBulletsToHand();
      } else {
        // A charge begins only after the previous release's delay has run out, and the first
        // bubble waits for the next physics frame.
        if (_fireDelay <= 0f) {
          _isCharging = true;
        }
      }
    }
    
    public override void onTouchEnd(Vector3 _worldPoint) {
      // Requiring some charge skips a touch that ended before any physics frame ran. Pruning first
      // matters because release does not check entries for null.
      if (_touchInputOnLastFrame && _isCharging && _sustainedCharge > 0f) {
        filterDeadHoldingShots();
        release();
      }
      _touchInputOnLastFrame = false;
    }

    public override void onPhysicsFrame() {
      if (_isCharging) {
        filterDeadHoldingShots();
        
        if (_touchInputOnLastFrame) {
          _sustainedCharge += Time.fixedDeltaTime;

          // At most one bubble is made per physics step, and a larger backlog carries over to the
          // following steps.
          if (_sustainedCharge >= chargePerBubble) {  
            if (_currentMagazine >= magazineCostPerShot) {
              _nextShotIndex = findEmptyBulletIndex();
              // With no concurrent limit the slot lookup is ignored; otherwise a free slot in
              // _firedShots is required.
              if (concurrentShotLimit <= 0 || _nextShotIndex != -1) {
                Bullet _b = justCreateBullet(_firePoint);
                if (_b != null) {
                  _holdingShots.Add(_b);
                  _sustainedCharge -= chargePerBubble;
                } else {
                  // When justCreateBullet gives null, for instance because the holding cap is
                  // reached, pinning the charge keeps it from growing without bound and lets a
                  // bubble follow as soon as there is room.
                  _sustainedCharge = chargePerBubble;
                }
              }
            }
          }
        }
      } else {
        // The fire delay and all reload progress advance only while not charging.
        _fireDelay -= Time.fixedDeltaTime;
        
        if (_isReloading) {
          _reloadDelay -= Time.fixedDeltaTime;
          if (_reloadDelay <= 0f) {
            finishReload();
          }
          // Refreshed every step so the HUD progress fraction follows _reloadDelay.
          updateCurrentMagazineCount();
        } else {
          // A reload starts only when tapping does not block it (or the finger is up), when the
          // magazine is empty or partial reloads are allowed, and when the magazine is not already
          // full.
          if (!requiresNonTapToReload || !_touchInputOnLastFrame) {
            if (allowNonEmptyReload || _currentMagazine <= 0) {
              if (_currentMagazine < magazineSize) {
                reload();
              }
            }
          }
        }
      }
    }
    
    protected void filterDeadHoldingShots() {
      // Walks backwards so RemoveAt does not shift an unvisited entry. Unity's == reports
      // destroyed objects as null.
      for (int i = _holdingShots.Count - 1; i >= 0; --i) {
        if (_holdingShots[i] == null) { // the bullet might be died after a while
          _holdingShots.RemoveAt(i);
        }
      }
    }

    protected void moveHoldingBulletsToHand() {
      for (int i = 0, _imax = _holdingShots.Count; i < _imax; ++i) {
        if (_holdingShots[i] != null) {
          Vector3 pos = _holdingShots[i].transform.position;
          // Only x follows the finger plus each bullet's own offset; y is left alone so bubbles
          // keep their height.
          pos.x = _firePoint.x + _holdingShots[i].firePositionOffset.x;
          _holdingShots[i].gameObject.transform.position = pos;
        }
      }
    }
    
    protected Bullet justCreateBullet(Vector3 _worldPoint) {
      if (_holdingShots.Count < maximumHoldingBubbles) {
        consumeMagazine(magazineCostPerShot);
        // Any shot arms the startup delay again for the next reload, and a reload in progress
        // restarts from its full delay.
        _isFirstReloading = true;
        if (_isReloading) {
          resetReload();
        }

        updateCurrentMagazineCount();

        GameObject _g = addBulletObject(bulletToFire);
        Vector3 _p = new Vector3(_worldPoint.x, _worldPoint.y, _worldPoint.z);
        // The height is fixed no matter where the touch is.
        _p.y = firePositionHeight;
        
        // To distribute the holding bullets into the 2D plane
        float _holdCount = (float)_holdingShots.Count;
        // The ring radius lies between half and all of bulletHoldingRadius times the bubbles
        // already held. With 0.1 and 4 held that is 0.2 to 0.4, and the first bubble sits exactly
        // on the fire point.
        float _dr = UnityEngine.Random.Range(bulletHoldingRadius * _holdCount / 2f, bulletHoldingRadius * _holdCount);
        float _da = UnityEngine.Random.Range(0f, 2 * Mathf.PI);
        Vector3 _dp = new Vector3(_dr * Mathf.Cos(_da), _dr * Mathf.Sin(_da), 0f);
        
        setBulletFirePosition(_g, _p + firePositionOffset + _dp, firePositionOffset + _dp);
        // A 9999 lifetime keeps the bubble alive while it is held, and release assigns the real
        // lifetime.
        setBulletLifeTimeAndDamage(_g, minLife, 9999f, minDamage);

        // One random factor is used for all axes, so the scale stays proportional between minScale
        // and maxScale.
        _g.transform.localScale = getRandom(minScale, maxScale);
        
        if (_nextShotIndex != -1) {
          _firedShots[_nextShotIndex] = _g;
        }
        
        playFireFX(_g.transform.position);
        
        countWeaponFireChallenge();
        
        return _g.GetComponent<Bullet>();
      } else {
        return null;
      }
    }

    protected void release() {
      for (int i = 0, _imax = _holdingShots.Count; i < _imax; ++i) {
        // Each bubble gets its own jittered angle and speed. The vector (-m·sin a, m·cos a) points
        // straight up at 0 degrees and toward -x at 90.
        float _fa = fireAngle + UnityEngine.Random.Range(-fireAngleJittering, fireAngleJittering);
        float _fs = Mathf.Sin(Mathf.Deg2Rad * _fa);
        float _fc = Mathf.Cos(Mathf.Deg2Rad * _fa);
        float _fm = UnityEngine.Random.Range(minFireSpeed, maxFireSpeed);
        Vector2 _fp = new Vector2(-_fm * _fs, _fm * _fc);
        setBulletVelocity(_holdingShots[i].gameObject, _fp);
        
        float _lt = UnityEngine.Random.Range(minLifeTime, maxLifeTime);
        if (_lt < 0f) {
          _lt = 3f;
        }
        _holdingShots[i].setBulletLifetime(_lt);
        _holdingShots[i].retainDownwardTargetSpeed = downwardTargetSpeedRetain;
        _holdingShots[i].setBulletReflectPower(UnityEngine.Random.Range(minReflectPower, maxReflectPower));
        
        Rigidbody2D _rigid = _holdingShots[i].gameObject.GetComponent<Rigidbody2D>();
        if (_rigid != null) {
          // Negative gravity between -maxFloating and -minFloating, which is -0.2 to -0.05 with
          // the defaults.
          _rigid.gravityScale = UnityEngine.Random.Range(-maxFloating, -minFloating);
        }

        _holdingShots[i].onReleasedHolding(this);
      }
      
      // Emptying the list leaves the bubbles to their own motion, and the fire delay only starts
      // counting here.
      cancelCharge();

      playFireSFX();
    }

    protected void cancelCharge() {
      _holdingShots.Clear();
      _isCharging = false;
      _sustainedCharge = 0f;
      _fireDelay = delayBetweenFire;
    }
    
    protected Vector3 getRandom(Vector3 _min, Vector3 _max) {
      return Vector3.Lerp(_min, _max, UnityEngine.Random.Range(0f, 1f));
    }
    
    public override void onWeaponEnabled(Vector3 _worldPoint, int _weaponIndex) {
      base.onWeaponEnabled(_worldPoint, _weaponIndex);
      
      // copies from BasicReloadWeapon
      cancelCharge();
      
      // Overrides the delay cancelCharge just set, so a freshly enabled weapon can charge at once
      // with a full magazine.
      _fireDelay = 0f;
      
      _isReloading = false;
      _isFirstReloading = true;
      _currentMagazine = magazineSize;
      InGameHUD.useMagazineCounter(magazineSize);
      
      updateCurrentMagazineCount();
    }
    
    // Added new functions for controlling magazine.
    
    protected void consumeMagazine(int _amount) {
      // With UnlimitedMagazineBoost on, shots cost nothing.
      if (!UnlimitedMagazineBoost.isEnabled) {
        _currentMagazine -= _amount;
      }
    }
    
    protected virtual void reload() {
      if (!_isReloading) {
        _isReloading = true;
        // The startup time is added only for the first reload after a shot. With reloadTime 0.1
        // and startup 0.5, the first reload takes 0.6 seconds and later ones in the same chain
        // take 0.1.
        _reloadDelay = reloadTime + (_isFirstReloading ? reloadStartupTime : 0f);
        updateCurrentMagazineCount();
      }
    }
    
    protected virtual void resetReload() {
      if (_isReloading) {
        // Restarts the countdown without leaving the reloading state.
        _reloadDelay = reloadTime + (_isFirstReloading ? reloadStartupTime : 0f);
        updateCurrentMagazineCount();
      }
    }

    protected virtual void finishReload() {
      if (_isReloading) {
        _isReloading = false;
        // A negative fill count means one reload refills everything. Otherwise it adds that many
        // and clamps, so 39 of 40 plus 1 gives 40.
        if (filledBulletsPerReload < 0) {
          _currentMagazine = magazineSize;
        } else {
          _currentMagazine += filledBulletsPerReload;
          if (_currentMagazine > magazineSize) {
            _currentMagazine = magazineSize;
          }
        }
        updateCurrentMagazineCount();
        // Follow-up reloads in the same chain skip the startup time.
        _isFirstReloading = false;
      }
    }
    
    protected virtual void updateCurrentMagazineCount() {
      // In full-refill mode with an empty magazine, the HUD shows reload progress as 1 -
      // delay/reloadTime, so 0.025 left of 0.1 shows 0.75. Otherwise it shows the count.
      if (_isReloading && _currentMagazine <= 0 && filledBulletsPerReload < 0) {
        float _v = 1f - _reloadDelay / reloadTime;
        InGameHUD.updateMagazineStatus(_v);
      } else {
        InGameHUD.updateMagazineStatus(_currentMagazine, magazineSize, false);
      }
    }

    // Used by revive feature to give retracted revive bullets
    public override int fillBulletByRatio(int _fillAmount, float _fillRatio, bool _allowNegative = false) {
      // The base result is discarded, and this method fills _currentMagazine itself.
      base.fillBulletByRatio(_fillAmount, _fillRatio, _allowNegative);
      
      // A flat amount plus a share of a full magazine, rounded up: 2 plus 0.25 of 40 gives 12.
      int _t = _fillAmount + Mathf.CeilToInt(magazineSize * _fillRatio);
      // Zero or negative totals change nothing and return 0 unless _allowNegative is set. The
      // magazine is clamped only at the top, and the returned value is the computed total before
      // clamping.
      if (_t > 0 || _allowNegative) {
        _currentMagazine += _t;
        if (_currentMagazine > magazineSize) {
          _currentMagazine = magazineSize;
        }
        updateCurrentMagazineCount();
      } else {
        return 0;
      }
      return _t;
    }
  }
}
