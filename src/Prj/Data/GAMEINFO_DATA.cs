/*
 * Root container for the loaded game data: a version number plus wave, challenge and weapon
 * tables, each created empty rather than null.
 */
using System.Collections.Generic;

namespace Prj.Data
{
	[System.Serializable]
	public class GAMEINFO_DATA
	{
		public int data_version = 0;
		public List<BaseWaveConfig> wave_config = new List<BaseWaveConfig>();
		public List<BaseChallengeConfig> challenge_config = new List<BaseChallengeConfig> ();
		public  Dictionary<string, BaseWeapon> weapon_list = new Dictionary<string, BaseWeapon>();
	}
}
