/*
 * Fires bursts of fan-shaped volleys whose bullet count grows by one per volley, 1, 2, 3 for
 * burstSize 3. With reversePyramid the count shrinks instead, 3, 2, 1. A touch arms a burst only
 * once the burst cooldown has run out. Each physics frame then fires one volley when the fire
 * delay allows, aimed at the latest touch point.
 */
using UnityEngine;

namespace Game.Weaponry.Weapons
{
    public class PyramidShotWeapon : Weapon
    {
        public float fireAngle;
        public float fireAngleJittering;
        public bool turnBulletByAngle;
        public Bullet centerBullet;

        public bool reversePyramid;

        private int _fireAmount = 3;
        public int burstSize = 3;
        public float delayBetweenBurst = 2f;
        public float fireSpread = 10f;

        private int _remainingBurst;
        private float _burstDelay;
        private Vector3 _firePoint;

        public override void onTouchInput(Vector3 _worldPoint)
        {
            _firePoint = _worldPoint;
            if (_burstDelay <= 0)
            {
                _remainingBurst = burstSize;
                // The cooldown starts with the burst, so delayBetweenBurst also covers the time
                // the volleys take.
                _burstDelay = delayBetweenBurst;
            }
        }

        public override void onPhysicsFrame()
        {
            base.onPhysicsFrame();
            _burstDelay -= Time.fixedDeltaTime;

            checkForFire();
        }

        private void checkForFire()
        {
            if (_remainingBurst > 0 && _fireDelay <= 0f)
            {   
                _fireDelay = delayBetweenFire;
                // Computed before fire decrements _remainingBurst: with burstSize 3 the first
                // volley sees 3 remaining, giving 1 bullet normally or 3 reversed.
                _fireAmount = reversePyramid ? _remainingBurst : (burstSize - _remainingBurst + 1);
                fire(_firePoint);
            }
        }

        public override void fire(Vector3 _worldPoint)
        {
            _remainingBurst--;

            Vector3 _firePoint = new Vector3(_worldPoint.x, BASE_FIRE_HEIGHT, _worldPoint.z);
            
            float _baseAngle = fireAngle + UnityEngine.Random.Range(-fireAngleJittering, fireAngleJittering);
            for (int i = 0; i < _fireAmount; i++)
            {
                // Offsets are symmetric around the base angle: 2 bullets at fireSpread 10 sit at
                // -5 and +5. With no base angle the half-open window [-5, 5) below gives
                // centerBullet only to the -5 one.
                float _angle = fireSpread * (i - (_fireAmount - 1) / 2f) + _baseAngle;

                float _sin = Mathf.Sin(Mathf.Deg2Rad * _angle);
                float _cos = Mathf.Cos(Mathf.Deg2Rad * _angle);

                // Standard 2D rotation of _baseBulletSpeed by the bullet's angle.
                Vector2 _speed = new Vector2(
                    _baseBulletSpeed.x * _cos - _baseBulletSpeed.y * _sin,
                    _baseBulletSpeed.x * _sin + _baseBulletSpeed.y * _cos);

                GameObject _fired;

                // The centre bullet goes to the one bullet whose final angle is within half a
                // fireSpread of zero, which a nonzero fireAngle or jitter can shift.
                if (centerBullet != null && _angle >= -fireSpread / 2f && _angle < fireSpread / 2f)
                {
                    _fired = addBulletObject(centerBullet);
                }
                else
                {
                    _fired = addBulletObject(bulletToFire);
                }
                _fired.transform.position = _firePoint;
                setBulletVelocity(_fired, _speed);
                setBulletLifeTimeAndDamage(_fired, bulletLife, bulletLifeTime, bulletDamage);

                if (turnBulletByAngle)
                {
                    rotateBullet(_fired, _angle);
                }
            }

            playFireFX(_firePoint);
            countWeaponFireChallenge();
        }
    }
}
