/*
 * Sends Unity Analytics custom events tagged with client version, client group and unscaled play
 * time, and sends purchases as USD transactions. Inst is set in Start, so it is null during other
 * scripts' Awake.
 */
using System.Collections.Generic;
using UnityEngine;
using ELNOVO.Global;
using UnityEngine.Analytics;

namespace ELNOVO
{
    namespace Manager
    {
        public class AnalyticsMgr : MonoBehaviour
        {
            public static AnalyticsMgr Inst = null;

        	// Use this for initialization
        	void Start ()
            {
                Inst = this;
            }

            /// <summary>
            /// Writes into the caller's dictionary, overwriting any keys with these three names.
            /// </summary>
            public void SendAnalyticsEvt(string _name, Dictionary<string, object> _dic)
            {
                string ver = DEFINE.APP_VERSION_ANDROID.ToString(); 
                _dic["ClientVersion"] = ver;
                _dic["ClientGroup"] = GLOBAL.iClientGroup;
                _dic["ElapsedTime"] = Time.unscaledTime;
                Analytics.CustomEvent(_name, _dic);
            }

            public void SendAnalyticsTrans(string _name, decimal _price)
            {
                Analytics.Transaction(_name, _price, "USD", null, null);
            }
        }
    }
}
