/*
 * Switches scenes asynchronously and records the current and previous scene in GLOBAL. ChangeScene
 * runs CloseScene, whose cases take no action, then OpenScene. OpenScene shows the loading effect,
 * stops music, clears the popup flag, resets the time scale and starts the LoadNewScene coroutine.
 * When loading ends, the coroutine checks video ads, re-enables touch and hides the loading
 * effect.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using ELNOVO.Global;
using ELNOVO.Manager;
using Prj.Data;
using Prj.Manager;

namespace ELNOVO.Manager
{
    public class SceneMgr : MonoBehaviour
    {
        public static SceneMgr Inst = null;





        AsyncOperation async = null;

        void Awake()
        {

            Inst = this;
            Init();
        }

        public void Init()
        {
            GLOBAL.CurrentSceneIdx = DEFINE.SCENE.FIRST;
            Debug.Log("Scene Manager Init()");

        }

        public void PlayLoading(bool bShow)
        {


        }


        public void ChangeScene(DEFINE.SCENE state)
        {
            CloseScene();
            OpenScene(state);

        }



        void CloseScene()
        {
            switch (GLOBAL.CurrentSceneIdx)
            {
                case DEFINE.SCENE.NONE: break;
                case DEFINE.SCENE.FIRST:
                    break;

                case DEFINE.SCENE.MAIN:
                    break;

                case DEFINE.SCENE.GAME:
                    break;
            }
        }

        void OpenScene(DEFINE.SCENE state)
        {
            // No loading effect is shown when leaving the first scene. LoadNewScene checks
            // PreviousSceneIdx the same way, so it only hides an effect that was shown.
            if (GLOBAL.CurrentSceneIdx != DEFINE.SCENE.FIRST)
            {
                EffMgr.Inst.SetLoading(true, true);

            }
            SoundMgr.Inst.StopBGM();

            GLOBAL.PreviousSceneIdx = GLOBAL.CurrentSceneIdx;
            GLOBAL.CurrentSceneIdx = state;
            GLOBAL.bPopupShow = false;
            // Resets the time scale so a scene left while paused does not start paused.
            Time.timeScale = 1;
            Debug.Log("OpenScene: " + GLOBAL.CurrentSceneIdx);
            StartCoroutine(LoadNewScene(state));
        }

        IEnumerator LoadNewScene(DEFINE.SCENE state)
        {
            // The enum value indexes DEFINE.SCENE_NAME, so the array order must match the enum.
            async = SceneManager.LoadSceneAsync(DEFINE.SCENE_NAME[(int)state]);
            async.allowSceneActivation = true;
            while (!async.isDone)
            {
                yield return null;
            }
            AdsMgr.Inst.VideoReadyCheck();

            GLOBAL.bTouch = true;

            if (GLOBAL.PreviousSceneIdx != DEFINE.SCENE.FIRST)
            {
                EffMgr.Inst.SetLoading(false, true);
            }
        }

        /// <summary>
        /// Reads async, so it must not be called before the first ChangeScene. Adding 0.1 and
        /// clamping maps a progress of 0.9 to 100%; for example, 0.45 shows as 55%.
        /// </summary>
        public string GetProgress()
        {
            return "加载中..." + (Mathf.Clamp01(async.progress + 0.1f) * 100f).ToString("F0") + "%";
        }


    }
}
