using UnityEngine;
using Game.Weaponry;
using Game.Weaponry.Bullets;

namespace Game.Objects.Special
{
	/// <summary>
	/// 타격시 포탑이 사용하는 드론 공을 생성하는 히로인.
	/// </summary>
	public class RangedDroneCreatorHostileObject : HostileObject
	{
		public RangedDroneBodyBullet drone;

		/// <summary>
		/// The drone is placed at this object's position after spawning, so it appears where the
		/// target died.
		/// </summary>
		protected override void onDestroyed()
		{
			base.onDestroyed();

			if (drone != null)
			{
				GameObject newObject = addBulletObject(drone);
				newObject.transform.position = transform.position;
			}
		}

		/// <returns>The bullet object.</returns>
		/// <param name="_b">B.</param>
		protected virtual GameObject addBulletObject( Bullet _b )
		{
			return NGUITools.AddChild(TurretManager.Inst.objectParent, _b.gameObject);
		}
	}
}
