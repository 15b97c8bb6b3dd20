/*
 * Sets local scale once, at one random rate shared by all axes; rate 0.5 between (1,1,1) and
 * (3,2,1) gives (2,1.5,1).
 */
using UnityEngine;

namespace Game.FX {
	public class ScaleRandomizer : MonoBehaviour {
		public Vector3	minScale	= Vector3.one;
		public Vector3	maxScale	= Vector3.one;
	
	// Use this for initialization
		void Start () {

			float rate = Random.Range (0f, 1f);

			Vector3 scale = Vector3.Lerp (minScale, maxScale, rate);
			transform.localScale = scale;  							
		}

	}
}
