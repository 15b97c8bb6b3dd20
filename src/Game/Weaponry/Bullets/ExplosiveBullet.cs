/*
 * Spawns an explosion bullet on any of three triggers. It can fire just before the bullet's life
 * runs out, on any collision, or on a collision that brings its life to zero. createExplosion
 * places a copy of the explosion prefab at this bullet and can copy this bullet's scale onto it.
 * It also raises the copy's damage and reflect power in proportion to this bullet's
 * appliedChargeValue.
 */
using UnityEngine;
using Util.ClassExtensions;

using Game.Weaponry;

namespace Game.Weaponry.Bullets
{
    public class ExplosiveBullet : Bullet
    {
        public bool explodesOnEndOfLife;
        public bool explodesOnCollision = true;
        public bool explodesOnDeathByCollision = true;
        public Bullet explosion;

        public bool applySelfScaleToExplosion;
        public float applyChargeToExplosionDamage;
        public float applyChargeToReflectPower;

        protected override void onFixedUpdate()
        {
            // Fires on the last step before _lifeTime runs below one fixed step. The check runs
            // before base.onFixedUpdate advances the bullet.
            if ( explodesOnEndOfLife && _lifeTime < Time.fixedDeltaTime )
                createExplosion();

            base.onFixedUpdate();
        }

        protected override bool onCollide( UnityEngine.Rigidbody2D _against, Vector3 _collidePosition )
        {
            bool doOnCollideIfAgainst = base.onCollide( _against, _collidePosition );
            
            if ( doOnCollideIfAgainst )
            {
                if ( _against != null )
                {
                    // explodesOnCollision wins over the other flag. The death-by-collision case
                    // needs life to be at or below zero after the base collision handling.
                    bool shouldExplode = explodesOnCollision || ( ( life <= 0.0f ) && explodesOnDeathByCollision );

                    if ( shouldExplode )
                        createExplosion();
                }
            }

            return doOnCollideIfAgainst;
        }

        protected virtual void createExplosion()
        {
            if ( explosion != null )
            {
                GameObject g = addBulletObject( explosion );
                g.transform.position = this.transform.position;

                if ( applySelfScaleToExplosion )
                    g.transform.localScale = this.transform.localScale;

                Bullet eb = g.GetComponent<Bullet>();
                if ( eb != null )
                {
                    // Example: explosion damage 20, factor 0.5 and charge 2 give 20*(1+1) = 40. A
                    // charge of 0.3 gives 20*1.15 = 23. The cast truncates fractions, so 22.6
                    // becomes 22, even when the factor is 0.
                    float newDamage = (int) ( eb.damage * ( 1.0f + applyChargeToExplosionDamage * appliedChargeValue ) );
                    eb.damage = newDamage;

                    float newReflectPower = (int) ( eb.reflectHeightPower * ( 1.0f + applyChargeToReflectPower * appliedChargeValue ) );
                    eb.reflectHeightPower = newReflectPower;
                }
            }
        }

    }
}
