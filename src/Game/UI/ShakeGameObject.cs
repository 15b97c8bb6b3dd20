/*
 * A MonoBehaviour exposing a shake call that takes a target transform and a duration.
 */
using UnityEngine;

namespace Game.UI
{
	public class ShakeGameObject : MonoBehaviour {
		public void shake(Transform _target, float _duration)
		{
		}
	}
}
