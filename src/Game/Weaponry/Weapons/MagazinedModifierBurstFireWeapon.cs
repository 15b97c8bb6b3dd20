/*
 * With chance modifiedBulletChance, each new burst queue has its last bullet replaced by
 * modifiedBullet, so the burst keeps its length.
 */
using UnityEngine;

namespace Game.Weaponry.Weapons
{
    public class MagazinedModifierBurstFireWeapon : MagazinedBurstFireWeapon
    {
        public Bullet modifiedBullet;
        public float modifiedBulletChance = 0.1f;

        protected override void makeBurstQueue()
        {
            base.makeBurstQueue();

            if (Random.Range(0f, 1f) < modifiedBulletChance)
            {
                _burstQueue[_burstQueue.Count - 1] = modifiedBullet;
            }
        }
    }
}
