/*
 * Rebroadcasts Unity's 2D collision-enter, trigger-enter and trigger-stay callbacks as C# events,
 * passing the owning GameObject and this component along with the contact data. This lets another
 * script, such as GameControl, react to a body without its own script on it. Each callback does
 * nothing when no handler is subscribed.
 */
using UnityEngine;

namespace Game.Demo
{
public delegate void PhysicsCollision2DEvent(GameObject _parent, PhysicsEvents _collisionCall, Collision2D _info);
public delegate void PhysicsCollider2DEvent(GameObject _parent, PhysicsEvents _collisionCall, Collider2D _info);
	public class PhysicsEvents : MonoBehaviour {
	
		public event PhysicsCollision2DEvent 	onCollision2DStart;
		public event PhysicsCollider2DEvent 	onTrigger2DStart;
		public event PhysicsCollider2DEvent 	onTrigger2DSustain;
	


		// Use this for initialization
		void Start () {
		
		}
	
		// Update is called once per frame
		void Update () {
		
		}


		void OnCollisionEnter2D (Collision2D _coll)
		{
			if (onCollision2DStart != null) {
				onCollision2DStart (gameObject, this, _coll);
			}
		}


		void OnTriggerEnter2D (Collider2D _coll)
		{
			if (onTrigger2DStart != null) {			
				onTrigger2DStart (gameObject, this, _coll);
			}
		}


		void OnTriggerStay2D (Collider2D _coll)
		{
			if (onTrigger2DSustain != null) {			
				onTrigger2DSustain (gameObject, this, _coll);
			}
		}
	}

}
