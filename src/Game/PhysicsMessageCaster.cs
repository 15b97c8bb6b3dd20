/*
 * Forwards this object's 2D collision and trigger callbacks to castTarget through SendMessage
 * under the same method names, so another object can react to this collider; nothing is sent while
 * castTarget is unset.
 */
using UnityEngine;

namespace Game
{
	public class PhysicsMessageCaster : MonoBehaviour 
	{
		public GameObject castTarget;

		void OnCollisionEnter2D(Collision2D _coll)
		{
			if(castTarget != null)
			{
				castTarget.SendMessage("OnCollisionEnter2D", _coll);
			}
		}

		void OnTriggerEnter2D(Collider2D _coll)
		{
			if(castTarget != null)
			{
				castTarget.SendMessage("OnTriggerEnter2D", _coll);
			}
		}

		void OnTriggerStay2D(Collider2D _coll)
		{
			if(castTarget != null)
			{
				castTarget.SendMessage("OnTriggerStay2D", _coll);
			}
		}
	}
}
