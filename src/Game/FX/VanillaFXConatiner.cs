/*
 * Static-access effects container built on plain Instantiate. The last instance to run Awake
 * receives each new effect as a child at the given world position, and reset clears its children
 * through NGUITools.
 */
using UnityEngine;

using ELNOVO.Manager;


namespace Game.FX
{
	public class VanillaFXConatiner : MonoBehaviour
	{
	
		private	static VanillaFXConatiner	_me;
		// Use this for initialization
		void Awake ()
		{
			_me = this;
		}
		
		
		public void reset ()
		{
			NGUITools.DestroyChildren (gameObject.transform);
		}
		
		
		public static void instantiate (GameObject _prefab, Vector3 _position)
		{
			GameObject go = Instantiate (_prefab);
			// Assigning parent keeps the world transform; the position is then set explicitly
			// anyway.
			go.transform.parent = _me.gameObject.transform;
			go.transform.position = _position;
		}


	}
}
