/*
 * Inspector-filled set of turrets that TurretTester installs as one group.
 */
using UnityEngine;

using Game.Weaponry;

namespace Game.Test
{
	public class TurretGroup : MonoBehaviour
	{
		public Turret[] turrets;
	}
}
