/*
 * Spawns hostile objects and tracks them as children of one parent transform. reset and
 * addCurrentWave build ActiveWave runners from a WaveConfig and its child wave ids, and onUpdate
 * ticks them with the delta supplied by the caller. The parent's children are the live set:
 * callers can query the nearest, lowest, a random one or all of them, and can clear, freeze or
 * force-destroy them. On a wave change, the main creator adds a coin bonus and one random
 * wave-complete bonus.
 */
using System.Collections.Generic;
using UnityEngine;
using Game.Challenge;
using Game.Objects;
using Util;

/// <summary>
/// 적 객체 생성기.
/// </summary>
namespace Game
{
	public class HostileObjectCreator : MonoBehaviour
	{
		/// <summary>
		/// Marks the creator that takes the static Inst and generates wave-change bonuses.
		/// </summary>
		public bool isMainObjectCreator;

		public GameObject objectParent;
		public GameObject[] hostileObjects;
		public CoinBonusHostileObject coinBonusObject;
		public HostileObject[] waveCompleteBonusObjects;
		public GameObject healthCounterPrefab;
		
		List<ActiveWave> _currentWaveConfigs;
		protected int _createdObjects;
		protected int _waveLevelDiff;	// HostileObject의 난이도 향상값(wave level부터 뺀 값)


        public static HostileObjectCreator Inst = null;
		private void Awake()
		{
            // The main creator always takes Inst; otherwise the first creator to wake does, and a
            // later main creator replaces it.
            if (isMainObjectCreator || Inst == null)
                Inst = this;

			_currentWaveConfigs = new List<ActiveWave>();
		}

		public void onUpdate(float _deltaTime)
		{
			for (int i = 0, _maxCount = _currentWaveConfigs.Count; i < _maxCount; i++)
			{
				_currentWaveConfigs[i].onUpdate(_deltaTime);
			}
		}

		public void reset(WaveConfig _config, int _waveLevelDiffValue = 0, float _firstObjectSpawnTime = 1.0f)
		{
			// Removes all existing children before installing the config and its child waves.
			clear();

			_createdObjects = 0;
			_waveLevelDiff = 0;

			addCurrentWave(_config, null, true, _waveLevelDiffValue);

			// With a null config no runner exists, so the first spawn delay is skipped.
			if (_currentWaveConfigs.Count > 0)
			{
				_currentWaveConfigs[0].setNextSpawnAfter(_firstObjectSpawnTime);
				Debug.Log("HOC.reset:" + _firstObjectSpawnTime);
			}
		}

		public void clear()
		{
			NGUITools.DestroyChildren(objectParent.transform);
		}

		public int getCurrentObjects()
		{
			return objectParent.transform.childCount;
		}

		public void onWaveChanged(int _newWaveLevel)
		{
			if (isMainObjectCreator)
			{
				// Coin bonus generation
				if (coinBonusObject != null)
				{
					GameObject coinHostile = generateHostileObject(coinBonusObject.gameObject);

					if (coinHostile != null)
					{
						CoinBonusHostileObject hostileCoin = coinHostile.GetComponent<CoinBonusHostileObject>();
						if (hostileCoin != null)
						{
							hostileCoin.setCoinValueByWaveNumber(_newWaveLevel);
						}
					}
				}

				// UFO generation
				if (waveCompleteBonusObjects.Length > 0)
				{
					// The integer Random.Range excludes its maximum, so any index from 0 to Length
					// - 1 can be picked.
					int rand = Random.Range(0, waveCompleteBonusObjects.Length);
					generateUFOObject(waveCompleteBonusObjects[rand].gameObject);
				}
			}
		}

		public void addCurrentWave(WaveConfig _config, GameObject _objectParent = null, bool _resetWaves = true, int _waveLevelDiffValue = 0)
		{
			// A negative difference is clamped to 0 and kept for every later spawn.
			_waveLevelDiff = _waveLevelDiffValue < 0 ? 0 : _waveLevelDiffValue;

			if (_objectParent == null)
				_objectParent = objectParent;
			// With _resetWaves false, the new runners are appended to the ones already running.
			if (_resetWaves)
				_currentWaveConfigs.Clear();
			if (_config != null)
			{
				_currentWaveConfigs.Add(new ActiveWave(this, _config, _waveLevelDiff));

				int j = 0, _maxJ = _config.childWaveIDs.Length;
				for (; j < _maxJ; j++)
				{
					// Child ids missing from WaveConfig.items are skipped.
					if (WaveConfig.items.ContainsKey(_config.childWaveIDs[j]))
					{
						_currentWaveConfigs.Add(new ActiveWave(this, WaveConfig.items[_config.childWaveIDs[j]], _waveLevelDiff));
					}
				}
			}
		}

		public bool didSpawnMinimumObjects()
		{
			// True only when every runner has reached its minimum; with no runners it returns
			// true.
			foreach (var wave in _currentWaveConfigs)
			{
				if (!wave.didSpawnMinimumObjects())
				{
					return false;
				}
			}

			return true;
		}

		public GameObject findNearestChild(Vector3 _from)
		{
			// Linear scan over the current children; returns null when there are none.
			float dist = float.MaxValue, nearestDist;
			GameObject nearest = null;

			foreach (Transform tr in objectParent.transform)
			{
				nearestDist = (tr.position - _from).magnitude;
				if (nearestDist < dist)
				{
					nearest = tr.gameObject;
					dist = nearestDist;
				}
			}

			return nearest;
		}

		/// <summary>
		/// Picks the lowest child at or above _floorCap: children at y = 3 and y = -2 give the one
		/// at 3.
		/// </summary>
		public GameObject findLowestChild(float _floorCap = -1)
		{
			float dist = float.MaxValue;
			GameObject nearest = null;

			foreach (Transform tr in objectParent.transform)
			{
				if (tr.position.y < dist)
				{
					if(tr.position.y >= _floorCap)
					{
						nearest = tr.gameObject;
						dist = tr.position.y;
					}
				}
			}

			return nearest;
		}

		public GameObject findRandomChild()
		{
			// Uniform pick over a snapshot of the children; null when there are none.
			var hostileObjects = new List<GameObject>();
			foreach (Transform tr in objectParent.transform)
			{
				hostileObjects.Add(tr.gameObject);
			}

			if (hostileObjects.Count > 0)
			{
				return hostileObjects[Random.Range(0, hostileObjects.Count)];
			}

			return null;
		}

		public List<HostileObject> getAllHostileObjects()
		{
			List<HostileObject> resultHostileObjects = new List<HostileObject>();
			HostileObject hostile;

			foreach (Transform tr in objectParent.transform)
			{
				// Children without a HostileObject component are left out.
				hostile = tr.gameObject.GetComponent<HostileObject>();
				if (hostile != null)
				{
					resultHostileObjects.Add(hostile);
				}
			}

			return resultHostileObjects;
		}

		protected GameObject generateUFOObject(GameObject _o)
		{
			// The bonus enters at x = -3, at a random height from 22 to 26, with a rightward
			// velocity from 4 to 6.
			Vector2 initialVelocity = new Vector2(Random.Range(4f, 6f), 0f);
			Vector3 initialPosition = new Vector3(-3f, Random.Range(22f, 26f), 0f);

			Debug.Log("generateUFOObject >>");
			Debug.Log(global::Util.Utility.getStackTrace());

			return generateHostileObject(_o, initialVelocity, initialPosition);
		}

		public GameObject generateHostileObject(GameObject _o, Vector2 _initialVelocity, Vector3 _initialPosition)
		{
			// Incremented before use, so depth ids start at 1 and grow with every spawn, bonuses
			// included; reset returns the count to 0.
			_createdObjects++;

			GameObject g = NGUITools.AddChild(objectParent, _o);
			g.transform.position = _initialPosition;

			RigidbodySetup s = g.GetComponent<RigidbodySetup>();
			if (s != null)
			{
				s.initialVelocity.x = _initialVelocity.x;
				s.initialVelocity.y = _initialVelocity.y;
			}

			HostileObject h = g.GetComponent<HostileObject>();
			if (h != null)
			{
				h.setOriginPrefab(_o);
				h.depthID = _createdObjects;
				// The health gauge is flagged when the object is a challenge target, and
				// difficulty uses the stored _waveLevelDiff.
				h.registerHealthGauge(healthCounterPrefab, ActiveChallengeControl.checkChallengeTargetObject(h));
				h.applyDifficulty(_waveLevelDiff);
				h.rearrangeNGUIWidgets();
			}

			return g;
		}

		public GameObject generateHostileObject(GameObject _o)
		{
			// Delegates to the first runner, so at least one wave must be active; otherwise it
			// returns null.
			if (_currentWaveConfigs.Count >= 1)
			{
				return _currentWaveConfigs[0].generateHostileObject(_o);
			}

			return null;
		}

		public void stopRigidBody()
		{
			// Removes the bodies rather than disabling them, so the objects stay in place until
			// destroyed.
			var rigidbodies = objectParent.GetComponentsInChildren<Rigidbody2D>();
			foreach (var rigidbody in rigidbodies)
			{
				Destroy(rigidbody);
			}
		}

		public void destroyAllObjects()
		{
			// Children without a HostileObject component are not destroyed.
			HostileObject[] hostileObjects = objectParent.GetComponentsInChildren<HostileObject>();

			foreach (var hostile in hostileObjects)
			{
				hostile.forceDestroy();
			}
		}
	}
}
