/*
 * Makes an enemy that releases its inner prefab along preset velocity vectors whenever a hit
 * leaves it alive, one random direction or all of them per hit, until maxSpawns is reached. Health
 * is sampled before the base hit so the override can tell whether the hit did damage.
 */
using UnityEngine;
using Game.Weaponry;
using Util;
using Game.Objects;
namespace Game.Objects
{
    public class SpawningHostileObject : HostileObject
    {
        public GameObject innerObject;
        /// <summary>
        /// Each vector is used directly as the spawn's velocity.
        /// </summary>
        public Vector2[] splitDirections;
        /// <summary>
        /// Zero or a negative value means no limit.
        /// </summary>
        public int maxSpawns = -1;
        public bool spawnOnlyOnePerHit = true;
        public bool requiresDamageToSpawn = true;
        
        private int _spawnedCount = 0;
        public override void onHitBy(Bullet _b, Rigidbody2D _targetBody, Vector2 _modifiedVelocity, float _damage, float _damageMultiplier = 1f){
            float health = _health;
            base.onHitBy(_b,_targetBody,_modifiedVelocity,_damage,_damageMultiplier);
            // Spawning needs the hit to have lowered health unless requiresDamageToSpawn is off,
            // and never happens on the killing hit.
            if(!requiresDamageToSpawn || health > _health){
                if(_health > 0){
                    spawnInnerObjects();
                }
            }
        }
        protected void spawnInnerObjects(){
            int i;
            int N = splitDirections.Length;
            if(spawnOnlyOnePerHit){
                int selected = UnityEngine.Random.Range(0,N);
                spawnInnerObject(splitDirections[selected]);
            }else{
                for(i=0;i<N;i++){
                    spawnInnerObject(splitDirections[i]);
                }
            }
        }
        protected void spawnInnerObject(Vector2 _direction){
            if(maxSpawns <= 0 || _spawnedCount < maxSpawns){
                HostileObjectCreator.Inst.generateHostileObject(innerObject,_direction,transform.position);
                _spawnedCount++;
            }
        }
    }
}
