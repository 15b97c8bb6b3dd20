/*
 * After each alternating shot, rolls a random number. With probability sidearmFireChance (0.1
 * gives about one shot in ten), it also fires the sidearm directly, bypassing the sidearm's own
 * cooldown.
 */
using UnityEngine;

using Game.Objects;

namespace Game.Weaponry.Weapons
{
	public class AlternatingSidearmWeapon : AlternatingBasicWeapon
	{
		[Header("Sidearm should be inactive")]
		public Weapon sidearm;
		public float sidearmFireChance = 0.1f;

		/* OVERRIDE METHODS */

		public override void fire (Vector3 _worldPoint)
		{
			base.fire (_worldPoint);

			if(Random.Range(0f,1f) < this.sidearmFireChance)
			{
				this.sidearm.fire(_worldPoint);
			}

			this.countWeaponFireChallenge();
		}
	}
}
