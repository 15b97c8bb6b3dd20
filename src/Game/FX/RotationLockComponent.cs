/*
 * Forces world rotation to the lockedRotation Euler angles each frame, overriding any rotation
 * inherited from parents.
 */
using UnityEngine;

namespace Game.FX {
	public class RotationLockComponent : MonoBehaviour
	{
		public Vector3		lockedRotation	= Vector3.zero;
	
	


		void Update ()
		{
			transform.rotation = Quaternion.Euler (lockedRotation);
		}
	}

}
