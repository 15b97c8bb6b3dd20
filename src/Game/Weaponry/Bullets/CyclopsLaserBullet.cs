/*
 * Fires an upward laser that hits only the lowest target above it and stretches its visual to
 * reach that target. On each fixed step it casts evenly spaced rays up across the laser's width.
 * It keeps the hit whose rigidbody sits lowest and passes that body to base.onCollide. It then
 * scales laserToScale vertically to match the distance. Ordinary physics contacts are turned off
 * by returning false from onCollide, so damage reaches targets only through these raycasts.
 */
using UnityEngine;
using Util.ClassExtensions;
using ELNOVO.Manager;
using Game.Weaponry;
using Game.Objects.StatusEffect;
using Game.FX;

namespace Game.Weaponry.Bullets
{
    public class CyclopsLaserBullet : Bullet
    {
        public BoxCollider2D    laserBaseCollider;
        public Transform        laserToScale;
        public LayerMask        layerToRayCast;
        public float            rayCastInterval = 1.0f;
        [Tooltip( "Set to 40 / [height of base laser]" )]
        public float            laserScaleFactor = 1.0f;
        public float            laserScaleSubraction = 0.3f;

        protected override void onFixedUpdate()
        {
            base.onFixedUpdate();

            findLowestTarget();
        }

        private void findLowestTarget()
        {
            float laserWidth = getLaserWidth();
            // Example: width 3 and interval 1 give ceil(3)+1 = 4 rays. A width of 0 gives a single
            // ray.
            int nRayCast = Mathf.CeilToInt( laserWidth / rayCastInterval ) + 1;
            Vector2 laserPosition = this.gameObject.transform.position;
            Vector2 testPosition = new Vector2( 0, 0 );
            RaycastHit2D hit;

            Rigidbody2D lowestHit = null;
            Vector3 lowestHitPosition = Vector3.zero;

            for ( int idx = 0; idx < nRayCast; ++idx )
            {
                float posOffset;
                if ( nRayCast > 1 )
                    posOffset = laserWidth * idx / ( nRayCast - 1.0f ) - laserWidth / 2;
                else
                    posOffset = 0.0f;

                testPosition.Set( posOffset + laserPosition.x, laserPosition.y );
                // Only layers in layerToRayCast are tested, and each ray has no length limit
                // upward.
                hit = Physics2D.Raycast( testPosition, Vector2.up, float.PositiveInfinity, layerToRayCast );

                if ( hit && hit.rigidbody != null )
                {
                    // The rigidbody's position is compared, not the ray's hit point, so the lowest
                    // body wins even if another ray touched some body's lower edge first.
                    if ( lowestHit == null || hit.rigidbody.position.y < lowestHit.position.y )
                    {
                        lowestHit = hit.rigidbody;
                        lowestHitPosition = hit.point;
                    }
                }
            }

            if ( lowestHit != null )
                hitTo( lowestHit, lowestHitPosition );
            else
                scaleLaserHeight( null );
        }

        private float getLaserWidth()
        {
            // Uses the world scale, so scaling the laser or any of its parents widens the area
            // swept by rays.
            return this.gameObject.transform.lossyScale.x * laserBaseCollider.size.x;
        }

        protected override bool onCollide( Rigidbody2D _against, Vector3 _collidePosition )
        {
            return false;
        }

        protected void hitTo( Rigidbody2D _against, Vector3 _point )
        {
            // This calls the Bullet version directly, bypassing this class's override that blocks
            // collisions.
            base.onCollide( _against, _point );
            scaleLaserHeight( _against );
        }

        protected void scaleLaserHeight( Rigidbody2D _against )
        {
            float y = 0.0f;

            if ( _against != null )
            {
                float height = ( _against.position.y - this.gameObject.transform.position.y );
                if ( height <= 0.0f )
                {
                    y = 0.0f;
                }
                else
                {
                    // Example: laserScaleFactor 0.5 and a target 10 units above give 10*0.5-0.3 =
                    // 4.7. Results below zero are clamped to zero.
                    y = height * laserScaleFactor - laserScaleSubraction;
                    if ( y < 0.0f )
                        y = 0.0f;
                }
            }
            else
            {
                // Per the tooltip on laserScaleFactor, this makes the laser 40 units tall.
                y = 40.0f * laserScaleFactor;
            }

            Vector3 newScale = laserToScale.localScale;
            newScale.y = y;
            laserToScale.localScale = newScale;
        }
    } // End of class CyclopsLaserBullet
}
