/*
 * Run-time state of one ChallengeConfig during a game: progress, elapsed time, and the started,
 * completed, failed and wave-sent flags. The controller calls onUpdate and canStartChallenge every
 * frame and forwards hits, basic-weapon fire and game over. Hit and time progress only count
 * between start and completion or failure. Completions that show a notifier call back into the
 * controller, which decides whether everything is cleared.
 */
using UnityEngine;

namespace Game.Challenge
{
    public class ActiveChallenge
    {
        //-------------------------------------------------------------------------
        // PROPERTIES
        //-------------------------------------------------------------------------
        public ChallengeConfig challengeConfig { get; private set; }
        public int progress { get; private set; }
        public float timeElapsed { get; private set; }
        public bool isStarted { get; private set; }
        public bool isCompleted { get; private set; }
        public bool isFailed { get; private set; }
        public bool isWaveSent { get; private set; }

        ActiveChallengeControl _controller;

        //-------------------------------------------------------------------------
        // INITIALIZATION
        //-------------------------------------------------------------------------
        private float _modifiedStartTime;
        /// <summary>
        /// Inherited progress at or above the quota makes the challenge completed from the start.
        /// For example, quota 5 with inherited progress 5 starts completed.
        /// </summary>
        public ActiveChallenge(ActiveChallengeControl _ctrl, ChallengeConfig _config, int _inheritProgress = 0)
        {
            _controller = _ctrl;
            challengeConfig = _config;
            progress = _inheritProgress;
            isStarted = false;
            isCompleted = (progress >= challengeConfig.quota);
            isFailed = false;
            isWaveSent = false;
            timeElapsed = 0;
            _modifiedStartTime = challengeConfig.minStartTime;
        }

        /// <summary>
        /// The reduction is always applied to the config's base time, not to the current value. A
        /// 20 s start time with ratio 0.3 becomes 14 s, and any ratio of 1 or more gives 0 or less,
        /// which means the challenge can start at once.
        /// </summary>
        public void modifyMinStartTime(float _reductionRatio = 0)
        {
            _modifiedStartTime = challengeConfig.minStartTime * (1f - _reductionRatio);
        }

        /// <summary>
        /// Returns true only on the call that starts the challenge and false on every later call. A
        /// challenge without a time limit starts at once whatever the time. A START_GAME challenge
        /// is also completed right away, without a notifier.
        /// </summary>
        public bool canStartChallenge(float _currentTime)
        {
            if (!isStarted)
            {
                if (challengeConfig.timeLimit > 0)
                {
                    if (_modifiedStartTime <= _currentTime)
                    {
                        isStarted = true;
                    }
                }
                else
                {
                    isStarted = true;
                    if (challengeConfig.type == ChallengeConfig.ChallengeType.START_GAME)
                    {
                        progress = challengeConfig.quota;
                        completeChallenge(false);
                    }
                }
                return isStarted;
            }
            return false;
        }
        /// <summary>
        /// One-shot: the wave is returned at most once. This check ignores isStarted and depends
        /// only on the modified start time and on the challenge not being completed.
        /// </summary>
        public Objects.WaveConfig canSendWave(float _currentTime)
        {
            if (!isWaveSent &&
                challengeConfig.specificWaveConfig != null &&
                !isCompleted &&
                _modifiedStartTime <= _currentTime)
            {
                isWaveSent = true;
                Debug.Log("Sending challenge wave for #" + challengeConfig.challengeID + ", minStartTime = " + challengeConfig.minStartTime + " (modified " + _modifiedStartTime);
                return challengeConfig.specificWaveConfig;
            }
            return null;
        }

        //-------------------------------------------------------------------------
        // CHECKING
        //-------------------------------------------------------------------------
        public void onUpdate(float _deltaTime)
        {
            if (isStarted && !isFailed & !isCompleted)
            {
                timeElapsed += _deltaTime;
                if (challengeConfig.type == ChallengeConfig.ChallengeType.SURVIVE)
                {
                    // SURVIVE progress is whole seconds, and the quota is in seconds. With quota
                    // 30, the challenge completes on the first update where elapsed time reaches
                    // 30.
                    progress = (int)timeElapsed;
                    if (timeElapsed >= challengeConfig.quota)
                    {
                        completeChallenge(true);
                    }
                }
                else if (challengeConfig.timeLimit > 0 && timeElapsed > challengeConfig.timeLimit)
                {
                    // Only non-SURVIVE challenges with a positive time limit fail, and only once
                    // elapsed time is strictly greater than the limit.
                    isFailed = true;
                }
            }
        }

        public void onHit(Game.Objects.HostileObject _object, float _damage, bool _objectIsDead, bool _isPhysical = true)
        {
            if (isStarted && !isFailed && !isCompleted)
            {
                // Targets are matched by the prefab the hit object came from, not by the instance.
                if (challengeConfig.isTargetObject(_object.originPrefab))
                {
                    // HIT and CHAIN count only physical hits, while DESTROY counts killing blows
                    // whether physical or not.
                    if (_isPhysical && challengeConfig.type == ChallengeConfig.ChallengeType.HIT)
                    {
                        progress++;
                    }
                    else if (challengeConfig.type == ChallengeConfig.ChallengeType.DESTROY)
                    {
                        if (_objectIsDead)
                        {
                            progress++;
                        }
                    }
                    else if (_isPhysical && challengeConfig.type == ChallengeConfig.ChallengeType.CHAIN)
                    {
                        progress++;
                    }
                }
                else if (_isPhysical && challengeConfig.type == ChallengeConfig.ChallengeType.CHAIN)
                {
                    // A physical hit on a non-target breaks a CHAIN. With quota 3, the sequence
                    // target, target, non-target leaves progress at 0.
                    progress = 0;
                }
                if (progress >= challengeConfig.quota)
                {
                    completeChallenge(true);
                }
            }
        }

        /// <summary>
        /// Unlike onHit, this does not check isStarted or isCompleted. The completion it triggers
        /// shows no notifier.
        /// </summary>
        public void onBasicWeaponFire()
        {
            if (challengeConfig.type == ChallengeConfig.ChallengeType.FIRE_BASIC_SHOT)
            {
                progress++;
                if (progress >= challengeConfig.quota)
                {
                    completeChallenge(false);
                }
            }
        }

        /// <summary>
        /// An END_GAME challenge jumps straight to its quota at game over and completes without a
        /// notifier.
        /// </summary>
        public void onGameOver()
        {
            if (challengeConfig.type == ChallengeConfig.ChallengeType.END_GAME)
            {
                progress = challengeConfig.quota;
                completeChallenge(false);
            }
        }

        //-------------------------------------------------------------------------
        // COMPLETE
        //-------------------------------------------------------------------------
        void completeChallenge(bool _showNotifier = true)
        {
            isCompleted = true;
            // Only completions with a notifier reach the controller, so silent completions never
            // trigger the all-clear check.
            if (_showNotifier)
            {
                _controller.notifyCompletedChallenge(this);
            }
        }
    }
}
