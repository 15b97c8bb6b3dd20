/*
 * Shows the game start slide with up to three challenge rows and slides it out on request. show
 * resets the position, fills the rows and tweens in, using NGUI tweens or a DOTween move. tweenOut
 * moves the slide to tweenOutPosition, then hides the object and raises slideTweenedOut. Row text
 * comes from a global challenge config table indexed through the selected challenge list, while
 * progress and completion come from the challenges passed in.
 */
using UnityEngine;
using Game.Challenge;
using DG.Tweening;
using Util;

namespace Game.UI {
	public class GameStartSlide : MonoBehaviour {
		public delegate void GameStartSlideEvent();

		public UILabel[] lbQuestClear;
		public UILabel[] lbQuestNormal;
		public UILabel[] lbQuestNormalProgress;
		public UILabel[] lbQuestNormalQuota;
		public UILabel[] lbQuestClearProgress;
		public UILabel[] lbQuestClearQuota;
		public GameObject[] gQuestNormal;
		public GameObject[] gQuestClear;

		public bool useNativeTweenOnObject;
		public Vector3 tweenStartPosition = new Vector3(0.0f, 0.0f, 0.0f);
		public Vector3 tweenInPosition = new Vector3(360.0f, 0.0f, 0.0f);
		public Vector3 tweenOutPosition = new Vector3(720.0f, 0.0f, 0.0f);
		public float tweenDuration = 0.33f;

		/// <summary>
		/// Set by the first tweenOut after each show, so repeated calls do not restart the move.
		/// </summary>
		bool _isTweeningOut;

		public event GameStartSlideEvent slideTweenedOut;

		public void show(ActiveChallenge[] _challenges) {
			gameObject.SetActive(true);
			gameObject.transform.localPosition = tweenStartPosition;
			setChallenges(_challenges);
			_isTweeningOut = false;

			tweenIn();
		}

		void tweenIn() {
			if(useNativeTweenOnObject) {
				Utility.resetNGUITweensSelf(gameObject, true);
			} else {
				gameObject.transform.DOLocalMove(tweenInPosition, tweenDuration);
			}
		}

		public void tweenOut() {
			if(!_isTweeningOut) {
				_isTweeningOut = true;
				// Kills any DOTween move on the transform, such as the tween-in, so that two moves
				// never run at once.
				gameObject.transform.DOKill();
				gameObject.transform.DOLocalMove(tweenOutPosition, tweenDuration).OnComplete(onTweenedOut);
			}
		}

		void onTweenedOut() {
			gameObject.SetActive(false);

			if(slideTweenedOut != null) {
				slideTweenedOut();
			}
		}

		/// <summary>
		/// Always walks three rows, e.g. two challenges fill rows 0 and 1 and hide both variants of
		/// row 2. Every row array needs at least three entries, and challenges past the third are
		/// ignored.
		/// </summary>
		void setChallenges(ActiveChallenge[] _challenges) {
			int cMax = _challenges.Length;

			for(int i = 0; i < 3; i++) {
				if (i < cMax)
				{
					var item = Prj.Networks.JsonParser.ArrChallengeConfig[ELNOVO.Global.GLOBAL.iSelectChallengeList[i]];

					// A row shows as cleared when the challenge is completed or the global flag
					// for its challenge ID is set. Description and quota come from the config
					// table and progress from the challenge.
					if (_challenges[i].isCompleted || ELNOVO.Global.GLOBAL.bChallengeList[_challenges[i].challengeConfig.challengeID])
					{
						lbQuestClear[i].text = item.description;

						if(lbQuestClearProgress[i] != null) {
							lbQuestClearProgress[i].text = _challenges[i].progress.ToString();
						}

						if(lbQuestClearQuota[i] != null) {
							lbQuestClearQuota[i].text = item.quota.ToString();
						}
						gQuestNormal[i].SetActive(false);
						gQuestClear[i].SetActive(true);
					} else {
						lbQuestNormal[i].text = item.description;

						if(lbQuestNormalProgress[i] != null) {
							lbQuestNormalProgress[i].text = _challenges[i].progress.ToString();
						}

						if(lbQuestNormalQuota[i] != null) {
							lbQuestNormalQuota[i].text = item.quota.ToString();
						}

						gQuestClear[i].SetActive(false);
						gQuestNormal[i].SetActive(true);
					}
				} else {
					gQuestNormal[i].SetActive(false);
					gQuestClear[i].SetActive(false);
				}
			}
		}
	}
}
