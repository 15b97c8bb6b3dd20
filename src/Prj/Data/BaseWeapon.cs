/*
 * Serializable weapon definition, stored in GAMEINFO_DATA.weapon_list under a string key. It holds
 * descriptive and store fields, four factor name/value pairs and asset names for lobby and in-game
 * use.
 */
using System;

namespace Prj.Data
{
	[Serializable]
	public class BaseWeapon
	{
		public int id;

		//Descriptive properties
		public string name;
		public int rarity;
		public int trigger_type;
		public int price_in_coins;
		public string native_store_id;
		public string description;

		//Weapon data
		public string factor_1_name;
		public string factor_2_name;
		public string factor_3_name;
		public string factor_4_name;
		public int factor_1_value;
		public int factor_2_value;
		public int factor_3_value;
		public int factor_4_value;

		//Asset naming
		public string lobby_asset;
		public string lobby_icon_asset;
		public string ingame_asset;
	}
}
