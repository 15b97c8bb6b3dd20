/*
 * Spawns trail bullets behind a bullet at a fixed interval, each placed at a random offset inside
 * trailJitterBoundary, until trailLimit spawns have happened. onFixedUpdate calls createTrail
 * whenever the delay is at or below zero. An override must therefore decrement the count and add
 * to the delay the way the base version does, or it will spawn on every step.
 */
using System;
using UnityEngine;

namespace Game.Weaponry.Bullets
{
	public class TrailBullet : Bullet
	{
		public Bullet trail;
		public float leaveTrailDelay = 0.1f;
		public Bounds trailJitterBoundary;
		
		public int trailLimit = -1;
		
		protected float _trailDelay;
		protected int _remainingTrails;
		
		protected override void Start()
		{
			base.Start();
			
			_trailDelay = leaveTrailDelay;
			
			// A negative trailLimit means no limit.
			_remainingTrails = trailLimit;
			if(_remainingTrails < 0)
			{
				_remainingTrails = Int32.MaxValue;
			}
		}
		
		protected override void onFixedUpdate()
		{
			_trailDelay -= Time.fixedDeltaTime;
			
			if(_trailDelay <= 0 && _remainingTrails> 0)
			{
				createTrail();
			}
			
			base.onFixedUpdate();
		}
		
		protected virtual GameObject createTrail()
		{
			_remainingTrails--;
			
			// Adding the interval instead of resetting it carries time left over from an
			// overshooting step into the next delay. Only one trail spawns per step.
			_trailDelay += leaveTrailDelay;
			
			if(trail != null)
			{
				var bulletGO = addBulletObject(trail);
				
				var randomVector = new Vector3(UnityEngine.Random.Range(-trailJitterBoundary.extents.x, trailJitterBoundary.extents.x),
					                               UnityEngine.Random.Range(-trailJitterBoundary.extents.y, trailJitterBoundary.extents.y),
					                               UnityEngine.Random.Range(-trailJitterBoundary.extents.z, trailJitterBoundary.extents.z));
				randomVector += trailJitterBoundary.center;
				bulletGO.transform.position = transform.position + randomVector;
				
				return bulletGO;
			}
			
			return null;
		}
	}
}
