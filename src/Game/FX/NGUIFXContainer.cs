/*
 * Static-access container for effects. Awake stores the instance, so the static instantiate can
 * add a prefab copy as its child through NGUITools and place it at a world position; reset
 * destroys all children.
 */
using UnityEngine;
using ELNOVO.Manager;


namespace Game.FX 
{
	public class NGUIFXContainer : MonoBehaviour {
	
		private	static NGUIFXContainer	ME;

	
		// Use this for initialization
		void Awake () {
			ME = this;
		}
	
	
		public void reset ()
		{
			NGUITools.DestroyChildren (gameObject.transform);
		}

			
		public static void instantiate (GameObject _prefab, Vector3 _position)
		{
			GameObject go = NGUITools.AddChild (ME.gameObject, _prefab);
			go.transform.position = _position;
		}
	}
}
