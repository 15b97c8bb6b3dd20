/*
 * Runs spawning for one wave config. The constructor scales the config's refill interval and
 * object cap by a non-negative level difference. onUpdate, called with elapsed time, builds up a
 * timer and spawns one object when three things hold: the interval has passed, the parent's child
 * count is under the cap (unless the cap is ignored), and the spawn limit is not reached.
 * generateHostileObject picks a side with a weighted roll, builds a velocity and a random point in
 * that side's bounds, counts the spawn and hands off to the HostileObjectCreator. The spawn count
 * feeds didSpawnMinimumObjects.
 */
using UnityEngine;
using Game.Objects;

namespace Game
{
	/// <summary>
	/// Currently active wave
	/// </summary>
	class ActiveWave
	{
		public WaveConfig waveConfig;
		public float generationTimer;

		public int spawnedObjects { private set; get; }

		private int _waveLevelDiff = 0;

		private float _activeObjectRefillInterval = 0f;
		private int _activeMaxObjects = 0;

		public HostileObjectCreator objectCreator;

		public ActiveWave(HostileObjectCreator _creator, WaveConfig _wave, int _waveLevelDiffValue = 0)
		{
			objectCreator = _creator;
			waveConfig = _wave;
			generationTimer = 0f;
			spawnedObjects = 0;

			// Negative differences are clamped to zero, so scaling can only shorten the interval
			// and raise the cap.
			_waveLevelDiff = _waveLevelDiffValue < 0 ? 0 : _waveLevelDiffValue;
			cacheSpawnData(_wave, _waveLevelDiff);

			if(_wave.spawnObjectAtWaveStart)
			{
				// A timer that starts at the full interval lets the first onUpdate spawn at once,
				// if the cap and limit allow it.
				generationTimer = _activeObjectRefillInterval;
			}
		}

		public void setNextSpawnAfter(float _delay)
		{
			// The timer is set so the next spawn comes after _delay seconds. For example, with an
			// interval of 2 and a delay of 0.5 the timer becomes 1.5. A delay longer than the
			// interval makes the timer negative and the wait longer.
			generationTimer = _activeObjectRefillInterval - _delay;
		}

		private void cacheSpawnData(WaveConfig _wave, int _waveLevelDiffValue = 0)
		{
			// The interval is divided by (1 + diff/10). For example, an interval of 3 with diff 5
			// gives 3 * 10/15 = 2 seconds.
			_activeObjectRefillInterval = _wave.objectRefillInterval * (10.0f / (_waveLevelDiffValue + 10.0f));
			// Integer division means diff 12 adds 2 to the cap, and diff 4 adds nothing.
			_activeMaxObjects = _wave.maxObjects + (_waveLevelDiffValue / 5); //Add 1 for every 5 difficulty number
		}

		public void onUpdate(float _deltaTime)
		{
			generationTimer += _deltaTime;

			// The cap counts every child under the creator's objectParent, not only objects from
			// this wave.
			if(waveConfig.ignoreMaxObjectCap || objectCreator.objectParent.transform.childCount < _activeMaxObjects)
			{
				// A maximumSpawnCount of zero or less means there is no limit.
				if (waveConfig.maximumSpawnCount <= 0 || spawnedObjects < waveConfig.maximumSpawnCount)
				{
					//only spawn if I need them
					if (generationTimer >= _activeObjectRefillInterval)
					{
						// The timer resets to zero instead of subtracting the interval, so any
						// overshoot from a long frame is dropped.
						generationTimer = 0;
						GameObject goTemplate = waveConfig.getRandomObjectPrefab();
						generateHostileObject(goTemplate);
					}
				}
			}

		}

		public bool didSpawnMinimumObjects()
		{
			return spawnedObjects >= waveConfig.minimumSpawnCount;
		}

		public GameObject generateHostileObject(GameObject _o)
		{
			int direction = 0;
			Vector2 vel = new Vector2();
			float totalSpawnRate = waveConfig.topSpawnRate + waveConfig.leftSpawnRate + waveConfig.rightSpawnRate;

			//find where it will spawns
			float sideRoll = Random.Range(0f, totalSpawnRate);
			GenerationSide side = GenerationSide.TOP;
			if (sideRoll < waveConfig.rightSpawnRate)
			{
				side = GenerationSide.RIGHT;
				direction = -1;
			}
			else if (sideRoll < waveConfig.rightSpawnRate + waveConfig.leftSpawnRate)
			{
				side = GenerationSide.LEFT;
				direction = 1;
			}

			if (direction == 0)
			{
				// Top spawns get a random horizontal direction, while side spawns always move
				// inward.
				direction = (Random.Range(0f, 1f) < 0.5f) ? -1 : 1;
			}

			//just a random spawn velocity
			if (side == GenerationSide.TOP)
			{
				// Top spawns leave vel.y at zero.
				if (!waveConfig.ignoreVelocityX)
				{
					vel.x = Random.Range(3f, 10f) * direction * waveConfig.spawnVelocityModifierX;
				}

			}
			else
			{
				if (!waveConfig.ignoreVelocityX)
				{
					vel.x = Random.Range(7f, 10f) * direction * waveConfig.spawnVelocityModifierX;
				}

				if (!waveConfig.ignoreVelocityY)
				{
					vel.y = Random.Range(4f, 9f) * waveConfig.spawnVelocityModifierY;
				}
			}

			Bounds selectedBound = waveConfig.generationTopRegion;

			if(side == GenerationSide.LEFT)
			{
				selectedBound = waveConfig.generationLeftRegion;
			}
			else if(side == GenerationSide.RIGHT)
			{
				selectedBound = waveConfig.generationRightRegion;
			}

			//find random position within a bound
			Vector3 pos = getRandomPointInBound(selectedBound);

			spawnedObjects++;

			return objectCreator.generateHostileObject(_o, vel, pos);
		}

		/// <summary>
		/// Picks a uniform point inside the axis-aligned box given by center plus or minus extents.
		/// </summary>
		private Vector3 getRandomPointInBound(Bounds _b)
		{
			return new Vector3(Random.Range(_b.center.x - _b.extents.x, _b.center.x + _b.extents.x),
								Random.Range(_b.center.y - _b.extents.y, _b.center.y + _b.extents.y),
								Random.Range(_b.center.z - _b.extents.z, _b.center.z + _b.extents.z));
		}

		private enum GenerationSide
		{
			TOP, LEFT, RIGHT
		}
	}
}
