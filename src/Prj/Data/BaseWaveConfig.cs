/*
 * Serializable wave settings held in GAMEINFO_DATA.wave_config. Several yes/no settings such as
 * spawn_on_start and use_as_random are stored as ints, and objects and children_wave_ids are plain
 * strings that their users must parse. Name-based serializers read these fields by name, so
 * renaming one changes the key that is read.
 */
using System;

namespace Prj.Data
{
	[Serializable]
	public class BaseWaveConfig
	{
		public int id;
		public int level;
		public float duration;
		public float refill_interval;
		public int max_objects;
		public float progress_acceleration;
		public int spawn_on_start;
		public int ignore_object_cap;
		public int ignore_x;
		public int ignore_y;
		public float generation_top;
		public float generation_left;
		public float generation_right;
		public float region_top_x;
		public float region_top_y;
		public float region_top_ext_x;
		public float region_top_ext_y;
		public float region_left_x;
		public float region_left_y;
		public float region_left_ext_x;
		public float region_left_ext_y;
		public float region_right_x;
		public float region_right_y;
		public float region_right_ext_x;
		public float region_right_ext_y;
		public string objects;
		public string children_wave_ids;
		public float velocity_mod_x;
		public float velocity_mod_y;
		public int use_as_random;
		public int minimum_spawn;
		public int maximum_spawn;
	}
}
