/*
 * A hold-to-charge weapon that spends one round per shot. A touch spawns a bullet that stays under
 * the touch. Each physics frame the touch lasts adds fixedDeltaTime to _sustainedCharge and
 * rescales the bullet's size, life and damage. The shot is released with charge-dependent speed,
 * spread and lifetime when the touch ends or the charge passes maxCharge. The fire delay and the
 * reload timer only advance on frames when nothing is charging. Magazine changes are followed by
 * updateCurrentMagazineCount so the HUD shows the new state.
 */
using UnityEngine;

namespace Game.Weaponry.Weapons
{
    public class MagazinedChargingInflaterWeapon : BasicWeapon
    {
        public float minAngleJitteringPenalty;
        public float maxAngleJitteringPenalty;

        /// <summary>
        /// getLerp starts leaving the min values at scaleStartingCharge and reaches the max values
        /// at scaleMaxOutCharge. maxCharge is the auto-release threshold and the end of the range
        /// passed to Bullet.applyCharge.
        /// </summary>
        public float scaleStartingCharge = 0.4f;
        public float scaleMaxOutCharge = 1.4f;
        public float maxCharge = 2f;

        public Vector3 minScale = new Vector3(1f, 1f, 1f);
        public Vector3 maxScale = new Vector3(2f, 2f, 1f);

        public float minFireSpeed = -1f;
        public float maxFireSpeed = -1f;

        public float minDamage = -1f;
        public float maxDamage = -1f;

        /// <summary>
        /// Life is passed with damage to setBulletLifeTimeAndDamage, while LifeTime below is the
        /// seconds set on release; a negative interpolated lifetime falls back to 3 seconds.
        /// </summary>
        public float minLife = -1f;
        public float maxLife = -1f;

        public float minLifeTime = -1f;
        public float maxLifeTime = -1f;

        /// <summary>
        /// _isCharging can be true with _holdingShot null when no bullet slot was free; the next
        /// onPhysicsFrame then cancels the charge.
        /// </summary>
        protected bool _isCharging;
        /// <summary>
        /// Set by every touch and cleared only by onTouchEnd, so it stays true while the touch is
        /// held.
        /// </summary>
        protected bool _touchInputOnLastFrame;
        /// <summary>
        /// Reset to 0 by cancelCharge, and a new bullet is only created when no charge is running,
        /// so every bullet starts at charge 0.
        /// </summary>
        protected float _sustainedCharge;
        protected Vector3 _firePoint;
        protected Bullet _holdingShot;

        public bool forceZeroGravityWhileCharging;
        /// <summary>
        /// Saved when the bullet is created and restored on release; one field is enough because
        /// only one shot is held at a time.
        /// </summary>
        protected float _cachedGravity;

        public int magazineSize = 6;
        /// <summary>
        /// Negative means a finished reload refills the whole magazine; a positive value adds that
        /// many rounds, capped at magazineSize.
        /// </summary>
        public int filledBulletsPerReload = -1;
        public float reloadTime = 1.4f;
        /// <summary>
        /// Added to reloadTime only while _isFirstReloading is set, which is after a shot or after
        /// the weapon is enabled.
        /// </summary>
        public float reloadStartupTime = 0f;
        public bool allowNonEmptyReload = false;
        public bool requiresNonTapToReload = false;
        protected int _currentMagazine;
        protected float _reloadDelay;
        protected bool _isReloading;
        protected bool _isFirstReloading;

        protected override void Start()
        {
            base.Start();

            updateCurrentMagazineCount();
        }

        public override void onTouchInput(Vector3 _worldPoint)
        {
            _touchInputOnLastFrame = true;
            _lastTouchedPoint = _worldPoint;
            _firePoint = _worldPoint;

            // A new charge needs no charge in progress, an expired fire delay and at least one
            // round; otherwise later touches only drag the held bullet.
            if (!_isCharging
                && _fireDelay <= 0f
                && _currentMagazine > 0)
            {
                _isCharging = true;
                _nextShotIndex = findEmptyBulletIndex();

                // A concurrentShotLimit of zero or less skips the slot check. If no slot is free,
                // no bullet is made and no round is spent.
                if (concurrentShotLimit <= 0 || _nextShotIndex != -1)
                {
                    _fireDelay = delayBetweenFire;
                    _holdingShot = justCreateBullet(_firePoint);
                }
            }
            else if (_holdingShot != null)
            {
                moveHoldingBulletToHand();
            }
        }

        public override void onTouchEnd(Vector3 _worldPoint)
        {
            _touchInputOnLastFrame = false;
        }

        public override void onPhysicsFrame()
        {
            // While charging, the fire delay and reload timer are frozen; they only count down in
            // the else branch.
            if (_isCharging)
            {
                if (_holdingShot != null)
                {
                    if (_touchInputOnLastFrame)
                    {
                        // The charge is compared before it is increased, so with maxCharge 2 and
                        // steps of 0.02 the release comes after roughly 100 frames.
                        if (_sustainedCharge > maxCharge)
                        {
                            release();
                        }
                        else
                        {
                            _sustainedCharge += Time.fixedDeltaTime;

                            applyCharge(_holdingShot, _sustainedCharge);
                        }
                    }
                    else
                    {
                        release();
                    }
                }
                else
                {
                    // No bullet to hold, because no slot was free or the spawned object had no
                    // Bullet component, so the charge state is reset.
                    cancelCharge();
                }
            }
            else
            {
                // Not clamped, so it keeps going negative while idle; any value at or below 0 lets
                // the next touch fire.
                _fireDelay -= Time.fixedDeltaTime;

                if (_isReloading)
                {
                    _reloadDelay -= Time.fixedDeltaTime;
                    if (_reloadDelay <= 0f)
                    {
                        finishReload();
                    }

                    updateCurrentMagazineCount();
                }
                else if (allowNonEmptyReload && _currentMagazine < magazineSize)
                {
                    reload();
                }
            }
        }

        protected void moveHoldingBulletToHand()
        {
            // Only x follows the touch, offset by the bullet's own firePositionOffset.x; y and z
            // keep their spawn values.
            Vector3 finalPos = _holdingShot.transform.position;
            finalPos.x = _firePoint.x + _holdingShot.firePositionOffset.x;

            _holdingShot.gameObject.transform.position = finalPos;
        }

        protected Bullet justCreateBullet(Vector3 _worldPoint)
        {
            consumeMagazine(1);
            // A shot marks the next reload as a first one, so the reload restarted or started
            // below includes reloadStartupTime.
            _isFirstReloading = true;
            // Shooting during a reload restarts its timer; using the last round starts a reload.
            if (_isReloading)
            {
                resetReload();
            }
            else if (_currentMagazine <= 0)
            {
                reload();
            }
            updateCurrentMagazineCount();

            GameObject firedBullet = addBulletObject(bulletToFire);

            Vector3 firePoint = new Vector3(_worldPoint.x, _worldPoint.y, _worldPoint.z);
            firePoint.y = firePositionHeight;
            setBulletFirePosition(firedBullet, firePoint + firePositionOffset, firePositionOffset);

            // With charge 0 and the default scaleStartingCharge of 0.4, getLerp's factor is
            // negative and clamps to 0, giving minLife and minDamage. 9999 is the lifetime while
            // the bullet is held; release sets the charge-based one.
            setBulletLifeTimeAndDamage(
                firedBullet, 
                getLerp(_sustainedCharge, minLife, maxLife),
                9999f,
                getLerp(_sustainedCharge, minDamage, maxDamage));

            if (_nextShotIndex != -1)
            {
                _firedShots[_nextShotIndex] = firedBullet;
            }

            Bullet toFire = firedBullet.GetComponent<Bullet>();

            if (toFire != null)
            {
                // This ratio uses maxCharge and is not clamped here: at charge 0 with the defaults
                // it is (0 - 0.4) / (2 - 0.4) = -0.25.
                toFire.applyCharge((_sustainedCharge - scaleStartingCharge) / (maxCharge - scaleStartingCharge));
                toFire.forceUpdateWhileSleeping = true;
                // Exploding bullets scale only their scalingPart; other bullets scale the whole
                // object.
                if (toFire is Bullets.SeparatedExplosiveBullet)
                {
                    Bullets.SeparatedExplosiveBullet _e = toFire as Bullets.SeparatedExplosiveBullet;
                    _e.scalingPart.localScale = getLerp(_sustainedCharge, minScale, maxScale);
                }
                else
                {
                    toFire.gameObject.transform.localScale = getLerp(_sustainedCharge, minScale, maxScale);
                }
            }

            // Gravity of the first child Rigidbody2D is zeroed while held, and release restores
            // the cached value.
            if (forceZeroGravityWhileCharging)
            {
                Rigidbody2D rb = firedBullet.GetComponentInChildren<Rigidbody2D>();
                if (rb != null)
                {
                    _cachedGravity = rb.gravityScale;
                    rb.gravityScale = 0f;
                }
            }

            playFireFX(firedBullet.transform.position);
            countWeaponFireChallenge();

            // May be null if the object has no Bullet component; the round is already spent, and
            // onPhysicsFrame cancels the charge.
            return toFire;
        }

        /// <summary>
        /// Recomputes every charge-driven property each frame, while the lifetime stays 9999 until
        /// release. With the defaults, charge 0.9 gives factor 0.5 and scale (1.5, 1.5, 1), and
        /// Bullet.applyCharge gets (0.9 - 0.4) / 1.6 = 0.3125.
        /// </summary>
        protected void applyCharge(Bullet _b, float _charge)
        {
            setBulletLifeTimeAndDamage(
                _b.gameObject, 
                getLerp(_charge, minLife, maxLife),
                9999f,
                getLerp(_charge, minDamage, maxDamage));

            if (_b is Bullets.SeparatedExplosiveBullet)
            {
                Bullets.SeparatedExplosiveBullet _e = _b as Bullets.SeparatedExplosiveBullet;
                _e.scalingPart.localScale = getLerp(_charge, minScale, maxScale);
            }
            else
            {
                _b.gameObject.transform.localScale = getLerp(_charge, minScale, maxScale);
            }

            _b.applyCharge((_charge - scaleStartingCharge) / (maxCharge - scaleStartingCharge));
        }

        protected virtual void release()
        {
            // Longer charges widen the spread by the interpolated penalty; a negative total is
            // clamped to 0 so the random range is never inverted.
            float _angleJitter = fireAngleJittering + getLerp(_sustainedCharge, minAngleJitteringPenalty, maxAngleJitteringPenalty);
            if (_angleJitter < 0f)
            {
                _angleJitter = 0f;
            }
            float _angle = fireAngle + UnityEngine.Random.Range(-_angleJitter, _angleJitter);

            // Angle 0 gives a straight upward velocity (0, speed); positive angles lean toward
            // negative x.
            float _sin = Mathf.Sin(Mathf.Deg2Rad * _angle);
            float _cos = Mathf.Cos(Mathf.Deg2Rad * _angle);

            // With minFireSpeed 5 and maxFireSpeed 15, charge 0.9 gives a speed of 10. Both
            // default to -1, which gives a speed of -1 at any charge.
            float _speed = getLerp(_sustainedCharge, minFireSpeed, maxFireSpeed);
            Vector2 _velocity = new Vector2(-_speed * _sin, _speed * _cos);

            setBulletVelocity(_holdingShot.gameObject, _velocity);

            float _lifetime = getLerp(_sustainedCharge, minLifeTime, maxLifeTime);
            if (_lifetime < 0f)
            {
                _lifetime = 3f;
            }
            _holdingShot.setBulletLifetime(_lifetime);

            if (forceZeroGravityWhileCharging)
            {
                Rigidbody2D rb = _holdingShot.gameObject.GetComponentInChildren<Rigidbody2D>();
                if (rb != null)
                {
                    rb.gravityScale = _cachedGravity;
                }
            }

            _holdingShot.onReleasedHolding(this);

            // cancelCharge comes last because every step above reads _holdingShot and
            // _sustainedCharge.
            cancelCharge();
        }

        /// <summary>
        /// Only forgets the bullet; it is neither released nor destroyed here.
        /// </summary>
        protected void cancelCharge()
        {
            _holdingShot = null;
            _isCharging = false;
            _sustainedCharge = 0f;
        }

        /// <summary>
        /// The factor is 0 at scaleStartingCharge and 1 at scaleMaxOutCharge, and Mathf.Lerp clamps
        /// it. With the defaults, charge 0.9 gives (0.9 - 0.4) / (1.4 - 0.4) = 0.5, halfway between
        /// _min and _max.
        /// </summary>
        protected float getLerp(float _charge, float _min, float _max)
        {
            return Mathf.Lerp(_min, _max, (_charge - scaleStartingCharge) / (scaleMaxOutCharge - scaleStartingCharge));
        }

        /// <summary>
        /// Vector3.Lerp clamps too, so scale stops growing at scaleMaxOutCharge even while charging
        /// goes on to maxCharge.
        /// </summary>
        protected Vector3 getLerp(float _charge, Vector3 _min, Vector3 _max)
        {
            return Vector3.Lerp(_min, _max, (_charge - scaleStartingCharge) / (scaleMaxOutCharge - scaleStartingCharge));
        }

        public override void onWeaponEnabled(Vector3 _worldPoint, int _weaponIndex)
        {
            base.onWeaponEnabled(_worldPoint, _weaponIndex);

            // Drops any bullet still held, then starts with a full magazine and no reload running.
            cancelCharge();

            _isReloading = false;
            _isFirstReloading = true;
            _currentMagazine = magazineSize;

            UI.InGameHUD.useMagazineCounter(magazineSize);
            updateCurrentMagazineCount();
        }

        protected void consumeMagazine(int _amount)
        {
            if (!Boosts.UnlimitedMagazineBoost.isEnabled)
            {
                _currentMagazine -= _amount;
            }
        }

        protected virtual void reload()
        {
            // Does nothing while a reload runs, so repeated calls don't extend it. reloadTime 1.4
            // with reloadStartupTime 0.5 gives 1.9 seconds for a first reload.
            if (!_isReloading)
            {
                _isReloading = true;
                _reloadDelay = reloadTime + (_isFirstReloading ? reloadStartupTime : 0f);
                updateCurrentMagazineCount();
            }
        }

        /// <summary>
        /// Unlike reload, this restarts a running timer and does nothing when idle.
        /// </summary>
        protected virtual void resetReload()
        {
            if (_isReloading)
            {
                _reloadDelay = reloadTime + (_isFirstReloading ? reloadStartupTime : 0f);
                updateCurrentMagazineCount();
            }
        }

        protected virtual void finishReload()
        {
            if (_isReloading)
            {
                _isReloading = false;
                // Example: magazineSize 6 with 4 left and filledBulletsPerReload 3 gives 7, capped
                // to 6.
                if (filledBulletsPerReload < 0)
                {
                    _currentMagazine = magazineSize;
                }
                else
                {
                    _currentMagazine += filledBulletsPerReload;
                    if (_currentMagazine > magazineSize)
                    {
                        _currentMagazine = magazineSize;
                    }
                }
                updateCurrentMagazineCount();

                // Reloads chained from this one skip reloadStartupTime until the next shot sets
                // the flag again.
                _isFirstReloading = false;
            }
        }

        protected virtual void updateCurrentMagazineCount()
        {
            // A progress fraction is shown only during a full refill of an empty magazine.
            // reloadTime 1.4 with 0.35 left gives 0.75; a startup time can push the fraction below
            // 0 at first.
            if (_isReloading && _currentMagazine <= 0 && filledBulletsPerReload < 0)
            {
                float _percent = 1f - _reloadDelay / reloadTime;
                UI.InGameHUD.updateMagazineStatus(_percent);
            }
            else
            {
                UI.InGameHUD.updateMagazineStatus(_currentMagazine, magazineSize, false);
            }
        }

        public override int fillBulletByRatio(int _fillAmount, float _fillRatio, bool _allowNegative = false)
        {
            // The base result is discarded; this weapon's magazine fill is computed here.
            base.fillBulletByRatio(_fillAmount, _fillRatio, _allowNegative);
        
            // Example: magazineSize 6, _fillRatio 0.25 and _fillAmount 1 give 1 + ceil(1.5) = 3.
            int _actualAmount = _fillAmount + Mathf.CeilToInt(magazineSize * _fillRatio);

            // Amounts of zero or less apply only with _allowNegative; only the upper bound is
            // clamped.
            if (_actualAmount > 0 || _allowNegative)
            {
                _currentMagazine += _actualAmount;
                if (_currentMagazine > magazineSize)
                {
                    _currentMagazine = magazineSize;
                }

                updateCurrentMagazineCount();
            }
            else
            {
                return 0;
            }

            // Returns the computed amount, not how much fit after clamping.
            return _actualAmount;
        }
    }
}
