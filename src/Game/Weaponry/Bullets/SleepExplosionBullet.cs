/*
 * Puts a hostile to sleep when this bullet applies its special effect, adding a sleep status built
 * from sleepUpVelocity and slepDuration unless one is already present. A repeat hit neither stacks
 * nor refreshes the status.
 */
using UnityEngine;

using Game.Objects;
using Game.Objects.StatusEffect;

namespace Game.Weaponry.Bullets
{
	public class SleepExplosionBullet : Bullet
	{
		public GameObject statusFX;
		public float slepDuration = 2.0f;
		public float sleepUpVelocity = 4;
		
		public override void inflictSpecialEffect(HostileObject _h)
		{
			base.inflictSpecialEffect(_h);
			
			if( _h.lookForStatusEffect(typeof(SleepEffect)) == null )
			{
				_h.addStatusEffect(new SleepEffect(this, statusFX, sleepUpVelocity, slepDuration));
			}								
			
		}
		
	}
}
