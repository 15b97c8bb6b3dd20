/*
 * Burst-fire weapon that, with probability modifiedBulletChance, swaps the last bullet of each
 * newly built burst queue for modifiedBullet.
 */
using System;
using UnityEngine;

namespace Game.Weaponry.Weapons
{
	public class LastModifyingBurstFireWeapon : BurstFireWeapon {
		
		public Bullet modifiedBullet;
		
		public float modifiedBulletChance = 0.1f;
		
		protected override void makeBurstQueue() {
			base.makeBurstQueue();
			
			if(UnityEngine.Random.Range(0.0f, 1.0f) < modifiedBulletChance) {
				_burstQueue[_burstQueue.Count - 1] = modifiedBullet;
			}
		}
	}
}
