/*
 * Static helpers that put event parameters into a dictionary and send them under a fixed event
 * name through AnalyticsMgr.Inst.
 */
using UnityEngine;
using ELNOVO.Manager;
using System.Collections.Generic;

namespace Game
{
	public class InGameAnalytics : MonoBehaviour
	{
		public static string TUTORIAL_FIRST_TAP = "F_TUTORIAL_TAP";
		public static string TUTORIAL_FINISH = "F_TUTORIAL_FINISH";
		public static string FIRST_GAME_OVER = "F_GAME_OVER";

		public static void onTutorialFirstTap(Vector2 _screenPoint)
		{
			Dictionary<string, object> param = new Dictionary<string, object>();
			param["PointX"] = _screenPoint.x;
			param["PointY"] = _screenPoint.y;

			sendAnalytics(TUTORIAL_FIRST_TAP, param);
		}

		public static void onTutorialFinished(int _tapCount)
		{
			Dictionary<string, object> param = new Dictionary<string, object>();
			param["TapCount"] = _tapCount;

			sendAnalytics(TUTORIAL_FINISH, param);
		}

		public static void onFirstGameOver(float _playTime)
		{
			Dictionary<string, object> param = new Dictionary<string, object>();
			param["PlayTime"] = _playTime;

			sendAnalytics(FIRST_GAME_OVER, param);
		}

		/// <summary>
		/// When no AnalyticsMgr instance exists, the event is dropped without any error.
		/// </summary>
		private static void sendAnalytics(string _eventName, Dictionary<string, object> _params)
		{
			if(AnalyticsMgr.Inst != null)
			{
				AnalyticsMgr.Inst.SendAnalyticsEvt(_eventName, _params);
			}
		}
	}
}
