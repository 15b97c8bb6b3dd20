/*
 * Accumulates elapsed fixed-step time and, once newSpinAnglesAfter seconds have passed, sets the
 * spin to newSpinAngles again on every following step.
 */
using UnityEngine;

namespace Game.Weaponry.Bullets
{
	public class SpinningBullet : PlainBullet
	{
		public float newSpinAnglesAfter = 0.5f;
		public Vector3 newSpinAngles;
		
		private float _newSpinAnglesAt = 0;
		
		protected override void onFixedUpdate()
		{
			base.onFixedUpdate();
			
			_newSpinAnglesAt += Time.fixedDeltaTime;
			
			if(_newSpinAnglesAt >= newSpinAnglesAfter)
			{
				spinEulerAngle = newSpinAngles;
			}
		}
	}
}
