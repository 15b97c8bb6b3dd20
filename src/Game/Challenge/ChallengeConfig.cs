/*
 * Describes one challenge: its type, quota, target prefabs, optional dedicated wave, start time,
 * time limit and wave levels. The static items map links IDs to configs. It is filled in Start and
 * by clone, which builds per-wave-level copies whose IDs encode the level over the base ID. The
 * serialize and deserialize methods convert to and from BaseChallengeConfig and JSON. Each looks
 * up its description in the challenge table by the base ID.
 */
using UnityEngine;
using System.Collections.Generic;
using JsonFx.Json;
using Prj.Data;

namespace Game.Challenge
{
    public class ChallengeConfig : MonoBehaviour
    {
        //-------------------------------------------------------------------------
        // DEFINITION
        public enum ChallengeType
        {
            /// <summary>
            /// serialize stores these numeric values as ints and deserialize casts them back, so
            /// renumbering changes the meaning of stored data.
            /// </summary>
            SURVIVE = 0,
            HIT,
            DESTROY,
            CHAIN,
            START_GAME = 10,
            END_GAME,
			FIRE_BASIC_SHOT = 12, 
        }

        /// <summary>
        /// A clone ID is built as modifier × ID_TO_ALLOCATE_SPACE + level ×
        /// ACTUAL_LEVEL_TO_ALLOCATE_SPACE + base ID. For example, base 42 at level 3 gives 30042,
        /// and 30042 % 10000 gives 42 back. This holds only while base IDs stay below 10000 and
        /// levels below 1000.
        /// </summary>
        const int ACTUAL_LEVEL_TO_ALLOCATE_SPACE = 10000;
        const int ID_TO_ALLOCATE_SPACE = 10000000;

        //-------------------------------------------------------------------------
        // SAVED DATA
        public int challengeID;
        public ChallengeType type;
        public string description;
        /// <summary>
        /// For SURVIVE challenges this is a number of seconds. For the counting types it is a
        /// number of hits, kills or shots.
        /// </summary>
        public int quota = 1;
        // NOTE: Use this progress value only if you should save progress between games
        [Tooltip("Use this progress value only if you should save progress between games")]
        public int progress;
        /// <summary>
        /// Compared by reference with a hit object's originPrefab.
        /// </summary>
        public GameObject[] targetObjects;
		public Objects.WaveConfig specificWaveConfig;
        // for wave generator
		public int desiredWaveLevel;
            /// <summary>
            /// Set from the data by deserialize, or to the requested level by clone.
            /// </summary>
            [HideInInspector]
            public int actualWaveLevel;
		public float minStartTime;
        public float timeLimit;
            /// <summary>
            /// A value of -1 means no wave by ID.
            /// </summary>
            [HideInInspector]
            public int waveConfigID;
        /// <summary>
        /// The raw semicolon-separated resource names, kept so serialization can write them back
        /// unchanged.
        /// </summary>
        private string _objectList;

        //-------------------------------------------------------------------------
        public static Dictionary<int, ChallengeConfig> items = new Dictionary<int, ChallengeConfig>();
        //-------------------------------------------------------------------------
        void Start()
        {
            // Clones are registered already in clone, so getCloneID never hands out a taken ID.
            items[challengeID] = this;           
        }

        public bool isTargetObject(GameObject _type)
        {
            // Matching uses reference equality on prefabs, and an empty list matches nothing.
            int n = targetObjects.Length;
            if (n <= 0)
            {
                return false;
            }
            for (int i = 0; i < n; i++)
            {
                if (_type == targetObjects[i])
                {
                    return true;
                }
            }
            return false;
        }

        public void setupWaveConfig()
        {
            // Looks up a wave only when none is assigned directly. An unknown ID leaves
            // specificWaveConfig null.
            if (specificWaveConfig == null && waveConfigID != -1)
            {
				Objects.WaveConfig.items.TryGetValue(waveConfigID, out specificWaveConfig);
            }
        }

        //-------------------------------------------------------------------------
        // SERIALIZATION
        public string serializeToJSON()
        {
            // The wave ID is taken from the attached wave, or -1 when there is none, rather than
            // from waveConfigID, and no actual level is written. The description comes from the
            // table, not from the field.
            BaseChallengeConfig _config = new BaseChallengeConfig();
            // The modulo strips the level and modifier parts, giving the base table ID, so 30042
            // looks up 42.
            Challenge_TableItem _table = TableBaseMgr.Singleton._Challenge_Table.GetItemByID(challengeID % ACTUAL_LEVEL_TO_ALLOCATE_SPACE);

            _config.id = challengeID;
            _config.type = (int)type;
            _config.description = _table.m_description;
            _config.quota = quota;
            _config.min_start_time = minStartTime;
            _config.time_limit = timeLimit;
			_config.wave_config_id = specificWaveConfig != null ? specificWaveConfig.waveID : -1;
            _config.level_group = desiredWaveLevel;
            _config.objects = _objectList;

            return JsonWriter.Serialize(_config);
        }

        public BaseChallengeConfig serializeToBaseChallengeConfig()
        {
            BaseChallengeConfig _config = new BaseChallengeConfig();
            Challenge_TableItem _table = TableBaseMgr.Singleton._Challenge_Table.GetItemByID(challengeID % ACTUAL_LEVEL_TO_ALLOCATE_SPACE);

            _config.id = challengeID;
            _config.type = (int)type;
            _config.description = _table.m_description;
            _config.quota = quota;
            _config.min_start_time = minStartTime;
            _config.time_limit = timeLimit;
            // Unlike serializeToJSON, this writes the stored waveConfigID and the actual wave
            // level.
            _config.wave_config_id = waveConfigID;
            _config.level_group = desiredWaveLevel;
            _config.actual_level_group = actualWaveLevel;
            _config.objects = _objectList;

            return _config;
        }

        // DEPRECATED: use deserialize(BaseChallengeConfig) instead.
        public static ChallengeConfig deserialize(string _data)
        {
            // Fields come in this order: id, type, description, quota, start time, time limit,
            // wave ID, objects, level. A comma in any field shifts every field after it. Empty
            // object names are kept here, unlike in the BaseChallengeConfig overload.
            string[] _info = _data.Split(',');

            // Each call creates a new GameObject that holds the config.
            GameObject _obj = new GameObject();
            _obj.name = "ChallengeConfig_" + _info[0];
            ChallengeConfig _config = _obj.AddComponent<ChallengeConfig>();

            _config.challengeID = int.Parse(_info[0]);
            _config.type = (ChallengeType)int.Parse(_info[1]);
            _config.description = _info[2];
            _config.quota = int.Parse(_info[3]);
            _config.minStartTime = float.Parse(_info[4]);
            _config.timeLimit = float.Parse(_info[5]);
            _config.waveConfigID = int.Parse(_info[6]);
            _config.specificWaveConfig = null;
            string[] _objectNames = _info[7].Split(';');
            _config._objectList = _info[7];
            _config.targetObjects = new GameObject[_objectNames.Length];
            for (int i = 0, iLen = _objectNames.Length; i < iLen; i++)
            {
                _config.targetObjects[i] = Resources.Load(_objectNames[i]) as GameObject;
            }
            _config.desiredWaveLevel = int.Parse(_info[8]);
            _config.actualWaveLevel = _config.desiredWaveLevel;

            return _config;
        }

        /// <summary>
        /// The description is read from the challenge table by base ID, not from _data. A resource
        /// that fails to load is logged and leaves a null slot in targetObjects.
        /// </summary>
        public static ChallengeConfig deserialize(BaseChallengeConfig _data)
        {
            GameObject _obj = new GameObject();
            _obj.name = "ChallengeConfig_" + _data.id.ToString();
            ChallengeConfig _config = _obj.AddComponent<ChallengeConfig>();
            Challenge_TableItem _table = TableBaseMgr.Singleton._Challenge_Table.GetItemByID(_data.id % ACTUAL_LEVEL_TO_ALLOCATE_SPACE);

            _config.challengeID = _data.id;
            _config.type = (ChallengeType)_data.type;
            _config.description = _table.m_description;
            _config.quota = _data.quota;
            _config.minStartTime = _data.min_start_time;
            _config.timeLimit = _data.time_limit;
            _config.waveConfigID = _data.wave_config_id;
            _config.specificWaveConfig = null;
            // Dropping empty entries means a trailing or doubled ';' adds no null slot.
            string[] _objectNames = _data.objects.Split(new char[] { ';' },System.StringSplitOptions.RemoveEmptyEntries);
            _config.targetObjects = new GameObject[_objectNames.Length];
            for (int i = 0, iLen = _objectNames.Length; i < iLen; i++)
            {
                _config.targetObjects[i] = Resources.Load(_objectNames[i]) as GameObject;
                if (_config.targetObjects[i] == null)
                {
                    Debug.LogError("Challenge #" + _data.id + ": Cannot find resource: " + _objectNames[i]);
                }
            }
            _config._objectList = _data.objects;
            _config.desiredWaveLevel = _data.level_group;
            _config.actualWaveLevel = _data.actual_level_group;
            return _config;
        }

        //-------------------------------------------------------------------------
        // UTILITIES
        public ChallengeConfig clone(int _modifyingWaveLevel)
        {
            // The clone shares the targetObjects array reference and gets no wave object, so
            // setupWaveConfig must resolve it again. Its Start will not have run yet, which is why
            // items is filled directly below.
            GameObject _obj = new GameObject();
            
            ChallengeConfig _config = _obj.AddComponent<ChallengeConfig>();
            int _challengeID = getCloneID(_modifyingWaveLevel);
			_obj.name = "ChallengeConfig_" + _challengeID;
            _config.challengeID = _challengeID;
            // Registering here, before returning, means the next getCloneID call already sees this
            // ID as taken.
            items[_challengeID] = _config;
            _config.type = type;
            _config.description = description;
            _config.quota = quota;
            _config.minStartTime = minStartTime;
            _config.timeLimit = timeLimit;
            _config.waveConfigID = waveConfigID;
            _config.targetObjects = targetObjects;
            _config._objectList = _objectList;
            _config.specificWaveConfig = null;

            _config.desiredWaveLevel = desiredWaveLevel;
            _config.actualWaveLevel = _modifyingWaveLevel;

            return _config;
        }

        int getCloneID(int _modifyingWaveLevel)
        {
            // The level is clamped to at least 1, so a clone ID never equals the base ID itself.
            if (_modifyingWaveLevel < 1)
            {
                _modifyingWaveLevel = 1;
            }
            int _id = -1;
            int _challengeModifier = 0;
            while (_id == -1)
            {
                _id = _challengeModifier * ID_TO_ALLOCATE_SPACE  +
                      _modifyingWaveLevel * ACTUAL_LEVEL_TO_ALLOCATE_SPACE +
                      challengeID;

                // When an ID is taken, the modifier rises until a free ID is found. If 30042
                // exists, the next candidate is 10030042.
                if (items.ContainsKey(_id))
                {
                    _id = -1;
                    _challengeModifier++;
                }
            }
            return _id;
        }
    }
}
