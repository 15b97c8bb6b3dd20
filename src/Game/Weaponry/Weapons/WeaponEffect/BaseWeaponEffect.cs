/*
 * A do-nothing effect that subclasses override; ShotCountingSidearmWeapon calls affect.
 */
using UnityEngine;

namespace Game.Weaponry.Weapons.WeaponEffect
{
    public class BaseWeaponEffect : MonoBehaviour
    {
        public virtual void affect()
        {
        }
    }
}
