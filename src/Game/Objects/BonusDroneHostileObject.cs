/*
 * Before running its random death actions, this object picks which set to use: the original array
 * captured in Start when no TrampolineShieldBullet instance exists, or randomDeathActionsNoShield
 * otherwise.
 */
using UnityEngine;
using Game.Weaponry.Bullets;

namespace Game.Objects
{
	public class BonusDroneHostileObject : TriggeringHostileObject
	{
		public HostileObjectOnDeathAction[] randomDeathActionsNoShield;
		private HostileObjectOnDeathAction[] _originalRandomDeathActions;

		protected override void Start()
		{
			base.Start();

			_originalRandomDeathActions = randomDeathActions;
		}

		protected override void doRandomDeathActions()
		{
			if(TrampolineShieldBullet.Instance == null)
			{
				randomDeathActions = _originalRandomDeathActions;
			}
			else
			{
				randomDeathActions = randomDeathActionsNoShield;
			}

			base.doRandomDeathActions();
		}
	}
}
