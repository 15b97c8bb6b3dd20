/*
 * On Start, gives the object's 3D and/or 2D rigidbody initialVelocity (z is dropped for the 2D
 * body), skipping a sleeping body unless forceAwake is set.
 */
using UnityEngine;

namespace Game
{
	public class RigidbodySetup : MonoBehaviour 
	{
	    public bool forceAwake;
		public Vector3 initialVelocity = new Vector3();
				// Use this for initialization
		void Start () 
		{
			Rigidbody rb = gameObject.GetComponent<Rigidbody>();
			if(rb != null)
			{
				if(!rb.IsSleeping() || forceAwake)
				{
					rb.velocity = initialVelocity;
				}
			}

			Rigidbody2D rb2d = gameObject.GetComponent<Rigidbody2D>();
			if(rb2d != null)
			{
				if(!rb2d.IsSleeping() || forceAwake)
				{
					rb2d.velocity = new Vector2(initialVelocity.x, initialVelocity.y);
				}
			}
		}
	}
}
