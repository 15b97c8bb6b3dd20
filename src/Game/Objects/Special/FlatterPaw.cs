/*
 * Pushes hostile objects away. The paw starts sliding horizontally toward the side opposite its
 * spawn position. Any hostile object whose rigidbody touches it, by collision or by trigger, has
 * its velocity replaced by a random downward push tilted by a random angle.
 */
using System;
using UnityEngine;
using Game.Weaponry;
using Util;

namespace Game.Objects.Special
{
	public class FlatterPaw : HostileObject
	{
		public float initialSpeed = 4f;

		[Header("Flatter angle is based on downward direction")]
		public float minFlatterAngle = 30f;
		public float maxFlatterAngle = 60f;
		public float minFlatterPower = 7f;
		public float maxFlatterPower = 10f;

		protected override void Start()
		{
			base.Start();

			Vector2 newVelocity = new Vector2(initialSpeed, 0.0f);
			// A paw spawned right of x = 9 moves left and any other moves right, so the default
			// speed of 4 gives (-4, 0) or (4, 0).
			if (transform.position.x > 9.0f)
			{
				newVelocity.x = -newVelocity.x;
			}

			Rigidbody2D rigidbody = gameObject.GetComponent<Rigidbody2D>();
			if (rigidbody != null)
			{
				rigidbody.velocity = newVelocity;
			}

		}

		void OnCollisionEnter2D( Collision2D _coll )
		{
			flatter(_coll.rigidbody);
		}

		void OnTriggerEnter2D( Collider2D _coll )
		{
			flatter(_coll.attachedRigidbody);
		}

		private void flatter( Rigidbody2D _target )
		{
			if (_target != null && _target.gameObject.GetComponent<HostileObject>() != null)
			{
				Vector2 baseVelocity = new Vector2(0, -UnityEngine.Random.Range(minFlatterPower, maxFlatterPower));
				Debug.Log("Before= " + baseVelocity);
				// The random 30..60 degree tilt is negated when the paw is right of x = 9, so the
				// push mirrors with the paw's side.
				float rotateRadian = UnityEngine.Random.Range(minFlatterAngle, maxFlatterAngle) * (transform.position.x > 9.0f ? -1.0f : 1.0f) * Mathf.Deg2Rad;
				Debug.Log("Angle= " + rotateRadian);
				baseVelocity = baseVelocity.rotate(rotateRadian);
				Debug.Log("After= " + baseVelocity);
				_target.velocity = baseVelocity;
			}
		}
	}
}
