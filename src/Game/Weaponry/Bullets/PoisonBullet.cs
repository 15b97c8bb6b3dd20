/*
 * Poisons hostile objects on a precise hit or a critical hit. Before each base collision,
 * careBullsEye tests whether the bullet lies within a thin box around the struck body. If it does,
 * it adds a PoisonEffect and swaps in the critical sound and destroy effect. onCriticalHit applies
 * the same poison and swaps for any critical the base reports. Unlike the shuriken, a precise hit
 * here does not change the damage multiplier.
 */
using System;
using UnityEngine;
using Game.FX;
using Util.ClassExtensions;
using ELNOVO.Manager;
using Game.Objects.StatusEffect;

namespace Game.Weaponry.Bullets
{
    public class PoisonBullet : Bullet
    {
        /// <summary>
        /// Used as the Bounds size, so the default 0.4 gives a margin of 0.2 on x; 9999 leaves y
        /// and z effectively open.
        /// </summary>
        public Vector3      criticalRegionExtents = new Vector3( 0.4f, 9999.0f, 9999.0f );
        /// <summary>
        /// Passed into PoisonEffect together with poisonDamage and poisonDuration.
        /// </summary>
        public float        poisonTickInterval    = 2.0f;
        public float        poisonDamage          = 5.0f;

        public GameObject   criticalFX;
        public Vector3      criticalFXOffset;
        public GameObject   statusFX;
        public float        poisonDuration        = 9999.0f;

        public string       onCriticalSFX = string.Empty;
        public bool         criticalFXUsesNGUI = true;

        protected override bool onCollide( UnityEngine.Rigidbody2D _against, Vector3 _collidePosition )
        {
            careBullsEye( _against );
            return base.onCollide( _against, _collidePosition );
        }

        protected virtual void careBullsEye( Rigidbody2D _against )
        {
            if ( _against != null )
            {
                // The box is centered on the struck rigidbody's position and tested against this
                // bullet's position at the time of the collision.
                Bounds bound = new Bounds( _against.position, criticalRegionExtents );
                if ( bound.Contains( this.transform.position ) )
                {
                    Game.Objects.HostileObject ho = _against.GetComponent<Game.Objects.HostileObject>();
                    if ( ho != null )
                    {
                        // Each precise hit adds a new PoisonEffect; nothing here checks whether
                        // the object is already poisoned.
                        ho.addStatusEffect( new PoisonEffect( this, statusFX, poisonTickInterval, poisonDamage, poisonDuration ) );
                    }
                        
                    if ( onCriticalSFX != null && onCriticalSFX.Length > 0 )
                    {
                        // Only sound slots that already hold a sound are replaced, and the
                        // replacements are kept for the rest of this bullet's life.
                        if ( onDeathSFX != null && onDeathSFX.Length > 0 )
                            onDeathSFX = onCriticalSFX;
                        if ( onHitSFX != null && onHitSFX.Length > 0 )
                            onHitSFX = onCriticalSFX;
                    }
                    
                    if ( criticalFX != null )
                    {
                        // Offset and container choice are swapped together with the effect so the
                        // base destroy code uses a consistent set.
                        destroyFX = criticalFX;
                        destroyFXOffset = criticalFXOffset;
                        destroyFXUsesNGUI = criticalFXUsesNGUI;
                    }
                }
            }
        }

        protected override float onCriticalHit( Rigidbody2D _against )
        {
            // Does the same poison and swaps as careBullsEye, but without the box test, for hits
            // the base class calls critical.
            if ( _against != null )
            {
                Game.Objects.HostileObject ho = _against.GetComponent<Game.Objects.HostileObject>();
                if ( ho != null )
                {
                    ho.addStatusEffect( new PoisonEffect( this, statusFX, poisonTickInterval, poisonDamage, poisonDuration ) );
                }
                    
                if ( onCriticalSFX != null && onCriticalSFX.Length > 0 )
                {
                    if ( onDeathSFX != null && onDeathSFX.Length > 0 )
                        onDeathSFX = onCriticalSFX;
                    if ( onHitSFX != null && onHitSFX.Length > 0 )
                        onHitSFX = onCriticalSFX;
                }
                    
                if ( criticalFX != null )
                {
                    destroyFX = criticalFX;
                    destroyFXOffset = criticalFXOffset;
                    destroyFXUsesNGUI = criticalFXUsesNGUI;
                }
            }
            // The base critical result is returned unchanged; the poison does not alter it.
            return base.onCriticalHit( _against );
        }
    }
}
