/*
 * Republishes Unity's 2D collision-enter, trigger-enter and trigger-stay callbacks as C# events,
 * passing the GameObject, this component and the contact info, so one handler can serve several
 * colliders and tell them apart.
 */
using UnityEngine;

namespace Game
{
public delegate void PhysicsCollision2DEvent(GameObject _parent, PhysicsEvents _collisionCall, Collision2D	_info);
public delegate void PhysicsCollider2DEvent(GameObject _parent, PhysicsEvents _collisionCall, Collider2D	_info);
	public class PhysicsEvents : MonoBehaviour
	{
		public event PhysicsCollision2DEvent onCollision2DStart;
		public event PhysicsCollider2DEvent onTrigger2DStart;
		public event PhysicsCollider2DEvent onTrigger2DSustain;
		void OnCollisionEnter2D(Collision2D _coll)
		{
			// Raising an event with no subscribers would throw, so each callback checks for null
			// first.
			if(onCollision2DStart != null)
			{
				onCollision2DStart(this.gameObject, this, _coll);
			}
		}

		void OnTriggerEnter2D(Collider2D _coll)
		{
			if(onTrigger2DStart != null)
			{
				onTrigger2DStart(this.gameObject, this, _coll);
			}
		}

		void OnTriggerStay2D(Collider2D _coll)
		{
			if(onTrigger2DSustain != null)
			{
				onTrigger2DSustain(this.gameObject, this, _coll);
			}
		}
	}
}
