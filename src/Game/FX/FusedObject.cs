/*
 * Base for delayed self-destruction; subclasses override destroyIn to act before Unity's Destroy
 * is scheduled.
 */
using UnityEngine;

namespace Game.FX
{
	public class FusedObject : MonoBehaviour {
	
		public float fuseTime = 1;
	
	


		public virtual void destroyIn (float _fuseTime)
		{
			Destroy (gameObject, _fuseTime);
		}

	}

}
