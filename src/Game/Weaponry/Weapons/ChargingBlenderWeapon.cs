/*
 * On release, spawns an extra bulletToBlend that starts at the released bullet's Rigidbody2D
 * position and moves with its velocity. The extra bullet is charged and scaled from the charge
 * held at release.
 */
using UnityEngine;

using Game.Objects;

namespace Game.Weaponry.Weapons
{
	public class ChargingBlenderWeapon : MagazinedChargingInflaterWeapon2
	{
		public Bullet bulletToBlend;
		//this weapon is used to blend its bullet with bullet to blend, and this merges into a new bullet

		protected override void release ()
		{
			// Charge and held shot are read before base.release () runs, so the blend uses their
			// values from before the release.
			float firedCharge = this._sustainedCharge;
			Bullet o = this._holdingShot;
			base.release ();
			this.blendBullet(o, firedCharge);
		}

		protected void blendBullet (Bullet _parentBullet, float _chargeToApply)
		{
			if (this.bulletToBlend != null)
			{
				GameObject o = this.addBulletObject(this.bulletToBlend);
				Bullet b = o.GetComponent<Bullet>();
				if (b != null)
				{
					b.applyCharge((_chargeToApply - this.scaleStartingCharge)/(this.maxCharge - this.scaleStartingCharge));
				}


				Rigidbody2D pRB = _parentBullet.gameObject.GetComponent<Rigidbody2D>();
				if (pRB != null)
				{
					this.setBulletFirePosition(o, (Vector3)pRB.position, this.firePositionOffset);
					this.setBulletVelocity(o, pRB.velocity);
				}
				else
				{
					// Without a body, the blended bullet keeps its spawn position and velocity.
					Debug.Log("cannot find body!");
				}

				o.transform.localScale = this.getLerp(_chargeToApply, this.minScale, this.maxScale);
			}
		}
	}
}
