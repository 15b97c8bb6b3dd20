/*
 * On Start, moves this object up one level to its grandparent, keeping its world position; without
 * a grandparent, nothing changes.
 */
using UnityEngine;

namespace Game.FX
{
	public class ParentExodus : MonoBehaviour {


		// Use this for initialization
		void Start () {
			if (transform.parent != null &&
				transform.parent.parent != null) {
				transform.SetParent (transform.parent.parent);
			}
		}
			
	}
}
