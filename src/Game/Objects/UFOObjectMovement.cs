/*
 * Makes a rigidbody pause at two heights. Rising past upperBoundHeight or falling past
 * lowerBoundHeight stops its vertical motion and its gravity for roamingDurationOnBound seconds.
 * After that, a weak gravity pulls it back toward the middle band. FixedUpdate drives the switch
 * between the two states.
 */
using UnityEngine;

namespace Game.Objects
{
	/// <summary>
	/// 특정 높이 이상/이하 일 때 이동 상태를 변경하는 히로인.
	/// </summary>
	public class UFOObjectMovement : MonoBehaviour
	{
		public float upperBoundHeight = 30f;
		public float lowerBoundHeight = 10f;
		public float fallingGravity = 0.03f;
		public float roamingDurationOnBound = 4f;

		private Rigidbody2D _targetBody;
		private float _remainingRoamingDuration;
		private bool _isRoamingMode = false;

		#region Life cycles

		void Start()
		{
			_targetBody = gameObject.GetComponent<Rigidbody2D>();
		}

		void FixedUpdate()
		{
			checkForRoamingMode();
		}

		#endregion

		protected void checkForRoamingMode()
		{
			if (_isRoamingMode)
			{
				_remainingRoamingDuration -= Time.fixedDeltaTime;
				if (_remainingRoamingDuration <= 0f)
				{
					setToFalling();
				}
			}
			else
			{
				if (_targetBody != null)
				{
					Vector2 position = _targetBody.position;
					Vector2 velocity = _targetBody.velocity;
					bool roamingToBeMode = false;

					// The direction checks stop a body that has just been released near a bound
					// from halting again until it moves past that bound once more.
					if (velocity.y > 0f && position.y >= upperBoundHeight)
					{
						roamingToBeMode = true;
					}
					else if (velocity.y < 0f && position.y <= lowerBoundHeight)
					{
						roamingToBeMode = true;
					}

					if (roamingToBeMode)
					{
						// 멈출 시간.
						setToRoaming();
					}
				}
			}
		}

		/// <summary>
		/// 정지 상태로 설정함.
		/// </summary>
		protected void setToRoaming()
		{
			_isRoamingMode = true;
			_remainingRoamingDuration = roamingDurationOnBound;

			if (_targetBody != null)
			{
				Vector2 velocity = _targetBody.velocity;
				velocity.y = 0f;

				_targetBody.velocity = velocity;
				_targetBody.gravityScale = 0f;
			}
		}

		/// <summary>
		/// 추락 상태로 설정함.
		/// </summary>
		protected void setToFalling()
		{
			_isRoamingMode = false;

			if (_targetBody != null)
			{
				// With bounds of 30 and 10 the midpoint is 20. Under the usual downward gravity, a
				// body stopped at 10 gets a gravity scale of -0.03 and drifts up, and one stopped
				// at 30 gets 0.03 and drifts down.
				if (_targetBody.position.y < (upperBoundHeight+lowerBoundHeight)/2f)
				{
					_targetBody.gravityScale = - fallingGravity;
				}
				else
				{
					_targetBody.gravityScale = fallingGravity;
				}
			}
		}
	}
}
