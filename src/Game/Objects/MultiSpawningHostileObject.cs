/*
 * Makes an enemy that throws out copies of its inner prefabs on damaging hits, up to maxSpawnTimes
 * times, before normal damage is applied. split fans the spawns out around a random base angle.
 * selectItemToSpawn picks each prefab by index or at random from a copy of innerObjects, which may
 * be shuffled.
 */
using UnityEngine;
using Game.Weaponry;
using Util;
using Game.Objects;

namespace Game.Objects
{
    public class MultiSpawningHostileObject : HostileObject
    {
        public GameObject[] innerObjects;
        [HeaderAttribute("All angles should in degrees, 0 is east, rotates CCW")]
        public float minBaseSplitAngle = 90f;
        public float maxBaseSplitAngle = 90f;
        public float minAngleInterval = 30f;
        public float maxAngleInterval = 30f;
        public float splitAngleJittering = 0f;

        [HeaderAttribute("Speeds are measured in world unit per sec")]
        public float minSplitSpeed = 11f;
        public float maxSplitSpeed = 11f;
        [HeaderAttribute("If less than 0, innerObjects.Length will be used")]
        public int spawnAmountPerHit = 1;
        public int maxSpawnTimes = 3;

        public bool splitRandomObject = false;
        public bool useRandomOrder = false;
        public int requiredWaveDiffPerItemAmount = 3;
        /// <summary>
        /// Number of damaging hits that have spawned so far, compared against maxSpawnTimes.
        /// </summary>
        protected int _spawnedTimes = 0;
        protected GameObject[] _orderedInnerObjects;

        /// <summary>
        /// Splitting happens before the damage is applied, so the killing hit can still spawn.
        /// </summary>
        public override bool getDamaged(Bullet _b, float _damage, bool _isPhysical = true){
            if(_damage > 0 && _spawnedTimes < maxSpawnTimes){
                _spawnedTimes++;
                split();
            }
            return base.getDamaged(_b,_damage,_isPhysical);
        }
        protected void split(){
            // Cloning keeps a shuffle from reordering the inspector array.
            _orderedInnerObjects = (GameObject[]) innerObjects.Clone();
            if(useRandomOrder){
                _orderedInnerObjects.Shuffle();
            }
            // A negative spawnAmountPerHit gives one spawn per inner object.
            int N = spawnAmountPerHit < 0 ? innerObjects.Length : spawnAmountPerHit;
            int i;
            float ang;
            float baseAngle = UnityEngine.Random.Range(minBaseSplitAngle,maxBaseSplitAngle);
            float interval = UnityEngine.Random.Range(minAngleInterval,maxAngleInterval);
            for(i=0;i<N;i++){
                // Spawns fan out symmetrically around the base angle: with N of 3, a base of 90
                // and an interval of 30, the angles are 60, 90 and 120 degrees, each shifted by
                // jitter. 0 degrees is +x and angles grow counter-clockwise.
                ang = Mathf.Deg2Rad * (baseAngle + UnityEngine.Random.Range(-splitAngleJittering,splitAngleJittering) + interval * ( i - ( N - 1 ) / 2.0f));
                float speed = UnityEngine.Random.Range(minSplitSpeed,maxSplitSpeed);
                float sin = Mathf.Sin(ang);
                float cos = Mathf.Cos(ang);
                Vector2 vel = new Vector2(speed*cos,speed*sin);
                // Spawn indices past the array length wrap: with three prefabs, the fifth spawn (i
                // = 4) uses index 1.
                GameObject o = selectItemToSpawn(splitRandomObject ? -1 : i);
                if(o != null){
                    HostileObjectCreator.Inst.generateHostileObject(o,vel,transform.position);
                }
            }
        }
        protected GameObject selectItemToSpawn(int _itemOrder = -1){
            int N = _orderedInnerObjects.Length;
            if(N>0){
                if(_itemOrder == -1){
                    return _orderedInnerObjects[UnityEngine.Random.Range(0,N)];
                }else{
                    return _orderedInnerObjects[_itemOrder % N];
                }
            }else{
                return null;
            }
        }
        /// <summary>
        /// Health is not scaled here. Instead, each requiredWaveDiffPerItemAmount of wave
        /// difference, rounded up, adds a spawn: a difference of 4 with 3 required adds 2.
        /// maxHealth is then raised, with a full heal, to at least maxSpawnTimes.
        /// </summary>
        public override void applyDifficulty(int _waveDifference = 0){
            maxSpawnTimes += Mathf.CeilToInt(_waveDifference / (float)requiredWaveDiffPerItemAmount);
            if(maxHealth < maxSpawnTimes){
                setMaxHealth(maxSpawnTimes);
            }
        }
    }
}
