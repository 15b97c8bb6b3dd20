/*
 * A hold-to-charge weapon that pays for the shot as it grows. Creating the held bullet costs
 * magazineCostToCreate rounds, and each physics frame of charging below scaleMaxOutCharge costs
 * magazineCostToInflate more. Past scaleMaxOutCharge the charge keeps rising for free until
 * maxCharge forces release. Release also happens when the touch ends or the rounds left can't pay
 * for another step. While idle, short timed reloads top the magazine up when it falls below the
 * creation cost. The held bullet can be kept kinematic until release.
 */
using Game.UI;
using UnityEngine;

namespace Game.Weaponry.Weapons
{
    // charge up to create and keep inflating
    public class MagazinedChargingInflaterWeapon2 : BasicWeapon
    {
        public float minAngleJitteringPenalty;
        public float maxAngleJitteringPenalty;

        public float scaleStartingCharge = 0.4f;
        public float scaleMaxOutCharge = 1.4f;
        /// <summary>
        /// Between scaleMaxOutCharge and this value, charging costs nothing and getLerp values stop
        /// changing, though Bullet.applyCharge still gets a rising ratio.
        /// </summary>
        public float maxCharge = 2f;

        public Vector3 minScale = new Vector3(1f, 1f, 1f);
        public Vector3 maxScale = new Vector3(2f, 2f, 1f);

        public float minFireSpeed = -1f;
        public float maxFireSpeed = -1f;

        public float minDamage = -1f;
        public float maxDamage = -1f;

        public float minLife = -1f;
        public float maxLife = -1f;

        public float minLifeTime = -1f;
        public float maxLifeTime = -1f;

        /// <summary>
        /// _isCharging can be true with no _holdingShot when no slot was free; the next
        /// onPhysicsFrame then cancels it.
        /// </summary>
        protected bool _isCharging;
        protected bool _touchInputOnLastFrame;
        /// <summary>
        /// Reset to 0 by cancelCharge, so each new bullet is created at charge 0.
        /// </summary>
        protected float _sustainedCharge;
        protected Vector3 _firePoint;
        protected Bullet _holdingShot;

        /// <summary>
        /// With the defaults a full magazine pays for four bullet creations with no inflating, 300
        /// / 75.
        /// </summary>
        public int magazineSize = 300;
        public int magazineCostToCreate = 75;
        public int magazineCostToInflate = 1;
        /// <summary>
        /// A negative value refills the whole magazine. With the defaults, 5 rounds are added every
        /// 0.1 seconds, so going from 0 to 75 takes 15 reloads: 1.5 seconds plus reloadStartupTime
        /// once.
        /// </summary>
        public int filledBulletsPerReload = 5;
        public float reloadTime = 0.1f;
        public float reloadStartupTime = 0f;
        public bool allowNonEmptyReload = false;
        public bool requiresNonTapToReload = false;
        protected int _currentMagazine;
        protected float _reloadDelay;
        protected bool _isReloading;
        protected bool _isFirstReloading;

        /// <summary>
        /// Makes the held bullet's root Rigidbody2D kinematic until release.
        /// </summary>
        public bool bulletUsesGravity;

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

            // A new charge needs the full creation cost in the magazine, not just one round.
            if (!_isCharging
                && _fireDelay <= 0f
                && _currentMagazine >= magazineCostToCreate)
            {
                _isCharging = true;
                _nextShotIndex = findEmptyBulletIndex();

                // A concurrentShotLimit of zero or less skips the slot check; without a free slot
                // no bullet is made and nothing is spent.
                if (concurrentShotLimit <= 0 || _nextShotIndex != -1)
                {
                    _fireDelay = delayBetweenFire;
                    _holdingShot = justCreateBullet(_firePoint);
                    updateCurrentMagazineCount();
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
            if (_isCharging)
            {
                if (_holdingShot != null)
                {
                    if (_touchInputOnLastFrame)
                    {
                        // The charge is checked before it is increased. Release also happens as
                        // soon as another inflate step can't be paid for.
                        if (_sustainedCharge > maxCharge || _currentMagazine < magazineCostToInflate)
                        {
                            release();
                        }
                        else
                        {
                            // Inflating costs rounds: with steps of 0.02, going from 0 to 1.4
                            // takes about 70 steps and 70 rounds, leaving about 155 of 300 after
                            // the 75 creation cost. With the unlimited-magazine boost nothing is
                            // deducted but the charge still grows.
                            if (_sustainedCharge < scaleMaxOutCharge)
                            {
                                if (_currentMagazine >= magazineCostToInflate)
                                {
                                    consumeMagazine(magazineCostToInflate);
                                    _sustainedCharge += Time.fixedDeltaTime;

                                    updateCurrentMagazineCount();
                                }
                            }
                            else
                            {
                                // Past scaleMaxOutCharge, charging is free until maxCharge
                                // triggers release.
                                _sustainedCharge += Time.fixedDeltaTime;
                            }

                            applyCharge(_holdingShot, _sustainedCharge);
                        }
                    }
                    else if (_sustainedCharge > 0f)
                    {
                        // Only a bullet that gained some charge is released when the touch ends;
                        // one that got no charging frame stays held until a later touch charges
                        // it.
                        release();
                    }
                }
                else
                {
                    cancelCharge();
                }
            }
            else
            {
                // Not clamped, so it keeps going negative while idle.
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
                else if (requiresNonTapToReload && _touchInputOnLastFrame)
                {

                }
                else if (allowNonEmptyReload || _currentMagazine < magazineCostToCreate)
                {
                    // Reloads while below the creation cost, or on any shortfall with
                    // allowNonEmptyReload, until full. A held touch blocks this when
                    // requiresNonTapToReload is set. With the defaults, reloading stops once the
                    // magazine reaches 75 or more.
                    if (_currentMagazine < magazineSize)
                    {
                        reload();
                    }
                }
            }
        }

        protected void moveHoldingBulletToHand()
        {
            // Only x follows the touch, offset by the bullet's own firePositionOffset.x.
            Vector3 finalPos = _holdingShot.transform.position;
            finalPos.x = _firePoint.x + _holdingShot.firePositionOffset.x;

            _holdingShot.gameObject.transform.position = finalPos;
        }

        protected Bullet justCreateBullet(Vector3 _worldPoint)
        {
            // An empty magazine does not start a reload here; onPhysicsFrame starts one once no
            // charge is running.
            consumeMagazine(magazineCostToCreate);
            // The next reload then counts as a first one and includes reloadStartupTime, and a
            // running reload is restarted.
            _isFirstReloading = true;
            if (_isReloading)
            {
                resetReload();
            }
            updateCurrentMagazineCount();

            GameObject firedBullet = addBulletObject(bulletToFire);

            Vector3 firePoint = new Vector3(_worldPoint.x, _worldPoint.y, _worldPoint.z);
            firePoint.y = firePositionHeight;
            setBulletFirePosition(firedBullet, firePoint + firePositionOffset, firePositionOffset);

            // At charge 0 with the default scaleStartingCharge, getLerp's factor clamps to 0,
            // giving the min life and damage. 9999 is the lifetime while held and is replaced on
            // release.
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
                // Ratio against maxCharge, not clamped here: (0 - 0.4) / (2 - 0.4) = -0.25 at
                // creation with the defaults.
                toFire.applyCharge((_sustainedCharge - scaleStartingCharge) / (maxCharge - scaleStartingCharge));
                toFire.forceUpdateWhileSleeping = true;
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

            // A kinematic Rigidbody2D ignores gravity and forces, so the bullet stays where it was
            // spawned until release switches it back.
            if (bulletUsesGravity)
            {
                Rigidbody2D rb = firedBullet.GetComponent<Rigidbody2D>();
                if (rb != null)
                {
                    rb.isKinematic = true;
                }
            }

            playFireFX(firedBullet.transform.position);
            countWeaponFireChallenge();

            // May be null without a Bullet component; the creation cost is already spent and
            // onPhysicsFrame cancels the charge.
            return toFire;
        }

        /// <summary>
        /// Recomputes life, damage, scale and the Bullet.applyCharge ratio each frame. Charge 1.4
        /// gives factor 1, scale (2, 2, 1) and a ratio of (1.4 - 0.4) / 1.6 = 0.625.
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
            // The body becomes dynamic again before its velocity is set.
            if (bulletUsesGravity)
            {
                Rigidbody2D rb = _holdingShot.GetComponent<Rigidbody2D>();
                if (rb != null)
                {
                    rb.isKinematic = false;
                }
            }

            // A negative jitter total is clamped to 0 so the random range is never inverted.
            float _angleJitter = fireAngleJittering + getLerp(_sustainedCharge, minAngleJitteringPenalty, maxAngleJitteringPenalty);
            if (_angleJitter < 0f)
            {
                _angleJitter = 0f;
            }
            float _angle = fireAngle + UnityEngine.Random.Range(-_angleJitter, _angleJitter);

            float _sin = Mathf.Sin(Mathf.Deg2Rad * _angle);
            float _cos = Mathf.Cos(Mathf.Deg2Rad * _angle);

            // Both speed bounds default to -1, which gives a speed of -1 at any charge.
            float _speed = getLerp(_sustainedCharge, minFireSpeed, maxFireSpeed);
            Vector2 _velocity = new Vector2(-_speed * _sin, _speed * _cos);

            setBulletVelocity(_holdingShot.gameObject, _velocity);

            // Both lifetime bounds default to -1, so the 3-second fallback applies unless they are
            // set.
            float _lifetime = getLerp(_sustainedCharge, minLifeTime, maxLifeTime);
            if (_lifetime < 0f)
            {
                _lifetime = 3f;
            }
            _holdingShot.setBulletLifetime(_lifetime);

            _holdingShot.onReleasedHolding(this);

            // cancelCharge comes last because the steps above read _holdingShot and
            // _sustainedCharge.
            cancelCharge();
        }

        /// <summary>
        /// Only forgets the bullet; it is neither released nor destroyed.
        /// </summary>
        protected void cancelCharge()
        {
            _holdingShot = null;
            _isCharging = false;
            _sustainedCharge = 0f;
        }

        /// <summary>
        /// The factor is 0 at scaleStartingCharge and 1 at scaleMaxOutCharge, clamped by
        /// Mathf.Lerp; charge 0.9 with the defaults gives 0.5.
        /// </summary>
        protected float getLerp(float _charge, float _min, float _max)
        {
            return Mathf.Lerp(_min, _max, (_charge - scaleStartingCharge) / (scaleMaxOutCharge - scaleStartingCharge));
        }

        protected Vector3 getLerp(float _charge, Vector3 _min, Vector3 _max)
        {
            return Vector3.Lerp(_min, _max, (_charge - scaleStartingCharge) / (scaleMaxOutCharge - scaleStartingCharge));
        }

        public override void onWeaponEnabled(Vector3 _worldPoint, int _weaponIndex)
        {
            base.onWeaponEnabled(_worldPoint, _weaponIndex);

            // Drops any held bullet, then starts full with no reload running.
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

        /// <summary>
        /// Does nothing while a reload runs. With the defaults a first reload takes 0.1 seconds
        /// plus reloadStartupTime.
        /// </summary>
        protected virtual void reload()
        {
            if (!_isReloading)
            {
                _isReloading = true;
                _reloadDelay = reloadTime + (_isFirstReloading ? reloadStartupTime : 0f);
                updateCurrentMagazineCount();
            }
        }

        /// <summary>
        /// Restarts a running reload's timer and does nothing when idle.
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

                // Chained reloads skip reloadStartupTime until the next bullet creation sets the
                // flag again.
                _isFirstReloading = false;
            }
        }

        protected virtual void updateCurrentMagazineCount()
        {
            // With the default filledBulletsPerReload of 5 this condition is false, so the round
            // count is shown.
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
            // The base result is discarded; this weapon's fill is computed here.
            base.fillBulletByRatio(_fillAmount, _fillRatio, _allowNegative);
        
            // Example: magazineSize 300 with _fillRatio 0.1 and _fillAmount 0 gives 30.
            int _actualAmount = _fillAmount + Mathf.CeilToInt(magazineSize * _fillRatio);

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
