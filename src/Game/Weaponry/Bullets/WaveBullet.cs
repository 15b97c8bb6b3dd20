/*
 * Replaces trail spawning with a pair of bullets fired in mirrored directions at plus and minus
 * waveSpreadAngle radians. Each flies at waveVelocity, lives waveLifeTime seconds and is rotated
 * to match its heading, and each gets its own random offset within trailJitterBoundary. The spawn
 * count and delay are updated the same way as in the base trail spawning, and the second bullet of
 * the pair is the one returned.
 */
using System;
using UnityEngine;

namespace Game.Weaponry.Bullets
{
	public class WaveBullet : TrailBullet
	{
		public float waveVelocity = 35;
		public float waveLifeTime = 0.4f;
		/// <summary>
		/// The default of half pi sends the pair sideways: velocity (-35, 0) for the positive angle
		/// and (35, 0) for the negative one.
		/// </summary>
		public float waveSpreadAngle = 0.5f * Mathf.PI;
		
		protected override GameObject createTrail()
		{
			_remainingTrails--;
			
			_trailDelay += leaveTrailDelay;
			
			if(trail != null)
			{
				var vector = new Vector3(UnityEngine.Random.Range(-trailJitterBoundary.extents.x, trailJitterBoundary.extents.x),
					                               UnityEngine.Random.Range(-trailJitterBoundary.extents.y, trailJitterBoundary.extents.y),
					                               UnityEngine.Random.Range(-trailJitterBoundary.extents.z, trailJitterBoundary.extents.z));
				vector += trailJitterBoundary.center;
				
				GameObject bulletGO;
				
				{
					bulletGO = addBulletObject(trail);
					
					var angleX = Mathf.Sin(waveSpreadAngle);
					var angleY = Mathf.Cos(waveSpreadAngle);
				
					var dir = new Vector2(-waveVelocity * angleX,  waveVelocity * angleY);
					
					setBulletVelocityAndLife(bulletGO, dir, waveSpreadAngle, waveLifeTime);
					
					bulletGO.transform.position = transform.position + vector;
				}
				
				
				
				vector = new Vector3(UnityEngine.Random.Range(-trailJitterBoundary.extents.x, trailJitterBoundary.extents.x),
					                               UnityEngine.Random.Range(-trailJitterBoundary.extents.y, trailJitterBoundary.extents.y),
					                               UnityEngine.Random.Range(-trailJitterBoundary.extents.z, trailJitterBoundary.extents.z));
				vector += trailJitterBoundary.center;
				
				{
					bulletGO = addBulletObject(trail);
					
					var angleX = Mathf.Sin(-waveSpreadAngle);
					var angleY = Mathf.Cos(-waveSpreadAngle);
				
					var dir = new Vector2(-waveVelocity * angleX,  waveVelocity * angleY);
					
					setBulletVelocityAndLife(bulletGO, dir, -waveSpreadAngle, waveLifeTime);
					
					bulletGO.transform.position = transform.position + vector;
				}
				
				return bulletGO;
			}
			
			return null;
		}
		
		private void setBulletVelocityAndLife(GameObject _o, Vector2 _velocity, float _angle, float _lifeTime)
		{
			var bullet = _o.GetComponent<Bullet>();
			if( bullet != null )
			{
				bullet.setBulletVelocity(_velocity);
				bullet.setBulletLifetime(_lifeTime);
				
				// Angles arrive in radians and Rotate takes degrees, so half pi turns the bullet
				// by 90 about z.
				bullet.transform.Rotate(new Vector3(0,0, _angle * Mathf.Rad2Deg));
			}
		}
	}
}
