/*
 * On Start, applies sortingLayerName to this object's TrailRenderer; does nothing when none is
 * attached.
 */
using UnityEngine;

namespace Game.FX {
	public class TrailRendererSortingLayerSelector : MonoBehaviour {
		public string 		sortingLayerName;
	
		// Use this for initialization
		void Start () {
			TrailRenderer tr = gameObject.GetComponent<TrailRenderer> ();
			if (tr != null) {
				tr.sortingLayerName = sortingLayerName;
			}
		}
	
	}

}
