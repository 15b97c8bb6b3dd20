/*
 * Grows the bullet by scaleIncrement every time it applies its special effect to a hostile, so
 * each further hit makes it larger.
 */
using UnityEngine;

namespace Game.Weaponry.Bullets
{
	public class SelfScalingBullet : Bullet
	{
		public Vector3 scaleIncrement = new Vector3(0.2f, 0.2f, 0);
		
		public override void inflictSpecialEffect(Game.Objects.HostileObject _h)
		{
			base.inflictSpecialEffect(_h);
			
			scaleUp();
		}
		
		protected void scaleUp()
		{
			gameObject.transform.localScale += scaleIncrement;
		}
	}
}
