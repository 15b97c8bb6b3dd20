/*
 * Destroys its GameObject lifeTime seconds after Start; a value of zero or less keeps it alive.
 */
using UnityEngine;

namespace Game.Util
{
	public class SelfDestructiveComponent : MonoBehaviour
	{
		public float lifeTime;

		private void Start()
		{
			if (lifeTime > 0)
			{
				Destroy(gameObject, lifeTime);
			}
		}
	}
}
