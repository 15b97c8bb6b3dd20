/*
 * When the hostile is destroyed, this spawns innerObject at its position through
 * HostileObjectCreator. It spawns either one object in a randomly chosen direction or one per
 * entry in splitDirections, each using that entry as its velocity.
 */
using UnityEngine;

namespace Game.Objects.DeathAction
{
	public class ObjectSpawnAction : HostileObjectOnDeathAction
	{
		public GameObject innerObject;
		public Vector2[] splitDirections;

		public bool spawnOnlyOne = false;

		public override void onDestroyed(HostileObject _object)
		{
			int i, len = splitDirections.Length;

			if(spawnOnlyOne)
			{
				// With an empty splitDirections array, nothing spawns in either mode.
				if(len > 0)
				{
					HostileObjectCreator.Inst.generateHostileObject(innerObject, splitDirections[Random.Range(0, len)], _object.transform.position);
				}
			}
			else
			{
				for(i = 0; i < len; i++)
				{
					HostileObjectCreator.Inst.generateHostileObject(innerObject, splitDirections[i], _object.transform.position);
				}
			}
		}
	}
}
