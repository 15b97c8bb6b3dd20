/*
 * Keeps its GameObject across scene loads and sets a 60 fps target on Awake.
 */
using UnityEngine;

namespace ELNOVO.util
{
	public class Dontdestroy : MonoBehaviour {

		void Awake() {
			DontDestroyOnLoad (gameObject);
			Application.targetFrameRate = 60;
		}
	}
}
