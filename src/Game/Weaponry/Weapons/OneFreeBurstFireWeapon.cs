/*
 * With chance bonusBulletChance, each new burst queue gets bonusBullet appended, making that burst
 * one shot longer.
 */
using UnityEngine;

namespace Game.Weaponry.Weapons
{
    public class OneFreeBurstFireWeapon : BurstFireWeapon
    {
        public Bullet bonusBullet;
        public float bonusBulletChance = 0.1f;

        protected override void makeBurstQueue()
        {
            base.makeBurstQueue();

            if (Random.Range(0f, 1f) < bonusBulletChance)
            {
                _burstQueue.Add(bonusBullet);
            }
        }
    }
}
