/*
 * Turns a bullet into a web that holds hostile objects in place until the web is destroyed. Each
 * collision the base class reports with a body, while the web still has life left, locks that
 * body's HostileObject to this web and records it. destroySelf unlocks every recorded object
 * before the base destroy runs, so no object stays locked to a web that no longer exists.
 */
using System.Collections.Generic;
using UnityEngine;

using Game.Objects;
using Game.Objects.StatusEffect;

namespace Game.Weaponry.Bullets.Beast
{
    public class SpiderWebBullet : Bullet
    {
        /// <summary>
        /// May hold the same object more than once if it collides repeatedly; each entry is
        /// unlocked once on destroy.
        /// </summary>
        private List<HostileObject> _grabbedObjects = new List<HostileObject>();

        protected override void Start()
        {
            PhysicsEvents pe = gameObject.GetComponent<PhysicsEvents>();
            if ( pe != null )
            {
                // Forwards the PhysicsEvents component's start events to the base class handlers,
                // which is how collisions reach onCollide. Without that component the web never
                // grabs anything.
                pe.onCollision2DStart += onPhysicalCollision;
                pe.onTrigger2DStart += onTriggerCollision;
            }
        }

        protected override bool onCollide( Rigidbody2D _against, Vector3 _collidePosition )
        {
            bool isCollided = base.onCollide( _against, _collidePosition );

            if ( isCollided ) // collision event detected
            {
                if ( _against != null )
                {
                    if ( life > 0.0f ) // not triggered following "fire"
                    {
                        grab( _against.gameObject );
                    }
                }
            }

            return isCollided;
        }

        // Grab ==============================================================
        private void grab( GameObject _target )
        {
            if ( _target != null )
            {
                HostileObject ho = _target.GetComponent<HostileObject>();
                if ( ho != null )
                {
                    // Passing this web as the locking owner lets the same owner be given to
                    // unlockPosition later.
                    ho.lockPosition( gameObject );
                    _grabbedObjects.Add( ho );
                }
            }
        }

        public override void destroySelf( bool _byCollision = false )
        {
            foreach ( HostileObject ho in _grabbedObjects )
            {
                // Objects destroyed in the meantime compare equal to null in Unity and are
                // skipped.
                if ( ho != null )
                {
                    ho.unlockPosition( gameObject );
                }
            }

            base.destroySelf( _byCollision );
        }
    }
}
