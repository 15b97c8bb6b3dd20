/*
 * Runs the daily bonus popup, which lets the player claim today's reward once per showing.
 * OnShowPopup captures the shared reward day, sets up each DailyReward slot with it and resets the
 * claim guard. TouchGetReward plays today's slot and starts InitSelect. About a second later,
 * InitSelect either opens the gacha on days 0 and 6, or credits 200 coins, advances the day
 * counters, stores today's date and saves.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Prj.Popup
{
    public class PopupDailyBonus : BasePopup
    {
        /// <summary>
        /// One slot per reward day, indexed by day number; iToday indexes it, so it needs an entry
        /// for every value iRewardDay can hold.
        /// </summary>
        public DailyReward[] rDay;
        public GameObject gReward;
        public GameObject gContinue;
        public UILabel lbCoin;

        /// <summary>
        /// Set on the first claim tap and cleared only in OnShowPopup, so further taps in the same
        /// showing do nothing.
        /// </summary>
        private bool bAlreadyGet;
        /// <summary>
        /// Reward day captured when the popup opens; TouchGetReward plays this slot even after
        /// InitSelect has changed the global counter.
        /// </summary>
        private int iToday;
        public override void OnShowPopup(bool callback)
        {
            base.OnShowPopup(callback);

            iToday = ELNOVO.Global.GLOBAL.iRewardDay;
            for(int i = 0; i < rDay.Length; i++)
            {
                rDay[i].Init(ELNOVO.Global.GLOBAL.iRewardDay, i);
            }

            lbCoin.text = ELNOVO.util.Utils.formatNumber2(ELNOVO.Global.GLOBAL.iCoin);
            gContinue.SetActive(false);
            bAlreadyGet = false;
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
            
            Prj.Manager.PopupMgr.Inst.HidePopup();
        }

        public void TouchGetReward()
        {
            Debug.Log("TouchClose");

            if (bAlreadyGet)
                return;

            bAlreadyGet = true;
            rDay[iToday].PlayReward();

            StartCoroutine("InitSelect");

            // Days 0 and 6 get no coin sound or effect here because InitSelect turns them into a
            // gacha visit. On other days the effect plays at tap time, one second before the coins
            // are credited.
            if (ELNOVO.Global.GLOBAL.iRewardDay == 0 || ELNOVO.Global.GLOBAL.iRewardDay == 6)
            {

            }
            else
            {
                ELNOVO.Manager.SoundMgr.Inst.PlaySFX(ELNOVO.Global.SOUND.SFX_COIN);
                Prj.Manager.EffMgr.Inst.StartCoinEff();
            }

            if (ELNOVO.Global.GLOBAL.bFirstSession)
            {
                ELNOVO.Platform.Analytics.Inst.onFirstDailyBonus();
            }
        }


        IEnumerator InitSelect()
        {
            // gReward is hidden 0.05 s after the tap and the outcome follows 0.95 s later, one
            // second in total.
            yield return new WaitForSeconds(0.05f);

            gReward.SetActive(false);
            yield return new WaitForSeconds(0.95f);


            if (ELNOVO.Global.GLOBAL.iRewardDay == 0 || ELNOVO.Global.GLOBAL.iRewardDay == 6)
            {
                // This branch leaves the coin and day counters untouched and closes the popup
                // after switching the lobby to the gacha.
                GameObject.Find("Lobby").GetComponent<Prj.Lobby.LobbyMgr>().TouchGoGacha(true);

                Prj.Manager.PopupMgr.Inst.HidePopup();
            }
            else
            {
                
                Debug.Log("GLOBAL.bDailyRewardShow 3 : " + ELNOVO.Global.GLOBAL.bDailyRewardShow);
                ELNOVO.Global.GLOBAL.iCoin = ELNOVO.Global.GLOBAL.iCoin + 200;
                // Example: claiming on day 3 with 1000 coins leaves 1200 coins and day 4; the day
                // wraps to 0 once it passes 6.
                ELNOVO.Global.GLOBAL.iRewardDay = ELNOVO.Global.GLOBAL.iRewardDay + 1;
                ELNOVO.Global.GLOBAL.iRewardAllDay = ELNOVO.Global.GLOBAL.iRewardAllDay + 1;
                //최조 다음 무료 보상까지 20개 채우기
                ELNOVO.Global.GLOBAL.iRewardCoin = 20;

                if (ELNOVO.Global.GLOBAL.iRewardDay > 6)
                    ELNOVO.Global.GLOBAL.iRewardDay = 0;
                ELNOVO.Global.GLOBAL.sNowdate = System.DateTime.Now.ToString("yyyy/MM/dd");
                ELNOVO.Global.GLOBAL.bDailyRewardShow = false;

                lbCoin.text = ELNOVO.util.Utils.formatNumber2(ELNOVO.Global.GLOBAL.iCoin);


                // GLOBAL is updated before the lobby refresh and the save so both see the new
                // total, and gContinue appears only after saving.
                GameObject.Find("Lobby").GetComponent<Prj.Lobby.LobbyMgr>().SetCoin();

                //데이터 저장
                ELNOVO.Manager.DataMgr.Inst.SaveData();

                gContinue.SetActive(true);
            }
        }
    }
}
