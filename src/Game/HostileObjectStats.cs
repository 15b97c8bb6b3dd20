/*
 * Builds kill statistics. Each onKill adds one to totalKills and adds kills and damage under the
 * hostile's type ID and its category ID, creating an entry on the first kill. It also counts kills
 * of objects that carry a status effect. The named properties read fixed IDs from those
 * dictionaries and return 0 when no entry exists yet.
 */
using System.Collections.Generic;
using Game.Weaponry;
using Game.Objects;

namespace Game
{
	public class HostileObjectStats
	{
		public Dictionary<int, HostileObjectKillData> objectsKillData;
		public Dictionary<int, HostileObjectKillData> categoryKillData;

		public int statusAffectedKills;
		public int totalKills;

		public HostileObjectStats()
		{
			objectsKillData = new Dictionary<int, HostileObjectKillData>();
			categoryKillData = new Dictionary<int, HostileObjectKillData>();
			totalKills = 0;
		}

		/// <summary>
		/// Reads type ID 1. Its empty private setter makes assignments do nothing, and the same
		/// pattern holds for the properties below.
		/// </summary>
		public int droneKills
		{
			get
			{
				if(objectsKillData.ContainsKey(1))
				{
					return objectsKillData[1].kills;
				}

				return 0;
			}
			private set { }
		}

		public int meteorKills
		{
			get
			{
				if(objectsKillData.ContainsKey(2))
				{
					return objectsKillData[2].kills;
				}

				return 0;
			}
			private set { }
		}

		/// <summary>
		/// Category properties read categoryKillData, not objectsKillData.
		/// </summary>
		public int foodKills
		{
			get
			{
				if(categoryKillData.ContainsKey(1))
				{
					return categoryKillData[1].kills;
				}

				return 0;
			}
			private set { }
		}

		public int sportswareKills
		{
			get
			{
				if(categoryKillData.ContainsKey(2))
				{
					return categoryKillData[2].kills;
				}

				return 0;
			}
			private set { }
		}

		public int kitchenwareKills
		{
			get
			{
				if(categoryKillData.ContainsKey(3))
				{
					return categoryKillData[3].kills;
				}

				return 0;
			}
			private set { }
		}

		public void onKill(Bullet _b, HostileObject _h, float _dealtDamage, bool _isPhysical = true)
		{
			int typeID = _h.typeID;

			totalKills++;

			//object type
			if(objectsKillData.ContainsKey(typeID))
			{
				objectsKillData[typeID].kills++;
				objectsKillData[typeID].damage += _dealtDamage;
			}
			else
			{
				// A new entry starts with kills = 1, so the first kill is counted by the
				// constructor and not by an increment.
				objectsKillData[typeID] = new HostileObjectKillData(_dealtDamage);
			}

			//category
			int triggerCatID = _h.categoryID;
			if(categoryKillData.ContainsKey(triggerCatID))
			{
				categoryKillData[triggerCatID].kills++;
				categoryKillData[triggerCatID].damage += _dealtDamage;
			}
			else
			{
				categoryKillData[triggerCatID] = new HostileObjectKillData(_dealtDamage);
			}

			//status
			if(_h.hasStatusEffect())
			{
				statusAffectedKills++;
			}
		}
	}

	public class HostileObjectKillData
	{
		public int kills;
		public float damage;

		public HostileObjectKillData(float _damage)
		{
			kills = 1;
			damage = _damage;
		}

		/// <summary>
		/// Because this is declared with new rather than override, it runs only when called through
		/// a HostileObjectKillData reference. Calls through object use the default ToString.
		/// </summary>
		public new string ToString()
		{
			return " >> Kill = " + kills.ToString() + ", Damage = " + damage.ToString();
		}
	}
}
