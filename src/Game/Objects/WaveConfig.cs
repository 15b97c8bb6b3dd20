/*
 * Holds the spawn settings for one enemy wave and keeps static lookups of all wave configs whose
 * Start has run. A config is either placed in the scene or built by one of the two deserialize
 * overloads, which create a new GameObject carrying the component; Start then registers it by id,
 * by level and, when flagged, in the random pool. getRandomWave draws from those lookups, and
 * getWaveProgress and getWaveProgressMultiplier speed a wave up while fewer than maxObjects
 * objects are on screen. The lookups are static, so they outlive any one config, and nothing in
 * this class removes entries.
 */
using UnityEngine;
using System.Collections.Generic;
using Game.Weaponry;

using Prj.Data;

namespace Game.Objects
{
	public class WaveConfig : MonoBehaviour
	{
		/// <summary>
		/// Keyed by waveID; a later config with the same id replaces the earlier entry.
		/// </summary>
		public static Dictionary<int, WaveConfig> items = new Dictionary<int, WaveConfig>();
		/// <summary>
		/// Every registered config grouped by waveLevel; a level's list is created the first time a
		/// config of that level registers.
		/// </summary>
		public static Dictionary<int, List<WaveConfig>> levels = new Dictionary<int, List<WaveConfig>>();
		/// <summary>
		/// Same grouping as levels, but only for configs with canBeUsedAsRandomWave set;
		/// getRandomWave reads this first.
		/// </summary>
		public static Dictionary<int, List<WaveConfig>> randomWavePoolLevels = new Dictionary<int, List<WaveConfig>>();
		/// <summary>
		/// Flat list of the same random-capable configs, used as the fallback when no level
		/// qualifies.
		/// </summary>
		public static List<WaveConfig> randomWavePool = new List<WaveConfig>();

		public int waveID;
		public int waveLevel;
		public float waveDuration = 15f;
		public GameObject[] objectPool;
		public float objectRefillInterval = 3.0f;
		public int maxObjects = 5;

		public float progressAccelerationFactor;
		public bool spawnObjectAtWaveStart;
		public bool ignoreMaxObjectCap;

		public Bounds generationTopRegion;
		public Bounds generationLeftRegion;
		public Bounds generationRightRegion;

		public float topSpawnRate = 0.7f;
		public float leftSpawnRate = 0.15f;
		public float rightSpawnRate = 0.15f;

		public float spawnVelocityModifierX = 1f;
		public float spawnVelocityModifierY = 1f;

		public bool ignoreVelocityX;
		public bool ignoreVelocityY;

		public int[] childWaveIDs;

		public bool canBeUsedAsRandomWave;

		/// <summary>
		/// Stays -1 for configs built from the comma-separated string, because only the
		/// BaseWaveConfig overload sets the two spawn counts.
		/// </summary>
		public int minimumSpawnCount = -1;
		public int maximumSpawnCount = -1;

		// Use this for initialization
		void Start ()
		{
			// Registration waits for Start, so a config made by deserialize is not in any lookup
			// until Unity has run its Start.
			items[waveID] = this;

			if(!levels.ContainsKey(waveLevel))
			{
				levels[waveLevel] = new List<WaveConfig>();
			}

			levels[waveLevel].Add(this);

			if(canBeUsedAsRandomWave)
			{
				randomWavePool.Add(this);
				if(!randomWavePoolLevels.ContainsKey(waveLevel))
				{
					randomWavePoolLevels[waveLevel] = new List<WaveConfig>();
				}

				randomWavePoolLevels[waveLevel].Add(this);
			}
		}

		/// <summary>
		/// Picks a level uniformly among the pooled levels from 0 to _maxLevelAllowed, then a wave
		/// uniformly within it, so each level is equally likely whatever its size: with 5 waves at
		/// level 0, 1 at level 1 and a max of 1, the single level-1 wave comes back half the time.
		/// </summary>
		public static WaveConfig getRandomWave(int _maxLevelAllowed)
		{
			List<int> keys = new List<int>();
			foreach(int key in randomWavePoolLevels.Keys)
			{
				if(key >= 0 && key <= _maxLevelAllowed)
				{
					keys.Add(key);
				}
			}

			if(keys.Count > 0)
			{
				// The integer Random.Range excludes its upper bound, so the index runs from 0 to
				// keys.Count - 1.
				int pickedLevel = keys[Random.Range(0, keys.Count)];
				Debug.Log("WaveConfig.getRandomWave: " + pickedLevel + "/" + randomWavePoolLevels[pickedLevel].Count);
				
				if(randomWavePoolLevels[pickedLevel].Count > 0)
				{
					return randomWavePoolLevels[pickedLevel][Random.Range(0, randomWavePoolLevels[pickedLevel].Count)];
				}
			}

			// Fallback when no pooled level lies in range: any random-capable wave, including ones
			// above the maximum or at a negative level; null when the pool is empty.
			if(randomWavePool.Count > 0)
			{
				return randomWavePool[Random.Range(0, randomWavePool.Count)];
			}

			return null;
		}

		/// <summary>
		/// Returns deltaTime scaled by how far the scene is below the cap: with maxObjects 5, 2
		/// objects on scene and a factor of 0.5, the result is (1 + 3 * 0.5) * dt = 2.5 * dt; at or
		/// above the cap it is plain dt.
		/// </summary>
		public float getWaveProgress(float _deltaTime, int _objectsOnScene)
		{
			if(_objectsOnScene < maxObjects)
			{
				return (1 + (maxObjects-_objectsOnScene)*progressAccelerationFactor)*_deltaTime;
			}

			return _deltaTime;
		}

		/// <summary>
		/// The same factor as getWaveProgress without the deltaTime, so getWaveProgress equals this
		/// value times deltaTime.
		/// </summary>
		public float getWaveProgressMultiplier(int _objectsOnScene)
		{
			if(_objectsOnScene < maxObjects)
			{
				return 1 + (maxObjects-_objectsOnScene)*progressAccelerationFactor;
			}

			return 1f;
		}

		/// <summary>
		/// objectPool must be non-empty, and a slot left null by a failed Resources.Load is
		/// returned as null.
		/// </summary>
		public GameObject getRandomObjectPrefab()
		{
			return objectPool[Random.Range(0, objectPool.Length)];
		}

		/// <summary>
		/// Expects at least 30 comma-separated fields in a fixed order; int.Parse and float.Parse
		/// throw on malformed numbers, and flags are true only for exactly "1".
		/// </summary>
		public static WaveConfig deserialize(string _data)
		{
			string[] fields = _data.Split(',');

			GameObject obj = new GameObject();
			obj.name = "WaveConfig_" + fields[0];
			WaveConfig wc = obj.AddComponent<WaveConfig>();
			wc.waveID = int.Parse(fields[0]);
			wc.waveLevel = int.Parse(fields[1]);
			wc.waveDuration = float.Parse(fields[2]);
			wc.objectRefillInterval = float.Parse(fields[3]);
			wc.maxObjects = int.Parse(fields[4]);

			wc.progressAccelerationFactor = float.Parse(fields[5]);
			wc.spawnObjectAtWaveStart = fields[6] == "1";
			wc.ignoreMaxObjectCap = fields[7] == "1";

			wc.ignoreVelocityX = fields[8] == "1";
			wc.ignoreVelocityY = fields[9] == "1";

			wc.topSpawnRate = float.Parse(fields[10]);
			wc.leftSpawnRate = float.Parse(fields[11]);
			wc.rightSpawnRate = float.Parse(fields[12]);

			// Unity's Bounds takes a center and a size, so fields 13–14 are the top region's
			// center and 15–16 its size, with z set to zero.
			wc.generationTopRegion = new Bounds(new Vector3(float.Parse(fields[13]), float.Parse(fields[14]), 0), new Vector3(float.Parse(fields[15]), float.Parse(fields[16]), 0));
			wc.generationLeftRegion = new Bounds(new Vector3(float.Parse(fields[17]), float.Parse(fields[18]), 0), new Vector3(float.Parse(fields[19]), float.Parse(fields[20]), 0));
			wc.generationRightRegion = new Bounds(new Vector3(float.Parse(fields[21]), float.Parse(fields[22]), 0), new Vector3(float.Parse(fields[23]), float.Parse(fields[24]), 0));

			// Split keeps empty entries, so an empty field yields one empty path, whose load
			// fails, logs an error and leaves a null slot.
			string[] objectPrefabPaths = fields[25].Split(';');
			wc.objectPool = new GameObject[objectPrefabPaths.Length];
			for(int i=0, iMax=objectPrefabPaths.Length; i<iMax; i++)
			{
				wc.objectPool[i] = Resources.Load(objectPrefabPaths[i]) as GameObject;
				if(wc.objectPool[i] == null)
				{
					Debug.LogError(objectPrefabPaths[i] + " is not a valid resource, check the asset path.");
				}
			}

			// Empty entries are dropped, so an empty field gives no children and "3;;4" gives [3,
			// 4].
			string[] childIDs = fields[26].Split(new char[] {';'}, System.StringSplitOptions.RemoveEmptyEntries);
			wc.childWaveIDs = new int[childIDs.Length];
			for(int i=0, iMax=childIDs.Length; i<iMax; i++)
			{
				wc.childWaveIDs[i] = int.Parse(childIDs[i]);
			}

			wc.spawnVelocityModifierX = float.Parse(fields[27]);
			wc.spawnVelocityModifierY = float.Parse(fields[28]);

			wc.canBeUsedAsRandomWave = fields[29] == "1";

			Debug.Log("new wave config made");

			return wc;
		}

		/// <summary>
		/// Maps the BaseWaveConfig fields the same way as the string overload, with the *_ext_*
		/// values as the Bounds size, and additionally sets the minimum and maximum spawn counts.
		/// </summary>
		public static WaveConfig deserialize(BaseWaveConfig _data)
		{
			GameObject obj = new GameObject();
			obj.name = "WaveConfig_" + _data.id;
			WaveConfig wc = obj.AddComponent<WaveConfig>();
			wc.waveID = _data.id;
			wc.waveLevel = _data.level;
			wc.waveDuration = _data.duration;
			wc.objectRefillInterval = _data.refill_interval;
			wc.maxObjects = _data.max_objects;

			wc.progressAccelerationFactor = _data.progress_acceleration;
			wc.spawnObjectAtWaveStart = _data.spawn_on_start == 1;
			wc.ignoreMaxObjectCap = _data.ignore_object_cap == 1;

			wc.ignoreVelocityX = _data.ignore_x == 1;
			wc.ignoreVelocityY = _data.ignore_y == 1;

			wc.topSpawnRate = _data.generation_top;
			wc.leftSpawnRate = _data.generation_left;
			wc.rightSpawnRate = _data.generation_right;

			wc.generationTopRegion = new Bounds(new Vector3(_data.region_top_x, _data.region_top_y, 0), new Vector3(_data.region_top_ext_x, _data.region_top_ext_y, 0));
			wc.generationLeftRegion = new Bounds(new Vector3(_data.region_left_x, _data.region_left_y, 0), new Vector3(_data.region_left_ext_x, _data.region_left_ext_y, 0));
			wc.generationRightRegion = new Bounds(new Vector3(_data.region_right_x, _data.region_right_y, 0), new Vector3(_data.region_right_ext_x, _data.region_right_ext_y, 0));

			string[] objectPrefabPaths = _data.objects.Split(';');
			wc.objectPool = new GameObject[objectPrefabPaths.Length];
			for(int i=0, iMax=objectPrefabPaths.Length; i<iMax; i++)
			{
				wc.objectPool[i] = Resources.Load(objectPrefabPaths[i]) as GameObject;
				if(wc.objectPool[i] == null)
				{
					Debug.LogError(objectPrefabPaths[i] + " is not a valid resource, check the asset path.");
				}
			}

			string[] childIDs = _data.children_wave_ids.Split(new char[] {';'}, System.StringSplitOptions.RemoveEmptyEntries);
			wc.childWaveIDs = new int[childIDs.Length];
			for(int i=0, iMax=childIDs.Length; i<iMax; i++)
			{
				wc.childWaveIDs[i] = int.Parse(childIDs[i]);
			}

			wc.spawnVelocityModifierX = _data.velocity_mod_x;
			wc.spawnVelocityModifierY = _data.velocity_mod_y;

			wc.canBeUsedAsRandomWave = _data.use_as_random == 1;

			wc.minimumSpawnCount = _data.minimum_spawn;
			wc.maximumSpawnCount = _data.maximum_spawn;

			Debug.Log("new wave config made from JSON");
			
			return wc;
		}
	}
}
