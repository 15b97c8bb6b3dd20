/*
 * Runs a floating drone that drifts vertically to a random height between the two float bounds.
 * Each physics step it drives an attached weapon, aiming it at a target taken from
 * HostileObjectCreator.Inst by nearest, lowest or random choice. If the target is gone and
 * retargetInterval is zero or more, a new one is picked once that delay runs out. A negative
 * interval means no retargeting after Start.
 */
using System;
using UnityEngine;

using Game.Weaponry.Weapons;

namespace Game.Weaponry.Bullets
{
	public class RangedDroneBodyBullet : ExplosiveBullet
	{
		public AimedWeapon weapon;
		public HomingBullet.TargetingMethod targetingMethod = HomingBullet.TargetingMethod.NEAREST;
		public float minimumFloatHeight = 12.0f;
		public float maximumFloatHeight = 20.0f;
		public float floatingSpeed = 1.0f;
		public float retargetInterval = -1.0f;
		
		
		private GameObject _shootTarget;
		private float _retargetDelay;
		
		private float _targetFloatingHeight;
		
		protected override void Start()
		{
			base.Start();
			
			_targetFloatingHeight = UnityEngine.Random.Range(minimumFloatHeight, maximumFloatHeight);
			
			// A target assigned through setTarget(GameObject) before Start is kept.
			if( _shootTarget == null )
			{
				setTarget();
			}
		}
		
		
		protected void setTarget()
		{
			if( targetingMethod == HomingBullet.TargetingMethod.NEAREST )
			{
				_shootTarget = HostileObjectCreator.Inst.findNearestChild(transform.position);
			}
			else if( targetingMethod == HomingBullet.TargetingMethod.LOWEST )
			{
				_shootTarget = HostileObjectCreator.Inst.findLowestChild(transform.position.y);
			}
			else if( targetingMethod == HomingBullet.TargetingMethod.RANDOM )
			{
				_shootTarget = HostileObjectCreator.Inst.findRandomChild();
			}
			
			_retargetDelay = retargetInterval;
		}
		
		public void setTarget(GameObject _target)
		{ 
			_shootTarget = _target;
		}
		
		protected override void onFixedUpdate()
		{
			if( _shootTarget == null && retargetInterval >= 0.0f )
			{
				_retargetDelay -= Time.fixedDeltaTime;
				if( _retargetDelay < 0.0f )
				{
					setTarget();
				}
			}
			
			if( weapon != null )
			{
				// The weapon is moved to the drone and stepped every frame. It only receives a
				// touch, at the target's position, while a target exists.
				weapon.firePosition = transform.position;
				weapon.onPhysicsFrame();
				
				if( _shootTarget != null )
				{
					weapon.onTouchInput(_shootTarget.transform.position);
				}
			}
			
			approach(Time.fixedDeltaTime);
			
			base.onFixedUpdate();
		}
		
		private void approach(float _time)
		{
			if( transform.position.y != _targetFloatingHeight )
			{
				// The drone moves at most floatingSpeed units per second and snaps to the height
				// once within one step. For example, speed 1 with a 0.02 s step moves 0.02 per
				// step.
				var approachSpeed = _time * floatingSpeed;
				var difference =  _targetFloatingHeight - transform.position.y;
				var position = transform.position;
				
				if(Mathf.Abs(difference) <= approachSpeed)
				{
					position.y = _targetFloatingHeight;
				}
				else if(difference < 0)
				{
					position.y -= approachSpeed;
				}
				else
				{
					position.y += approachSpeed;
				}
				
				transform.position = position;
			}
		}
	}
}
