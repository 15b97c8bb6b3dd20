/*
 * On destruction, and after the base handling, spawns innerObject at this position once for each
 * entry in splitDirections, giving each copy that direction. With spawnOnlyOne set, it spawns a
 * single copy in one randomly chosen direction.
 */
using UnityEngine;

namespace Game.Objects
{
	/// <summary>
	/// 파괴 시 파편을 지정된 방향으로 발사하는 히로인.
	/// </summary>
	public class SplittingHostileObject : HostileObject
	{
		public GameObject innerObject;

		public Vector2[] splitDirections;

		public bool spawnOnlyOne = false;

		protected override void onDestroyed()
		{
			base.onDestroyed();

			int count = splitDirections.Length;
			int splitIndex;
			if (spawnOnlyOne)
			{
				if (count > 0)
				{
					HostileObjectCreator.Inst.generateHostileObject(innerObject, splitDirections[Random.Range(0, count)], transform.position);
				}
			}
			else
			{
				for ( splitIndex = 0 ; splitIndex < count ; ++splitIndex )
				{
					HostileObjectCreator.Inst.generateHostileObject(innerObject, splitDirections[splitIndex], transform.position);
				}
			}
		}
	}
}
