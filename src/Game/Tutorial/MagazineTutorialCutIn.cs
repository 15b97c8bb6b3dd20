/*
 * Shows a tutorial overlay with tween animations, tells GameControl it is active and ignores close
 * requests for ignoreCloseRequestDuration real-time seconds. close plays the backward tween and
 * sets GLOBAL.bTuto2, and onCloseCompleted then reports the tutorial inactive, sends a touch end
 * to GameControl and hides the object. show must run before close can succeed, since only the
 * coroutine it starts sets _canClose.
 */
using UnityEngine;
using System.Collections;
using ELNOVO.Global;

namespace Game.Tutorial
{
	public class MagazineTutorialCutIn : MonoBehaviour 
	{
		public GameControl gameController;

		public GameObject closeButton;

		public UIPlayTween forwardTweenControl;
		public UIPlayTween backwardTweenControl;

		private bool _closeRequested;

		public float ignoreCloseRequestDuration = 1.3f;
		private bool _canClose = true;

		public void startTutorial(TutorialCutIn _parent)
		{
			show ();
		}

		public void show()
		{
			forwardTweenControl.Play(true);
			gameObject.SetActive(true);

			gameController.onMagazineTutorialActive();

			_closeRequested = false;
			// Close requests are ignored until markAsClosable has waited its delay.
			_canClose = false;
			StartCoroutine(markAsClosable());
		}

		public void close()
		{
			// Blocks taps during the opening delay and repeat taps once closing has begun.
			if(_canClose && !_closeRequested)
			{
				_closeRequested = true;
				backwardTweenControl.Play(true);
				GLOBAL.bTuto2 = true;
			}
		}

		public void onCloseCompleted()
		{
			gameController.onMagazineTutorialInactive();
			gameController.onTouchEnd(Vector3.zero, Vector2.zero);
			gameObject.SetActive(false);
		}

		IEnumerator markAsClosable()
		{
			// Waits in real time, so the delay still ends when Time.timeScale is 0.
			yield return new WaitForSecondsRealtime(ignoreCloseRequestDuration);
			_canClose = true;
			Debug.LogWarning("Marking closer");

			if(closeButton != null)
			{
				Debug.LogWarning("Enable closer");
				closeButton.SetActive(true);
			}
		}

		/// <summary>
		/// Reverses every UITweener under _parent, re-enables it and samples it at factor 1.
		/// </summary>
		public void reverseNGUITweens(GameObject _parent)
		{
			UITweener[] tweens = _parent.GetComponentsInChildren<UITweener>();
			for(int i=0, iMax=tweens.Length; i<iMax; i++)
			{
				tweens[i].PlayReverse();
				tweens[i].enabled = true;
				tweens[i].Sample(1f, false);
			}
		}
	}
}
