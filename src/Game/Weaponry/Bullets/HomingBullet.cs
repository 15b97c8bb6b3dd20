/*
 * Steers a bullet toward a hostile object, using one of three homing methods and one of three ways
 * to pick a target. Start picks a target unless setTarget(GameObject) already supplied one. Each
 * fixed step turns or accelerates the velocity toward the target, then runs the base update. With
 * no target, the bullet can search again on a timer, and ACCELERATE mode keeps speeding up along
 * its current heading until it reaches maxVelocity.
 */
using UnityEngine;
using Util.ClassExtensions;
using Game.Objects;
using Game.Weaponry.Weapons;

namespace Game.Weaponry.Bullets
{
    public class HomingBullet : Bullet
    {
        public enum HomingMethod
        {
            ROTATE,
            ACCELERATE,
            HYBRID,
        };
        public enum TargetingMethod
        {
            NEAREST,
            LOWEST,
            RANDOM,
        };

        public HomingMethod homingMethod = HomingMethod.ROTATE;
        public TargetingMethod targetingMethod = TargetingMethod.NEAREST;

        /// <summary>
        /// A negative value, the default, disables retargeting, so a bullet that loses its target
        /// flies on without one.
        /// </summary>
        public float retargetInterval = -1.0f;
        [Header("For homing method ROTATE, must be non-negative")]
        public float searchAngle    = 0.05f;
        [Header("For homing method ACCELERATE, must be non-negative")]
        public float searchAcceleration = 2.0f;
        /// <summary>
        /// Caps speed only in ACCELERATE and HYBRID; ROTATE keeps whatever speed the bullet already
        /// has.
        /// </summary>
        public float maxVelocity = 60.0f;

        private GameObject      _homingTarget;
        private float           _retargetDelay;

        private void Start ()
        {
            base.Start();
            if ( _homingTarget == null )
                setTarget();
        }

        protected void setTarget()
        {
            // Each method asks HostileObjectCreator.Inst for a candidate: the one nearest this
            // bullet, the lowest relative to its height, or a random one. The result may be null.
            if ( targetingMethod == TargetingMethod.NEAREST )
                _homingTarget = HostileObjectCreator.Inst.findNearestChild( this.transform.position );
            else if ( targetingMethod == TargetingMethod.LOWEST )
                _homingTarget = HostileObjectCreator.Inst.findLowestChild( this.transform.position.y );
            else if ( targetingMethod == TargetingMethod.RANDOM )
                _homingTarget = HostileObjectCreator.Inst.findRandomChild();

            // Restarting the countdown here spaces repeated searches by retargetInterval.
            _retargetDelay = retargetInterval;
        }

        public void setTarget( GameObject _target )
        {
            // Does not touch _retargetDelay; the countdown only matters while the target is null.
            _homingTarget = _target;
        }

        protected override void onFixedUpdate()
        {
            if ( _homingTarget != null )
            {
                Vector2 f = _homingTarget.transform.position - this.transform.position;
                Vector2 b = getBulletVelocity();

                if ( homingMethod == HomingMethod.ROTATE )
                {
                    float targetAngle = Mathf.Atan2( f.y, f.x );
                    float currentAngle = Mathf.Atan2( b.y, b.x );
                    // Wraps the angle difference into [0, 2*PI). Values below PI mean the target
                    // lies counterclockwise.
                    float deltaAngle = (targetAngle - currentAngle + 2 * Mathf.PI) % (2 * Mathf.PI);

                    float rotationAngle = searchAngle;
                    if ( deltaAngle < Mathf.PI )
                    {
                        // Example: with searchAngle 0.05 and a target 0.03 radians
                        // counterclockwise, the bullet turns exactly 0.03 and lines up.
                        if ( deltaAngle < searchAngle ) // reached target
                            rotationAngle = deltaAngle;
                        else
                            rotationAngle = searchAngle;
                    }
                    else
                    {
                        // Example: a target 0.03 radians clockwise gives a delta of 2*PI-0.03.
                        // Rotating by that amount is the same as turning back 0.03.
                        if ( deltaAngle > 2 * Mathf.PI - searchAngle ) // reached target
                            rotationAngle = deltaAngle;
                        else
                            rotationAngle = -searchAngle;
                    }

                    // Only the direction changes; rotating keeps the speed the same.
                    setBulletVelocity( b.rotate( rotationAngle ) );
                    this.transform.Rotate( new Vector3(0f, 0f, rotationAngle * Mathf.Rad2Deg ) );
                }
                else if ( homingMethod == HomingMethod.ACCELERATE )
                {
                    if ( f.magnitude > 0 )
                    {
                        // A push of fixed length searchAcceleration, pointed at the target.
                        Vector2 deltaVelocity = f * (searchAcceleration / f.magnitude);

                        float orthogonalityRate = 1.0f;
                        float length = deltaVelocity.magnitude * b.magnitude;
                        if ( length != 0.0f )
                            orthogonalityRate = ( deltaVelocity.x * b.x + deltaVelocity.y * b.y ) / length;

                        if ( orthogonalityRate < 0 )
                            deltaVelocity *= ( 1 - orthogonalityRate );

                        Vector2 newVelocity = b + deltaVelocity;

                        if ( newVelocity.magnitude > maxVelocity )
                            newVelocity *= ( maxVelocity / newVelocity.magnitude );

                        setBulletVelocity( newVelocity );
                        this.transform.rotation = Quaternion.Euler
                            ( 0.0f, 0.0f, Mathf.Atan2( newVelocity.y, newVelocity.x ) * Mathf.Rad2Deg - 90.0f );
                    }
                }
                else if ( homingMethod == HomingMethod.HYBRID )
                {
                    if ( f.magnitude > 0 )
                    {
                        // HYBRID first applies the same boosted push and speed cap as ACCELERATE.
                        Vector2 deltaVelocity = f * (searchAcceleration / f.magnitude);

                        float orthogonalityRate = 1.0f;
                        float length = deltaVelocity.magnitude * b.magnitude;
                        if ( length != 0.0f )
                            orthogonalityRate = ( deltaVelocity.x * b.x + deltaVelocity.y * b.y ) / length;

                        if ( orthogonalityRate < 0 )
                            deltaVelocity *= ( 1 - orthogonalityRate );

                        Vector2 newVelocity = b + deltaVelocity;

                        if ( newVelocity.magnitude > maxVelocity )
                            newVelocity *= ( maxVelocity / newVelocity.magnitude );

                        float targetAngle = Mathf.Atan2( f.y, f.x );
                        float currentAngle = Mathf.Atan2( newVelocity.y, newVelocity.x );
                        // The turn step is then measured from the accelerated velocity, so it
                        // corrects any direction the push left over.
                        float deltaAngle = (targetAngle - currentAngle + 2 * Mathf.PI) % (2 * Mathf.PI);

                        float rotationAngle = searchAngle;
                        if ( deltaAngle < Mathf.PI )
                        {
                            if ( deltaAngle < searchAngle ) // reached target
                                rotationAngle = deltaAngle;
                            else
                                rotationAngle = searchAngle;
                        }
                        else
                        {
                            if ( deltaAngle > 2 * Mathf.PI - searchAngle ) // reached target
                                rotationAngle = deltaAngle;
                            else
                                rotationAngle = -searchAngle;
                        }

                        newVelocity = newVelocity.rotate( rotationAngle );
                        setBulletVelocity( newVelocity );
                        this.transform.rotation = Quaternion.Euler
                            ( 0.0f, 0.0f, Mathf.Atan2( newVelocity.y, newVelocity.x ) * Mathf.Rad2Deg - 90.0f );
                    }
                }
            }
            else
            {
                if ( retargetInterval >= 0.0f )
                {
                    // Counts down only while there is no target. When it drops below zero,
                    // setTarget searches again and restarts the countdown.
                    _retargetDelay -= Time.fixedDeltaTime;
                    if ( _retargetDelay < 0.0f )
                        setTarget();
                }

                if ( homingMethod == HomingMethod.ACCELERATE )
                {
                    Vector2 oldVelocity = getBulletVelocity();
                    float accelerationRate = 1.0f;

                    if ( oldVelocity.magnitude > 0.0f )
                    {
                        // Adds searchAcceleration to the speed each step. Example: speed 10 with
                        // acceleration 2 gives a rate of 1.2, so the new speed is 12. A stopped
                        // bullet keeps a rate of 1 and stays stopped.
                        accelerationRate = ( oldVelocity.magnitude + searchAcceleration ) / oldVelocity.magnitude;
                    }

                    Vector2 newVelocity = oldVelocity * accelerationRate;

                    if ( newVelocity.magnitude > maxVelocity )
                        newVelocity *= ( maxVelocity / newVelocity.magnitude );

                    setBulletVelocity( newVelocity );
                }
            }

            // Runs after the steering, so the base update sees the adjusted velocity.
            base.onFixedUpdate();
        }
    }
}
