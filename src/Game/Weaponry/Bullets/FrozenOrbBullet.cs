/*
 * Fires a ring of ice shards from an orb, both as it travels and when it is destroyed. createTrail
 * replaces the base version and spins a rotating angle. Each shard is fired along the direction
 * for the current angle, and the angle then advances by trailShardRotationAngle. Awake randomizes
 * the starting angle. destroySelf first sets the step to a full circle divided by explosionShards,
 * then fires that many shards in one burst.
 */
using System;
using UnityEngine;
using Util.ClassExtensions;
using Game.Objects.StatusEffect;

namespace Game.Weaponry.Bullets
{
    public class FrozenOrbBullet : TrailBullet
    {
        public float shardVelocity          = 35.0f;
        public float shardLifeTime          = 0.4f;
        public float trailShardRotationAngle = 1.4f;
        public int explosionShards = 16;
        private float _currentTrailRotation;

        private void Awake()
        {
            base.Awake();
            // Gives each orb a different starting direction for its first shard, chosen from 0 to
            // 2*PI.
            _currentTrailRotation = UnityEngine.Random.Range( 0.0f, 2.0f * Mathf.PI );
        }

        protected override GameObject createTrail()
        {
            // The counters are updated before the null check, so they advance even when no trail
            // prefab is set.
            _remainingTrails -= 1;
            _trailDelay      += leaveTrailDelay;
            if ( trail != null )
            {
                GameObject t = addBulletObject( trail );

                Vector3 trailRandomPosition = new Vector3
                (
                    UnityEngine.Random.Range( -trailJitterBoundary.extents.x, trailJitterBoundary.extents.x ),
                    UnityEngine.Random.Range( -trailJitterBoundary.extents.y, trailJitterBoundary.extents.y ),
                    UnityEngine.Random.Range( -trailJitterBoundary.extents.z, trailJitterBoundary.extents.z )
                ) + trailJitterBoundary.center;
                    
                t.transform.position = this.transform.position + trailRandomPosition;

                float sin = Mathf.Sin( _currentTrailRotation );
                float cos = Mathf.Cos( _currentTrailRotation );
                // For angle a this is the unit vector at a+90 degrees, scaled by shardVelocity.
                // Angle 0 fires straight up (0, shardVelocity).
                Vector2 velocity = new Vector2( -shardVelocity * sin, shardVelocity * cos );
                
                setBulletVelocityAndLife( t, velocity, _currentTrailRotation, shardLifeTime );
                _currentTrailRotation += trailShardRotationAngle;
                return t;
            }
            
            return null;
        }

        private void setBulletVelocityAndLife( GameObject _o, Vector2 _velocity, float _angle, float _lifeTime )
        {
            Bullet b = _o.GetComponent<Bullet>();
            if ( b != null )
            {
                b.setBulletVelocity( _velocity );
                b.setBulletLifetime( _lifeTime );
                // Rotating by the same angle turns the shard's local up axis toward its velocity,
                // which lines up with the +90 degree direction above.
                b.transform.Rotate( new Vector3(0f, 0f, _angle * Mathf.Rad2Deg ) );
            }
        }

        public override void destroySelf( bool _byCollision = false )
        {
            createExplosion();
            base.destroySelf( _byCollision );
        }

        protected void createExplosion()
        {
            // Example: 16 shards give steps of about 0.39 radians, or 22.5 degrees, so the burst
            // covers the whole circle. The new step stays in the field after this call.
            trailShardRotationAngle = 2.0f * Mathf.PI / explosionShards;
            // The remaining trail count is set to the shard count so that the counter createTrail
            // decrements covers the whole burst.
            this._remainingTrails = explosionShards;

            for ( int idx = 0; idx < explosionShards; ++idx )
            {
                createTrail();
            }
        }
    }
}
