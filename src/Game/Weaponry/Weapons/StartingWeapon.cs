/*
 * Fires the ordinary magazined shot, then counts it for challenges.
 */
using UnityEngine;

namespace Game.Weaponry.Weapons
{
    public class StartingWeapon : MagazinedBasicWeapon
    {
        public override void fire(Vector3 _worldPoint)
        {
            base.fire(_worldPoint);
            countWeaponFireChallenge();
        }
    }
}
