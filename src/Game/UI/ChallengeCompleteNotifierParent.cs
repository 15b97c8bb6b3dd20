/*
 * Shows challenge and all-clear popups one at a time. Each call creates the popup as a child at
 * notifierPosition. If no popup is current, the new one becomes current and plays its sound;
 * otherwise it is hidden and queued. Update promotes the oldest queued popup once _currentItem
 * reads null, as a destroyed Unity object does.
 */
using UnityEngine;
using System.Collections.Generic;
using Game.Challenge;

namespace Game.UI {
	public class ChallengeCompleteNotifierParent : MonoBehaviour {
		public GameObject challengeNotifierPrefab;
		public GameObject allClearNotifierPrefab;
		public Vector3 notifierPosition;

		GameObject _currentItem;
		List<GameObject> _queue = new List<GameObject>();

		public void show(ActiveChallenge _c) {
			GameObject _go = NGUITools.AddChild(gameObject, challengeNotifierPrefab);
			_go.transform.localPosition = notifierPosition;
			ChallengeCompleteNotifier _comp = _go.GetComponent<ChallengeCompleteNotifier>();

			if(_comp != null) {
				_comp.setup(_c);
			}

			if(_currentItem == null) {
				_currentItem = _go;
				playSFX();
			} else {
				_queue.Add(_go);
				_go.SetActive(false);
			}
		}

		public void showAllClear() {
			GameObject _go = NGUITools.AddChild(gameObject, allClearNotifierPrefab);
			_go.transform.localPosition = notifierPosition;

			if(_currentItem == null) {
				_currentItem = _go;
				playSFX();
			} else {
				_queue.Add(_go);
				_go.SetActive(false);
			}
		}

		/// <summary>
		/// The sound plays only when there is a sound manager, the popup has a notifier component
		/// and its popSFX is non-empty.
		/// </summary>
		void playSFX() {
			ChallengeCompleteNotifier _comp = _currentItem.GetComponent<ChallengeCompleteNotifier>();

			if(ELNOVO.Manager.SoundMgr.Inst != null && _comp != null && _comp.popSFX != null && _comp.popSFX.Length > 0) {
				ELNOVO.Manager.SoundMgr.Inst.PlaySFX(_comp.popSFX);
			}
		}

		void Update() {
			if(_queue.Count > 0 && _currentItem == null) {
				_currentItem = _queue[0];
				_queue.RemoveAt(0);

				_currentItem.SetActive(true);
				playSFX();
			}
		}
	}
}
