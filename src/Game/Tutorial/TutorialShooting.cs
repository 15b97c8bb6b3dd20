/*
 * Runs the shooting stage. startTutorial spawns the freezer bullet, then after throwFirstObjectIn
 * real seconds hides the startup screen and throws the first queued object. Calls to advanceStep
 * alternate between showing the current object's freeze text and handling its destruction, which
 * swaps in the destroy text and schedules the next object after nextObjectDelay. Once the queue is
 * empty, the bullet is destroyed, the stage hides and the parent is told it is complete.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using Game.Objects.Tutorial;
using Game.Weaponry.Bullets.Tutorial;
using Game.Objects;

namespace Game.Tutorial {
	public class TutorialShooting : MonoBehaviour {
		public TutorialObjectFreezerBullet tutorialFreezerBullet;
		public Vector3 tutorialFreezerBulletPosition;
		public GameObject tutorialStartupScreen;
		/// <summary>
		/// Consumed from the front; each spawn removes its entry, so the list is empty after the
		/// stage.
		/// </summary>
		public List<TutorialShootingData> tutorialObjects;
		public float throwFirstObjectIn = 3.0f;

		TutorialShootingData _currentShootingData;
		GameObject _freezerBullet;
		TutorialCutIn _parentTutorialControl;

		/// <summary>
		/// Cleared right after a spawn. The next advanceStep treats the object as frozen and sets
		/// the flag again, and the call after that treats the object as destroyed.
		/// </summary>
		bool _turnToSpawnObject = true;

		public void startTutorial(TutorialCutIn _parent) {
			_parentTutorialControl = _parent;
			gameObject.SetActive(true);
			_freezerBullet = spawnTutorialFreezerBullet();
			StartCoroutine(spawnFirstObjectIn(throwFirstObjectIn));
		}

		IEnumerator spawnFirstObjectIn(float _delay) {
			yield return new WaitForSecondsRealtime(_delay);
			tutorialStartupScreen.SetActive(false);
			spawnTutorialHostileObject();
		}

		GameObject spawnTutorialFreezerBullet() {
			GameObject _result = NGUITools.AddChild(TurretManager.Inst.objectParent, tutorialFreezerBullet.gameObject);
			_result.transform.position = tutorialFreezerBulletPosition;

			return _result;
		}

		/// <summary>
		/// _currentShootingData is cleared first, and null is returned on an empty queue, which
		/// spawnObjectIn takes as the end of the stage.
		/// </summary>
		GameObject spawnTutorialHostileObject() {
			_currentShootingData = null;

			if(tutorialObjects.Count > 0) {
				TutorialShootingData _shootingData = tutorialObjects[0];
				_currentShootingData = _shootingData;
				tutorialObjects.RemoveAt(0);
				_turnToSpawnObject = false;
				return HostileObjectCreator.Inst.generateHostileObject(_shootingData.targetObject.gameObject, _shootingData.initialVelocity, _shootingData.position);
			}

			return null;
		}
		
		void showShootTargetDescription(GameObject _target) {
			if(_currentShootingData.textShownOnFreeze != null) {
				_currentShootingData.textShownOnFreeze.SetActive(true);
			}
		}

		void onShootTargetDestroyed(GameObject _target) {
			if(_currentShootingData.textShownOnFreeze != null) {
				_currentShootingData.textShownOnFreeze.SetActive(false);
			}

			if(_currentShootingData.textShownOnDestroy != null) {
				_currentShootingData.textShownOnDestroy.SetActive(true);
			}

			StartCoroutine(spawnObjectIn(_currentShootingData.nextObjectDelay));
		}

		/// <summary>
		/// Hides the previous object's destroy text before spawning, since _currentShootingData
		/// still refers to that object until the spawn replaces it.
		/// </summary>
		IEnumerator spawnObjectIn(float _delay) {
			yield return new WaitForSecondsRealtime(_delay);
			if(_currentShootingData.textShownOnDestroy != null) {
				_currentShootingData.textShownOnDestroy.SetActive(false);
			}

			GameObject _result = spawnTutorialHostileObject();

			if(_result == null) {
				completeTutorial();
			}
		}

		void completeTutorial() {
			Destroy(_freezerBullet);
			gameObject.SetActive(false);
			_parentTutorialControl.completeShootTutorial();
		}
		
		/// <summary>
		/// With two entries A and B: spawn A, one call shows A's freeze text, the next hides it,
		/// shows A's destroy text and waits. Then B spawns and repeats, and after B no spawn
		/// happens, so the stage completes.
		/// </summary>
		public void advanceStep(GameObject _relatedObject = null) {
			if(_turnToSpawnObject) {
				onShootTargetDestroyed(_relatedObject);
			} else {
				showShootTargetDescription(_relatedObject);
				_turnToSpawnObject = true;
			}
		}
	}
}
