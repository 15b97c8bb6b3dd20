/*
 * Test helper that puts a turret into slot 0 of TurretManager's array, disabling the one it
 * replaces, and remembers a group so a turret can be picked from it by index.
 */
using UnityEngine;

using Game.Weaponry;

namespace Game.Test
{
	public class TurretTester : MonoBehaviour
	{
		private Turret[] _turretGroup;

		public int BUTTON_1 = 0;
		public int BUTTON_2 = 1;
		public int BUTTON_3 = 2;
		public int BUTTON_4 = 3;
		public int BUTTON_5 = 4;
		public int BUTTON_6 = 5;
		public int BUTTON_7 = 6;

		/// <summary>
		/// The old turret is disabled before the new one is enabled, so only one is active; passing
		/// null just empties the slot.
		/// </summary>
		public void setTurret(Turret _t)
		{
			if(TurretManager.Inst.turrets[0] != null)
			{
				TurretManager.Inst.turrets[0].onTurretDisabled();
			}

			TurretManager.Inst.turrets[0] = _t;

			if(_t != null)
			{
				_t.onTurretEnabled();
			}
		}

		/// <summary>
		/// An empty group keeps the current turret but still replaces the stored group, so later
		/// index calls then do nothing.
		/// </summary>
		public void setTurrets(TurretGroup _g)
		{
			Turret[] newTurretGroup = _g.turrets;
			if(newTurretGroup.Length > 0)
			{
				setTurret(newTurretGroup[0]);
			}
			_turretGroup = newTurretGroup;
		}

		public void setTurretGroupIndex(int _index)
		{
			// Indexes past the end of the stored group are ignored.
			if(_turretGroup != null && _turretGroup.Length > _index)
			{
				setTurret(_turretGroup[_index]);
			}
		}
	}
}
