/*
 * A magazined fan shot. One fire call spawns the whole fan, then spends magazineCostPerShot once
 * for the volley, not once per bullet.
 */
using UnityEngine;

namespace Game.Weaponry.Weapons
{
    public class MagazinedMultishotWeapon : MagazinedBasicWeapon
    {
        public Bullet centerBullet;

        public int _fireAmount = 3;
        public float fireSpread = 10f;

        public override void fire(Vector3 _worldPoint)
        {
            multiFire(_worldPoint);

            consumeMagazine(magazineCostPerShot);
            // A shot during a reload restarts its timer.
            if (_isReloading)
            {
                resetReload();
            }
            updateCurrentMagazineCount();
        }

        protected void multiFire(Vector3 _worldPoint)
        {
            // The spawn height is fixed at BASE_FIRE_HEIGHT instead of the touch y.
            Vector3 _firePoint = new Vector3(_worldPoint.x, BASE_FIRE_HEIGHT, _worldPoint.z);
            
            float _baseAngle = fireAngle + UnityEngine.Random.Range(-fireAngleJittering, fireAngleJittering);
            for (int i = 0; i < _fireAmount; i++)
            {
                // Offsets are centred on the base angle: 3 bullets at fireSpread 10 get -10, 0 and
                // +10 degrees.
                float _angle = fireSpread * (i - (_fireAmount - 1) / 2f) + _baseAngle;

                float _sin = Mathf.Sin(Mathf.Deg2Rad * _angle);
                float _cos = Mathf.Cos(Mathf.Deg2Rad * _angle);

                // Rotates _baseBulletSpeed by the angle with the standard 2D rotation.
                Vector2 _speed = new Vector2(
                    _baseBulletSpeed.x * _cos - _baseBulletSpeed.y * _sin,
                    _baseBulletSpeed.x * _sin + _baseBulletSpeed.y * _cos);

                GameObject _fired;

                // Any bullet within one fireSpread of zero gets centerBullet: 4 bullets at spread
                // 10 with no base angle sit at -15, -5, 5, 15, so both inner ones qualify.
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
        }
    }
}
