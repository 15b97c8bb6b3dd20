/*
 * Boost that reports unlimited magazine while active. It shares the base class's static-instance
 * pattern and turns the magazine display's boost effect on when it starts and off when it is
 * disabled. A separate tutorial flag forces isEnabled to true.
 */
using UnityEngine;
using Game.UI;

namespace Game.Boosts
{
	public class UnlimitedMagazineBoost : BoostBase
	{
		static UnlimitedMagazineBoost Instance = null;
		MagazineDisplay _targetDisplayOnScene;

		public override void onBoostInitated(GameObject _parent)
		{
			base.onBoostInitated(_parent);
			Instance = this;
			// Reads GameBoostStates.Instance, so a GameBoostStates must exist whenever this boost
			// initializes.
			_targetDisplayOnScene = GameBoostStates.Instance.magazineDisplayOnScene;
			if (_targetDisplayOnScene != null)
			{
				_targetDisplayOnScene.showMagazineBoostFX();
			}
		}

		public override void destroySelf(bool _disableState = true)
		{
			base.destroySelf(_disableState);
			if (_disableState)
			{
				Instance = null;
				if (_targetDisplayOnScene != null)
				{
					_targetDisplayOnScene.hideMagazineBoostFX();
				}
			}
		}

		/// <summary>
		/// This flag is not touched by reset, so it keeps its value until setTutorialState changes
		/// it.
		/// </summary>
		static bool _tutorialState;
		public static void setTutorialState(bool _state)
		{
			_tutorialState = _state;
		}

		public static bool isEnabled
		{
			get
			{
				if (_tutorialState) return true;
				if (Instance == null) { return false; }
				return Instance.enabledState;
			}
			private set
			{
			} 
		}

		public static void reset()
		{
			Instance = null;
		}
	}
}
