/*
 * Poisons a hostile when this bullet applies its special effect: after the base effect, it adds a
 * poison status built from the tick interval, damage and duration fields, unless the target
 * already carries one.
 */
using UnityEngine;

using Game.Objects;
using Game.Objects.StatusEffect;

namespace Game.Weaponry.Bullets
{
	public class PoisonExplosionBullet : Bullet
	{
		public GameObject statusFX;
		public float poisonTickInterval = 2.0f;
		public float poisonDamage = 5;
		public float poisonDuration = 9999;
		
		public override void inflictSpecialEffect(HostileObject _h)
		{
			base.inflictSpecialEffect(_h);
			
			if( _h.lookForStatusEffect(typeof(PoisonEffect)) == null )
			{
				_h.addStatusEffect(new PoisonEffect(this, statusFX, poisonTickInterval, poisonDamage, poisonDuration));
			}																			
		}
	}
}
