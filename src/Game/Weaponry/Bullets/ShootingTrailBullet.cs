/*
 * Extends trail spawning by launching each spawned trail bullet at a configured speed and heading,
 * each with optional random jitter, and can override the bullet's lifetime, life and damage. The
 * heading can be measured from the parent bullet's direction of travel. trailFireAngle advances by
 * trailFireAngleIncrement after every spawn attempt, so an increment of 15 gives headings of 0,
 * 15, 30 degrees and so on.
 */
using System;
using UnityEngine;

namespace Game.Weaponry.Bullets
{
	public class ShootingTrailBullet : TrailBullet
	{
		public float trailSpeed = 40;
		public float trailSpeedJittering = 0;
		public bool trailFireAngleIsRelativeToParent = false;
		public float trailFireAngle = 0;
		public float trailFireAngleJittering = 0;
		public float trailFireAngleIncrement = 0;
		
		/// <summary>
		/// A negative value in any of these three fields leaves the spawned bullet's own setting
		/// unchanged.
		/// </summary>
		public float trailLifeTime = -1;
		public float trailLife = -1;
		public float trailDamage = -1;
		
		protected override GameObject createTrail()
		{
			var bulletObject = base.createTrail();
			
			if(bulletObject != null)
			{
				var bullet = bulletObject.GetComponent<Bullet>();
				
				if(bullet != null)
				{
					var angle = trailFireAngle + UnityEngine.Random.Range(-trailFireAngleJittering, trailFireAngleJittering);
					
					if(trailFireAngleIsRelativeToParent)
					{
						var parentVelocity = getBulletVelocity();
						
						// The parent's heading in the same convention: 0 along +y, positive toward -x.
						var parentAngle = Mathf.Atan2(-parentVelocity.x, parentVelocity.y);
						parentAngle *= Mathf.Rad2Deg;
						
						angle += parentAngle;
					}
					
					var angleRadians = Mathf.Deg2Rad * angle;
					var x = Mathf.Sin(angleRadians);
					var y = Mathf.Cos(angleRadians);
				
					var speed = trailSpeed + UnityEngine.Random.Range(-trailSpeedJittering, trailSpeedJittering);
				
					// Heading 0 fires along +y, and 90 degrees gives (-speed, 0).
					var dir = new Vector2(-speed * x,  speed * y);
				
					bullet.setBulletVelocity(dir);
					
					if( trailLifeTime >= 0 )
					{
						bullet.setBulletLifetime(trailLifeTime);
					}
					if( trailLife >= 0 )
					{
						bullet.setBulletLife(trailLife);
					}					
					if( trailDamage >= 0 )
					{
						bullet.setBulletDamage(trailDamage);
					}
				}	
			}
			
			trailFireAngle += trailFireAngleIncrement;
			
			return bulletObject;
		}
	}
}
