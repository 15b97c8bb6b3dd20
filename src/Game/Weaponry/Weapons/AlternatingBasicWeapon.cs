/*
 * Mirrors each shot of the magazine weapon. After the parent fires, the sign of the fire offset's
 * x flips, and optionally the fire angle's too. The bullet prefab also swaps between the one
 * captured in Start and alternativeBulletToFire, so an offset x of 2 becomes -2 for the next shot.
 */
using UnityEngine;

using Game.Objects;

namespace Game.Weaponry.Weapons
{
	public class AlternatingBasicWeapon : MagazinedBasicWeapon
	{
		public bool alternateFireAngle = true;
		public Bullet alternativeBulletToFire;

		protected Bullet _normalBullet;
		protected Bullet _alternativeBullet;

		/* OVERRIDE METHODS */

		protected override void Start ()
		{
			base.Start ();
			this._normalBullet = this.bulletToFire;
			this._alternativeBullet = this.alternativeBulletToFire;
		}

		public override void fire (Vector3 _worldPoint)
		{
			base.fire (_worldPoint);

			this.firePositionOffset.x = -this.firePositionOffset.x;
			if (this.alternateFireAngle)
			{
				this.fireAngle = -this.fireAngle;
			}
			if (this.bulletToFire == this._normalBullet)
			{
				this.bulletToFire = this.alternativeBulletToFire;
			}
			else
			{
				this.bulletToFire = this._normalBullet;
			}

			this.countWeaponFireChallenge();
		}
	}
}
