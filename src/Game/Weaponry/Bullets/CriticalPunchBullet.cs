/*
 * Changes a punch bullet's knock-up, sound and hit effect when a hit is critical. onCollide
 * restores the cached base reflect power and clears the critical flag before each collision.
 * onCriticalHit then raises the reflect power and sets the flag for that hit. playHitSFX and
 * showHitGFX read the flag, so they use the critical variants only when onCriticalHit ran after
 * the latest onCollide.
 */
using UnityEngine;
using Util.ClassExtensions;
using ELNOVO.Manager;
using Game.Weaponry;
using Game.Objects.StatusEffect;
using Game.FX;

namespace Game.Weaponry.Bullets
{
    public class CriticalPunchBullet : Bullet
    {
        public GameObject criticalFX;
        public Vector3 criticalFXOffset;
        public float reflectPowerOnCritical = 30.0f;
        public string onCriticalSFX = string.Empty;
        public bool criticalFXUsesNGUI = true;

        protected float _baseReflectPower;
        /// <summary>
        /// Shared between the critical hook and the sound and effect overrides. It is reset at the
        /// start of every collision.
        /// </summary>
        protected bool  _lastHitWasCritical;

        protected override void Start()
        {
            base.Start();

            // Cached after base.Start so the value set up there is what each collision restores.
            _baseReflectPower = reflectHeightPower;
        }

        protected override bool onCollide( Rigidbody2D _against, Vector3 _collidePosition )
        {
            // The reset must come before base.onCollide, or a critical power from an earlier hit
            // would carry into a normal one.
            reflectHeightPower = _baseReflectPower;
            _lastHitWasCritical = false;

            return base.onCollide( _against, _collidePosition );
        }

        protected override float onCriticalHit( Rigidbody2D _against )
        {
            reflectHeightPower = reflectPowerOnCritical;
            _lastHitWasCritical = true;

            return base.onCriticalHit( _against );
        }

        protected override void playHitSFX()
        {
            if ( _lastHitWasCritical )
            {
                // An empty onCriticalSFX makes a critical hit silent instead of falling back to
                // the normal hit sound.
                if ( SoundMgr.Inst != null && onCriticalSFX.Length > 0 )
                    SoundMgr.Inst.PlaySFX( onCriticalSFX );
            }
            else
            {
                base.playHitSFX();
            }
        }

        protected override void showHitGFX( Vector3 _position )
        {
            if ( _lastHitWasCritical )
            {
                if ( criticalFX != null )
                {
                    // The effect goes into either the NGUI container or the plain one, depending
                    // on criticalFXUsesNGUI. Either way it is placed at the hit position plus
                    // criticalFXOffset.
                    if ( criticalFXUsesNGUI )
                        NGUIFXContainer.instantiate( criticalFX, _position + criticalFXOffset );
                    else
                        VanillaFXConatiner.instantiate( criticalFX, _position + criticalFXOffset );
                }
            }
            else
            {
                base.showHitGFX( _position );
            }
        }
    } // End of CriticalPunchBullet
}
