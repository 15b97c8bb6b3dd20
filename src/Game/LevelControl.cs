/*
 * Controls wave progression for one game. reset sets the level ceiling and picks the first wave,
 * either a requested challenge wave or a level-based one, and hands it to the object creator. Each
 * onUpdate adds wave-scaled seconds to the timers. When the wave duration has passed and the
 * creator reports its minimum spawns, it moves to a requested challenge wave or to the next level.
 * It then notifies the creator and SpecialLevelControl. Static getters read the instance stored in
 * Awake.
 */
using UnityEngine;
using System.Collections.Generic;
using Game.Objects;
using Game.Challenge;
using Game.Weaponry;

namespace Game
{
	public class LevelControl : MonoBehaviour
	{
		public ScoreControl scoreControl;

		public int startingLevel = 0;
		public int minimumLevelCeiling = 2;
		public int maxDiscoveryLevel;

		//Test
		public UILabel testLabel;
		public WaveConfig[] testWaveConfigs;

		public int currentWave { get; private set; }
		public float currentWaveTimer { get; private set; }
		public float totalWaveTimer { get; private set; }
		public float totalgameTimer { get; private set; }
		public WaveConfig currentWaveConfig { get; private set; }

		/// <summary>
		/// This is set in Awake, so the static getters need an awoken instance, and they read
		/// whichever instance woke last.
		/// </summary>
		private static LevelControl ME;
		private List<WaveConfig> _currentWaveSet; //currently discovered waves
		private int _maxWaveLevelAllowed = 0;

		private void Awake()
		{
			ME = this;
		}

		//call when we need to restart this level
		public void reset(ActiveChallengeControl _challengeControl, HostileObjectCreator _objectCreator, int _activeMaxChallengeLevel = 0)
		{
			// For example, a challenge level of 3 plus a maxDiscoveryLevel of 2 allows levels up
			// to 5. A sum of 1 is raised to minimumLevelCeiling.
			_maxWaveLevelAllowed = _activeMaxChallengeLevel + maxDiscoveryLevel;
			if(_maxWaveLevelAllowed < minimumLevelCeiling) { _maxWaveLevelAllowed = minimumLevelCeiling; }

			// totalgameTimer is cleared before setInitialWave because the challenge lookup there
			// receives it.
			totalgameTimer = 0;

			setInitialWave(_challengeControl, _objectCreator, startingLevel);

			currentWaveTimer = 0;
			totalWaveTimer = 0;

			Debug.Log("Level start: " + _activeMaxChallengeLevel.ToString() + " / " + maxDiscoveryLevel.ToString());

			updateDisplay();
		}

		//Trigger most things, return if the current wave changes
		public KeyValuePair<bool, float> onUpdate(float _deltaTime, HostileObjectCreator _objectCreator, ActiveChallengeControl _challengeControl, SpecialLevelControl _specialLevelControl)
		{
			// Wave time can run slower or faster than real time because the config scales it by
			// the current objects. totalgameTimer still uses raw deltaTime.
			float waveSeconds = currentWaveConfig.getWaveProgress(_deltaTime, _objectCreator.getCurrentObjects());

			totalWaveTimer += waveSeconds;
			currentWaveTimer += waveSeconds;

			totalgameTimer += _deltaTime;

			bool waveChanged = false;
			// Both conditions must hold, so a wave that has not spawned its minimum keeps running
			// past its duration.
			if(currentWaveTimer >= currentWaveConfig.waveDuration && _objectCreator.didSpawnMinimumObjects())
			{
				// Subtracting keeps the overshoot. With a duration of 30 and a timer of 31.2, the
				// next wave starts at 1.2.
				currentWaveTimer -= currentWaveConfig.waveDuration;
				waveChanged = true;

				ChallengeConfig req = _challengeControl.getChallengeOnWaveRequested(totalgameTimer);
				if(req != null)
				{
					// Challenge waves also raise the wave number, but their config comes from the
					// challenge and not from setCurrentWave.
					currentWave++;
					currentWaveConfig = req.specificWaveConfig;

					_objectCreator.onWaveChanged(currentWave);
					_objectCreator.addCurrentWave(currentWaveConfig, null, true, (req.actualWaveLevel - req.desiredWaveLevel));

					Debug.Log("Entering challenge wave ID#" + req.specificWaveConfig.waveID.ToString() + " with level modifier +" + (req.actualWaveLevel - req.desiredWaveLevel).ToString());
				}
				else
				{
					setCurrentWave(currentWave + 1);

					_objectCreator.onWaveChanged(currentWave);
					// The level difference is the wave number minus the config's level. For
					// example, wave 8 on a random level-5 config gives 3.
					_objectCreator.addCurrentWave(currentWaveConfig, null, true, (currentWave - currentWaveConfig.waveLevel));

					Debug.Log("Level up >> " + currentWave.ToString() + " (" + (Mathf.Round(totalgameTimer * 100) / 100).ToString() + ")");
				}

				_specialLevelControl.onMainWaveChanged(currentWave, totalWaveTimer);
			}

			updateDisplay(currentWaveConfig.getWaveProgressMultiplier(_objectCreator.getCurrentObjects()));

			// Returns whether the wave changed this call, along with the scaled seconds it added.
			return new KeyValuePair<bool,float>(waveChanged, waveSeconds);
		}

		//	---	Level Control	---
		private void setCurrentWave(int _index)
		{
			currentWave = _index;

            // When testWaveConfigs is filled it takes the place of level lookup, and indices past
            // its end repeat the last entry.
            if (testWaveConfigs != null && testWaveConfigs.Length > 0)
			{
				//test version
				if(currentWave >= testWaveConfigs.Length)
				{
					currentWaveConfig = testWaveConfigs[testWaveConfigs.Length - 1];
				}
				else
				{
					currentWaveConfig = testWaveConfigs[currentWave];
				}
			}
			else
			{
				//real version
				WaveConfig config = null;
				// Levels above the ceiling skip the lookup and always take a random wave.
				if(_index <= _maxWaveLevelAllowed)
				{
					config = getWaveByLevel(_index);
				}

				if(config == null)
				{
					config = getRandomWave();
					if(config != null)
					{
						Debug.Log("Selecting a random wave: " + config.waveID.ToString() + " (" + config.waveLevel.ToString() + ")");
					}
					else
					{
						Debug.LogError("found wave is null");
					}
				}

				// If no wave was found at all, currentWaveConfig keeps its previous value.
				if(config != null)
				{
					currentWaveConfig = config;
					Debug.Log("Entering wave ID#" + config.waveID.ToString());
				}
			}
		}

		//setup the first wave before the game will begin
		private void setInitialWave(ActiveChallengeControl _challengeControl, HostileObjectCreator _objectCreator, int _startingLevel)
		{
			Debug.Log("Initial wave setup");

			ChallengeConfig req = _challengeControl.getChallengeOnWaveRequested(totalgameTimer);

			// The wave number starts at startingLevel even when a challenge config is used.
			currentWave = _startingLevel;

			if(req != null)
			{
				currentWaveConfig = req.specificWaveConfig;

				if(req.challengeID <= 3 && !ELNOVO.Global.GLOBAL.bTuto)
				{
					_objectCreator.reset(currentWaveConfig, (req.actualWaveLevel - req.desiredWaveLevel), 1f);
				}
				else
				{
					_objectCreator.reset(currentWaveConfig, (req.actualWaveLevel - req.desiredWaveLevel), 1f);
				}
				Debug.Log("Entering challenge wave ID#" + req.specificWaveConfig.waveID.ToString() + " with level modifier +" + (req.actualWaveLevel - req.desiredWaveLevel).ToString());
			}
			else
			{
				setCurrentWave(currentWave);
				_objectCreator.reset(currentWaveConfig, (currentWave - currentWaveConfig.waveLevel), 1f);

				Debug.Log("Initial wave >> " + currentWave.ToString() + " (" + (Mathf.Round(totalgameTimer * 100) / 100).ToString() + ")");
			}
		}

		private WaveConfig getWaveByLevel(int _level)
		{
			if(WaveConfig.levels.ContainsKey(_level))
			{
				int count = WaveConfig.levels[_level].Count;
				if(count > 0)
				{
					// The integer Random.Range excludes its upper bound, so any index from 0 to
					// count-1 can be picked.
					return WaveConfig.levels[_level][Random.Range(0, count)];
				}
			}

			return null;
		}

		private WaveConfig getRandomWave()
		{
			// The upper bound is excluded, so a ceiling of 5 picks levels 0 to 4.
			int randomLevel = Random.Range(0, _maxWaveLevelAllowed);
			if(randomLevel < 0) randomLevel = 0;

            return WaveConfig.getRandomWave(randomLevel);
		}

		public void onHitAction(Bullet _b, HostileObject _h, float _dealtDamage, bool _isKillingBlow, bool _isPhysical=true)
		{
			scoreControl.onHitAction(_b, _h, _dealtDamage, currentWave, _isKillingBlow, _isPhysical);
		}

		//Display
		private void updateDisplay(float _timeMultiplier = 1.0f)
		{
			// The text is only built when a debug label is assigned.
			if(testLabel != null)
			{
				string display = "Wave " + currentWave.ToString() + " (x" + _timeMultiplier.ToString() + ")\n";
				display += (Mathf.Round(currentWaveTimer * 100) / 100).ToString() + " / " + currentWaveConfig.waveDuration.ToString() + "\n";
				display += (Mathf.Round(totalWaveTimer * 100) / 100).ToString();

				testLabel.text = display;
			}
		}

		// STATIC
		public static int getCurrentWave()
		{
			return ME.currentWave;
		}

		public static WaveConfig getCurrentWaveConfig()
		{
			return ME.currentWaveConfig;
		}
	}
}
