/*
 * Fires the basic shot, then with chance sidearmFireChance also fires the sidearm at the same
 * point, and counts the fire.
 */
using UnityEngine;

namespace Game.Weaponry.Weapons
{
    public class SidearmWeapon : BasicWeapon
    {
        [Header("Sidearm should be inactive")]
        public Weapon sidearm;
        public float sidearmFireChance = 0.1f;

        public override void fire(Vector3 _worldPoint)
        {
            base.fire(_worldPoint);

            if (Random.Range(0f, 1f) < sidearmFireChance)
            {
                sidearm.fire(_worldPoint);
            }

            countWeaponFireChallenge();
        }
    }
}
