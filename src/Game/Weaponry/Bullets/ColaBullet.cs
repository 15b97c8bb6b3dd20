/*
 * Plays the release behaviour of a shaken cola bottle. When the player lets go, the shake
 * animation stops. A charge above timeToBurstCap turns on the burst effect and plays the bottle
 * cap tween. A lower charge makes the bottle spin with nonChargedSpinAngles, turned in a random
 * direction.
 */
using System;
using UnityEngine;
using Util.ClassExtensions;

using Game.Weaponry;
using Game.Weaponry.Weapons;
using Game.Objects.StatusEffect;

namespace Game.Weaponry.Bullets
{
    public class ColaBullet : Bullet
    {
        public Animation shakeAnimation;
        public GameObject burstFX;
        public UIPlayTween bottleCapTween;

        [Tooltip("This does not includes min scale time of weapon")]
        public float timeToBurstCap = 0.7f;
        [Tooltip("This does not includes min scale time of weapon")]
        public Vector3 nonChargedSpinAngles = Vector3.zero;

        public override void onReleasedHolding( Weapon _w )
        {
            base.onReleasedHolding( _w );

            shakeAnimation.Stop();

            // Example: a charge of 0.9 with the default 0.7 bursts, while a charge of exactly 0.7
            // spins instead.
            if ( appliedChargeValue > timeToBurstCap )
            {
                burstFX.SetActive( true );
                bottleCapTween.Play( true );
            }
            else
            {
                // The sign flip is written back into the field, so each spin starts from the
                // previous one's direction. Either way, each direction comes up half the time.
                if ( UnityEngine.Random.Range( 0.0f, 1.0f ) < 0.5f )
                    nonChargedSpinAngles.z *= -1;

                spinEulerAngle = nonChargedSpinAngles;
            }
        }
    }
}
