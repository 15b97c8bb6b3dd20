/*
 * Shows the active challenge's progress against its quota, with clones of its target objects as
 * icons. setChallenge clears the old display, clones each target under targetObjectParent, strips
 * its 2D physics, places and sizes it, and then writes the counter. setCounter can be called again
 * to refresh the text.
 */
using UnityEngine;

namespace Game.UI
{
	public class TestChallengeCounter : MonoBehaviour
	{
		public Challenge.ActiveChallenge currentChallenge { get; private set; }
		public UILabel counterText;
		public GameObject targetObjectParent;

		public void setChallenge(Challenge.ActiveChallenge _c)
		{
			clearCounter();
			
			currentChallenge = _c;

			NGUITools.DestroyChildren(targetObjectParent.transform);
			int i;
			int j = currentChallenge.challengeConfig.targetObjects.Length;
			
			for (i = 0; i < j; i++)
			{
				GameObject go = NGUITools.AddChild(targetObjectParent, currentChallenge.challengeConfig.targetObjects[i]);
				// Removing every Rigidbody2D and Collider2D in the clone keeps the icon out of the
				// physics simulation.
				this.destroyPhysicalComponents(go);
				go.transform.localPosition = new Vector3(680, 1100, 0);
				UISprite spr = go.GetComponent<UISprite>();
				if (spr != null)
				{
					spr.width = 50;
					spr.height = 50;
				}
			}

			setCounter();
		}

		public void clearCounter()
		{
			counterText.text = string.Empty;
			NGUITools.DestroyChildren(targetObjectParent.transform);
			currentChallenge = null;
		}

		public void setCounter()
		{
			if (currentChallenge != null)
			{
				// Prints the progress, a dashed line and the quota on three lines.
				counterText.text = currentChallenge.progress.ToString() + "\n-----\n" + currentChallenge.challengeConfig.quota.ToString();
			}
		}
		
		private void destroyPhysicalComponents(GameObject _o)
		{
			int i;
			Rigidbody2D[] r2s = _o.GetComponentsInChildren<Rigidbody2D>();
			int j = r2s.Length;
			for (i = 0; i < j; i++)
			{
				Destroy(r2s[i]);
			}
			Collider2D[] cs = _o.GetComponentsInChildren<Collider2D>();
			j = cs.Length;
			for (i = 0; i < j; i++)
			{
				Destroy(cs[i]);
			}
		}
	}
}
