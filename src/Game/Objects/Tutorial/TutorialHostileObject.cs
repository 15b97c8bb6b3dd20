/*
 * Advances the tutorial with this object before the base destruction handling runs.
 */
using UnityEngine;
using Game.Tutorial;

namespace Game.Objects.Tutorial
{
	/// <summary>
	/// 튜토리얼의 코드.
	/// </summary>
	public class TutorialHostileObject : HostileObject
	{
		protected override void onDestroyed()
		{
			TutorialCutIn.advanceStep(gameObject);

			base.onDestroyed();
		}
	}
}
