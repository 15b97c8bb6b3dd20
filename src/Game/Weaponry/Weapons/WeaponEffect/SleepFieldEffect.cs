/*
 * Puts every hostile returned by the creator to sleep when the weapon effect fires, skipping any
 * on which a sleep effect is already found so they don't stack.
 */
using System.Collections.Generic;
using Game.Objects;
using UnityEngine;
using Game.Objects.StatusEffect;

namespace Game.Weaponry.Weapons.WeaponEffect
{
    public class SleepFieldEffect : BaseWeaponEffect
    {
        public GameObject statusFX;
        public override void affect()
        {
            base.affect();
            List<HostileObject> hostiles = HostileObjectCreator.Inst.getAllHostileObjects();
            for (int i = 0, n = hostiles.Count; i < n; i++)
            {
                if (hostiles[i].lookForStatusEffect(typeof(SleepEffect)) == null)
                {
                    // Each hostile gets its own SleepEffect built from the inspector values below.
                    hostiles[i].addStatusEffect(new SleepEffect(null, statusFX, sleepUpVelocity, slepDuration));
                }

            }
        }

        /// <summary>
        /// Sleep length passed to each new SleepEffect; defaults to 2.
        /// </summary>
        public float slepDuration = 2;

        public float sleepUpVelocity = 4;
    }
}
