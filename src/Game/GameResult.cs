/*
 * Collects one run's statistics. GameControl creates it with the active challenges and feeds it
 * hits, kills, wave changes and time snapshots during play. Score, coins and meteor reflects are
 * added through its public methods. The newest instance stays reachable through lastGame after the
 * run ends.
 */
using System.Collections.Generic;
using Game.Challenge;
using Game.Objects;
using Game.Weaponry;
using UnityEngine;

namespace Game
{
	public class GameResult
	{
		/// <summary>
		/// Replaced by each constructor call, so it refers to the most recently created result.
		/// </summary>
		public static GameResult lastGame;

		public int clearedWaves { get; private set; }

		float _internalScore;
		/// <summary>
		/// Kept as a float and floored on read, so 12.9 reads as 12; the setter discards any value.
		/// </summary>
		public int score { get { return Mathf.FloorToInt(_internalScore); } private set { } }
		public int rewardCoins { get; private set; }

		public ActiveChallenge[] challenges { get; private set; }
		public bool isTutorialPlay { get; private set; }

		public float survivalTime { get; private set; }

		public int meteorReflects { get; private set; }
		/// <summary>
		/// True once the recorded longest non-touch time reaches 5; it changes only through
		/// updateNonTouchTime.
		/// </summary>
		public bool nonTouchChallengeSucceed { get { return _longestNonTouchTime >= 5; } private set { } }

		public Dictionary<int, HitData> objectsHitData;
		public Dictionary<int, HitData> weaponsHitData;

		public HostileObjectStats objectKillData;

		float _longestNonTouchTime;

		public GameResult(ActiveChallenge[] _challenges, bool _isTutorialPlay = false)
		{
			lastGame = this;

			_internalScore = 0;
			rewardCoins = 0;

			clearedWaves = 0;

			challenges = _challenges;

			isTutorialPlay = _isTutorialPlay;

			objectsHitData = new Dictionary<int, HitData>();
			weaponsHitData = new Dictionary<int, HitData>();
			objectKillData = new HostileObjectStats();
		}

		public void onHit(int _weaponID, int _objectID, float _dealtDamage, bool _isKillingBlow, bool _isPhysical = true)
		{
			// Only physical hits with positive damage count. A key's first hit creates HitData
			// with one hit; later hits add one and add the damage, separately per object type id
			// and per weapon id.
			if (_dealtDamage > 0 && _isPhysical)
			{
				if (objectsHitData.ContainsKey(_objectID))
				{
					objectsHitData[_objectID].hits++;
					objectsHitData[_objectID].damage += _dealtDamage;
				}
				else
				{
					objectsHitData[_objectID] = new HitData(_dealtDamage);
				}

				if (weaponsHitData.ContainsKey(_weaponID))
				{
					weaponsHitData[_weaponID].hits++;
					weaponsHitData[_weaponID].damage += _dealtDamage;
				}
				else
				{
					weaponsHitData[_weaponID] = new HitData(_dealtDamage);
				}
			}
		}

		public void onKill(Bullet _b, HostileObject _h, float _dealtDamage, bool _isPhysical = true)
		{
			objectKillData.onKill(_b, _h, _dealtDamage, _isPhysical);
		}

		public void updateSurvivalTime(float _time)
		{
			survivalTime = _time;
		}

		public void updateNonTouchTime(float _time)
		{
			_longestNonTouchTime = _time;
			Debug.Log("Non touch is : " + _longestNonTouchTime);
			Debug.Log(ToString());
		}

		public void onTrampolineReflectedMeteor()
		{
			meteorReflects++;
		}

		public void addScore(int _amount)
		{
			_internalScore += _amount;
		}

		public void addRewardCoin(int _amount)
		{
			rewardCoins += _amount;
		}

		public void onWaveChanged(int _currentWave)
		{
			// Stores the wave number passed in; it does not count waves.
			clearedWaves = _currentWave;
		}

		public override string ToString()
		{
			return string.Format("[GameResult: survivalTime={0}, score={1}, meteorReflects={2}, statusAffectedKills={3}, droneKills={4}, meteorKills={5}, foodKills={6}, sportswareKills={7}, kitchenwareKills={8}]", 
				survivalTime, score, meteorReflects, objectKillData.statusAffectedKills, objectKillData.droneKills, objectKillData.meteorKills, 
				objectKillData.foodKills, objectKillData.sportswareKills, objectKillData.kitchenwareKills);
		}
	}

	public class HitData
	{
		public int hits;
		public float damage;

		public HitData(float _damage)
		{
			// Construction counts as the first hit.
			hits = 1;
			damage = _damage;
		}

		public string ToString()
		{
			return " >> Hits = " + hits + ", Damage = " + damage;
		}
	}
}
