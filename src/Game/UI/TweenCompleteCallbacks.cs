/*
 * Parameterless methods that show, hide or destroy the GameObject this component sits on.
 */
using UnityEngine;

namespace Game.UI
{
	public class TweenCompleteCallbacks : MonoBehaviour
	{
		public void setAsActive()
		{
			this.gameObject.SetActive(true);
		}
		
		public void setAsInactive()
		{
			this.gameObject.SetActive(false);
		}

		public void destroySelf()
		{
			Destroy(this.gameObject);
		}
	}
}
