/*
 * Delays a bullet's launch: each velocity it is given is held back for velocityApplicationDelay
 * seconds. Start caches the inspector spin and zeroes it, so the bullet sits still without
 * turning. When the delay ends and the game is still playing, the velocity is applied, the spin is
 * restored, and the bullet is removed from its BasicWeapon's concurrent shot list.
 */
using System.Collections;
using UnityEngine;
using Util.ClassExtensions;
using Game.Weaponry.Weapons;

namespace Game.Weaponry.Bullets
{
    public class DelayedVelocityExplosiveBullet : ExplosiveBullet
    {
        public float velocityApplicationDelay = 0.2f;

        protected Vector3 _cachedSpinAngle;

        protected override void Start()
        {
            base.Start();

            _cachedSpinAngle = spinEulerAngle;
            spinEulerAngle = Vector3.zero;
        }

        public override void setBulletVelocity(Vector2 _velocity)
        {
            // Each call starts its own coroutine, so several calls each apply their velocity after
            // their own delay.
            StartCoroutine( actuallySetBulletVelocity( _velocity ) );
        }

        protected IEnumerator actuallySetBulletVelocity( Vector2 _velocity )
        {
            yield return new WaitForSeconds( velocityApplicationDelay );
            // If play ended during the wait, the velocity, spin and weapon unregistration are all
            // skipped.
            if ( GameControl.isPlayingGame() )
            {
                // Calling the base version directly avoids going back through this override and
                // delaying again.
                base.setBulletVelocity( _velocity );
                spinEulerAngle = _cachedSpinAngle;
                if ( firedWeapon != null && firedWeapon is BasicWeapon )
                {
                    BasicWeapon w = firedWeapon as BasicWeapon;
                    w.unregisterFromConcurrentShot( this );
                }
            }
        }
    }
}
