/*
 * When the hostile is destroyed, this adds a bullet prefab under TurretManager's upper or lower
 * object parent. The bullet goes either at a fixed position or at the hostile's position. An
 * optional FX is also created at its own set position.
 */
using UnityEngine;
using Game.Weaponry;
using Game.FX;

namespace Game.Objects.DeathAction
{
	public class BulletSpawnAction : HostileObjectOnDeathAction
	{
		public Bullet bulletToCreate;
		public bool useFixedBulletPosition;
		public Vector3 fixedBulletPosition;

		public GameObject activationFX;
		public Vector3 activationFXPosition;

		public bool targetsLowerBulletLayer;

		public override void onDestroyed(HostileObject _object)
		{
			if(bulletToCreate != null)
			{
				GameObject bulletObj = addBulletObject(bulletToCreate);
				// The position is set after AddChild, so the prefab's own position is overwritten.
				bulletObj.transform.position = useFixedBulletPosition ? fixedBulletPosition : _object.transform.position;
			}

			if(activationFX != null)
			{
				NGUIFXContainer.instantiate(activationFX, activationFXPosition);
			}
		}

		protected virtual GameObject addBulletObject(Bullet _b)
		{
			// Subclasses can override this to choose a different parent or creation path.
			if (targetsLowerBulletLayer)
			{
				return NGUITools.AddChild(TurretManager.Inst.lowerObjectParent, _b.gameObject);
			}
			else
			{
				return NGUITools.AddChild(TurretManager.Inst.objectParent, _b.gameObject);
			}
		}
	}
}
