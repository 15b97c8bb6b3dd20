/*
 * Runs one play session from start to game over. Start wires the ground, the pause events and the
 * selected weapon, then autoStart builds the chosen challenges and the GameResult and shows the
 * start slide, or the cut-in directly in tutorial play. When the cut-in finishes, reset arms every
 * subsystem and sets _playingGame, which gates both the FixedUpdate tick and all touch handling.
 * Ground depletion ends the run, freezes physics and leads to a revive popup or back to the lobby.
 * Static wrappers let other objects reach the single live instance.
 */
using System.Collections;
using ELNOVO.Manager;
using DG.Tweening;
using Game.Boosts;
using Game.Challenge;
using Game.FX;
using Game.Objects;
using Game.Tutorial;
using Game.UI;
using Game.Weaponry;
using Prj.Data;
using Prj.Manager;
using UnityEngine;
using UnityStandardAssets.ImageEffects;
using Util;

namespace Game
{
	public class GameControl : MonoBehaviour
	{
		/// <summary>
		/// Set in Start; every static wrapper below dereferences it, so none of them may run before
		/// Start.
		/// </summary>
		private static GameControl ME;
		public BlurOptimized blurEffectRenderer;

		public GameObject popupElements;

		public InGameTouch inGameTouchHandler;
		public HostileObjectCreator hostileObjectCreator;
		public GroundControl groundControl;
		public TurretManager turretManager;

		public LevelControl levelControl;
		public SpecialLevelControl specialLevelControl;
		public ActiveChallengeControl challengeControl;

		public UIEffectContainer uiEffectContainer;
		public VanillaFXConatiner vanillaEffectContainer;
		public InGameHUD inGameHUD;
		public GameStartSlide gameStartSlide;
		public GameObject gameStartCutIn;
		public GameOverSlide gameOverSlide;
		public DaylightControl daylightControl;

		public ScreenShaker screenShaker;
		public Transform screenShakerTarget;

		public UIPlayTween unpauseCountdown;
		public PlayerCharacter playerCharacter;
		/// <summary>
		/// Cached in setup from the character's start position; touches overwrite only x, so the
		/// character keeps its original y and z.
		/// </summary>
		Vector3 _playerCharacterPosition;

		/// <summary>
		/// Horizontal clamp for touch points in world units; for example, a touch at x = 20 becomes
		/// 16.8 and one at x = 0 becomes 1.2.
		/// </summary>
		public float leftmostWall = 1.2f;
		public float rightmostWall = 16.8f;

		#region ''Test variables''

		public UILabel testTextField;

		#endregion

		#region ''Tuto''

		[Header("Tutorial flag, set it true to show tutorial")]
		public bool showTutorial = false;

		public TutorialCutIn tutorialCutIn;

		#endregion

		float _gameDuration;
		GameResult _gameResult;
		bool _playingGame;

		/// <summary>
		/// Time since the last touch and its running maximum; both advance only while level
		/// progress is unlocked.
		/// </summary>
		float _nonTouchDuration;
		float _longestNonTouchDuration;

		/// <summary>
		/// While false, FixedUpdate skips non-touch timing, challenges, level progression and
		/// spawning, but still ticks the turret, daylight and boosts.
		/// </summary>
		bool _isLevelProgressEnabled = true;

		void Start()
		{
			ME = this;

			// Overwrites the inspector value: tutorial play is on only while the global tutorial
			// flag is false, and quitTutorial later sets that flag true.
			showTutorial = !ELNOVO.Global.GLOBAL.bTuto;

			setupUI();
			setup();

			StartCoroutine(autoStart());
		}

		void setupUI()
		{
			// Looks the UI root up by name; if it is missing, the popup elements stay where they
			// are.
			GameObject uiRoot = GameObject.Find("UI Root_P");
			if (uiRoot != null)
			{
				popupElements.transform.SetParent(uiRoot.transform);
			}
		}

		void setup()
		{
			// GroundControl raises this event whenever its health is zero or below after a
			// collision.
			groundControl.onHealthDepleted += onGameOver;
			_playerCharacterPosition = playerCharacter.getPosition();

			GameToLobbyPipeline.Inst.onGamePaused += onGamePaused;
			GameToLobbyPipeline.Inst.onGameUnpaused += onGameUnpaused;

			// The weapon is applied only when both the parsed game info and the send-info manager
			// exist; a missing weapon key leaves _weaponData null and is only logged.
			if (Prj.Networks.JsonParser.gameInfo != null && SendInfoMgr.Inst != null)
			{
				Debug.Log("Found data");

				BaseWeapon _weaponData = null;
				Prj.Networks.JsonParser.gameInfo.weapon_list.TryGetValue(SendInfoMgr.Inst.iSelectWeaponId.ToString(), out _weaponData);

				if (_weaponData != null)
				{
					turretManager.setTurret(_weaponData.ingame_asset, _weaponData.id, _weaponData.rarity);
				}
				else
				{
					Debug.Log("Weapon data is not valid");
				}

				Debug.Log("SendInfoMgr.Inst.iSelectWeaponId : " + SendInfoMgr.Inst.iSelectWeaponId);
			}

			// Blur stays on behind the start slide and cut-in until reset or removeBlurEffct turns
			// it off.
			blurEffectRenderer.enabled = true;
		}

		public IEnumerator autoStart()
		{
			yield return new WaitForEndOfFrame();

			turretManager.reset();
			// The delay is in real time, so it does not depend on Time.timeScale.
			yield return new WaitForSecondsRealtime(0.1f);

			if (SendInfoMgr.Inst != null)
			{
				var idlist = SendInfoMgr.Inst.iSelectChallengeId;
				var list = new System.Collections.Generic.List<ChallengeConfig>();

				// Ids with no ChallengeConfig entry are dropped, so the array can be shorter than
				// the selection: ids [3, 99] with only 3 configured give one challenge.
				int cnt = idlist.Count;

				for (int i = 0; i < cnt; ++i)
				{
					Debug.Log("SendInfoMgr.Inst.iSelectChallengeId : " + idlist[i]);
					ChallengeConfig cc;
					if (ChallengeConfig.items.TryGetValue(idlist[i], out cc))
					{
						list.Add(cc);
					}
				}
				challengeControl.reset(list.ToArray());
			}
			else
			{
				challengeControl.reset(challengeControl.testChallenges);
			}

			// Built after the challenge reset so it holds the same active array; its constructor
			// also publishes it as GameResult.lastGame.
			_gameResult = new GameResult(challengeControl.activeChallenges, showTutorial);

			inGameTouchHandler.addTouchEvents();

			// Tutorial play shows the cut-in at once, while normal play shows it only after the
			// start slide has tweened out.
			if (showTutorial)
			{
				showGameStartCutIn();
			}
			else
			{
				// Destroy instance if tutorial was somehow enabled
				if (tutorialCutIn != null)
				{
					Destroy(tutorialCutIn);
					tutorialCutIn = null;
				}

				gameStartSlide.slideTweenedOut += showGameStartCutIn;
				gameStartSlide.show(challengeControl.activeChallenges);
			}
		}

		void showGameStartCutIn()
		{
			// Unsubscribes itself so the cut-in shows once; in tutorial play nothing was
			// subscribed, and the removal does nothing.
			gameStartSlide.slideTweenedOut -= showGameStartCutIn;
			gameStartCutIn.SetActive(true);
		}

		public void onGameStartCutInFinished()
		{
			if (showTutorial)
			{
				tutorialCutIn.show(this, quitTutorial);
			}
			else
			{
				reset();
			}
		}

		public void removeBlurEffct()
		{
			blurEffectRenderer.enabled = false;
		}

		void quitTutorial()
		{
			// Progress stays locked for half a real second after the tutorial ends.
			StartCoroutine(unlockLevelProgressAfter(0.5f));
			UnlimitedMagazineBoost.setTutorialState(true);
			ELNOVO.Global.GLOBAL.bTuto = true;
			playerCharacter.changeToAnimated();

			if (tutorialCutIn != null)
			{
				// The component is destroyed after one second, but the field is cleared now, so
				// touch forwarding stops immediately.
				Destroy(tutorialCutIn, 1.0f);
				tutorialCutIn = null;
			}
		}

		public void lockLevelProgress()
		{
			_isLevelProgressEnabled = false;
		}

		/// <summary>
		/// Locks at once and unlocks after _lockTime real seconds, so the wait still elapses while
		/// timeScale is 0.
		/// </summary>
		public IEnumerator unlockLevelProgressAfter(float _lockTime)
		{
			_isLevelProgressEnabled = false;

			Debug.Log("Game progress locked for " + _lockTime);
			yield return new WaitForSecondsRealtime(_lockTime);

			_isLevelProgressEnabled = true;
			Debug.Log("Game progress unlocked");
		}

		/// <summary>
		/// Starts or restarts a run. Every subsystem and timer is reset first, and _playingGame is
		/// set last, so FixedUpdate and touches only ever act on fresh state.
		/// </summary>
		public void reset()
		{
			#region ''Tutorial setup''

			UnlimitedMagazineBoost.setTutorialState(true);

			#endregion

			inGameHUD.reset(0, ELNOVO.Global.GLOBAL.iBestWave, ELNOVO.Global.GLOBAL.iBestScore);
			groundControl.reset();
			turretManager.reset();
			// Needs the challenges that autoStart has already reset, because it reads their
			// maximum wave level.
			levelControl.reset(challengeControl, hostileObjectCreator, challengeControl.getMaxWaveLevel());
			specialLevelControl.reset();
			daylightControl.reset(!showTutorial);

			// In tutorial play, quitTutorial animates the character instead.
			if (!showTutorial)
				playerCharacter.changeToAnimated();

			uiEffectContainer.reset();
			vanillaEffectContainer.reset();

			_gameDuration = 0;
			_nonTouchDuration = 0;
			_longestNonTouchDuration = 0;
			blurEffectRenderer.enabled = false;

			_playingGame = true;
		}

		/// <summary>
		/// Saves survival and longest non-touch time into the result before time is frozen.
		/// </summary>
		public void onGamePaused()
		{
			_playingGame = false;

			_gameResult.updateSurvivalTime(levelControl.totalgameTimer);
			_gameResult.updateNonTouchTime(_longestNonTouchDuration);
			blurEffectRenderer.enabled = true;
			Debug.Log("Game Paused!");

			Time.timeScale = 0;
		}

		public void onGameUnpaused()
		{
			// Does not resume by itself: time stays frozen until resumeGame clears the countdown
			// and restores timeScale 1.
			unpauseCountdown.gameObject.SetActive(true);
			unpauseCountdown.Play(true);
		}

		public void resumeGame()
		{
			unpauseCountdown.gameObject.SetActive(false);

			_playingGame = true;
			blurEffectRenderer.enabled = false;
			Debug.Log("Resuming Game!");

			Time.timeScale = 1;
		}

		private void FixedUpdate()
		{
			// Uses the fixed step. Duration and the turret advance whenever play is on; the
			// systems that depend on progress advance only while it is unlocked.
			if (_playingGame && Time.fixedDeltaTime > 0f)
			{
				_gameDuration += Time.fixedDeltaTime;

				turretManager.onFixedUpdate();

				if (_isLevelProgressEnabled)
				{
					_nonTouchDuration += Time.fixedDeltaTime;
					if (_longestNonTouchDuration < _nonTouchDuration)
					{
						_longestNonTouchDuration = _nonTouchDuration;
					}

					// Challenges update before the level, which receives challengeControl in its
					// own update.
					challengeControl.onUpdate(Time.fixedDeltaTime, _gameDuration);

					// The level reports whether the wave changed and returns the delta given to
					// the spawners, so spawning follows the level's pace rather than the raw step.
					System.Collections.Generic.KeyValuePair<bool, float> Levelinfo = levelControl.onUpdate(
						Time.fixedDeltaTime, hostileObjectCreator, challengeControl, specialLevelControl);
					var fixedDeltaTemp = Levelinfo.Value;

					hostileObjectCreator.onUpdate(fixedDeltaTemp);
					specialLevelControl.onUpdate(fixedDeltaTemp);

					if (Levelinfo.Key)
					{
						// GameResult stores the new wave number as clearedWaves.
						turretManager.onWaveChanged(levelControl.currentWave);
						_gameResult.onWaveChanged(levelControl.currentWave);
					}
				}

				daylightControl.onUpdate(Time.fixedDeltaTime);

				GameBoostStates.onFixedUpdate();
			}
		}

		private void onGameOver()
		{
			// Ends the run: it finalizes challenges, records times, removes physics bodies,
			// detaches touch and clears _playingGame before the game-over slide appears.
			challengeControl.onGameOver();

			_gameResult.updateSurvivalTime(levelControl.totalgameTimer);
			_gameResult.updateNonTouchTime(_longestNonTouchDuration);

			// Rigidbody2D components are destroyed, not paused; onRevive then removes hostiles and
			// resets the turret instead of restoring them.
			hostileObjectCreator.stopRigidBody();
			specialLevelControl.objectCreator.stopRigidBody();
			turretManager.stopRigidBody();

			inGameTouchHandler.removeTouchEvents();
			playerCharacter.changeToStill();

			// Tutorial failure analytics call
			if (_gameResult.isTutorialPlay)
			{
				// Only failures during tutorial play are reported, with the level's total time.
				InGameAnalytics.onFirstGameOver(levelControl.totalgameTimer);
			}

			_playingGame = false;

			// Invoke screen shake
			if (screenShaker != null)
				screenShaker.shake(screenShakerTarget, 0.3f, new Vector3(0f, 0.5f, 0f), 0.08f);

			if (SoundMgr.Inst != null)
				SoundMgr.Inst.PlaySFX(ELNOVO.Global.SOUND.SFX_GAMEOVER);

			// requestLobbySequence is passed as the slide's callback.
			gameOverSlide.show(requestLobbySequence);
		}

		void requestLobbySequence()
		{
			// If the global revived flag is already set, the game returns to the lobby; otherwise
			// the continue popup is offered, and any exception it throws is only logged.
			bool isRevived = ELNOVO.Global.GLOBAL.bRevived;

			// this game is already revived
			if (isRevived)
			{
				StartCoroutine(backToLobby());
			}
			else
			{
				try
				{
					PopupMgr.Inst.ShowPopup(ELNOVO.Global.DEFINE.POPUP.POPUP_CONTINUE, false);
				}
				catch (System.Exception ex)
				{
					Debug.LogError(ex.Message);
				}
			}

		}

		public void onTutorialRevive()
		{
			reset();
			inGameTouchHandler.addTouchEvents();
		}

		/// <summary>
		/// Keeps the run's timers, score and wave. It clears live hostiles and special objects,
		/// resets the turret with false and restores input and time.
		/// </summary>
		public void onRevive()
		{
			Debug.Log(">> game revived!");

			hostileObjectCreator.destroyAllObjects();
			specialLevelControl.objectCreator.destroyAllObjects();
			turretManager.reset(false);

			playerCharacter.changeToAnimated();

			_playingGame = true;
			inGameTouchHandler.addTouchEvents();
			Time.timeScale = 1;
		}

		public void onMagazineTutorialActive()
		{
			// Freezes time only during active play, but the matching inactive call always restores
			// timeScale 1.
			if (_playingGame)
			{
				Time.timeScale = 0;
				Debug.Log("onMagazineTutorialActive() called");
			}
		}

		public void onMagazineTutorialInactive()
		{
			Time.timeScale = 1;
			Debug.Log("onMagazineTutorialInactive() called");
		}

		#region ''static''

		public static void requestTouchEventClear()
		{
			ME.inGameTouchHandler.removeTouchEvents();
		}

		public static void requestPause()
		{
			ME.onGamePaused();
		}

		public static void requestUnpause()
		{
			ME.onGameUnpaused();
		}

		public static void requestRevive()
		{
			ME.onRevive();
		}

		#endregion

		private IEnumerator backToLobby()
		{
			// Real-time delay, so it elapses even while time is frozen.
			yield return new WaitForSecondsRealtime(0.4f);

			if (SceneMgr.Inst != null)
			{
				// Destroys the object named Popup Elements before changing scene; without a scene
				// manager, nothing happens.
				GameObject.DestroyObject(GameObject.Find("Popup Elements"));
				SceneMgr.Inst.ChangeScene(ELNOVO.Global.DEFINE.SCENE.LOBBY);
			}
		}

		public void onTouchStart(Vector3 _worldPoint, Vector2 _screenPoint)
		{
			// The point is clamped first but used only while playing: a touch resets the non-touch
			// timer, aims the turret, moves the character and is forwarded to the tutorial while
			// one exists.
			Vector3 point = _worldPoint.clone();
			if (point.x < leftmostWall) point.x = leftmostWall;
			if (point.x > rightmostWall) point.x = rightmostWall;

			if (_playingGame)
			{
				_nonTouchDuration = 0;

				turretManager.onTouch(point);
				movePlayerCharacter(point);

				if (tutorialCutIn != null)
					tutorialCutIn.onTouchStart(point, _screenPoint);
			}
		}

		public void onTouchSustain(Vector3 _worldPoint, Vector2 _screenPoint)
		{
			// A held touch behaves like a new one, so holding keeps the non-touch timer at zero.
			Vector3 point = _worldPoint.clone();
			if (point.x < leftmostWall) point.x = leftmostWall;
			if (point.x > rightmostWall) point.x = rightmostWall;

			if (_playingGame)
			{
				_nonTouchDuration = 0;

				turretManager.onTouch(point);
				movePlayerCharacter(point);

				if (tutorialCutIn != null)
					tutorialCutIn.onTouchSustain(point, _screenPoint);
			}
		}

		public void onTouchEnd(Vector3 _worldPoint, Vector2 _screenPoint)
		{
			if (_playingGame)
			{
				// Unlike start and sustain, the release point is passed unclamped and does not
				// reset the non-touch timer.
				turretManager.onTouchEnd(_worldPoint);

				if (tutorialCutIn != null)
					tutorialCutIn.onTouchEnd(_worldPoint, _screenPoint);
			}
		}

		public void movePlayerCharacter(Vector3 _worldPoint)
		{
			_playerCharacterPosition.x = _worldPoint.x;
			playerCharacter.moveTo(_playerCharacterPosition);
		}

		private void onHitAction(Bullet _b, HostileObject _h, float _dealtDamage, bool _isKillingBlow, bool _isPhysical = true)
		{
			levelControl.onHitAction(_b, _h, _dealtDamage, _isKillingBlow, _isPhysical);
			challengeControl.onHitToObject(_h, _dealtDamage, _isKillingBlow, _isPhysical);
			turretManager.onBulletHit(_b, _h, _dealtDamage, _isKillingBlow, _isPhysical);

			// Bullets with no fired weapon are recorded under weapon id -1.
			int weaponID = _b.firedWeapon == null ? -1 : _b.firedWeapon.weaponID;
			_gameResult.onHit(weaponID, _h.typeID, _dealtDamage, _isKillingBlow, _isPhysical);
			if(_isKillingBlow)
			{
				// Killing blows are counted both as a hit and as a kill.
				_gameResult.onKill(_b, _h, _dealtDamage, _isPhysical);
			}
		}

		public static void onHit(Bullet _b, HostileObject _h, float _dealtDamage, bool _isKillingBlow, bool _isPhysical = true)
		{
			ME.onHitAction(_b, _h, _dealtDamage, _isKillingBlow, _isPhysical);
		}

		public static bool isPlayingGame()
		{
			// False before reset, while paused and after game over.
			return ME._playingGame;
		}
	}
}
