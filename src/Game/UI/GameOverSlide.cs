/*
 * Plays a slide tween; when onTweenCompleted is called, it runs the callback given to show and
 * then hides itself.
 */
using UnityEngine;
using DG.Tweening;

namespace Game.UI {
	public class GameOverSlide : MonoBehaviour {
		public UIPlayTween tweenTarget;

		TweenCallback _callBack;

		public void show(TweenCallback _cb) {
			gameObject.SetActive(true);
			tweenTarget.Play(true);
			_callBack = _cb;
		}

		public void onTweenCompleted() {
			if(_callBack != null) {
				_callBack();
			}

			gameObject.SetActive(false);
		}
	}
}
