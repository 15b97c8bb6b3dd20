/*
 * On each hit, spawns spawnAmount objects at the hit hostile's position. Each object uses a
 * randomly picked prefab from innerObjects and a velocity taken from splitDirections. Nothing
 * spawns if either array is empty.
 */
using UnityEngine;

namespace Game.Objects.HitAction
{
	public class ObjectSpawnOnHitAction : HostileObjectOnHitAction
	{
		public GameObject[] innerObjects;
		public Vector2[] splitDirections;

		[Range(1, 10)]
		public int spawnAmount = 1;

		public bool useSequencialDirections = true;

		public override void onHitBy(Game.Weaponry.Bullet _b, HostileObject _object, float _dealtDamage)
		{
			int i, j = splitDirections.Length, k = innerObjects.Length;

			if(k > 0 && j > 0)
			{
				for(i = 0; i < spawnAmount; i++)
				{
					GameObject gameObj = innerObjects[Random.Range(0, k)];
					Vector2 velocity;
					// Sequential mode cycles through the directions. With 3 directions and
					// spawnAmount 5, the indices used are 0, 1, 2, 0, 1.
					if(useSequencialDirections)
						velocity = splitDirections[i % j];
					else
						velocity = splitDirections[Random.Range(0, j)];

					HostileObjectCreator.Inst.generateHostileObject(gameObj, velocity, _object.transform.position);
				}
			}
		}
	}
}
