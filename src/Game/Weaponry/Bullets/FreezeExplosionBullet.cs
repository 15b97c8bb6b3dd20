/*
 * Each time this bullet inflicts its special effect on a hostile object, it also adds a
 * FreezeEffect that raises that object's gravity scale and linear drag, with a duration of 9999.
 */
using UnityEngine;
using Util.ClassExtensions;

using Game.Weaponry;
using Game.Objects;
using Game.Objects.StatusEffect;

namespace Game.Weaponry.Bullets
{
    public class FreezeExplosionBullet : Bullet
    {
        public float additionalGravityScale = 1.5f;
        public float additionalLinearDrag   = 0.5f;
        public GameObject statusFX;

        public override void inflictSpecialEffect( HostileObject _h )
        {
            base.inflictSpecialEffect( _h );
            _h.addStatusEffect( new FreezeEffect( this, statusFX, additionalGravityScale, additionalLinearDrag, 9999.0f ) );
        }
    }
}
