/*
 * Declares an empty AchievementManager component and AchievementNames, a set of string constants
 * used as achievement identifiers and grouped into regions. The first five constants carry
 * distinct values. Every constant in the regions and after them holds one shared value, so
 * comparing by value cannot tell those achievements apart.
 */
using UnityEngine;
using Prj.Manager;
using ELNOVO.Global;
using Prj.Data;

namespace ELNOVO.Platform
{
    /// <summary>
    /// Has no members, so attaching it adds no behaviour.
    /// </summary>
    public class AchievementManager : MonoBehaviour
    {

    }
    /// <summary>
    /// These are const, so their values are copied into calling code at compile time; changing one
    /// means recompiling its users.
    /// </summary>
    public class AchievementNames
    {
        /// <summary>
        /// Each of the five general achievements has its own numbered ID, 1 through 5.
        /// </summary>
        public const string I_like_it = "ACHIEVEMENT_ID_1";
        public const string Late_rate = "ACHIEVEMENT_ID_2";
        public const string This_is_competition = "ACHIEVEMENT_ID_3";
        public const string Hole_of_fame = "ACHIEVEMENT_ID_4";
        public const string Sharing_is_caring = "ACHIEVEMENT_ID_5";


        #region 스테이지
        /// <summary>
        /// Every constant from here to the end shares this ID string, so for example
        /// Man_in_the_Hole and Master compare equal.
        /// </summary>
        public const string Man_in_the_Hole = "ACHIEVEMENT_ID_0";
        public const string Man_in_the_Crater = "ACHIEVEMENT_ID_0";
        public const string Main_in_the_Tunnel = "ACHIEVEMENT_ID_0";
        public const string Man_in_the_Hall = "ACHIEVEMENT_ID_0";

        #endregion

        #region 아이템
        public const string Arms_collector = "ACHIEVEMENT_ID_0";
        public const string Arms_dealer = "ACHIEVEMENT_ID_0";
        public const string Armory = "ACHIEVEMENT_ID_0";
        public const string Weaponry_museum = "ACHIEVEMENT_ID_0";
        public const string Defender = "ACHIEVEMENT_ID_0";
        public const string Holey_guardian = "ACHIEVEMENT_ID_0";
        public const string Alien_hero = "ACHIEVEMENT_ID_0";
        public const string Gluttony = "ACHIEVEMENT_ID_0";
        public const string Sportsman_in_the_Hole = "ACHIEVEMENT_ID_0";
        public const string Holes_Kitchen = "ACHIEVEMENT_ID_0";
        public const string Beginner = "ACHIEVEMENT_ID_0";
        public const string Experienced = "ACHIEVEMENT_ID_0";
        public const string Skillful = "ACHIEVEMENT_ID_0";
        public const string Master = "ACHIEVEMENT_ID_0";
        public const string LolEx_Prime_Air = "ACHIEVEMENT_ID_0";
        public const string Future_of_delivery = "ACHIEVEMENT_ID_0";
        #endregion

        #region 유성
        public const string Meteorite = "ACHIEVEMENT_ID_0";
        public const string Meteor_shower = "ACHIEVEMENT_ID_0";
        public const string Abnormal = "ACHIEVEMENT_ID_0";
        public const string Irregular_Hunter_X = "ACHIEVEMENT_ID_0";
        #endregion

        #region 비디오
        public const string Video_miner = "ACHIEVEMENT_ID_0";
        public const string Video_alchemist = "ACHIEVEMENT_ID_0";
        #endregion

        #region 코인
        public const string Shopping_spree = "ACHIEVEMENT_ID_0";
        public const string Big_spender = "ACHIEVEMENT_ID_0";
        public const string Wold_is_mine = "ACHIEVEMENT_ID_0";
        public const string Gold_scraper = "ACHIEVEMENT_ID_0";
        public const string Gold_scavenger = "ACHIEVEMENT_ID_0";
        public const string Treasure_hunter = "ACHIEVEMENT_ID_0";
        public const string Gold_is_stronger_than_the_sword = "ACHIEVEMENT_ID_0";
        public const string New_item_is_rare = "ACHIEVEMENT_ID_0";
        public const string First_epic_step = "ACHIEVEMENT_ID_0";
        public const string Perfectionist = "ACHIEVEMENT_ID_0";
        public const string The_100000_Dollar_Man_in_the_Hole = "ACHIEVEMENT_ID_0";
        #endregion



        /// <summary>
        /// AFK also uses the shared ID.
        /// </summary>
        public const string AFK = "ACHIEVEMENT_ID_0";





        /// <summary>
        /// These last two also use the shared ID.
        /// </summary>
        public const string Cosmic_circus = "ACHIEVEMENT_ID_0";
        public const string Man_vs_Hole = "ACHIEVEMENT_ID_0";



    }
}
