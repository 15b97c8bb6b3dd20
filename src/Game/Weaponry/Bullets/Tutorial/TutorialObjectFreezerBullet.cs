/*
 * When the base accepts a collision, this pins the target's rigidbody in position and rotation,
 * sets a hostile target's max health to 2, and advances the tutorial step with the target's game
 * object. The base collision result is returned unchanged.
 */
using UnityEngine;

using Game.Objects;
using Game.Tutorial;

namespace Game.Weaponry.Bullets.Tutorial
{
	public class TutorialObjectFreezerBullet : Bullet
	{
		protected override bool onCollide(Rigidbody2D _against, Vector3 _collidePosition)
		{
			var hasCollision = base.onCollide(_against, _collidePosition);
			
			if( hasCollision )
			{
				freezeRigidBody(_against);
				
				if( _against != null )
				{
					var hostile = _against.GetComponent<HostileObject>();
					
					if( hostile != null )
					{
						hostile.setMaxHealth(2.0f, true);
					}
					
					TutorialCutIn.advanceStep(_against.gameObject);
				}
			}
			
			return hasCollision;
		}
		
		protected void freezeRigidBody(Rigidbody2D _targetBody)
		{
			if( _targetBody != null )
			{
				_targetBody.constraints = (RigidbodyConstraints2D.FreezePositionX | RigidbodyConstraints2D.FreezePositionY | RigidbodyConstraints2D.FreezeRotation);
			}
		}
	}
}
