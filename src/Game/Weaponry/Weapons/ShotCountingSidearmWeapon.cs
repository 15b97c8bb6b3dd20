/*
 * Counts each fire and triggers specialEffect once every specialEffectPerShots fires. The count
 * restarts at 0 whenever the weapon is enabled.
 */
using Game.Weaponry.Weapons.WeaponEffect;
using UnityEngine;

namespace Game.Weaponry.Weapons
{
    public class ShotCountingSidearmWeapon : MagazinedSidearmWeapon
    {
        public BaseWeaponEffect specialEffect;
        public int specialEffectPerShots = 100;
        protected int _firedShotsCount;

        public override void fire(Vector3 _worldPoint)
        {
            base.fire(_worldPoint);

            _firedShotsCount++;
            if (_firedShotsCount >= specialEffectPerShots)
            {
                // Subtracting keeps any excess count, and a missing effect still uses up the
                // count.
                _firedShotsCount -= specialEffectPerShots;
                if (specialEffect != null)
                {
                    specialEffect.affect();
                }
            }
        }

        public override void onWeaponEnabled(Vector3 _worldPoint, int _weaponIndex)
        {
            base.onWeaponEnabled(_worldPoint, _weaponIndex);

            _firedShotsCount = 0;
        }
    }
}
