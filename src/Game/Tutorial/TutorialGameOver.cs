/*
 * Runs the game-over notice stage of the tutorial. startTutorial records the parent and plays the
 * forward tween. close plays the backward tween at most once per show. onCloseCompleted hides the
 * panel and tells the parent the stage is done. A real-time coroutine enables the close button
 * after ignoreCloseRequestDuration seconds.
 */
using UnityEngine;
using System.Collections;
using Game.UI;

namespace Game.Tutorial {
	public class TutorialGameOver : MonoBehaviour {
		public GameControl gameController;
		public GameObject closeButton;
		public UIPlayTween forwardTweenControl;
		public UIPlayTween backwardTweenControl;

		/// <summary>
		/// Reset on every show; it stops repeated close calls from replaying the backward tween.
		/// </summary>
		bool _closeRequested;
		bool _canClose = true;
		public float ignoreCloseRequestDuration = 1.3f;

		TutorialCutIn _parentTutorialControl;

		public void startTutorial(TutorialCutIn _parent) {
			_parentTutorialControl = _parent;

			show();
		}

		public void show() {
			forwardTweenControl.Play(true);

			gameObject.SetActive(true);

			_closeRequested = false;

			_canClose = true;
			StartCoroutine(markAsClosable());
		}

		public void close() {
			if(_canClose && !_closeRequested) {
				_closeRequested = true;
				backwardTweenControl.Play(true);
			}
		}

		public void onCloseCompleted() {
			completeTutorial();
		}

		IEnumerator markAsClosable() {
			// Real-time wait, so the delay still elapses while the time scale is zero.
			yield return new WaitForSecondsRealtime(ignoreCloseRequestDuration);
			_canClose = true;
			Debug.LogWarning("Marking closer");

			if(closeButton != null) {
				Debug.LogWarning("Enable closer");
				closeButton.SetActive(true);
			}

		}
		
		void completeTutorial() {
			gameObject.SetActive(false);
			_parentTutorialControl.completeGameOverTutorial();
		}

		/// <summary>
		/// Restarts each child UITweener in reverse, sampling at factor 1 first so that it begins
		/// from its end state.
		/// </summary>
		public void reverseNGUITweens(GameObject _parent) {
			UITweener[] _tweens = _parent.GetComponentsInChildren<UITweener>();

			for(int i = 0, imax = _tweens.Length; i < imax; i++) {
				_tweens[i].PlayReverse();
				_tweens[i].enabled = true;
				_tweens[i].Sample(1.0f, false);
			}
		}
	}
}
