/*
 * Serializable challenge settings row, held in GAMEINFO_DATA.challenge_config with all fields
 * public.
 */
using System;

namespace Prj.Data
{
	[Serializable]
	public class BaseChallengeConfig
	{
		public int id;
		public int type;
		public string description;
		public int quota;
		public float min_start_time;
		public float time_limit;
		public int wave_config_id;
		public string objects;
		public int level_group;
		public int actual_level_group;
	}
}
