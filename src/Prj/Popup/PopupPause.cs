/*
 * Pause menu shown during a game. OnShowPopup refreshes the music and sound toggles and the three
 * quest rows from GLOBAL and the last game's challenge progress, then asks GameControl to pause;
 * TouchClose asks it to unpause before hiding. TouchBgm and TouchSfx flip their GLOBAL flags,
 * refresh the icons and save the options, and TouchHome leaves for the lobby scene.
 */
using UnityEngine;

using Prj.Networks;

namespace Prj.Popup
{
    public class PopupPause : BasePopup
    {
        /// <summary>
        /// Two-state icons per setting: element 1 is shown when the setting is on, element 0 when
        /// it is off.
        /// </summary>
        public GameObject[] gBgm;
        public GameObject[] gSfx;

        /// <summary>
        /// Per-row quest widgets for three rows; the Clear and Normal sets are both filled so
        /// whichever group SetQuest activates already shows the right text.
        /// </summary>
        public UILabel[] lbQuestClear;
        public UILabel[] lbQuestNormal;

        public UILabel[] lbQuestNormalNumber1;
        public UILabel[] lbQuestNormalNumber2;
        public UILabel[] lbQuestClearNumber1;
        public UILabel[] lbQuestClearNumber2;

        public GameObject[] gQuestNormal;
        public GameObject[] gQuestClear;

        public override void OnShowPopup(bool callback)
        {
            base.OnShowPopup(callback);

            SetBgm();
            SetSfx();

            SetQuest();

            Game.GameControl.requestPause();
        }

        public override void OnHidePopup(bool callback)
        {
            base.OnHidePopup(callback);
        }

        public override void OnHidePopupNow(bool callback)
        {
            base.OnHidePopupNow(callback);
        }

        public override void OnUpdatePopup()
        {
            base.OnUpdatePopup();
        }

        public override void OnSetPopupData()
        {
            base.OnSetPopupData();

            ShowDelegate = OnShowCallBack;
            HideDelegate = OnHideCallBack;

            m_Trans.localPosition = ELNOVO.Global.DEFINE.STARTPOS;

            this.gameObject.SetActive(false);
        }

        public override void OnSetPopupButton()
        {
            base.OnSetPopupButton();
        }

        void OnShowCallBack()
        {
        }

        void OnHideCallBack()
        {
            m_Trans.localPosition = ELNOVO.Global.DEFINE.STARTPOS;
            this.gameObject.SetActive(false);
        }

        public void TouchClose()
        {
            Debug.Log("TouchClose");
            ELNOVO.Manager.SoundMgr.Inst.PlaySFX(ELNOVO.Global.SOUND.SFX_BTN0);
            Game.GameControl.requestUnpause();

            Prj.Manager.PopupMgr.Inst.HidePopup();
        }

        public void TouchBgm()
        {
            Debug.Log("TouchBgm");

            ELNOVO.Global.GLOBAL.bBGM = !ELNOVO.Global.GLOBAL.bBGM;

            ELNOVO.Manager.SoundMgr.Inst.PlaySFX(ELNOVO.Global.SOUND.SFX_BTN0);
            SetBgm();

            // Turning music on starts BGM_GAME and turning it off stops playback; SaveOption then
            // persists the new flag.
            if (ELNOVO.Global.GLOBAL.bBGM)
            {
                ELNOVO.Manager.SoundMgr.Inst.PlayBGM(ELNOVO.Global.SOUND.BGM_GAME);
            }
            else
            {
                ELNOVO.Manager.SoundMgr.Inst.StopBGM();
            }

            ELNOVO.Manager.DataMgr.Inst.SaveOption();
        }

        public void TouchSfx()
        {
            Debug.Log("TouchSfx");

            ELNOVO.Global.GLOBAL.bSFX = !ELNOVO.Global.GLOBAL.bSFX;

            ELNOVO.Manager.SoundMgr.Inst.PlaySFX(ELNOVO.Global.SOUND.SFX_BTN0);
            SetSfx();

            ELNOVO.Manager.DataMgr.Inst.SaveOption();
        }

        public void TouchHome()
        {
            Debug.Log("TouchHome");

            // bTouch is a one-shot gate that is cleared here and not set back in this class, so
            // repeated taps during the scene change are ignored.
            if (!ELNOVO.Global.GLOBAL.bTouch) return;
            ELNOVO.Global.GLOBAL.bTouch = false;

            ELNOVO.Manager.SoundMgr.Inst.PlaySFX(ELNOVO.Global.SOUND.SFX_BTN0);
            // Unlike TouchClose, this path requests no unpause; it destroys the object named
            // "Popup Elements", clears touch events, hides the popup, then changes scene.
            GameObject.DestroyObject(GameObject.Find("Popup Elements"));

            Game.GameControl.requestTouchEventClear();
            
            Prj.Manager.PopupMgr.Inst.HidePopup();
            ELNOVO.Manager.SceneMgr.Inst.ChangeScene(ELNOVO.Global.DEFINE.SCENE.LOBBY);
        }

        void SetBgm()
        {
            gBgm[ELNOVO.Global.GLOBAL.bBGM ? 1 : 0].SetActive(true);
            gBgm[ELNOVO.Global.GLOBAL.bBGM ? 0 : 1].SetActive(false);
        }

        void SetSfx()
        {
            gSfx[ELNOVO.Global.GLOBAL.bSFX ? 1 : 0].SetActive(true);
            gSfx[ELNOVO.Global.GLOBAL.bSFX ? 0 : 1].SetActive(false);
        }


        void SetQuest()
        {
            // Assumes three selected challenges: iSelectChallengeList, lastGame.challenges and
            // every label and group array need at least three entries.
            for(int i = 0; i < 3; i++)
            {
                lbQuestClear[i].text = JsonParser.ArrChallengeConfig[ELNOVO.Global.GLOBAL.iSelectChallengeList[i]].description;
                lbQuestNormal[i].text = JsonParser.ArrChallengeConfig[ELNOVO.Global.GLOBAL.iSelectChallengeList[i]].description;

                // Progress is capped at the quota for display, so progress 12 with quota 10 shows
                // 10 / 10, while progress 4 shows 4 / 10.
                var progress = Game.GameResult.lastGame.challenges[i].progress < JsonParser.ArrChallengeConfig[ELNOVO.Global.GLOBAL.iSelectChallengeList[i]].quota ? Game.GameResult.lastGame.challenges[i].progress : JsonParser.ArrChallengeConfig[ELNOVO.Global.GLOBAL.iSelectChallengeList[i]].quota;
                var quota = JsonParser.ArrChallengeConfig[ELNOVO.Global.GLOBAL.iSelectChallengeList[i]].quota;
                lbQuestNormalNumber1[i].text = progress.ToString();
                lbQuestNormalNumber2[i].text = quota.ToString();
                lbQuestClearNumber1[i].text = progress.ToString();
                lbQuestClearNumber2[i].text = quota.ToString();

                // A row shows as cleared if the last game completed it or the global
                // bChallengeList flag for its challengeID is already set, so challenges finished
                // earlier stay cleared.
                if (Game.GameResult.lastGame.challenges[i].isCompleted || ELNOVO.Global.GLOBAL.bChallengeList[Game.GameResult.lastGame.challenges[i].challengeConfig.challengeID])
                {
                    gQuestClear[i].SetActive(true);
                    gQuestNormal[i].SetActive(false);
                }
                else
                {
                    gQuestNormal[i].SetActive(true);
                    gQuestClear[i].SetActive(false);
                }
                
            }
        }
    }
}
