/*
 * Pans targetTransform horizontally from a slider value: 0 gives x = 0 and 1 gives x = -(1920 -
 * 720) = -1200 with the defaults.
 */
using UnityEngine;

namespace Game.Test
{
	public class TurretTesterSliderScript : MonoBehaviour
	{
		public Transform targetTransform;
		public float fullWIdth = 1920;
		public float screenWidth = 720;

		public void onSliderChanged(float _value)
		{
			Vector3 tempPos = targetTransform.localPosition;
			tempPos.x = -(fullWIdth - screenWidth) * _value;
			targetTransform.localPosition = tempPos;
		}
	}
}
