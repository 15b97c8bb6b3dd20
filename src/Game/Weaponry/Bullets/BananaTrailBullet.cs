/*
 * Spawns banana peels as this bullet's trail and gives each peel its own flight. Start rolls once
 * against trailChance, and a failed roll clears the trail count so no peels appear. createTrail
 * wraps the base trail spawn and then sets up the peel that comes back. The peel flies along this
 * bullet's direction, turned by a random spread angle, and gets peelLifeTime and peelDamage as its
 * life and damage.
 */
using System;
using UnityEngine;
using Util.ClassExtensions;

using Game.Weaponry;
using Game.Weaponry.Weapons;

namespace Game.Weaponry.Bullets
{
    public class BananaTrailBullet : TrailBullet
    {
        public float peelVelocity = 35.0f;
        /// <summary>
        /// Kept in radians because it is passed straight to the Vector2 rotate extension.
        /// </summary>
        public float peelSpreadAngle = 30.0f * Mathf.Deg2Rad;
        public float peelLifeTime = -1.0f;
        public float peelDamage = -1.0f;

        public float trailChance = 1.0f;

        protected override void Start()
        {
            base.Start();
            
            // Random.Range on floats can return 1.0, so a trailChance of 1.0 almost always keeps
            // the trails and a chance of 0 always removes them. With 0.25, about three bullets in
            // four leave no peels.
            if ( UnityEngine.Random.Range( 0.0f, 1.0f ) >= trailChance )
                _remainingTrails = 0;
        }

        protected override GameObject createTrail()
        {
            GameObject rt = base.createTrail();
            
            if ( rt != null )
            {
                Bullet b = rt.GetComponent<Bullet>();
                Rigidbody2D rb = gameObject.GetComponent<Rigidbody2D>();

                if ( b != null )
                {
                    if ( rb != null )
                    {
                        Vector2 v = new Vector2( rb.velocity.x, rb.velocity.y );
                        // Only this bullet's direction is kept; the speed is replaced by
                        // peelVelocity. A bullet with zero velocity gives a zero vector here, so
                        // the peel gets no speed.
                        v = v.normalized * peelVelocity;
                        v = v.rotate( UnityEngine.Random.Range( -peelSpreadAngle, peelSpreadAngle ) );

                        b.setBulletVelocity( v );
                        
                        // The angle is measured from straight up, so a peel thrown straight up
                        // spins by 0 degrees, and one thrown along +x spins by -90 degrees.
                        float s = Mathf.Atan2( v.y, v.x ) - Mathf.PI / 2;
                        Vector3 vs = new Vector3( 0, 0, s * Mathf.Rad2Deg );
                        b.spinBy( vs );
                    }

                    // These are applied even when this bullet has no Rigidbody2D and the peel
                    // keeps whatever velocity the base spawn gave it.
                    b.setBulletLifetime( peelLifeTime );
                    b.setBulletDamage( peelDamage );
                }
            }
            return rt;
        }
    }
}
