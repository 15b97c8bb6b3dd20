using UnityEngine;

namespace Game.Weaponry.Weapons
{
    public class MagazinedSidearmWeapon : MagazinedBasicWeapon
    {
        /// <summary>
        /// The sidearm is fired directly through fire(), so it should not also receive input on its
        /// own.
        /// </summary>
        [Header("Sidearm should be inactive")]
        public Weapon sidearm;
        public float sidearmFireChance = 0.1f;

        public override void fire(Vector3 _worldPoint)
        {
            base.fire(_worldPoint);

            // Rolled on every shot; a null sidearm would fail only when the roll succeeds.
            if (Random.Range(0f, 1f) < sidearmFireChance)
            {
                sidearm.fire(_worldPoint);
            }
            
            countWeaponFireChallenge();
        }
    }
}
