/*
 * Puts targets to sleep after a critical homing hit. onCriticalHit sets a flag. The special effect
 * then adds a SleepEffect to each target that does not already have one. The flag is never
 * cleared, so after the first critical every later special effect can put a target to sleep.
 */
using UnityEngine;
using Util.ClassExtensions;

using Game.Weaponry;
using Game.Objects.StatusEffect;

namespace Game.Weaponry.Bullets
{
    public class HomingSleepyBullet : HomingBullet
    {
        public float slepDuration           = 2.0f;
        public float sleepUpVelocity        = 4.0f;
        public GameObject statusFX;

        protected bool _specialEffectEnabled = false;

        protected override float onCriticalHit( Rigidbody2D _against )
        {
            _specialEffectEnabled = true;
            return base.onCriticalHit( _against );
        }

        public override void inflictSpecialEffect( Game.Objects.HostileObject _h )
        {
            base.inflictSpecialEffect( _h );
            // Checking for an existing SleepEffect keeps sleeps from stacking on the same object.
            if ( _specialEffectEnabled && _h.lookForStatusEffect( typeof( SleepEffect ) ) == null )
            {
                _h.addStatusEffect( new SleepEffect( this, statusFX, sleepUpVelocity, slepDuration ) );
            }
        }
    }
}
