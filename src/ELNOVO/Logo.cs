/*
 * Runs on the first scene: it records the system language, loads local settings and start info,
 * and posts a game-start request with zip flag, device, app version, data version and locale.
 * GoMain then waits fSceneChangeTime seconds and starts itself again while GLOBAL.bConnect is
 * true. Once bConnect is false, it parses GLOBAL.sResultData and opens the intro scene on a first
 * run or the main scene otherwise.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ELNOVO.Global;
using Prj.Networks;
using ELNOVO.Manager;

namespace ELNOVO
{
    namespace Logo
    {
        //--------------------------------------------------------------
        // Firewire 1.0 초기 진입시 처리할 내용
        //--------------------------------------------------------------
        public class Logo : MonoBehaviour
        {
            /// <summary>
            /// Seconds per GoMain wait. With 2, checks fall at 2, 4 and 6 seconds, so a request
            /// still connecting at 5 seconds moves the scene at 6.
            /// </summary>
            public float fSceneChangeTime;
            // Use this for initialization
            void Start()
            {
                GLOBAL.sLocale = Application.systemLanguage.ToString();
                Debug.Log("GLOBAL.sLocale:"+ GLOBAL.sLocale);
                DataMgr.Inst.LoadData(false); // 설정값들 로컬 데이터로 로드
                JsonParser.LoadStartInfo();
                Dictionary<string, object> getParam = new Dictionary<string, object>();
                getParam.Add("zip", "1");
                getParam.Add("device", "android");
                getParam.Add("userversion", DEFINE.APP_VERSION_ANDROID.ToString());
                getParam.Add("dv", GLOBAL.iDataVersion.ToString());
                getParam.Add("locale", GLOBAL.sLocale);
                // Posted before GoMain starts, so the first bConnect check comes one full wait
                // after the request.
                Prj.Manager.NetworkMgr.Inst.setPost(URLs.GAME_START, getParam, DEFINE.NETWORK.GAME_START, true);
                StartCoroutine("GoMain");
            }
            IEnumerator GoMain()
            {
                yield return new WaitForSeconds(fSceneChangeTime);
                if(GLOBAL.bConnect)
                {
                    // Starts a fresh coroutine instead of looping; the current one ends after this
                    // call.
                    StartCoroutine("GoMain");
                }
                else
                {
                    JsonParser.GetGameStartInfo(GLOBAL.sResultData);
                    if(!GLOBAL.bFirst)
                        SceneMgr.Inst.ChangeScene(DEFINE.SCENE.MAIN);
                    else
                        SceneMgr.Inst.ChangeScene(DEFINE.SCENE.INTRO);
                }
            }
        }//end class Logo
    }
}
