/*
 * Makes a bullet that shrinks away over the second half of its life and freezes what it hits
 * critically. Each fixed step rescales it from its remaining life. A critical hit on a
 * HostileObject adds a FreezeEffect that raises the object's gravity scale and linear drag.
 */
using UnityEngine;
using Util.ClassExtensions;

using Game.Weaponry;
using Game.Objects;
using Game.Objects.StatusEffect;

namespace Game.Weaponry.Bullets
{
    public class FreezingBullet : Bullet
    {
        public float additionalGravityScale = 1.5f;
        public float additionalLinearDrag   = 0.5f;
        public GameObject statusFX;

        protected override void onFixedUpdate()
        {
            base.onFixedUpdate();
            if ( _lifeTime > 0.0f )
                scaleDown();
        }

        protected void scaleDown()
        {
            // Vector3.Lerp clamps its factor to [0,1], so the bullet stays at full size while more
            // than half its life remains. It then shrinks linearly to zero. Example: lifeTime 1
            // and 0.25 left gives a factor of 0.5, which is half size.
            this.transform.localScale = Vector3.Lerp
                (
                    new Vector3
                    (
                        0.0f, 0.0f, 0.0f
                    ),
                    new Vector3
                    (
                        1.0f, 1.0f, 1.0f
                    ),
                    _lifeTime * 2.0f / lifeTime
                );
        }

        protected override float onCriticalHit( Rigidbody2D _against )
        {
            // The base result is kept and returned unchanged; the freeze is added alongside it.
            float amt = base.onCriticalHit( _against );
            if ( _against != null )
            {
                HostileObject ho =  _against.gameObject.GetComponent<HostileObject>();
                if ( ho != null )
                {
                    // The duration of 9999 is passed the same way as in the other freezing
                    // bullets.
                    ho.addStatusEffect( new FreezeEffect( this, statusFX, additionalGravityScale, additionalLinearDrag, 9999.0f ) );
                }
            }
            return amt;
        }
    }
}
