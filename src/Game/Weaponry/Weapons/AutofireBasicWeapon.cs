/*
 * Turns the basic weapon into automatic fire: touches only update the aim point. Each physics step
 * fires at the last touched point whenever the cooldown has expired and, when a shot limit is set,
 * a slot is free.
 */
using UnityEngine;

using Game.Objects;

namespace Game.Weaponry.Weapons
{
	public class AutofireBasicWeapon : BasicWeapon
	{
		/* OVERRIDE METHODS */
		
		public override void onTouchInput (Vector3 _worldPoint)
		{
			//do not shoot, only identify
			this._lastTouchedPoint = _worldPoint;
		}
		
		public override void onPhysicsFrame ()
		{
			base.onPhysicsFrame ();
			if (this.concurrentShotLimit > 0)
			{
				if (this.isHandHeld)
				{
					this.moveBulletsToHand();
				}
				if (this._fireDelay <= 0f)
				{	//CHECK FOR FIRE COOLDOWN
					this._nextShotIndex = this.findEmptyBulletIndex();
					if (this._nextShotIndex != -1)
					{
						this._fireDelay = this.delayBetweenFire;
						// Before any touch, this aims at the default (8, 0, 0) point.
						this.fire (this._lastTouchedPoint);
					}
				}
			}
			else
			{	//DEFAULT DELAY BETWEEN FIRE
				if (this._fireDelay <= 0f)
				{
					this._fireDelay = this.delayBetweenFire;
					this.fire(this._lastTouchedPoint);
				}
			}
		}
	}
}
