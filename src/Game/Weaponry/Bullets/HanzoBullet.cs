/*
 * Makes a shuriken that deals critical damage when it lands near the center line of its target.
 * Before each base collision it resets the damage multiplier to 1. If the bullet is inside a thin
 * box around the struck body, it applies criticalDamageRate. It also swaps in the critical sound
 * and destroy effect, so the base class plays those for this hit.
 */
using System;
using UnityEngine;
using Game.FX;
using Util.ClassExtensions;
using ELNOVO.Manager;

namespace Game.Weaponry.Bullets
{
    public class HanzoBullet : Bullet
    {
        /// <summary>
        /// Passed to Bounds as a size, so the default 0.4 lets the bullet hit within 0.2 of the
        /// target's x. The 9999 values leave y and z effectively unlimited.
        /// </summary>
        public Vector3      criticalRegionExtents = new Vector3( 0.4f, 9999.0f, 9999.0f );
        public float        criticalDamageRate = 2.0f;
        public GameObject   criticalFX;
        public Vector3      criticalFXOffset;
        public string       onCriticalSFX = string.Empty;
        public bool         criticalFXUsesNGUI = true;

        // reset bullet to default state, can be used on collide
        protected override bool onCollide( UnityEngine.Rigidbody2D _against, Vector3 _collidePosition )
        {
            // careBullsEye 는 Bullet class (base class) 에서 reflect 혹은 촉발하기 전에 불림
            careBullsEye( _against );
            return base.onCollide( _against, _collidePosition );
        }

        // 수리검 critical 데미지
        protected virtual void careBullsEye( Rigidbody2D _against )
        {
            // Reset on every collision so that one critical hit does not multiply the next.
            damageMultiplier = 1.0f;

            if ( _against != null )
            {
                Bounds bound = new Bounds( _against.position, criticalRegionExtents );
                if ( bound.Contains( this.transform.position ) )
                {
                    damageMultiplier = criticalDamageRate;

                    if ( onCriticalSFX != null && onCriticalSFX.Length > 0 )
                    {
                        // A slot is replaced only when it already holds a sound, so empty slots
                        // stay silent. The swaps are not reverted here and stay for the rest of
                        // this bullet's life.
                        if ( onDeathSFX != null && onDeathSFX.Length > 0 )
                            onDeathSFX = onCriticalSFX;
                        if ( onHitSFX != null && onHitSFX.Length > 0 )
                            onHitSFX = onCriticalSFX;
                    }
                    
                    if ( criticalFX != null )
                    {
                        // Replaces the base destroy effect, its offset and its container choice
                        // together, so the three stay consistent.
                        destroyFX = criticalFX;
                        destroyFXOffset = criticalFXOffset;
                        destroyFXUsesNGUI = criticalFXUsesNGUI;
                    }
                }
            }
        }
    }
}
