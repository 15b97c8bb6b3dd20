/*
 * Shows a boost gauge by passing the ratio straight to an NGUI progress bar.
 */
using UnityEngine;

namespace Game.UI {
	public class BoostIcon : MonoBehaviour {
		public UIProgressBar boostGaugeLevel;

		public void setBoostGauge(float _ratio) {
			boostGaugeLevel.value = _ratio;
		}
	}
}
