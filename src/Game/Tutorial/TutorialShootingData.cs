/*
 * Editor data for one object thrown in the shooting stage, including its texts and the delay
 * before the next one.
 */
using UnityEngine;
using Game.Objects;
using Game.Objects.Tutorial;

namespace Game.Tutorial {
	public class TutorialShootingData : MonoBehaviour {
		public TutorialHostileObject targetObject;
		public Vector3 position;
		public Vector2 initialVelocity;
		public GameObject textShownOnFreeze;
		public GameObject textShownOnDestroy;
		public float nextObjectDelay = 1.0f;
	}
}
