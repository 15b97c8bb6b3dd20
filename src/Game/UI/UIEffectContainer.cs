/*
 * Spawns floating damage numbers under a container through a static instance set in Awake; reset
 * clears every child of this object.
 */
using UnityEngine;

namespace Game.UI
{
	public class UIEffectContainer : MonoBehaviour
	{
		private static UIEffectContainer ME;
		
		public GameObject container;
		public GameObject damageText;

		private void Awake()
		{
			UIEffectContainer.ME = this;
		}

		public void reset()
		{
			NGUITools.DestroyChildren(this.gameObject.transform);
		}
		
		public static void addDamageText(float _damage, Vector3 _globalPosition)
		{
			GameObject newDamageText = NGUITools.AddChild(ME.container, ME.damageText);
			newDamageText.transform.position = _globalPosition;

			// The damage value is set only when the clone carries a FlyingDamageText.
			FlyingDamageText dt = newDamageText.GetComponent<FlyingDamageText>();
			if (dt != null)
			{
				dt.setDamage(_damage);
			}
		}
	}
}
