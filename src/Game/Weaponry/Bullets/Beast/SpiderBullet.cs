/*
 * Moves a spider between random points inside movableRegion, pausing at each point and leaving a
 * web bullet there. A fixed-step loop switches between two modes. In move mode it steps toward
 * _targetMovePoint at moveSpeed. Once the spider arrives, it drops a web and waits for
 * moveWaitDuration, then picks the next point and moves again.
 */
using UnityEngine;

using Game.Objects;
using Game.Objects.StatusEffect;

namespace Game.Weaponry.Bullets.Beast
{
    public class SpiderBullet : Bullet
    {
        public Bullet spiderWeb;
        public float moveSpeed = 10.0f;
        public float moveWaitDuration = 4.0f;

        /// <summary>
        /// Bounds takes a size, so with the default size (7,5,0) targets fall in x 5.5 to 12.5 and
        /// y 21.5 to 26.5.
        /// </summary>
        public Bounds movableRegion = new Bounds( new Vector3( 9, 24, 0 ), new Vector3( 7, 5, 0 ) );

        private float _moveDelay = 0.0f;
        private Vector3 _targetMovePoint = Vector3.zero;

        /// <summary>
        /// True while the spider is walking; false while it waits out _moveDelay.
        /// </summary>
        private bool _moveMode = true;

        private void Start()
        {
            selectNextPosition();
        }

        protected override void onFixedUpdate()
        {
            base.onFixedUpdate();

            if ( _moveMode )
            {
                // Inside a fixed-step callback Unity's Time.deltaTime returns the fixed timestep,
                // so each step here is one physics step long.
                moveTowardTarget( Time.deltaTime );
            }
            else
            {
                _moveDelay -= Time.deltaTime;
                if ( _moveDelay <= 0.0f )
                {
                    _moveMode = true;
                    selectNextPosition();
                }
            }
        }

        private void generateWeb()
        {
            GameObject web = addBulletObject( spiderWeb );
            web.transform.position = this.transform.position;
        }

        private void selectNextPosition()
        {
            // Each axis is drawn uniformly within the region's extents and then offset by its
            // center.
            Vector3 target = new Vector3
                (
                    UnityEngine.Random.Range( -movableRegion.extents.x, movableRegion.extents.x ),
                    UnityEngine.Random.Range( -movableRegion.extents.y, movableRegion.extents.y ),
                    UnityEngine.Random.Range( -movableRegion.extents.z, movableRegion.extents.z )
                ) + movableRegion.center;

            // _targetMovePoint starts at zero, so on the first pick the spider keeps its current x
            // and only moves vertically into the region. Every later pick uses the full random
            // point.
            if ( _targetMovePoint == Vector3.zero )
                _targetMovePoint = new Vector3( this.transform.position.x, target.y, target.z );
            else
                _targetMovePoint = target;
        }

        private void moveTowardTarget( float _timeDelta )
        {
            // Example: moveSpeed 10 with a 0.02 s step moves 0.2 units per step. A zero or
            // negative speed leaves the spider in place.
            float movingDistance = moveSpeed * _timeDelta;
            if ( movingDistance > 0.0f )
            {
                Vector3 toTarget = _targetMovePoint - this.transform.position;
                // Snapping when the remaining distance fits in one step keeps the spider from
                // overshooting and oscillating around the target.
                if ( toTarget.magnitude <= movingDistance )
                {
                    this.transform.position += toTarget;

                    _moveMode = false;
                    _moveDelay = moveWaitDuration;
                    // The web is dropped only on arrival, so there is one web per reached point.
                    generateWeb();
                }
                else
                {
                    // Scaling the offset by movingDistance over its length moves exactly
                    // movingDistance toward the target.
                    this.transform.position += toTarget * movingDistance / toTarget.magnitude;
                }
            }
        }
    }
}
