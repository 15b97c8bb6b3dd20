/*
 * Reports game and app events to the analytics backend. Each handler either builds a new
 * string-to-object parameter dictionary or passes on the caller's, then hands it with a constant
 * event name from AnalyticsEventName to AnalyticsMgr.Inst.SendAnalyticsEvt. The parameter keys
 * filled here come from AnalyticsPropName. On Start the component stores itself in the static Inst
 * and sends exactly one of the install or launch events, chosen by GLOBAL.bFirst. Every handler
 * dereferences AnalyticsMgr.Inst, so that manager must exist before any handler runs, Start
 * included.
 */
using UnityEngine;
using System.Collections.Generic;
using ELNOVO.Global;
using ELNOVO.Manager;

namespace ELNOVO.Platform
{
	public class Analytics : MonoBehaviour {

		/// <summary>
		/// Static handle assigned in Start, so it stays null until this component's Start has run;
		/// callers reaching Analytics.Inst earlier get null.
		/// </summary>
		public static Analytics Inst = null;

		/// <summary>
		/// Sent as the platform name with social auth results; nothing in this class assigns it
		/// after initialisation, so it goes out as "Unknown".
		/// </summary>
		string _platform = "Unknown";

		// Use this for initialization
		void Start () {
			Inst = this;

			// A first run sends only GAME_INSTALL and any later run sends only App_Launched, so
			// one launch never reports both.
			if( !GLOBAL.bFirst ){
				onAppLaunch();
			}else{
				onGameInstall();
			}
		}

		public void onSocialAuth( bool _success ){
			Dictionary<string, object> _params = new Dictionary<string, object>();
			_params[AnalyticsPropName.PLATFORM_NAME] = _platform;
			// The outcome is sent as the integer 1 or 0 rather than as a bool.
			_params[AnalyticsPropName.SOCIAL_AUTH_SUCCEED] = _success ? 1 : 0;

			AnalyticsMgr.Inst.SendAnalyticsEvt(AnalyticsEventName.ATTEMPTED_SOCIAL_AUTH, _params);
		}

		public void onAppLaunch() {
			// Events without properties still pass a new, empty dictionary rather than null.
			Dictionary<string, object> _params = new Dictionary<string, object>();
			AnalyticsMgr.Inst.SendAnalyticsEvt(AnalyticsEventName.APP_LAUNCHED, _params);
		}

		public void onGameStart(Dictionary<string, object> _params) {
			// The caller's dictionary is forwarded as-is, with nothing added, so the caller
			// decides which keys it carries.
			AnalyticsMgr.Inst.SendAnalyticsEvt(AnalyticsEventName.STARTED_PLAY, _params);
		}

		public void onGameOver(Dictionary<string, object> _params){
			AnalyticsMgr.Inst.SendAnalyticsEvt(AnalyticsEventName.FINISHED_PLAY, _params);
		}

		public void onGameContinued(Dictionary<string, object> _params){
			AnalyticsMgr.Inst.SendAnalyticsEvt(AnalyticsEventName.ATTEMPTED_CONTINUE, _params);
		}

		public void onAdRequested( Dictionary<string, object> _params ){
			AnalyticsMgr.Inst.SendAnalyticsEvt(AnalyticsEventName.ACTIVATED_AD, _params);
		}

		public void onAppRatingAccessed(){
			Dictionary<string, object> _params = new Dictionary<string, object>();
			AnalyticsMgr.Inst.SendAnalyticsEvt(AnalyticsEventName.ACCESSED_APP_RATING, _params);
		}

		public void onAppLikeAccessed(){
			Dictionary<string, object> _params = new Dictionary<string, object>();
			AnalyticsMgr.Inst.SendAnalyticsEvt(AnalyticsEventName.ACCESSED_PAGE_LIKE, _params);
		}

		public void onLeaderboardsAccessed(){
			Dictionary<string, object> _params = new Dictionary<string, object>();
			AnalyticsMgr.Inst.SendAnalyticsEvt(AnalyticsEventName.ACCESSED_LEADERBOARDS, _params);
		}

		public void onShareToFacebook(DEFINE.SHARE _type){
			Dictionary<string, object> _params = new Dictionary<string, object>();
			// The DEFINE.SHARE enum value itself is stored, boxed as object, not converted to an
			// int.
			_params[AnalyticsPropName.SHARE_TYPE] = _type ;
			// Share platform codes across the three share handlers: 0 from onShareToFacebook, 1
			// from onShareToTwitter, 2 from onShareToNative; all three report the same
			// Attempted_Share event.
			_params[AnalyticsPropName.SHARE_PLATFORM] = 0;

			AnalyticsMgr.Inst.SendAnalyticsEvt(AnalyticsEventName.ATTEMPTED_SHARE, _params);
		}

		public void onShareToTwitter(DEFINE.SHARE _type){
			Dictionary<string, object> _params = new Dictionary<string, object>();
			_params[AnalyticsPropName.SHARE_TYPE] = _type;
			_params[AnalyticsPropName.SHARE_PLATFORM] = 1;

			AnalyticsMgr.Inst.SendAnalyticsEvt(AnalyticsEventName.ATTEMPTED_SHARE, _params);
		}

		public void onShareToNative(DEFINE.SHARE _type){
			Dictionary<string, object> _params = new Dictionary<string, object>();
			_params[AnalyticsPropName.SHARE_TYPE] = _type;
			_params[AnalyticsPropName.SHARE_PLATFORM] = 2;

			AnalyticsMgr.Inst.SendAnalyticsEvt(AnalyticsEventName.ATTEMPTED_SHARE, _params);
		}

		/// <summary>
		/// Sent from Start on a first run in place of the launch event.
		/// </summary>
		public void onGameInstall(){
			Dictionary<string, object> _params = new Dictionary<string, object>();
			AnalyticsMgr.Inst.SendAnalyticsEvt(AnalyticsEventName.GAME_INSTALL, _params);
		}

		public void onFirstDataLoaded( Dictionary<string, object> _params ){
			AnalyticsMgr.Inst.SendAnalyticsEvt(AnalyticsEventName.F_DATA_LOADED, _params);
		}

		public void onFirstCompletedIntro(){
			Dictionary<string, object> _params = new Dictionary<string, object>();
			AnalyticsMgr.Inst.SendAnalyticsEvt(AnalyticsEventName.F_COMPLETED_INTRO, _params);
		}

		public void onFirstGameFinish(){
			Dictionary<string, object> _params = new Dictionary<string, object>();
			AnalyticsMgr.Inst.SendAnalyticsEvt(AnalyticsEventName.F_GAME_FINISH, _params);
		}

		public void onFirstGetWeapon( Dictionary<string, object> _params ){
			AnalyticsMgr.Inst.SendAnalyticsEvt(AnalyticsEventName.F_GET_WEAPON, _params);
		}

		public void onFirstGameRetry(){
			Dictionary<string, object> _params = new Dictionary<string, object>();
			AnalyticsMgr.Inst.SendAnalyticsEvt(AnalyticsEventName.F_GAME_RETRY, _params);
		}

		public void onFirstDailyBonus(){
			Dictionary<string, object> _params = new Dictionary<string, object>();
			AnalyticsMgr.Inst.SendAnalyticsEvt(AnalyticsEventName.F_DAILY_BONUS, _params);
		}

		public void onStartSecondGame(Dictionary<string, object> _params) {
			AnalyticsMgr.Inst.SendAnalyticsEvt(AnalyticsEventName.START_SECOND_GAME, _params);
		}
	}

	/// <summary>
	/// Only the string values reach SendAnalyticsEvt. Renaming a constant changes no reported data,
	/// but editing a value changes the event name that is recorded.
	/// </summary>
	public class AnalyticsEventName{
		//GameFlow
		public const string GAME_INSTALL = "GAME_INSTALL";
		public const string F_DATA_LOADED = "F_DATA_LOADED";
		public const string F_COMPLETED_INTRO = "F_COMPLETED_INTRO";
		public const string F_GAME_FINISH = "F_GAME_FINISH";
		public const string F_GET_WEAPON = "F_GET_WEAPON";
		public const string F_GAME_RETRY = "F_GAME_RETRY";
		public const string F_DAILY_BONUS = "F_DAILY_BONUS";
		public const string START_SECOND_GAME = "START_SECOND_GAME";

		//Base
		public const string APP_LAUNCHED = "App_Launched";
		public const string STARTED_PLAY = "Started_Play";
		public const string FINISHED_PLAY = "Finished_Play";
		public const string ACTIVATED_AD = "Activated_AD";
		public const string ACCESSED_PAGE_LIKE = "Accessed_Page_Like";
		public const string ACCESSED_APP_RATING = "Accessed_App_Rating";
		public const string ACCESSED_LEADERBOARDS = "Accessed_Leaderboards";
		public const string ATTEMPTED_SHARE = "Attempted_Share";
		public const string ATTEMPTED_CONTINUE = "Attempted_Continue";
		public const string ATTEMPTED_SOCIAL_AUTH = "Attempted_Social_Auth";
	}

	/// <summary>
	/// Property keys. PLATFORM_NAME, SOCIAL_AUTH_SUCCEED, SHARE_TYPE and SHARE_PLATFORM are filled
	/// in this file; the rest are not referenced here.
	/// </summary>
	public class AnalyticsPropName{
		//Base
		public const string TOTAL_SCORE = "Total_Score";
		public const string HIGHEST_SHOT_SCORE = "Highest_Shot_Score";
		public const string REVIVES_USED = "Revives_Used";
		public const string SWAP_SHOT_USED = "Swap_Shot_Used";
		public const string REMAINING_STARS = "Remaining_Stars";
		public const string DAYS_SINCE_INSTALL = "Days_Since_Install";
		public const string TOTAL_EXECUTE_COUNT = "Total_Execute_Count";
		public const string TOTAL_PLAY_COUNT = "Total_Play_Count";
		public const string FROM_THEME_ID = "FROM_THEME_ID";
		public const string TO_THEME_ID = "TO_THEME_ID";
		public const string PLATFORM_NAME = "Platform_Name";
		public const string SOCIAL_AUTH_SUCCEED = "Social_Auth_Succeed";
		public const string AVAILABILITY_TWITTER = "Availability_Twitter";
		public const string SHARE_TYPE = "ShareType";
		public const string SHARE_PLATFORM = "SharePlatform";
	}

	public class LeaderboardNames {
		/// <summary>
		/// Declared static rather than const, so it can be reassigned at runtime.
		/// </summary>
		public static string HIGH_SCORE = "YOUR_LEADERBOARD_ID";
	}
}
