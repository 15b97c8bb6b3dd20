/*
 * Holds a splitting object frozen in place for timeBeforeDrop seconds after Start, showing
 * warningFX at its x and at height 32. It then releases the object to fall straight down at
 * dropSpeed.
 */
using UnityEngine;
using Game.Weaponry;
using Game.FX;

namespace Game.Objects
{
	/// <summary>
	/// 파괴 시 파편을 지정된 방향으로 발사하는 히로인. (급강하시킴)
	/// </summary>
	public class SplittingSuddenDropHostileObject : SplittingHostileObject
	{
		public GameObject warningFX;

		public float timeBeforeDrop = 1.2f;

		public float dropSpeed = 40f;

		private float _timeUntilDrop = 0f;

		protected override void Start()
		{
			base.Start();

			_timeUntilDrop = timeBeforeDrop;
			_mainRigidBody.constraints = RigidbodyConstraints2D.FreezePositionX | RigidbodyConstraints2D.FreezePositionY | RigidbodyConstraints2D.FreezeRotation;

			if (warningFX != null)
			{
				Vector3 myPos = transform.position;

				NGUIFXContainer.instantiate(warningFX, new Vector3(myPos.x, 32f, 0f));
			}
		}

		protected override void onFixedUpdate()
		{
			base.onFixedUpdate();

			// The countdown is kept in timeBeforeDrop itself, so this block stops running once the
			// value passes zero; 1.2 s at a 0.02 s fixed step releases the object on the 60th
			// step.
			if (timeBeforeDrop > 0f)
			{
				timeBeforeDrop -= Time.fixedDeltaTime;
				if (timeBeforeDrop <= 0f && _mainRigidBody != null)
				{
					_mainRigidBody.constraints = RigidbodyConstraints2D.None;

					Vector2 newVelocity = _mainRigidBody.velocity;
					newVelocity.x = 0f;
					newVelocity.y = -dropSpeed;

					_mainRigidBody.velocity = newVelocity;

				}
			}
		}
	}
}
