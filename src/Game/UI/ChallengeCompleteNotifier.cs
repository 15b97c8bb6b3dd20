/*
 * Fills a challenge completion popup's labels from an ActiveChallenge. Description and quota come
 * from its config, and progress is written to two labels. Each label is optional and is skipped
 * when unassigned. popSFX is read by the parent that queues these popups.
 */
using UnityEngine;
using Game.Challenge;

namespace Game.UI {
	public class ChallengeCompleteNotifier : MonoBehaviour {
		public UILabel questDescriptionText;
		public UILabel questProgressText;
		public UILabel questProgressGreenText; //Because NGUI Labels don't support more than 3 different colours in a single label.
		public UILabel questQuotaText;
		public string popSFX;

		public void setup(ActiveChallenge _challenge) {
			if(questDescriptionText != null) {
				questDescriptionText.text = _challenge.challengeConfig.description;
			}
			
			if(questProgressText != null) {
				questProgressText.text = _challenge.progress.ToString();
			}

			if(questProgressGreenText != null) {
				questProgressGreenText.text = _challenge.progress.ToString();
			}

			if(questQuotaText != null) {
				questQuotaText.text = _challenge.challengeConfig.quota.ToString();
			}
		}
	}
}
