/*
 * Owns the ActiveChallenge objects for one game. reset builds them from configs, starts those that
 * need no delay, and shortens every challenge's start time according to how many were already
 * cleared. Per-frame updates, hits, game over and basic-weapon fire are passed to every challenge
 * in turn. Wave requests are answered by the first challenge whose one-shot wave is due. The
 * static ME, set in Awake, lets other code query targets and report basic fire without holding a
 * reference.
 */
using UnityEngine;
using ELNOVO;
using Game.Objects;

namespace Game.Challenge
{
    public class ActiveChallengeControl : MonoBehaviour
    {
        //-------------------------------------------------------------------------
        // Reference
        //-------------------------------------------------------------------------
        public Game.UI.ChallengeCompleteNotifierParent challengeNotifierContainer;
        //-------------------------------------------------------------------------
        // Test
        //-------------------------------------------------------------------------
        public ChallengeConfig[] testChallenges;
        //-------------------------------------------------------------------------
        // Properties
        //-------------------------------------------------------------------------
        public ActiveChallenge[] activeChallenges { get; private set; }

        void Awake()
        {
            // The static checkChallengeTargetObject and checkBasicWeaponFire go through ME, so
            // they need this Awake to have run.
            ME = this;
        }
		private int _alreadyClearedChallenges;
		public float waveStartupTimeReductionRate = 0.3f;
        public void reset(ChallengeConfig[] _challenges)
        {
            // A null list makes every fan-out method below a no-op.
            if (_challenges == null)
            {
                activeChallenges = null;
                return;
            }
            activeChallenges = new ActiveChallenge[_challenges.Length];
            for (int i = 0; i < activeChallenges.Length; i++)
            {
                // The wave is resolved from its ID here, before any challenge can be asked to send
                // it.
                _challenges[i].setupWaveConfig();
                
                Debug.Log("Challenge: " + _challenges[i].description);
                // Challenges already cleared by the player are loaded at full quota so they start
                // completed. The scene's test challenges run without saved progress.
                if (ELNOVO.Global.GLOBAL.bChallengeList != null && ELNOVO.Global.GLOBAL.bChallengeList[_challenges[i].challengeID])
                    _challenges[i].progress = _challenges[i].quota;
                //Player have finished the challenge
				activeChallenges[i] = new ActiveChallenge(this, _challenges[i], _challenges[i].progress);
				// Starting at time 0 begins every untimed challenge and completes START_GAME ones.
				// It runs before modifyMinStartTime, so timed challenges still use their
				// unmodified start time here.
				activeChallenges[i].canStartChallenge(0);
                if (activeChallenges[i].isCompleted)
                    _alreadyClearedChallenges++;
            }
            // A second pass is needed because the reduction depends on the cleared count, which is
            // only known after the first loop. With two cleared and a rate of 0.3, a 20 s start
            // time becomes 20 × (1 − 0.6) = 8 s.
            for (int i = 0; i < activeChallenges.Length; i++)
            {
				activeChallenges[i].modifyMinStartTime(_alreadyClearedChallenges * waveStartupTimeReductionRate);
            }
        }

        public void onUpdate(float _deltaTime, float _currentTime)
        {
            if (activeChallenges != null)
            {
                for (int i = 0, iLen = activeChallenges.Length; i < iLen; i++)
                {
                    // Update runs before the start check, so a challenge that starts on this call
                    // begins timing on the next one.
                    activeChallenges[i].onUpdate(_deltaTime);
                    activeChallenges[i].canStartChallenge(_currentTime);
                }
            }
        }

        /// <summary>
        /// Consumes the wave it finds, because canSendWave marks it sent, but returns the owning
        /// config instead of the wave. A later onWaveRequested will not return that same wave.
        /// </summary>
        public ChallengeConfig getChallengeOnWaveRequested(float _currentTime)
        {
            ChallengeConfig _challenge = null;
            WaveConfig _waveConfig = null;
            if (activeChallenges != null)
            {
                for (int i = 0, iLen = activeChallenges.Length; i < iLen; i++)
                {
                    _waveConfig = activeChallenges[i].canSendWave(_currentTime);
                    if (_waveConfig != null)
                    {
                        _challenge = activeChallenges[i].challengeConfig;
                        break;
                    }
                }
            }
            return _challenge;
        }

        /// <summary>
        /// At most one wave per call, taken in array order. Other due waves stay pending for later
        /// requests.
        /// </summary>
        public WaveConfig onWaveRequested(float _currentTime)
        {
            WaveConfig _wave = null;
            if (activeChallenges != null)
            {
                for (int i = 0, iLen = activeChallenges.Length; i < iLen; i++)
                {
                    _wave = activeChallenges[i].canSendWave(_currentTime);
                    if (_wave != null)
                    {
                        break;
                    }
                }
            }
            return _wave;
        }

        public void onHitToObject(HostileObject _object, float _damage, bool _isKillingBlow, bool _isPhysical = true)
        {
            if (activeChallenges != null)
            {
                for (int i = 0, iLen = activeChallenges.Length; i < iLen; i++)
                {
                    activeChallenges[i].onHit(_object, _damage, _isKillingBlow, _isPhysical);
                }
            }
        }

        void onBasicWeaponFire()
        {
            if (activeChallenges != null)
            {
                for (int i = 0, iLen = activeChallenges.Length; i < iLen; i++)
                {
                    activeChallenges[i].onBasicWeaponFire();
                }
            }
        }

        public void onGameOver()
        {
            if (activeChallenges != null)
            {
                for (int i = 0, iLen = activeChallenges.Length; i < iLen; i++)
                {
                    activeChallenges[i].onGameOver();
                }
            }
        }

        public bool isChallengeTargetObject(Game.Objects.HostileObject _object)
        {
            if (activeChallenges != null)
            {
                for (int i = 0, iLen = activeChallenges.Length; i < iLen; i++)
                {
                    // Only challenges that have started and are not yet completed make an object
                    // count as a target.
                    if (activeChallenges[i].isStarted && !activeChallenges[i].isCompleted && activeChallenges[i].challengeConfig.isTargetObject(_object.originPrefab))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Reached only from completeChallenge with a notifier. The all-clear check runs after each
        /// such completion.
        /// </summary>
        public void notifyCompletedChallenge(ActiveChallenge _c)
        {
			
            challengeNotifierContainer.show(_c);
            if (checkAllChallengesCleared())
            {
                challengeNotifierContainer.showAllClear();
            }
        }

        /// <summary>
        /// Every challenge must be both started and completed. A null list counts as all cleared.
        /// </summary>
        bool checkAllChallengesCleared()
        {
            if (activeChallenges != null)
            {
                for (int i = 0, iLen = activeChallenges.Length; i < iLen; i++)
                {
                    if (!activeChallenges[i].isStarted || !activeChallenges[i].isCompleted)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Returns the highest actualWaveLevel among the challenges, or 0 when there are none or
        /// none is positive.
        /// </summary>
        public int getMaxWaveLevel()
        {
            if (activeChallenges != null)
            {
                int n = activeChallenges.Length;
                int _maxWaveLevel = 0;
                for (int i = 0; i < n; i++)
                {
                    int _waveLevel = activeChallenges[i].challengeConfig.actualWaveLevel;
                    if (_maxWaveLevel < _waveLevel)
                    {
                        _maxWaveLevel = _waveLevel;
                    }
                }
                return _maxWaveLevel;
            }
            return 0;
        }

        //-------------------------------------------------------------------------
        // STATIC METHODS
        //-------------------------------------------------------------------------
        static ActiveChallengeControl ME;
        public static bool checkChallengeTargetObject(Game.Objects.HostileObject _object)
        {
            return ME.isChallengeTargetObject(_object);
        }

        public static void checkBasicWeaponFire()
        {
            ME.onBasicWeaponFire();
        }
    }
}
