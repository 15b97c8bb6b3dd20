/*
 * Keeps a hostile object frozen in position and rotation for timeBeforeDrop seconds after Start,
 * with warningFX shown at its x and at height 32. It then gives the object a straight downward
 * velocity of dropSpeed and lifts the constraints. On destruction, every entry of
 * guaranteedDeathActions runs in array order before the base handling.
 */
using UnityEngine;

namespace Game.Objects
{
	/// <summary>
	/// 일정 시간이 지나면 빠른 속도로 상강하하는 히로인.
	/// </summary>
	public class SuddenDropHostileObject : HostileObject
	{
		public GameObject warningFX;

		public float timeBeforeDrop = 1.2f;

		public float dropSpeed = 40f;

		public HostileObjectOnDeathAction[] guaranteedDeathActions;

		private float _timeUntilDrop = 0f;

		protected override void Start()
		{
			base.Start();

			_timeUntilDrop = timeBeforeDrop;
			_mainRigidBody.constraints = RigidbodyConstraints2D.FreezePositionX | RigidbodyConstraints2D.FreezePositionY | RigidbodyConstraints2D.FreezeRotation;

			if (warningFX != null)
			{
				Vector3 myPos = transform.position;

				Game.FX.NGUIFXContainer.instantiate(warningFX, new Vector3(myPos.x, 32f, 0f));
			}
		}

		protected override void onFixedUpdate()
		{
			base.onFixedUpdate();

			if (timeBeforeDrop > 0f)
			{
				timeBeforeDrop -= Time.fixedDeltaTime;
				// The countdown decrements timeBeforeDrop itself, so the release happens once,
				// when the value first reaches zero or below; with 1.2 s and a 0.02 s step it
				// fires on the 60th step.
				if (timeBeforeDrop <= 0f && _mainRigidBody != null)
				{
					Vector2 newVelocity = _mainRigidBody.velocity;
					newVelocity.x = 0f;
					newVelocity.y = -dropSpeed;

					_mainRigidBody.velocity = newVelocity;
					_mainRigidBody.constraints = RigidbodyConstraints2D.None;
				}
			}
		}

		protected override void onDestroyed()
		{
			doGuaranteedDeathActions();

			base.onDestroyed();
		}

		/// <summary>
		/// 죽었을 때 확실하게 날릴 발사물을 날림.
		/// </summary>
		protected virtual void doGuaranteedDeathActions()
		{
			int splitIndex;
			int count = guaranteedDeathActions.Length;
			for ( splitIndex = 0 ; splitIndex < count ; ++splitIndex )
			{
				guaranteedDeathActions[splitIndex].onDestroyed(this);
			}
		}
	}
}
