/*
 * Runs the magazine reload stage. show plays the forward tween, tells the controller the stage is
 * active and starts the close-button delay. close plays the backward tween once, marks the stage
 * inactive on the controller, sends it a touch end and sets a global flag. Update then watches the
 * magazine display until it is full. At that point the reloading message swaps for the complete
 * message, and after completionDelay real seconds the panel hides and the parent is told the stage
 * is complete.
 */
using UnityEngine;
using System.Collections;
using Game.UI;

namespace Game.Tutorial {
	public class TutorialMagazineReload : MonoBehaviour {
		public MagazineDisplay magazineDisplay;
		public GameObject closeButton;
		public GameObject reloadingMessage;
		public GameObject completeMessage;
		public GameControl gameController;
		public UIPlayTween forwardTweenControl;
		public UIPlayTween backwardTweenControl;

		bool _closeRequested;
		bool _canClose = true;
		bool _watchMagazine;
		public float ignoreCloseRequestDuration = 1.3f;
		public float completionDelay = 2.0f;

		TutorialCutIn _parentTutorialControl;

		public void startTutorial(TutorialCutIn _parent) {
			_parentTutorialControl = _parent;

			show();
		}

		public void show() {
			forwardTweenControl.Play(true);

			gameObject.SetActive(true);

			gameController.onMagazineTutorialActive();

			_closeRequested = false;

			_canClose = true;
			StartCoroutine(markAsClosable());
		}

		public void close() {
			if(_canClose && !_closeRequested) {
				_closeRequested = true;
				backwardTweenControl.Play(true);

				// Arms the check in Update. The flag is cleared on the first frame the magazine is
				// full, so the completion coroutine starts only once.
				_watchMagazine = true;

				gameController.onMagazineTutorialInactive();
				gameController.onTouchEnd(Vector3.zero, Vector2.zero);
				
				ELNOVO.Global.GLOBAL.bTuto2 = true;
			}
		}

		/// <summary>
		/// The reloading message appears only after the close tween ends, and Update hides it again
		/// when the magazine fills.
		/// </summary>
		public void onCloseCompleted() {
			if(reloadingMessage != null) {
				reloadingMessage.SetActive(true);
			}
		}

		IEnumerator markAsClosable() {
			yield return new WaitForSecondsRealtime(ignoreCloseRequestDuration);
			_canClose = true;
			Debug.LogWarning("Marking closer");

			if(closeButton != null) {
				Debug.LogWarning("Enable closer");
				closeButton.SetActive(true);
			}

		}

		void Update() {
			if(_watchMagazine) {
				if(magazineDisplay.isFullMagazine()) {
					_watchMagazine = false;
					
					if(reloadingMessage != null) {
						reloadingMessage.SetActive(false);
					}

					if(completeMessage != null) {
						completeMessage.SetActive(true);
					}
					
					// Completion is delayed by completionDelay seconds of real time, e.g. the
					// default of 2 leaves the complete message up for two seconds.
					StartCoroutine(completeTutorial(completionDelay));
				}
			}
		}

		IEnumerator completeTutorial(float _delay) {
			yield return new WaitForSecondsRealtime(_delay);

			if(completeMessage != null) {
				completeMessage.SetActive(false);
			}

			gameObject.SetActive(false);
			_parentTutorialControl.completeMagazineTutorial();
		}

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
