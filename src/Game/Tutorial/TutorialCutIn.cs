/*
 * Drives the in-game tutorial as a chain of stages, with _tutorialStep holding the current one.
 * show locks level progress and opens the tap-to-move stage. Touch events from the controller send
 * world points to the current stage's region check. When every tap region is hit, the shooting
 * stage starts; its completion starts the game-over notice, and closing that notice finishes the
 * tutorial, fires the callback passed to show and destroys this object. The static advanceStep
 * lets other code push the shooting stage forward through the instance stored in Start.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using DG.Tweening;

namespace Game.Tutorial {
	public class TutorialCutIn : MonoBehaviour {
		/// <summary>
		/// Stage order. The field starts at CUT_IN, the zero value, so touches do not move the
		/// player until show sets a later stage.
		/// </summary>
		private enum TUTORIAL_STEP {
			CUT_IN,
			MOVEMENT_INFO,
			TAP_MOVE,
			INTERMISSION_TAP,
			SLIDE_MOVE,
			INTERMISSION_SLIDE,
			SHOOT_OBJECTS,
			MAGAZINE_RELOAD,
			NOTIFY_GAMEOVER,
			COMPLETED,
		}

		public GameObject cutInTweenTarget;
		public GameObject tapTutorialObject;
		public TutorialMovement movementInfoObject;
		/// <summary>
		/// Copied into _lifeShieldTime each time the movement info stage opens.
		/// </summary>
		public float lifeShieldDuration = 10.0f;
		public UIPlayTween tapTutorialInstructionRemoveTween;
		public GameObject swipeTutorialObject;
		public TutorialShooting shootTutorialObject;
		public TutorialMagazineReload magazineTutorialObject;
		public TutorialGameOver gameOverTutorialObject;
		public GameObject gameOverCurtain;
		public TutorialTapRegion tapTutorialRegions;
		public TutorialTapRegion swipeTutorialRegions;

		private GameControl _controller;
		private DG.Tweening.TweenCallback _completionCallBack;
		private float _lifeShieldTime;

		/// <summary>
		/// Counts every touch start in every stage, CUT_IN included, and is sent to analytics when
		/// the tutorial finishes.
		/// </summary>
		private int _tapCount;

		TUTORIAL_STEP _tutorialStep;

		/// <summary>
		/// Set in Start and read by the static advanceStep, which does nothing while it is null.
		/// </summary>
		static TutorialCutIn Instance;

		private void Start() {
			Instance = this;
		}

		/// <summary>
		/// _controller must be set here before any stage runs, because every stage past CUT_IN
		/// calls it.
		/// </summary>
		public void show(GameControl _gc, DG.Tweening.TweenCallback _cb) {
			_controller = _gc;
			_completionCallBack = _cb;
			gameObject.SetActive(true);
			_controller.lockLevelProgress();

			showTapStartIntermission();
		}

		public void onCutInTweenCompleted() {
			showMovementInfo(false);
		}

		/// <summary>
		/// When _doReset is false, the controller is not reset; both callers shown pass false.
		/// </summary>
		void showMovementInfo(bool _doReset = true) {
			_tutorialStep = TUTORIAL_STEP.MOVEMENT_INFO;
			movementInfoObject.gameObject.SetActive(true);
			_lifeShieldTime = lifeShieldDuration;

			if(_doReset) {
				_controller.reset();
			}
		}

		/// <summary>
		/// The removal tween is optional, and the shoot stage starts whether or not it is assigned.
		/// </summary>
		void completeTapTutorial() {
			if(tapTutorialInstructionRemoveTween != null) {
				tapTutorialInstructionRemoveTween.Play(true);
			}

			startShootTutorial();
		}

		void startShootTutorial() {
			_tutorialStep = TUTORIAL_STEP.SHOOT_OBJECTS;
			shootTutorialObject.startTutorial(this);
		}

		public void completeShootTutorial() {
			startGameOverTutorial();
		}

		void startGameOverTutorial() {
			_tutorialStep = TUTORIAL_STEP.NOTIFY_GAMEOVER;
			gameOverTutorialObject.startTutorial(this);
		}

		public void completeGameOverTutorial() {
			Debug.Log("Gameover tutorial completed");
			completeTutorial();
		}

		void startMagazineTutorial() {
			_tutorialStep = TUTORIAL_STEP.MAGAZINE_RELOAD;
			magazineTutorialObject.startTutorial(this);
		}

		public void completeMagazineTutorial() {
			Debug.Log("Mag tutorial completed");
			completeTutorial();
		}

		/// <summary>
		/// The stage is marked COMPLETED first, then analytics gets the total tap count, then the
		/// callback runs, and the object is destroyed one second later rather than at once.
		/// </summary>
		void completeTutorial() {
			_tutorialStep = TUTORIAL_STEP.COMPLETED;

			InGameAnalytics.onTutorialFinished(_tapCount);

			if(_completionCallBack != null) {
				_completionCallBack();
			}

			Destroy(this.gameObject, 1.0f);
		}

		/// <summary>
		/// Only raises the curtain and restarts its tweens. Revival happens in onDeathCurtainSetUp,
		/// which revives through the controller, unlocks progress after one second and reopens
		/// movement info without a reset.
		/// </summary>
		public void onDeath() {
			gameOverCurtain.SetActive(true);
			global::Util.Utility.resetNGUITweens(gameOverCurtain, true);
		}

		public void onDeathCurtainSetUp() {
			_controller.onTutorialRevive();
			_controller.unlockLevelProgressAfter(1.0f);
			showMovementInfo(false);
		}

		/// <summary>
		/// This is the entry stage, and it also puts the unlimited magazine boost into its tutorial
		/// state.
		/// </summary>
		void showTapStartIntermission() {
			_tutorialStep = TUTORIAL_STEP.TAP_MOVE;
			tapTutorialObject.SetActive(true);
			tapTutorialRegions.setupIndicators();
			_controller.reset();
			Game.Boosts.UnlimitedMagazineBoost.setTutorialState(true);
		}

		void showSwipeStartIntermission() {
			_tutorialStep = TUTORIAL_STEP.INTERMISSION_TAP;
			tapTutorialObject.SetActive(false);
			StartCoroutine(showSwipeTutorial());
		}

		/// <summary>
		/// Waits half a second of real time, unaffected by timeScale. Until then the step stays
		/// INTERMISSION_TAP, so sustained touches are not checked against swipe regions.
		/// </summary>
		IEnumerator showSwipeTutorial() {
			yield return new WaitForSecondsRealtime(0.5f);
			_tutorialStep = TUTORIAL_STEP.SLIDE_MOVE;
			swipeTutorialObject.SetActive(true);
			swipeTutorialRegions.setupIndicators();
		}

		void showGameStartIntermission() {
		}

		/// <summary>
		/// Moves the player in any stage but CUT_IN. Only TAP_MOVE and MOVEMENT_INFO test the point
		/// here, and swipe regions are tested only on sustain.
		/// </summary>
		public void onTouchStart(Vector3 _worldPoint, Vector2 _screenPoint) {
			_tapCount++;

			if(_tutorialStep != TUTORIAL_STEP.CUT_IN) {
				_controller.movePlayerCharacter(_worldPoint);

				if(_tutorialStep == TUTORIAL_STEP.TAP_MOVE) {
					checkTapTutorialInput(_worldPoint);
				} else if(_tutorialStep == TUTORIAL_STEP.MOVEMENT_INFO) {
					movementInfoObject.processInput(_worldPoint);
				}
			}

			// True only for the first touch since creation, so the first-tap analytics event fires
			// once.
			if(_tapCount == 1) {
				InGameAnalytics.onTutorialFirstTap(_screenPoint);
			}
		}

		public void onTouchSustain(Vector3 _worldPoint, Vector2 _screenPoint) {
			if(_tutorialStep != TUTORIAL_STEP.CUT_IN) {
				_controller.movePlayerCharacter(_worldPoint);

				if(_tutorialStep == TUTORIAL_STEP.TAP_MOVE) {
					checkTapTutorialInput(_worldPoint);
				} else if(_tutorialStep == TUTORIAL_STEP.SLIDE_MOVE) {
					checkSwipeTutorialInput(_worldPoint);
				} else if(_tutorialStep == TUTORIAL_STEP.MOVEMENT_INFO) {
					movementInfoObject.processInput(_worldPoint);
				}
			}
		}

		public void onTouchEnd(Vector3 _worldPoint, Vector2 _screenPoint) {
			
		}

		/// <summary>
		/// The region set returns true once every region is checked, which ends the tap stage.
		/// </summary>
		void checkTapTutorialInput(Vector3 _worldPoint) {
			if(tapTutorialRegions.processInputPoint(_worldPoint)) {
				completeTapTutorial();
			}
		}

		void checkSwipeTutorialInput(Vector3 _worldPoint) {
			if(swipeTutorialRegions.processInputPoint(_worldPoint)) {
				showGameStartIntermission();
			}
		}

		/// <summary>
		/// Only the SHOOT_OBJECTS stage forwards; calls made in other stages are dropped.
		/// </summary>
		void advanceTutorialStep(GameObject _relatedObject = null) {
			if(_tutorialStep == TUTORIAL_STEP.SHOOT_OBJECTS) {
				shootTutorialObject.advanceStep(_relatedObject);
			}
		}

		public static void advanceStep(GameObject _relatedObject = null) {
			if(Instance != null) {
				Instance.advanceTutorialStep(_relatedObject);
			}
		}
	}
}
