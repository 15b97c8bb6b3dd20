/*
 * Tracks the movement info stage as a left and a right region. Each region goes from INITIATED to
 * FADING when a point lands in it, and to REMOVED when its fade tween reports completion.
 * checkForCompletion is true only once both regions are REMOVED.
 */
using UnityEngine;

namespace Game.Tutorial {
	public class TutorialMovement : MonoBehaviour {
		public TutorialTapRegion leftRegion;
		public TutorialTapRegion rightRegion;
		public TweenAlpha leftIconFadeTween;
		public TweenAlpha rightIconFadeTween;

		private enum PROGRESS {
			INITIATED,
			FADING,
			REMOVED,
		}

		PROGRESS _leftProgress;
		PROGRESS _rightProgress;

		/// <summary>
		/// A region is tested only while INITIATED, so each fade tween plays once, and one point
		/// can trigger both regions.
		/// </summary>
		public void processInput(Vector3 _worldPoint) {
			if(_leftProgress == PROGRESS.INITIATED && leftRegion.processInputPoint(_worldPoint)) {
				_leftProgress = PROGRESS.FADING;
				leftIconFadeTween.Play(true);
			}

			if(_rightProgress == PROGRESS.INITIATED && rightRegion.processInputPoint(_worldPoint)) {
				_rightProgress = PROGRESS.FADING;
				rightIconFadeTween.Play(true);
			}
		}

		public void onLeftFadeTweenCompleted() {
			_leftProgress = PROGRESS.REMOVED;
		}

		public void onRightFadeTweenCompleted() {
			_rightProgress = PROGRESS.REMOVED;
		}

		public bool checkForCompletion() {
			return _leftProgress == PROGRESS.REMOVED && _rightProgress == PROGRESS.REMOVED;
		}
	}
}
