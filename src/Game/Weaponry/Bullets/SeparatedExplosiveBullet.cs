/*
 * Replaces the inherited explosion spawning so that, when applySelfScaleToExplosion is set, the
 * explosion copies the scale of the separate scalingPart transform rather than the bullet's own.
 * Position, charge-scaled damage and reflect power are copied over as well.
 */
using UnityEngine;

namespace Game.Weaponry.Bullets
{
	public class SeparatedExplosiveBullet : ExplosiveBullet
	{
		public Transform scalingPart;
		
		protected override void createExplosion()
		{
			if( explosion != null )
			{
				var bulletGO = addBulletObject(explosion);
				bulletGO.transform.position = transform.position;
				
				
				if( applySelfScaleToExplosion )
				{
					// scalingPart must be assigned whenever this flag is set.
					bulletGO.transform.localScale = scalingPart.localScale;
				}
				
				var bulletComp = bulletGO.GetComponent<Bullet>();
				if( bulletComp != null )
				{
					var newDamage = (int)(bulletComp.damage * (1 + (applyChargeToExplosionDamage * appliedChargeValue)));
					bulletComp.damage = newDamage;
					
					var newReflection = (int)(bulletComp.reflectHeightPower * (1 + (applyChargeToReflectPower * appliedChargeValue)));
					bulletComp.reflectHeightPower = newReflection;
				}
			}
		}
	}
}
