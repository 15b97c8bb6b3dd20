/*
 * Turns each frame so its local up axis points along its rigidbody's velocity; at zero speed it
 * keeps its last rotation.
 */
using UnityEngine;

namespace Game.Weaponry.Bullets
{
	public class AutoFacingBullet : Bullet
	{
		protected Rigidbody2D _targetRigidBody;
		
		protected override void Start()
		{
			base.Start();
			this._targetRigidBody = this.gameObject.GetComponent<Rigidbody2D>();
		}
		
		protected virtual void Update()
		{
			if (this._targetRigidBody != null)
			{
				if (this._targetRigidBody.velocity.magnitude > 0f)
				{
					// Keeps z facing forward and rolls the up axis onto the velocity.
					this.gameObject.transform.rotation = Quaternion.LookRotation(Vector3.forward, this._targetRigidBody.velocity);
				}
			}
		}
	}
}
