/*
 * A floating label that shows main points and an "x" multiplier, then destroys itself after a
 * number of frames.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Game.Demo
{
	public class PointsMark : MonoBehaviour {
		public			int			lifetime	= 60;
		public			Text		mainPoint;
		public			Text		multiplier;
		

		private			int			_life;
		// Use this for initialization
		void Start () {
			_life = lifetime;
		}
	
		// Update is called once per frame
		void Update () {
			// Counts frames, not seconds: a lifetime of 60 lasts 61 Update calls, and it keeps
			// counting even at time scale 0.
			_life--;
			if (_life < 0) {
				Destroy (gameObject);
			}
		}


		public void updateText (int _mainPoint, int _multiplier)
		{
			mainPoint.text = _mainPoint.ToString ();
			multiplier.text = "x" + _multiplier.ToString ();
		}
	}

}
