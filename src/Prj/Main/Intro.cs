/*
 * Shows a two-cut intro over title music. The first touch swaps cut 0 for cut 1; the second clears
 * the first-run flag, saves data and moves to the game scene. Touches are ignored while a popup is
 * open or global touch is off, and the second touch turns touch off, so the scene change starts
 * only once.
 */
using UnityEngine;
using ELNOVO.Global;
using ELNOVO.Manager;
using ELNOVO.Platform;

namespace Prj.Main
{
    public class Intro : MonoBehaviour
    {
        public GameObject[] gCut;   //[i:0]
        int iIdx;

        //----------------------------------------------------------------------

        void Awake()
        {
            iIdx = 0;
            gCut[1].SetActive(false);

            SoundMgr.Inst.PlayBGM(SOUND.BGM_TITLE);
        }

        public void TouchNext()
        {
            if (GLOBAL.bPopupShow || !GLOBAL.bTouch)
            {
                return;
            }

            SoundMgr.Inst.PlaySFX(SOUND.SFX_BTN0);

            if (iIdx == 0)
            {
                iIdx = 1;
                gCut[0].SetActive(false);
                gCut[1].SetActive(true);
            }
            else
            {
                GLOBAL.bTouch = false;

                Analytics.Inst.onFirstCompletedIntro();     //튜토리얼 완료

                //------ 튜토리얼 처리

                GLOBAL.bFirst = false;

                // Data is saved after the first-run flag is cleared, so the saved state no longer
                // marks a first run.
                DataMgr.Inst.SaveData();
                SceneMgr.Inst.ChangeScene(DEFINE.SCENE.GAME);
            }
        }
    }
}
