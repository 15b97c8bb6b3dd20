using System;
using Game.Weaponry;
using UnityEngine;

namespace Game.Weaponry.Weapons
{
    [Serializable]
    public class WeaponPropertyModifier : MonoBehaviour
    {
        /// <summary>
        /// The value that must be reached before these overrides take effect.
        /// </summary>
        public float requirementValue;

        /// <summary>Bullet to fire.</summary>
        public Bullet bulletToFire;

        /// <summary>Fire delay.</summary>
        public float fireDelay = -1;

        /// <summary>Reload time.</summary>
        public float reloadTime = -1;

        /// <summary>Reload startup delay.</summary>
        public float reloadStartupDelay = -1;

        /// <summary>Magazine size.</summary>
        public int magazineSize = -1;

    }

}
