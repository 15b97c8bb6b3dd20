/*
 * Runs a shield bullet that keeps the most recently started instance in the static Instance field.
 * When it collides with a hostile whose typeID is 2, it reports to the last game result. Instead
 * of the default removal on collision, it caps its remaining lifetime at lifeTimeAfterDeath, plays
 * its disappearing tween and disables all child colliders, so it fades out without further
 * collisions.
 */
using System;
using DG.Tweening;
using UnityEngine;

using Game.Objects;

namespace Game.Weaponry.Bullets
{
	public class TrampolineShieldBullet : Bullet
	{
		public static TrampolineShieldBullet Instance;
		public UIPlayTween disappearingAnimation;
		public float lifeTimeAfterDeath = 0.5f;
		
		protected override void Start()
		{
			base.Start();
			
			// Only the most recently started shield is kept in Instance. destroySelf clears it only
			// while it is still that shield.
			Instance = this;
		}
		
		protected override bool onCollide(Rigidbody2D _against, Vector3 _collidePosition)
		{
			if( _against != null  )
			{
				var hostile = _against.GetComponent<HostileObject>();
				if( hostile != null && hostile.typeID == 2 && GameResult.lastGame != null)
				{
					GameResult.lastGame.onTrampolineReflectedMeteor();
				}
			}
			
			return base.onCollide(_against, _collidePosition);
		}
		
		public override void destroySelf(bool _byCollision = false)
		{
			base.destroySelf(_byCollision);
			
			if (Instance == this) Instance = null;
		}
		
		protected override void destroySelfOnCollide(Rigidbody2D _against)
		{
			if(_lifeTime > lifeTimeAfterDeath)
			{
				_lifeTime = lifeTimeAfterDeath;
			}
			
			disappearingAnimation.Play(true);
			
			var colliders = gameObject.GetComponentsInChildren<Collider2D>();
			foreach(var c in colliders)
			{
				c.enabled= false;
			}
		}
	}
}
