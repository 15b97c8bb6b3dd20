/*
 * Fires _fireAmount bullets at once in a fan around a randomly jittered base angle. All share one
 * spawn point and the same stats, and the volley counts as one fire.
 */
using UnityEngine;

namespace Game.Weaponry.Weapons
{
    public class MultishotWeapon : Weapon
    {
        public float fireAngle;
        public float fireAngleJittering;
        public bool turnBulletByAngle;
        public Bullet centerBullet;

        public int _fireAmount = 3;
        public float fireSpread = 10f;
        
        public override void fire(Vector3 _worldPoint)
        {
            // The spawn height is fixed at BASE_FIRE_HEIGHT instead of the touch y.
            Vector3 _firePoint = new Vector3(_worldPoint.x, BASE_FIRE_HEIGHT, _worldPoint.z);
            
            float _baseAngle = fireAngle + UnityEngine.Random.Range(-fireAngleJittering, fireAngleJittering);
            for (int i = 0; i < _fireAmount; i++)
            {
                // Centred offsets: 3 bullets at fireSpread 10 get -10, 0 and +10 degrees from the
                // base angle.
                float _angle = fireSpread * (i - (_fireAmount - 1) / 2f) + _baseAngle;

                float _sin = Mathf.Sin(Mathf.Deg2Rad * _angle);
                float _cos = Mathf.Cos(Mathf.Deg2Rad * _angle);

                // Standard 2D rotation of _baseBulletSpeed by the bullet's angle.
                Vector2 _speed = new Vector2(
                    _baseBulletSpeed.x * _cos - _baseBulletSpeed.y * _sin,
                    _baseBulletSpeed.x * _sin + _baseBulletSpeed.y * _cos);

                GameObject _fired;

                // Any bullet within one fireSpread of zero gets centerBullet. With 4 bullets,
                // spread 10 and no base angle, the offsets -15, -5, 5, 15 give it to both inner
                // bullets.
                if (centerBullet != null && Mathf.Abs(_angle) < fireSpread)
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
