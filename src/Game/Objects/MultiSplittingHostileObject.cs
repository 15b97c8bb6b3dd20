/*
 * Makes an enemy that bursts into its inner prefabs when killed, running the base death rewards
 * and effects first and then spawning at its position. Spawns fan out around a random base angle,
 * are chosen by index or at random from a copy of innerObjects that may be shuffled, and can each
 * get a random rotation.
 */
using UnityEngine;
using Game.Weaponry;
using Util;
using Game.Objects;

namespace Game.Objects
{
    public class MultiSplittingHostileObject : HostileObject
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
        public int spawnAmount = -1;
        public bool splitRandomObject = false;
        public bool useRandomOrder = false;
        public int requiredWaveDiffPerItemAmount = 4;
        public bool useRandomRotatedSpawn = true;
        protected GameObject[] _orderedInnerObjects;
        protected override void onDestroyed(){
            // The Destroy queued by the base call is deferred, so split can still use
            // transform.position.
            base.onDestroyed();
            split();
        }
        protected void split(){
            _orderedInnerObjects = (GameObject[]) innerObjects.Clone();
            if(useRandomOrder){
                _orderedInnerObjects.Shuffle();
            }
            // A negative spawnAmount spawns one piece per inner object.
            int N = spawnAmount < 0 ? innerObjects.Length : spawnAmount;
            int i;
            float ang;
            float baseAngle = UnityEngine.Random.Range(minBaseSplitAngle,maxBaseSplitAngle);
            float interval = UnityEngine.Random.Range(minAngleInterval,maxAngleInterval);
            for(i=0;i<N;i++){
                // With N of 4 and an interval of 30, the offsets from the base angle are -45, -15,
                // 15 and 45 degrees, before jitter.
                ang = Mathf.Deg2Rad * (baseAngle + UnityEngine.Random.Range(-splitAngleJittering,splitAngleJittering) + interval * ( i - ( N - 1 ) / 2.0f));
                float speed = UnityEngine.Random.Range(minSplitSpeed,maxSplitSpeed);
                float sin = Mathf.Sin(ang);
                float cos = Mathf.Cos(ang);
                Vector2 vel = new Vector2(speed*cos,speed*sin);
                GameObject o = selectItemToSpawn(splitRandomObject ? -1 : i);
                if(o != null){
                    var newObject = HostileObjectCreator.Inst.generateHostileObject(o,vel,transform.position);
                    if(useRandomRotatedSpawn){
                        // Each spawned piece gets a random z rotation between 0 and 360 degrees.
                        newObject.transform.Rotate(new Vector3(0,0,Random.Range(0f,360f)));
                    }
                }
            }
        }
        protected GameObject selectItemToSpawn(int _itemOrder = -1){
            int N = _orderedInnerObjects.Length;
            if(N>0){
                if(_itemOrder == -1){
                    return _orderedInnerObjects[UnityEngine.Random.Range(0,N)];
                }else{
                    // Wraps when spawnAmount exceeds the prefab count.
                    return _orderedInnerObjects[_itemOrder % N];
                }
            }else{
                return null;
            }
        }
        /// <summary>
        /// Only -1 counts as the default here. A difference of 5 with 4 required adds ceil(1.25) =
        /// 2, so three inner objects become a spawn amount of 5. Health is left unscaled, and
        /// repeated calls add again.
        /// </summary>
        public override void applyDifficulty(int _waveDifference = 0){
            int prev = spawnAmount;
            if(prev == -1){
                prev = innerObjects.Length;
            }
            spawnAmount = prev + Mathf.CeilToInt(_waveDifference / (float)requiredWaveDiffPerItemAmount);
        }
    }
}
