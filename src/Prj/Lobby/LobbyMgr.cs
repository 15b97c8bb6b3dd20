/*
 * Runs the lobby scene's three panels: weapon selection, the post-game result with its three
 * challenges, and the gacha reveal. It switches between them through iLobbyIdx and the active
 * state of each panel's root object. On wake it re-sorts the weapon list, then opens weapon
 * selection when arriving from the main scene and the result screen from any other scene. Most
 * state lives in shared GLOBAL fields and SendInfoMgr. weaponSort_list maps slot numbers "1" to
 * "MAX_WEAPON" to weapons, and GLOBAL.iWeaponIdx is a 1-based slot into it. Ad-driven actions
 * start a video through AdsMgr and continue in EndAd, with GLOBAL.bTouch blocking repeated taps in
 * between.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ELNOVO.Platform;
using ELNOVO.Global;
using ELNOVO.Manager;
using ELNOVO.Game;
using Game;
using Prj.Data;
using Prj.Manager;
using Prj.Networks;

namespace Prj.Lobby
{
    /// <summary>
    /// Unity component for the lobby scene. Public fields are inspector references to NGUI widgets
    /// and panels. The Touch* methods are button handlers, and most of them return early while
    /// GLOBAL.bPopupShow is set.
    /// </summary>
    public class LobbyMgr : MonoBehaviour
    {
        public GameObject gWeaponSelect;
        public GameObject gResult;
        public GameObject gGacha;
        public GameObject gTop;

        /// <summary>
        /// Current panel. TouchBack leaves the scene only in WEAPON, and ComebackGacha picks its
        /// return path by DAILYGACHA versus any other value.
        /// </summary>
        public DEFINE.LOBBY iLobbyIdx = DEFINE.LOBBY.NONE;

        public GameObject gPlayBtn;
        public GameObject gWatchBtn;
        public GameObject gWatchBtn2;
        public GameObject gUnpurchased;

        public GameObject gWeaponPrefab;
        /// <summary>
        /// One instantiated slot per weapon, in slot order, so slot number n lives at index n - 1.
        /// InitWeapon destroys and rebuilds the list.
        /// </summary>
        public List<GameObject> gWeapons;
        public GameObject gWeaponGrid;
        public UISprite sprWeapon;
        public UILabel lbWeaponName;
        public UILabel lbWeaponDescription;
        public UILabel lbPrice;
        public GameObject[] gGrade;
        public GameObject gLock;

        /// <summary>
        /// Keys are slot numbers as strings, "1" to MAX_WEAPON. SortWeapon orders the values
        /// purchased first and then by rarity, highest first. Every lookup here converts an int
        /// slot with ToString().
        /// </summary>
        public Dictionary<string, BaseWeapon> weaponSort_list;
        public GameObject gPurchasedEff;

        public GameObject gStatus;
        /// <summary>
        /// Status icon objects spawned under gStatus for the weapon on display. SelectWeapon
        /// replaces them on each call and SetStatus turns them on.
        /// </summary>
        private List<GameObject> gStatusList;

        #region ResultIdentifier

        /// <summary>
        /// The per-challenge arrays in this region are indexed 0 to 2, one element per selected
        /// challenge, in GLOBAL.iSelectChallengeList order.
        /// </summary>
        public UILabel[] lbQuest;
        public UILabel[] lbQuestClear;
        public UILabel[] lbQuestNormal;
        public UILabel[] lbQuestNumber1;
        public UILabel[] lbQuestNumber1_2;
        public UILabel[] lbQuestNumber2;
        public UILabel[] lbQuestClearNumber1;
        public UILabel[] lbQuestClearNumber2;
        public UILabel[] lbQuestNormalNumber1;
        public UILabel[] lbQuestNormalNumber2;
        public GameObject[] gAdbtn;
        public GameObject[] gQuestClear;
        public GameObject[] gQuestNormal;
        public GameObject[] gQuestAni;

        public UILabel lbScore;
        public UILabel lbCoinResult;
        public GameObject gFreeGift;
        public GameObject gFreeCoin;
        public GameObject gFreeCoinBtn;
        public UILabel lbAdCoinGet;
        public GameObject gBtns;
        /// <summary>
        /// Challenge index parsed from the tapped ad button's name in TouchSkipQuest. It is held
        /// until EndAd passes it to InitQuest.
        /// </summary>
        private int iSkipQuestIdx;

        #endregion

        public UIGrid ResultGrid;

        public UISlider slQuest;
        public UILabel lbQuestProgress;
        public GameObject lbQuestProgressText;
        public GameObject lbQuestProgressText2;
        public GameObject gQuestBox;
        public GameObject gComp;
        public GameObject gRewardFx;
        public GameObject gRewardBtn;
        public GameObject gNewScore;
        public GameObject gBtnShareScore;
        public GameObject gTooltipReward;

        /// <summary>
        /// Set by InitQuest when every challenge is clear. While it is true, TouchBox ignores taps
        /// and gBtns stays hidden until ComebackGacha shows it again.
        /// </summary>
        private bool bReloadQuest = false;

        #region GatchIdentifier

        [Space]
        public UISprite sprGachaWeapon;
        public UILabel lbGachaWeaponName;
        public UILabel lbGachaWeaponDescription;
        public GameObject[] gGachaGrade;

        public GameObject gGachaWeapon;
        public GameObject gGachaCoin;
        public UILabel lbGachaCoin;

        /// <summary>
        /// Id of the weapon unlocked by the last gacha, or -1 when the draw paid coins instead.
        /// NextSound refreshes the coin label on -1.
        /// </summary>
        private int iGetGatchIdx;

        public GameObject gShareBtn;
        public GameObject gBtnShareGacha;

        #endregion

        public UILabel lbCoin;

        /// <summary>
        /// True after a gacha unlocked a new weapon. TouchShareScore then reports the weapon at
        /// GLOBAL.iPreWeaponIdx, because the draw moved GLOBAL.iWeaponIdx to the new weapon.
        /// </summary>
        private bool bGacha = false;

        /// <summary>
        /// Resets the panel index and gacha flag, plays the lobby music, then picks the starting
        /// panel from the previous scene. It finishes by drawing the coin count without the coin
        /// effect.
        /// </summary>
        void Awake()
        {
            iLobbyIdx = DEFINE.LOBBY.NONE;

            bGacha = false;

            // 배경음 재생
            SoundMgr.Inst.PlayBGM(SOUND.BGM_LOBBY);

            gTop.SetActive(true);

            // Sorting happens before the branch because the result branch never calls InitWeapon,
            // yet TouchGoGacha and TouchShareScore look up weaponSort_list from that panel.
            SortWeapon();

            // 메인으로 부터 넘어온 상황인지 판단
            if (GLOBAL.PreviousSceneIdx == DEFINE.SCENE.MAIN)
            {
                iLobbyIdx = DEFINE.LOBBY.WEAPON;
                gWeaponSelect.SetActive(true);
                gResult.SetActive(false);
                gGacha.SetActive(false);

                // InitWeapon builds the slot objects that SelectWeapon indexes through gWeapons,
                // so it has to run first.
                InitWeapon();
                SelectWeapon();

                // The daily bonus popup opens here only on the main-scene path. The result path
                // shows it later, in TouchStartSelect.
                if(GLOBAL.bDailyRewardShow == true)
                {
                    Prj.Manager.PopupMgr.Inst.ShowPopup(DEFINE.POPUP.POPUP_DAILYBONUS, false);
                }
            }
            // 인게임으로부터 넘어온 상황이면 결과화면으로
            else
            {
                // A first session reports only the first-finish event. Later sessions send the
                // round's weapon, score, cleared waves and coin reward.
                if(GLOBAL.bFirstSession)
                {
                    Analytics.Inst.onFirstGameFinish();
                }
                else
                {
                    Dictionary<string, object> datas = new Dictionary<string, object>();
                    
                    // The weapon the round was played with (the list above is already re-sorted).
                    datas["WeaponID"] = SendInfoMgr.Inst.iSelectWeaponId;
                    datas["Score"] = GameResult.lastGame.score;
                    datas["Wave"] = GameResult.lastGame.clearedWaves;
                    datas["RewardCoin"] = GameResult.lastGame.rewardCoins;

                    Analytics.Inst.onGameOver(datas);
                }

                iLobbyIdx = DEFINE.LOBBY.RESULT;
                gWeaponSelect.SetActive(false);
                gResult.SetActive(true);
                gGacha.SetActive(false);

                // Called with the default -1, so the round's reward coins are added to
                // GLOBAL.iCoin here.
                InitQuest();
            }

            // 소지 재화를 표시.
            SetCoin(true);
        }

        /// <summary>
        /// Waits 0.05 seconds before resetting the weapon panel's NGUI tweens, instead of doing it
        /// in the same frame.
        /// </summary>
        private IEnumerator InitSelect()
        {
            yield return new WaitForSeconds(0.05f);
            Util.Utility.resetNGUITweens(gWeaponSelect, true);
        }

        // 해금한 무기 리스트 만들고 생성
        private void InitWeapon()
        {
            // Destroys the previous slot objects back to front and drops the list. Without this,
            // repeated calls from TouchStartSelect and ComebackGacha would stack slots in the
            // grid.
            if(gWeapons != null)
            {
                for (int li_i = gWeapons.Count - 1; li_i > -1; li_i-- )
                {
                    DestroyObject(gWeapons[li_i]);
                }

                gWeapons.Clear();
                gWeapons = null;
            }

            gWeapons = new List<GameObject>();

            // The template prefab is active only while it is cloned, so the copies start active.
            // It is switched off again afterwards so it never shows as an extra slot.
            gWeaponPrefab.SetActive(true);

            // Re-sorting moves weapons bought since the last call into the purchased group, which
            // changes slot numbers. Callers that hold GLOBAL.iWeaponIdx look it up again by weapon
            // id afterwards.
            SortWeapon();

            // Slot numbers run from 1 to MAX_WEAPON to match the weaponSort_list keys. Each slot
            // gets the weapon's rarity, lobby sprite, slot number and purchased flag, the flag
            // looked up by weapon id.
            for (int li_i = 1; li_i < DEFINE.MAX_WEAPON + 1; li_i++)
            {
                GameObject obj = Instantiate(gWeaponPrefab, new Vector3(0f, 0f, 0f), Quaternion.identity);
                obj.transform.parent = gWeaponGrid.transform;
                obj.transform.localPosition = new Vector3(0f, 0f, 0f);
                obj.transform.localScale = new Vector3(1f, 1f, 1f);

                // 무료캐릭 선택 상태로
                obj.GetComponent<WeaponSlot>().SetWeapon(weaponSort_list[li_i.ToString()].rarity, weaponSort_list[li_i.ToString()].lobby_asset, li_i, GLOBAL.bWeaponoPurchasedList[weaponSort_list[li_i.ToString()].id]);
                gWeapons.Add(obj);
            }

            //센터표시를 체크
            for (int li_i = 0; li_i < gWeapons.Count; li_i++)
            {
                if(li_i < 4 || li_i / 4 == gWeapons.Count / 4)
                {
                    gWeapons[li_i].GetComponent<UICenterOnClick>().SetCheck();
                }
            }

            gWeaponPrefab.SetActive(false);

            // Lays out the grid now and also flags it for NGUI's next update, then resets the
            // parent scroll view.
            gWeaponGrid.GetComponent<UIGrid>().Reposition();
            gWeaponGrid.GetComponent<UIGrid>().repositionNow = true;
            gWeaponGrid.GetComponentInParent<UIScrollView>().ResetPosition();

            // The free-gift object is hidden whenever the weapon list is rebuilt.
            gFreeGift.SetActive(false);
        }

        //랜덤뽑기에서 구매했을경우 체크
        private void SetWeaponPurchasedCheck()
        {
            // Refreshes each slot's purchased state from the GLOBAL flags, mapping list index i to
            // slot key i + 1. ComebackGacha calls it after a daily draw unlocked a weapon.
            for (int li_i = 0; li_i < gWeapons.Count; li_i++)
            {
                gWeapons[li_i].GetComponent<WeaponSlot>().SetPurchased(GLOBAL.bWeaponoPurchasedList[weaponSort_list[(li_i+1).ToString()].id]);
            }
        }

        //무기 소팅
        private void SortWeapon()
        {
            // Rebuilds weaponSort_list from scratch. Slot n first holds the weapon_list entry
            // keyed by GLOBAL.WeaponoPurchasedListIdx[n - 1], and two bubble sorts then reorder
            // the slots.
            if(weaponSort_list != null)
            {
                weaponSort_list.Clear();
                weaponSort_list = null;
            }

            weaponSort_list = new Dictionary<string, BaseWeapon>();

            for (int li_i = 1; li_i < DEFINE.MAX_WEAPON + 1; li_i++ )
            {
                weaponSort_list.Add(li_i.ToString(), JsonParser.gameInfo.weapon_list[GLOBAL.WeaponoPurchasedListIdx[li_i - 1].ToString()]);
            }

            //등급

            //디버그라서 하드코딩 해놨음면... 보지말길
            for (int li_i = 0; li_i < DEFINE.MAX_WEAPON; li_i++)
            {
                // Sorts by rarity, highest first: slots j and j + 1 swap when j has the lower
                // rarity. MAX_WEAPON passes over keys 1 to MAX_WEAPON - 1 settle the whole list.
                // For example, rarities 0, 2, 1 end as 2, 1, 0.
                for (int li_j = 1; li_j < DEFINE.MAX_WEAPON; li_j++)
                {
                    if (weaponSort_list[li_j.ToString()].rarity < weaponSort_list[(li_j + 1).ToString()].rarity)
                    {
                        BaseWeapon temp = weaponSort_list[li_j.ToString()];
                        weaponSort_list[li_j.ToString()] = weaponSort_list[(li_j + 1).ToString()];
                        weaponSort_list[(li_j + 1).ToString()] = temp;
                    }
                }
            }

            //구매

            for (int li_i = 0; li_i < DEFINE.MAX_WEAPON; li_i++)
            {
                // Moves purchased weapons ahead of unpurchased ones. It swaps only an unpurchased
                // slot with a purchased neighbour, so each group keeps the rarity order from the
                // first pass.
                for (int li_j = 1; li_j < DEFINE.MAX_WEAPON; li_j++)
                {
                    if(!GLOBAL.bWeaponoPurchasedList[weaponSort_list[li_j.ToString()].id])
                    {
                        if(GLOBAL.bWeaponoPurchasedList[weaponSort_list[(li_j + 1).ToString()].id])
                        {
                            BaseWeapon temp = weaponSort_list[li_j.ToString()];
                            weaponSort_list[li_j.ToString()] = weaponSort_list[(li_j + 1).ToString()];
                            weaponSort_list[(li_j + 1).ToString()] = temp;
                        }
                    }
                }
            }
        }

        // 결과화면 퀘스트 정보 출력.
        private void InitQuest(int _adIdx = -1)
        {
            // _adIdx is -1 for a normal result, or the index 0 to 2 of a challenge unlocked by
            // watching an ad. That challenge is then counted as done and shown at its quota. The
            // reward box, completion banner and buttons are reset before they are filled in.
            bReloadQuest = false;

            List<int> iSuccessChallengeList = new List<int>();
            List<int> iClearChallengeList = new List<int>();
            float f = 0;

            gBtns.SetActive(true);
            gRewardBtn.SetActive(false);
            gRewardFx.SetActive(false);
            gTooltipReward.SetActive(false);
            lbQuestProgressText.SetActive(true);
            lbQuestProgressText2.SetActive(false);
            Util.Utility.resetNGUITweens(gBtns, true);
            Util.Utility.resetNGUITweens(gComp, false);
            gComp.SetActive(false);
            Util.Utility.resetNGUITweens(gQuestBox, false);

            // 미션 처리
            for (int li_i = 0; li_i < GLOBAL.iSelectChallengeList.Count; li_i++)
            {
                // Collects the selected challenges already cleared before this screen. This list
                // sets the slider's starting point and decides which clears skip their animation.
                if (GLOBAL.bChallengeList[GLOBAL.iSelectChallengeList[li_i]])
                {
                    iClearChallengeList.Add(GLOBAL.iSelectChallengeList[li_i]);
                }
            }

            // For example, one earlier clear starts the slider at 0.333 with the label "1 / 3",
            // and QuestSld then animates it toward the new total.
            slQuest.value = iClearChallengeList.Count / 3f;
            lbQuestProgress.text = iClearChallengeList.Count + " / 3";

            // Every row's objects are switched on first. The later loop hides the parts that do
            // not apply.
            for (int li_i = 0; li_i < GLOBAL.iSelectChallengeList.Count; li_i++)
            {
                gQuestClear[li_i].SetActive(true);
                gQuestAni[li_i].SetActive(true);
                gAdbtn[li_i].SetActive(true);
                gQuestNormal[li_i].SetActive(true);
            }

            // Expects lastGame.challenges in the same order as GLOBAL.iSelectChallengeList. A
            // challenge counts as a success if it was finished this round or cleared earlier, and
            // the ad-skipped index is added as well.
            for (int li_i = 0; li_i < GameResult.lastGame.challenges.Length; li_i++)
            {
                if(GameResult.lastGame.challenges[li_i].isCompleted || GLOBAL.bChallengeList[GameResult.lastGame.challenges[li_i].challengeConfig.challengeID])
                {
                    //오늘 클리어한거 + 예전에 클리어한거
                    iSuccessChallengeList.Add(GameResult.lastGame.challenges[li_i].challengeConfig.challengeID);
                }

                if(_adIdx == li_i)
                {
                    iSuccessChallengeList.Add(GameResult.lastGame.challenges[_adIdx].challengeConfig.challengeID);
                }
            }

            // Slider target. For example, two successes give 2 / 3 = 0.667.
            f = iSuccessChallengeList.Count / 3f;

            if (iSuccessChallengeList.Count != 0)
            {
                // CompleteChallenges receives the whole success list, earlier clears included. The
                // rows below read GLOBAL.bChallengeList again after this call.
                ChallengeMgr.Inst.CompleteChallenges(iSuccessChallengeList);
            }

            // When all challenges are clear, the result buttons hide and GoGachaBtn reveals the
            // reward one second later.
            if (ChallengeMgr.Inst.CheckAllClearChallenges(false))
            {
                bReloadQuest = true;
                gBtns.SetActive(false);
            }

            int li_nowProgress = 0;
            int li_quota = 0;
            // The shown progress is the round's progress capped at the quota, so progress 7
            // against quota 5 shows 5 / 5. The ad-skipped row shows quota / quota.
            for (int li_i = 0; li_i < 3; li_i++)
            {
                lbQuest[li_i].text = JsonParser.ArrChallengeConfig[GLOBAL.iSelectChallengeList[li_i]].description;
                lbQuestClear[li_i].text = JsonParser.ArrChallengeConfig[GLOBAL.iSelectChallengeList[li_i]].description;
                lbQuestNormal[li_i].text = JsonParser.ArrChallengeConfig[GLOBAL.iSelectChallengeList[li_i]].description;
                li_nowProgress = (GameResult.lastGame.challenges[li_i].progress < JsonParser.ArrChallengeConfig[GLOBAL.iSelectChallengeList[li_i]].quota ? GameResult.lastGame.challenges[li_i].progress : JsonParser.ArrChallengeConfig[GLOBAL.iSelectChallengeList[li_i]].quota);
                li_quota = JsonParser.ArrChallengeConfig[GLOBAL.iSelectChallengeList[li_i]].quota;
                if (_adIdx == li_i)
				{
                    lbQuestNumber1[li_i].text = li_quota.ToString();
                    lbQuestNumber1_2[li_i].text = li_quota.ToString();
                    lbQuestClearNumber1[li_i].text = li_quota.ToString();
                    lbQuestNormalNumber1[li_i].text = li_quota.ToString();
                }
				else
				{
                    lbQuestNumber1[li_i].text = li_nowProgress.ToString();
                    lbQuestNumber1_2[li_i].text = li_nowProgress.ToString();
                    lbQuestClearNumber1[li_i].text = li_nowProgress.ToString();
                    lbQuestNormalNumber1[li_i].text = li_nowProgress.ToString();
                }

                lbQuestNumber2[li_i].text = li_quota.ToString();
                lbQuestClearNumber2[li_i].text = li_quota.ToString();
                lbQuestNormalNumber2[li_i].text = li_quota.ToString();
            }

            for (int li_i = 0; li_i < GLOBAL.iSelectChallengeList.Count; li_i++)
            {
                // Uncleared rows hide the clear mark and its animation. The ad skip button stays
                // only if an ad is ready. Unless the player revived this round, it also needs a
                // RandomRange(1, 40) roll that leaves remainder 2 modulo 5.
                if (!GLOBAL.bChallengeList[GLOBAL.iSelectChallengeList[li_i]])
                {
                    gQuestClear[li_i].SetActive(false);
                    gQuestAni[li_i].SetActive(false);
                    if (!GLOBAL.bAdReady)
                    {
                        gAdbtn[li_i].SetActive(false);
                    }
                    else
                    {
                        if (!GLOBAL.bRevived && ELNOVO.util.Utils.RandomRange(1, 40) % 5 != 2)
                        {
                            gAdbtn[li_i].SetActive(false);
                        }
                    }
                }
                else
                {
                    // Cleared rows hide the normal row and the ad button. The clear sound and
                    // animation play only for challenges newly cleared on this screen.
                    gQuestNormal[li_i].SetActive(false);

                    if (iClearChallengeList.Contains(GLOBAL.iSelectChallengeList[li_i]))
                    {
                        gQuestAni[li_i].SetActive(false);
                    }
                    else
                    {
                        SoundMgr.Inst.PlaySFX(SOUND.SFX_CLEAR);
                        gQuestAni[li_i].GetComponent<Animator>().Play(0);
                    }

                    gAdbtn[li_i].SetActive(false);
                }
            }
           
            
            lbCoinResult.text = ELNOVO.util.Utils.formatNumber2(GameResult.lastGame.rewardCoins);
            lbScore.text = ELNOVO.util.Utils.formatNumber2(GameResult.lastGame.score);

            // The new-score badge shows only when the score beats the stored best, which is then
            // raised. An equal score does not count as a record.
            gNewScore.SetActive(true);
            if (GameResult.lastGame.score > GLOBAL.iBestScore)
            {
                GLOBAL.iBestScore = GameResult.lastGame.score;
            }
            else
            {
                gNewScore.SetActive(false);
            }
            
            // 광고를 보고 온 결과가 아닐때
            if (_adIdx == -1)
            {
                // 소지금계산
                GLOBAL.iCoin += GameResult.lastGame.rewardCoins;
                // The coin add just above runs only when _adIdx is -1. An ad-triggered re-run of
                // InitQuest therefore does not pay the round reward twice.
                SetCoin(true);
            }

            // Wave 처리
            if (GameResult.lastGame.clearedWaves > GLOBAL.iBestWave)
            {
                GLOBAL.iBestWave = GameResult.lastGame.clearedWaves;
            }
		   
            // One save covers the best score, best wave and coin changes, after CompleteChallenges
            // has run.
            DataMgr.Inst.SaveData();
            

            // The slider animates from its clear-count start toward f. When bReloadQuest is set,
            // the popup flag is raised, which blocks most Touch* handlers until ComebackGacha
            // lowers it.
            StartCoroutine(QuestSld(f,iSuccessChallengeList.Count));

            if (bReloadQuest == true)
            {
                GLOBAL.bPopupShow = true;
                StartCoroutine("GoGachaBtn");
            }
        }

        /// <summary>
        /// Recursive coroutine: every 0.02 seconds it adds fVal / 30 to the slider and restarts
        /// itself until the slider reaches fVal. It then snaps to fVal and sets the label from
        /// iVal. Going from 0.333 to 0.667 adds 0.0222 per step and takes 15 steps. If the first
        /// step already reaches fVal, it snaps at once.
        /// </summary>
        private IEnumerator QuestSld(float fVal, int iVal)
        {
            yield return new WaitForSeconds(0.02f);
            slQuest.value += fVal / 30f;

            if (slQuest.value >= fVal)
            {
                slQuest.value = fVal;
                lbQuestProgress.text = iVal + " / 3";
            }

            if (slQuest.value < fVal)
            {
                StartCoroutine(QuestSld(fVal, iVal));
            }
        }

        /// <summary>
        /// Runs one second after InitQuest when every challenge is clear. It plays the all-clear
        /// sound, shows the completion banner, swaps in the alternate progress text, and shows the
        /// reward effect and button.
        /// </summary>
        private IEnumerator GoGachaBtn()
        {
            yield return new WaitForSeconds(1.0f);
            SoundMgr.Inst.PlaySFX(SOUND.SFX_ALLCLEAR);
            gComp.SetActive(true);
            Util.Utility.resetNGUITweens(gComp, true);
            Util.Utility.resetNGUITweens(gQuestBox, true);
            lbQuestProgressText.SetActive(false);
            lbQuestProgressText2.SetActive(true);
            gRewardFx.SetActive(true);
            Util.Utility.resetNGUITweensSelf(gRewardFx);
            gRewardBtn.SetActive(true);

            
        }

        // 랜덤뽑기를 누름.
        public void TouchGoGacha(bool _bGacha = false)
        {
            // _bGacha true means the daily draw opened from weapon selection (DAILYGACHA); false
            // means the reward draw from the result panel (GACHA). The top bar hides while the
            // gacha panel shows.
            gGacha.SetActive(true);
            gTop.SetActive(false);

            if (_bGacha)
            {
                iLobbyIdx = DEFINE.LOBBY.DAILYGACHA;
                gWeaponSelect.SetActive(false);
                Util.Utility.resetNGUITweens(gGacha, true);
            }
            else
            {
                iLobbyIdx = DEFINE.LOBBY.GACHA;
                gResult.SetActive(false);
            }

            // NextSound times the draw and reveal sounds and refreshes the coin label when the
            // draw paid coins.
            StartCoroutine("NextSound");

            List<int> zArr = new List<int>();
            // Weights by rarity 0 to 3: each slot number is added 6, 3, 1 or 0 times, so rarity 3
            // never drops, and weapon ids 26 and 46 are left out. For example, two rarity-0
            // weapons and one rarity-2 weapon give 13 entries, with the rarity-2 slot appearing
            // once.
            int[] zRandomChance = new int[] { 6, 3, 1, 0 };

            for (int li_i = 1; li_i < DEFINE.MAX_WEAPON + 1; li_i++)
            {
                for (int li_j = 0; li_j < 4; li_j++)
                {
                    if (weaponSort_list[li_i.ToString()].rarity == li_j)
                    {
                        for (int li_k = 0; li_k < zRandomChance[li_j]; li_k++)
                        {
                            if (weaponSort_list[li_i.ToString()].id != 26 && weaponSort_list[li_i.ToString()].id != 46)
                            {
                                zArr.Add(li_i);
                            }
                        }
                    }
                }
            }

            ELNOVO.util.Utils.Shuffle(zArr);

            gGachaCoin.SetActive(true);
            gGachaWeapon.SetActive(true);

            // The pool holds slot numbers, not ids, so li indexes weaponSort_list. Owned and
            // unowned weapons are both in it, and the pick needs at least one entry.
            int li = zArr[ELNOVO.util.Utils.RandomRange(0, zArr.Count - 1)];
            int zRarity = -1;
            // An already-owned weapon turns into 500 to 1000 coins. The weapon view hides,
            // iGetGatchIdx becomes -1 and bGacha false, so NextSound and TouchShareScore treat it
            // as a coin draw.
            if (GLOBAL.bWeaponoPurchasedList[weaponSort_list[li.ToString()].id] == true)
            {
                int iRandomCoin = ELNOVO.util.Utils.RandomRange(500, 1000);
                gGachaWeapon.SetActive(false);
                GLOBAL.iCoin += iRandomCoin;
                lbGachaCoin.text = iRandomCoin.ToString();
                iGetGatchIdx = -1;
                bGacha = false;

                //새로운 무기가 아니라 돈
                if (!_bGacha)
                {
                    // The result-panel draw calls CheckAllClearChallenges with its default
                    // argument, unlike the false passed in InitQuest.
                    ChallengeMgr.Inst.CheckAllClearChallenges();
                }
                else
                {
                    
                    // The daily draw advances the reward day, wrapping 7 back to 0 so it cycles
                    // through days 0 to 6. It sets 20 free-coin uses for TouchFreeCoin, stamps
                    // today's date as yyyy/MM/dd, and clears the daily popup flag.
                    GLOBAL.iRewardDay++;
                    GLOBAL.iRewardAllDay++;
                    GLOBAL.iRewardCoin = 20;
                    gFreeCoin.SetActive(true);
                    if (GLOBAL.iRewardDay > 6)
                    {
                        GLOBAL.iRewardDay = 0;
                    }
                    GLOBAL.sNowdate = System.DateTime.Now.ToString("yyyy/MM/dd");
                    GLOBAL.bDailyRewardShow = false;
                }

                // General data is saved here for the coin branch. The weapon branch saves weapon
                // data, and saves general data only for the daily draw.
                DataMgr.Inst.SaveData();
            }
            else
            {
                // A newly drawn weapon becomes owned at once and also becomes the selected weapon
                // id for the next game.
                gGachaCoin.SetActive(false);
                
                // 무기가 새거라면 무기해금.
                GLOBAL.bWeaponoPurchasedList[weaponSort_list[li.ToString()].id] = true;

                // Name and description come from the weapon table's _zh fields; the sprite comes
                // from the sorted list's lobby_asset.
                Weapon_TableItem zItem = TableBaseMgr.Singleton._Weapon_Table.GetItemByID(weaponSort_list[li.ToString()].id);
                lbGachaWeaponName.text = zItem.m_name_zh;
                lbGachaWeaponDescription.text = zItem.m_description_zh;
                sprGachaWeapon.spriteName = weaponSort_list[li.ToString()].lobby_asset;
                SendInfoMgr.Inst.iSelectWeaponId = weaponSort_list[li.ToString()].id;

                zRarity = weaponSort_list[li.ToString()].rarity;

                // The grade icon whose index equals the rarity stays on, and the others go off.
                for (int li_i = 0; li_i < 4; li_i++)
                {
                    if (li_i == weaponSort_list[li.ToString()].rarity)
                    {
                        gGachaGrade[li_i].SetActive(true);
                    }
                    else
                    {
                        gGachaGrade[li_i].SetActive(false);
                    }
                }

                // The previous slot is kept so SelectWeapon can deselect it and TouchShareScore
                // can report the round's weapon. GLOBAL.iWeaponIdx now points at the drawn slot,
                // whose number changes when InitWeapon next re-sorts.
                GLOBAL.iPreWeaponIdx = GLOBAL.iWeaponIdx;
                GLOBAL.iWeaponIdx = li;
                iGetGatchIdx = weaponSort_list[GLOBAL.iWeaponIdx.ToString()].id;
                
                if (!_bGacha)
                {
                    ChallengeMgr.Inst.CheckAllClearChallenges();
                }
                else
                {
                    
                    // Same daily bookkeeping as in the coin branch above, with the general save
                    // done inside it.
                    GLOBAL.iRewardDay++;
                    GLOBAL.iRewardAllDay++;
                    GLOBAL.iRewardCoin = 20;
                    gFreeCoin.SetActive(true);
                    if (GLOBAL.iRewardDay > 6)
                    {
                        GLOBAL.iRewardDay = 0;
                    }
                    GLOBAL.sNowdate = System.DateTime.Now.ToString("yyyy/MM/dd");
                    GLOBAL.bDailyRewardShow = false;
                    DataMgr.Inst.SaveData();
                }
                DataMgr.Inst.SaveWeaponData();

                bGacha = true;
            }

            // The first-get analytics event fires only for a first-session result-panel draw.
            // RewardGrade stays -1 when the draw paid coins.
            if (GLOBAL.bFirstSession && iLobbyIdx == DEFINE.LOBBY.GACHA)
            {
                Dictionary<string, object> datas = new Dictionary<string, object>();

                datas["RewardGrade"] = zRarity;

                Analytics.Inst.onFirstGetWeapon(datas);
            }
        }

        /// <summary>
        /// Timed to the gacha animation: the draw sound after 0.5 seconds, then 2.5 seconds later
        /// the get sound. On a coin draw, the coin label and coin effect are refreshed first.
        /// </summary>
        private IEnumerator NextSound()
        {
            yield return new WaitForSeconds(0.5f);
            SoundMgr.Inst.PlaySFX(SOUND.SFX_GACHA);
            yield return new WaitForSeconds(2.5f);

            if (iGetGatchIdx == -1)
            {
                SetCoin(false);
            }

            SoundMgr.Inst.PlaySFX(SOUND.SFX_GET);
        }

        /// <summary>
        /// Toggles the reward tooltip. Opening it starts BoxOut, which hides it again after two
        /// seconds. Taps are ignored once all challenges are clear.
        /// </summary>
        public void TouchBox()
        {
            if (bReloadQuest)
            {
                return;
            }

            if (gTooltipReward.activeSelf)
            {
                gTooltipReward.SetActive(false);
            }
            else
            {
                gTooltipReward.SetActive(true);
                StartCoroutine("BoxOut");
            }
        }

        private IEnumerator BoxOut()
        {
            yield return new WaitForSeconds(2.0f);
            gTooltipReward.SetActive(false);
        }

        /// <summary>
        /// Closes the gacha panel. After a daily draw it goes back to weapon selection; after a
        /// result-panel draw it goes back to a reset result panel.
        /// </summary>
        public void ComebackGacha()
        {
            //DAILYGACHA에서 뽑기 화면으로 돌아오는 처리
            if (iLobbyIdx == DEFINE.LOBBY.DAILYGACHA)
            {
                gGacha.SetActive(false);
                gTop.SetActive(true);
                gWeaponSelect.SetActive(true);
                // The weapon id is read before InitWeapon re-sorts, then its new slot number is
                // searched for by id. A freshly drawn weapon moves into the purchased group, so
                // its slot number changes.
                int li_id = weaponSort_list[GLOBAL.iWeaponIdx.ToString()].id;
                InitWeapon();

                for (int li_i = 1; li_i <= weaponSort_list.Count; li_i++)
                {
                    if (li_id == weaponSort_list[li_i.ToString()].id)
                    {
                        GLOBAL.iWeaponIdx = li_i;
                    }
                }

                SetWeaponPurchasedCheck();
                iLobbyIdx = DEFINE.LOBBY.WEAPON;
                // Scrolls the grid to the row-0 position, 0 * 162 + 369 = 369.
                gWeaponGrid.transform.localPosition = new Vector3(gWeaponGrid.transform.localPosition.x, (0 * 162) + 369, gWeaponGrid.transform.localPosition.z);
                SelectWeapon();
                Util.Utility.resetNGUITweens(gWeaponSelect, true);
                SoundMgr.Inst.PlaySFX(SOUND.SFX_BTN0);
                return;
            }


            // Lowers the popup flag raised by InitQuest, and resets the quest rows to zero
            // progress over their quotas. It clears the slider and shows the buttons again. The
            // round's score and coins are displayed again but not added.
            iLobbyIdx = DEFINE.LOBBY.RESULT;
            GLOBAL.bPopupShow = false;
            gTop.SetActive(true);
            gResult.SetActive(true);
            gGacha.SetActive(false);
            gRewardBtn.SetActive(false);
            gRewardFx.SetActive(false);
            lbQuestProgressText.SetActive(true);
            lbQuestProgressText2.SetActive(false);
            Util.Utility.resetNGUITweens(gComp, false);
            gComp.SetActive(false);
            Util.Utility.resetNGUITweens(gQuestBox, false);

            int li_quota = 0;
            // 결과화면말고 모드선택화면에서만 쓰이는 부분
            for (int li_i = 0; li_i < 3; li_i++ )
            {
                lbQuestNormal[li_i].text = JsonParser.ArrChallengeConfig[GLOBAL.iSelectChallengeList[li_i]].description;
                li_quota = JsonParser.ArrChallengeConfig[GLOBAL.iSelectChallengeList[li_i]].quota;
                lbQuestNumber1[li_i].text = "0";
                lbQuestNumber1_2[li_i].text = "0";
                lbQuestNumber2[li_i].text = li_quota.ToString();
                lbQuestClearNumber1[li_i].text = "0";
                lbQuestClearNumber2[li_i].text = li_quota.ToString();
                lbQuestNormalNumber1[li_i].text = "0";
                lbQuestNormalNumber2[li_i].text = li_quota.ToString();
                gQuestClear[li_i].SetActive(false);
                gAdbtn[li_i].SetActive(false);
                gQuestAni[li_i].SetActive(false);
                gQuestNormal[li_i].SetActive(true);
            }

            lbCoinResult.text = ELNOVO.util.Utils.formatNumber2(GameResult.lastGame.rewardCoins);
            lbScore.text = ELNOVO.util.Utils.formatNumber2(GameResult.lastGame.score);

            slQuest.value = 0f;
            lbQuestProgress.text = "0 / 3";
            SetCoin(true);


            gBtns.SetActive(true);
        }

        // 무기 보여줌.
        public void SelectWeapon(bool bFirst = true)
        {
            //보유한 무기 없으면 걍 랜덤뽑기 시작이니 첫번째 무기만 보여줌
            if(SendInfoMgr.Inst.iSelectWeaponId == 0)
            {
                // SelectWeapon reconciles GLOBAL.iWeaponIdx and the saved weapon id into one slot,
                // then fills the detail view. With no saved id, the first purchased slot becomes
                // current and its id is saved; if nothing is purchased, GLOBAL.iWeaponIdx stays
                // unchanged.
                for(int li_i = 0; li_i < weaponSort_list.Count; li_i++)
                {
                    if (GLOBAL.bWeaponoPurchasedList[weaponSort_list[(li_i + 1).ToString()].id] == true)
                    {
                        GLOBAL.iWeaponIdx = li_i + 1;
                        break;
                    }
                }

                SendInfoMgr.Inst.iSelectWeaponId = weaponSort_list[GLOBAL.iWeaponIdx.ToString()].id;
            }

            // Slot 0 means no slot has been chosen, so it is found from the saved id. It stays 0
            // if that id is not in the list.
            if (GLOBAL.iWeaponIdx == 0)
            {
                for (int li_i = 0; li_i < weaponSort_list.Count; li_i++)
                {
                    if (SendInfoMgr.Inst.iSelectWeaponId == weaponSort_list[(li_i+1).ToString()].id)
                    {
                        GLOBAL.iWeaponIdx = li_i + 1;
                        break;
                    }
                }
            }

            //보유했는지 체크
            if (bFirst)
            {
                //전에 사용한거랑 다르면 바꿈
                if (SendInfoMgr.Inst.iSelectWeaponId != weaponSort_list[GLOBAL.iWeaponIdx.ToString()].id)
                {
                    // On the first display the saved id wins over the slot index, and the last
                    // matching slot is taken.
                    for (int li_i = 1; li_i <= weaponSort_list.Count; li_i++)
                    {
                        if (SendInfoMgr.Inst.iSelectWeaponId == weaponSort_list[li_i.ToString()].id)
                        {
                            GLOBAL.iWeaponIdx = li_i;
                        }
                    }
                }
                // If that slot is not owned, selection falls back to weapon id 46 and its slot.
                if (GLOBAL.bWeaponoPurchasedList[weaponSort_list[GLOBAL.iWeaponIdx.ToString()].id] != true)
                {
                    SendInfoMgr.Inst.iSelectWeaponId = 46;

                    for (int li_i = 0; li_i < weaponSort_list.Count; li_i++)
                    {
                        if (SendInfoMgr.Inst.iSelectWeaponId == weaponSort_list[(li_i + 1).ToString()].id)
                        {
                            GLOBAL.iWeaponIdx = li_i + 1;
                            break;
                        }
                    }
                }
            }

            // Deselects the previous slot only when it is set (not 0) and differs from the current
            // one.
            if (GLOBAL.iPreWeaponIdx != GLOBAL.iWeaponIdx && GLOBAL.iPreWeaponIdx != 0)
            {
                gWeapons[GLOBAL.iPreWeaponIdx - 1].GetComponent<WeaponSlot>().SelectWeapon(false);
            }

            // gWeapons is 0-based while slot numbers start at 1, hence the - 1.
            gWeapons[GLOBAL.iWeaponIdx - 1].GetComponent<WeaponSlot>().SelectWeapon(true);


            Weapon_TableItem zItem = TableBaseMgr.Singleton._Weapon_Table.GetItemByID(weaponSort_list[GLOBAL.iWeaponIdx.ToString()].id);
            lbWeaponName.text = zItem.m_name_zh;
            lbWeaponDescription.text = zItem.m_description_zh;
            sprWeapon.spriteName = weaponSort_list[GLOBAL.iWeaponIdx.ToString()].lobby_asset;


            // 처리
            if (gStatusList != null)
            {
                // Old status icons are destroyed before up to four new ones are spawned, one per
                // factor value.
                for (int li_i = gStatusList.Count - 1; li_i > -1; li_i--)
                {
                    DestroyObject(gStatusList[li_i]);
                }

                gStatusList.Clear();
                gStatusList = null;
            }
            
            gStatusList = new List<GameObject>();
            // Each factor value maps to a prefab path through LoadWeaponPrefabName. "none" means
            // no icon for that factor.
            string zAssetName = LoadWeaponPrefabName(weaponSort_list[GLOBAL.iWeaponIdx.ToString()].factor_1_value);
            if (!zAssetName.Equals("none"))
            {
                gStatusList.Add(ELNOVO.util.Utils.LoadPrefab(gStatus, zAssetName, new Vector3(0f, 0f, 0f)));
            }

            zAssetName = LoadWeaponPrefabName(weaponSort_list[GLOBAL.iWeaponIdx.ToString()].factor_2_value);
            if (!zAssetName.Equals("none"))
            {
                gStatusList.Add(ELNOVO.util.Utils.LoadPrefab(gStatus, zAssetName, new Vector3(0f, 0f, 0f)));
            }

            zAssetName = LoadWeaponPrefabName(weaponSort_list[GLOBAL.iWeaponIdx.ToString()].factor_3_value);
            if (!zAssetName.Equals("none"))
            {
                gStatusList.Add(ELNOVO.util.Utils.LoadPrefab(gStatus, zAssetName, new Vector3(0f, 0f, 0f)));
            }

            zAssetName = LoadWeaponPrefabName(weaponSort_list[GLOBAL.iWeaponIdx.ToString()].factor_4_value);
            if (!zAssetName.Equals("none"))
            {
                gStatusList.Add(ELNOVO.util.Utils.LoadPrefab(gStatus, zAssetName, new Vector3(0f, 0f, 0f)));
            }

            // Icons start inactive while the grid is laid out, and SetStatus turns them on 0.005
            // seconds later.
            for (int li_i = 0; li_i < gStatusList.Count; li_i++ )
            {
                gStatusList[li_i].SetActive(false);
            }
            gStatus.GetComponent<UIGrid>().repositionNow = true;
            gStatus.GetComponent<UIGrid>().Reposition();

            StartCoroutine("SetStatus");

            for (int li_i = 0; li_i < 4; li_i++)
            {
                if (li_i == weaponSort_list[GLOBAL.iWeaponIdx.ToString()].rarity)
                {
                    gGrade[li_i].SetActive(true);
                }
                else
                {
                    gGrade[li_i].SetActive(false);
                }
            }

            // Every button starts on, and each ownership case below hides the ones it does not
            // use.
            gUnpurchased.SetActive(true);

            gPlayBtn.SetActive(true);
            gWatchBtn.SetActive(true);
            gWatchBtn2.SetActive(true);

            // Owned weapon id 46 hides Play and shows one watch button: gWatchBtn when an ad is
            // ready, gWatchBtn2 otherwise. Other owned weapons show only Play. Unowned weapons
            // show at half alpha with the lock and coin price, and no play or watch button.
            if (GLOBAL.bWeaponoPurchasedList[weaponSort_list[GLOBAL.iWeaponIdx.ToString()].id])
            {
                sprWeapon.alpha = 1f;
                gUnpurchased.SetActive(false);
                gLock.SetActive(false);

                if (weaponSort_list[GLOBAL.iWeaponIdx.ToString()].id == 46)
                {
                    if (GLOBAL.bAdReady)
                    {
                        gWatchBtn2.SetActive(false);
                    }
                    else
                    {
                        gWatchBtn.SetActive(false);
                    }

                    gPlayBtn.SetActive(false);
                }
                else
                {
                    gWatchBtn.SetActive(false);
                    gWatchBtn2.SetActive(false);
                }

            }
            else
            {
                sprWeapon.alpha = 0.5f;
                gPlayBtn.SetActive(false);
                gWatchBtn.SetActive(false);
                gWatchBtn2.SetActive(false);
                gLock.SetActive(true);
                lbPrice.text = ELNOVO.util.Utils.formatNumber2(weaponSort_list[GLOBAL.iWeaponIdx.ToString()].price_in_coins);
            }

            // On first display, scrolls the grid toward the selected row, where row = (slot - 1) /
            // 4. Rows 0 and 1 need no scroll; otherwise (row - 1) * 162 is added to the current y,
            // minus 162 on the last row. Slot 13 gives row 3 and +324, or +162 with 16 slots,
            // since (16 - 1) / 4 = 3 makes it the last row.
            if ((GLOBAL.iWeaponIdx - 1) / 4 > 1 && bFirst)
            {
                int li_temp = (((GLOBAL.iWeaponIdx - 1) / 4) - 1) * 162 + (int)gWeaponGrid.transform.localPosition.y;
                if ((GLOBAL.iWeaponIdx - 1) / 4 == (weaponSort_list.Count - 1) / 4)
                    li_temp -= 162;

                gWeaponGrid.transform.localPosition = new Vector3(gWeaponGrid.transform.localPosition.x, li_temp, gWeaponGrid.transform.localPosition.z);
            }

        }

        /// <summary>
        /// Turns on the icons spawned by SelectWeapon, 0.005 seconds after it repositioned the
        /// grid.
        /// </summary>
        private IEnumerator SetStatus()
        {
            yield return new WaitForSeconds(0.005f);
            for (int li_i = 0; li_i < gStatusList.Count; li_i++)
            {
                gStatusList[li_i].SetActive(true);
            }

        }

        /// <summary>
        /// Maps a weapon factor value from 0 to 17 to a status icon prefab path. Any other value
        /// returns "none", which SelectWeapon skips.
        /// </summary>
        private string LoadWeaponPrefabName(int _idx)
        {
            string zStr = "none";
            switch (_idx)
            {
                case 0:
                    zStr = "Lobby/Status/00_Trigger/Trigger_Charge";
                    break;
                case 1:
                    zStr = "Lobby/Status/00_Trigger/Trigger_Burst";
                    break;
                case 2:
                    zStr = "Lobby/Status/01_Shot/Shot_Multi";
                    break;
                case 3:
                    zStr = "Lobby/Status/01_Shot/Shot_Melee";
                    break;
                case 4:
                    zStr = "Lobby/Status/01_Shot/Shot_Bonus";
                    break;
                case 5:
                    zStr = "Lobby/Status/01_Shot/Shot_Spray";
                    break;
                case 6:
                    zStr = "Lobby/Status/01_Shot/Shot_Scatter";
                    break;
                case 7:
                    zStr = "Lobby/Status/01_Shot/Shot_Reflect";
                    break;
                case 8:
                    zStr = "Lobby/Status/02_Effect/Effect_Freeze";
                    break;
                case 9:
                    zStr = "Lobby/Status/02_Effect/Effect_Poison";
                    break;
                case 10:
                    zStr = "Lobby/Status/02_Effect/Effect_Critical";
                    break;
                case 11:
                    zStr = "Lobby/Status/02_Effect/Effect_Homing";
                    break;
                case 12:
                    zStr = "Lobby/Status/02_Effect/Effect_Pierce";
                    break;
                case 13:
                    zStr = "Lobby/Status/02_Effect/Effect_Sleep";
                    break;
                case 14:
                    zStr = "Lobby/Status/02_Effect/Effect_Attract";
                    break;
                case 15:
                    zStr = "Lobby/Status/02_Effect/Effect_Floating";
                    break;
                case 16:
                    zStr = "Lobby/Status/02_Effect/Effect_Explosive";
                    break;
                case 17:
                    zStr = "Lobby/Status/Random";
                    break;
                default:
                    //잘못된 번호가 들어왔을때 처리
                    break;
            }
            return zStr;
        }

        // 코인값 셋팅 
        public void SetCoin(bool bInit = false)
        {
            // Draws GLOBAL.iCoin in the top bar. bInit false also starts the coin effect, which is
            // used when coins arrive from an ad or a gacha coin draw.
            if (!bInit)
            {
                Prj.Manager.EffMgr.Inst.StartCoinEff();
            }
            

            lbCoin.text = ELNOVO.util.Utils.formatNumber2(GLOBAL.iCoin);


        }

        // 홈 버튼입장.
        public void TouchHome()
        {
            // TouchHome, TouchGetWeapon, TouchSpecialOffer, TouchWeaponBuyCash, TouchWeapon and
            // TouchFreeGift only play a button sound, and only when no popup is open.
            if(GLOBAL.bPopupShow)
            {
                return;
            }
            SoundMgr.Inst.PlaySFX(SOUND.SFX_BTN0);
        }

        // 게임 시작하는 곳으로...
        public void TouchStartSelect()
        {
            // Leaves the result panel for weapon selection. If GLOBAL.adCreatetime is more than
            // eight days old, an ad of type NONE is requested first.
            if (GLOBAL.bPopupShow)
            {
                return;
            }

            if(GLOBAL.adCreatetime.AddDays(8) < System.DateTime.Now)
            {
                AdsMgr.Inst.TouchShowVideo(DEFINE.AD.NONE);
            }
            
            gResult.SetActive(false);
            gWeaponSelect.SetActive(true);
            iLobbyIdx = DEFINE.LOBBY.WEAPON;

            // Same re-index by id as in ComebackGacha, because InitWeapon re-sorts the list. After the
            // first (tutorial) game no slot has been picked yet, so the saved weapon id is used.
            int li_id = GLOBAL.iWeaponIdx == 0 ? SendInfoMgr.Inst.iSelectWeaponId : weaponSort_list[GLOBAL.iWeaponIdx.ToString()].id;
            
            // InitWeapon re-sorts the list, so the slot is found again by the id read above.
            InitWeapon();

            for (int li_i = 1; li_i <= weaponSort_list.Count; li_i++)
            {
                if (li_id == weaponSort_list[li_i.ToString()].id)
                {
                    GLOBAL.iWeaponIdx = li_i;
                }
            }

            SelectWeapon();
            SoundMgr.Inst.PlaySFX(SOUND.SFX_BTN0);

            if (GLOBAL.bFirstSession)
            {
                Analytics.Inst.onFirstGameRetry();
            }
            //push
            if (GLOBAL.bDailyRewardShow == true)
            {
                // Lowers the popup flag so the daily-bonus popup, skipped when the lobby opened on
                // the result panel, can be shown here.
                GLOBAL.bPopupShow = false;
                Prj.Manager.PopupMgr.Inst.ShowPopup(DEFINE.POPUP.POPUP_DAILYBONUS, false);
            }
        }

        public void TouchGetWeapon()
        {
            if (GLOBAL.bPopupShow)
            {
                return;
            }
            SoundMgr.Inst.PlaySFX(SOUND.SFX_BTN0);
        }


        /// <summary>
        /// Needs no open popup and GLOBAL.bTouch. The weapon is drawn in EndAd once the RANDOM ad
        /// finishes.
        /// </summary>
        public void TouchRandomWeapon()
        {
            if (GLOBAL.bPopupShow)
            {
                return;
            }

            if (!GLOBAL.bTouch)
            {
                return;
            }

            AdsMgr.Inst.TouchShowVideo(DEFINE.AD.RANDOM);
        }

        // 게임 시작.
        public void TouchStartGame()
        {
            // Needs GLOBAL.bTouch, then clears it and the revive flag before switching to the game
            // scene, so a second tap is ignored.
            if (GLOBAL.bPopupShow)
            {
                return;
            }

            if(!GLOBAL.bTouch)
            {
                return;
            }

            GLOBAL.bRevived = false;
            GLOBAL.bTouch = false;
            SoundMgr.Inst.PlaySFX(SOUND.SFX_BTN0);

            Dictionary<string, object> datas = new Dictionary<string, object>();

            datas["WeaponID"] = weaponSort_list[GLOBAL.iWeaponIdx.ToString()].id;

            // The first session ends here: its start is reported as onStartSecondGame, and
            // bFirstSession turns false.
            if (GLOBAL.bFirstSession)
            {
                GLOBAL.bFirstSession = false;

                Analytics.Inst.onStartSecondGame(datas);
            }
            else
                Analytics.Inst.onGameStart(datas);

            // The chosen slot's id is saved so the next lobby visit can find the weapon by id
            // after slots are re-sorted.
            SendInfoMgr.Inst.iSelectWeaponId = weaponSort_list[GLOBAL.iWeaponIdx.ToString()].id;
            DataMgr.Inst.SaveData();
            SceneMgr.Inst.ChangeScene(DEFINE.SCENE.GAME);
        }

        public void TouchSpecialOffer()
        {
            if (GLOBAL.bPopupShow)
            {
                return;
            }
            SoundMgr.Inst.PlaySFX(SOUND.SFX_BTN0);
        }

        /// <summary>
        /// Plays the buy sound even when coins are short. With enough coins it deducts the price,
        /// marks the weapon owned, sets the slot to purchased and selected, saves weapon data and
        /// shows the purchase effect. The slot keeps its number until the list is next sorted.
        /// </summary>
        public void TouchWeaponBuyCoin()
        {
            if (GLOBAL.bPopupShow)
            {
                return;
            }
            SoundMgr.Inst.PlaySFX(SOUND.SFX_BUY);

            if (GLOBAL.iCoin >= weaponSort_list[GLOBAL.iWeaponIdx.ToString()].price_in_coins)
            {
                gUnpurchased.SetActive(false);
                gPlayBtn.SetActive(true);
                gWatchBtn.SetActive(false);
                gWatchBtn2.SetActive(false);
                gLock.SetActive(false);

                GLOBAL.iCoin -= weaponSort_list[GLOBAL.iWeaponIdx.ToString()].price_in_coins;
                GLOBAL.bWeaponoPurchasedList[weaponSort_list[GLOBAL.iWeaponIdx.ToString()].id] = true;
                gWeapons[GLOBAL.iWeaponIdx - 1].GetComponent<WeaponSlot>().SetPurchasedSelect(true);

                DataMgr.Inst.SaveWeaponData();
                sprWeapon.alpha = 1f;
                gPurchasedEff.SetActive(true);
                Util.Utility.resetNGUITweensSelf(gPurchasedEff);
                SetCoin(true);
            }


        }

        public void TouchWeaponBuyCash()
        {
            if (GLOBAL.bPopupShow)
            {
                return;
            }
            SoundMgr.Inst.PlaySFX(SOUND.SFX_BUY);
        }

        // 리스상황을 보여주는 부분.
        public void TouchFunction()
        {
            // Opens the config popup with a button sound, but only when no popup is already open;
            // TouchCoinShop below does the same for the coin shop.
            if(!GLOBAL.bPopupShow)
            {
                Prj.Manager.PopupMgr.Inst.ShowPopup(DEFINE.POPUP.POPUP_CONFIG, false);
                SoundMgr.Inst.PlaySFX(SOUND.SFX_BTN0);
            }
        }

        public void TouchCoinShop()
        {
            if(!GLOBAL.bPopupShow)
            {
                Prj.Manager.PopupMgr.Inst.ShowPopup(DEFINE.POPUP.POPUP_COINSHOP, false);
                SoundMgr.Inst.PlaySFX(SOUND.SFX_BTN0);
            }

        }

        // 전단계로 돌아감
        public void TouchBack()
        {
            // 안 사고 가는 경우.
            if(GLOBAL.bPopupShow)
            {
                return;
            }

            // Back goes to the main scene only from weapon selection; on other panels it does
            // nothing.
            if (iLobbyIdx == DEFINE.LOBBY.WEAPON)
            {
                SoundMgr.Inst.PlaySFX(SOUND.SFX_BTN0);
                SceneMgr.Inst.ChangeScene(DEFINE.SCENE.MAIN);
            }
            else
            {

            }
        }

        public void TouchWeapon()
        {
            if (GLOBAL.bPopupShow)
            {
                return;
            }
            SoundMgr.Inst.PlaySFX(SOUND.SFX_BTN0);
        }

        /// <summary>
        /// The tapped button's GameObject name must be the challenge index as an integer, "0" to
        /// "2", or int.Parse throws. The index waits in iSkipQuestIdx for EndAd.
        /// </summary>
        public void TouchSkipQuest(GameObject _go)
        {
            if (GLOBAL.bPopupShow)
            {
                return;
            }

            if (!GLOBAL.bTouch)
            {
                return;
            }

            SoundMgr.Inst.PlaySFX(SOUND.SFX_BTN0);

            iSkipQuestIdx = int.Parse(_go.name);
            AdsMgr.Inst.TouchShowVideo(DEFINE.AD.QUEST);
        }

        /// <summary>
        /// Each tap spends one GLOBAL.iRewardCoin use before the ad plays, and the button hides
        /// when the count reaches 0. With the 20 uses set by the daily draw, 20 taps are allowed.
        /// </summary>
        public void TouchFreeCoin()
        {
            if (GLOBAL.bPopupShow)
            {
                return;
            }

            if (!GLOBAL.bTouch)
            {
                return;
            }
            if (GLOBAL.iRewardCoin <= 0)
            {
                return;
            }
            GLOBAL.iRewardCoin--;
            SoundMgr.Inst.PlaySFX(SOUND.SFX_BTN0);

            if (GLOBAL.iRewardCoin <= 0)
            {
                gFreeCoin.SetActive(false);
            }
            AdsMgr.Inst.TouchShowVideo(DEFINE.AD.COIN);
        }

        public void TouchFreeGift()
        {
            if (GLOBAL.bPopupShow)
            {
                return;
            }
            SoundMgr.Inst.PlaySFX(SOUND.SFX_BTN0);
        }

        /// <summary>
        /// Reports leaderboard access and raises the ranking flag in SaveData.
        /// </summary>
        public void TouchRank()
        {
            if (GLOBAL.bPopupShow)
            {
                return;
            }

            Analytics.Inst.onLeaderboardsAccessed();

            SoundMgr.Inst.PlaySFX(SOUND.SFX_BTN0);

            SaveData.Inst.ranking = 1;
        }

        /// <summary>
        /// Toggles the score-share panel. TouchShareGatchaOpen below does the same for the gacha
        /// share panel, without the popup check.
        /// </summary>
        public void TouchShareScoreOpen()
        {
            if (GLOBAL.bPopupShow)
            {
                return;
            }

            if (!gBtnShareScore.activeSelf)
            {
                gBtnShareScore.SetActive(true);
            }
            else
            {
                gBtnShareScore.SetActive(false);
            }
        }

        public void TouchShareGatchaOpen()
        {
            if (!gBtnShareGacha.activeSelf)
            {
                gBtnShareGacha.SetActive(true);
            }
            else
            {
                gBtnShareGacha.SetActive(false);
            }
        }

        /// <summary>
        /// After a gacha that unlocked a weapon, the round's weapon sits at GLOBAL.iPreWeaponIdx,
        /// because the draw moved GLOBAL.iWeaponIdx. Slot 0 means none and gives id 0.
        /// </summary>
        public void TouchShareScore(GameObject _go)
        {
            if (GLOBAL.bPopupShow)
            {
                return;
            }

            int zWeaponIdx = 1;
            if(bGacha)
            {
                zWeaponIdx = GLOBAL.iPreWeaponIdx;
            }
            else
            {
                zWeaponIdx = GLOBAL.iWeaponIdx;
            }

            int[] zArr = new int[2];
            zArr[0] = GameResult.lastGame.score;

            if (zWeaponIdx == 0)
            {
                zArr[1] = 0;
            }
            else
            {
                zArr[1] = weaponSort_list[zWeaponIdx.ToString()].id;
            }

            SaveData.Inst.share = 1;

            gBtnShareScore.SetActive(false);
        }

        public void TouchShareGatcha(GameObject _go)
        {
            int[] zArr = new int[1];
            zArr[0] = iGetGatchIdx;

            gBtnShareGacha.SetActive(false);
        }

        /// <summary>
        /// Receives the finished ad's type. Failure only re-enables touches; the COIN, QUEST and
        /// RANDOM success branches also set GLOBAL.bTouch back to true.
        /// </summary>
        public void EndAd(DEFINE.AD _iType, bool bSucess = true)
        {
            // 광고시청 동영상 완료후 처리.
            if (bSucess)
            {
                switch (_iType)
                {
                    case DEFINE.AD.COIN:
                        SoundMgr.Inst.PlaySFX(SOUND.SFX_COIN);
                        // The free-coin ad adds DEFINE.AD_SHOP_COIN, shows the amount, refreshes
                        // the label with the coin effect and saves.
                        GLOBAL.iCoin += DEFINE.AD_SHOP_COIN;
                        lbAdCoinGet.text = DEFINE.AD_SHOP_COIN.ToString();
                        SetCoin();
                        GLOBAL.bTouch = true;
                        DataMgr.Inst.SaveData();

                        break;
                    case DEFINE.AD.QUEST:
                        GLOBAL.bTouch = true;
                        // Re-runs the result screen with the skipped challenge counted as done.
                        // Coins are not added again, because the index passed is not -1.
                        InitQuest(iSkipQuestIdx);
                        break;
                    case DEFINE.AD.RANDOM:
                        List<int> zArr = new List<int>();

                        // Reversed weights 1, 3, 6, 0 for rarity 0 to 3, so rarity 2 weighs most
                        // and 3 never drops. Unlike TouchGoGacha, the pool holds weapon ids,
                        // leaves out owned weapons and id 46, and keeps id 26. One unowned weapon
                        // each of rarity 0 and 2 gives 7 entries, six of them the rarity-2 id.
                        int[] zRandomChance = new int[] { 1, 3, 6, 0 };

                        for (int li_i = 1; li_i < DEFINE.MAX_WEAPON + 1; li_i++)
                        {
                            for (int li_j = 0; li_j < 4; li_j++)
                            {
                                if (weaponSort_list[li_i.ToString()].rarity == li_j)
                                {
                                    for (int li_k = 0; li_k < zRandomChance[li_j]; li_k++)
                                    {
                                        if (weaponSort_list[li_i.ToString()].id != 46 && !GLOBAL.bWeaponoPurchasedList[weaponSort_list[li_i.ToString()].id])
                                        {
                                            zArr.Add(weaponSort_list[li_i.ToString()].id);
                                        }
                                    }
                                }
                            }
                        }

                        // If every eligible weapon is already owned, the pool is rebuilt with
                        // owned weapons included, still without id 46.
                        if (zArr.Count == 0)
                        {
                            for (int li_i = 1; li_i < DEFINE.MAX_WEAPON + 1; li_i++)
                            {
                                for (int li_j = 0; li_j < 4; li_j++)
                                {
                                    if (weaponSort_list[li_i.ToString()].rarity == li_j)
                                    {
                                        for (int li_k = 0; li_k < zRandomChance[li_j]; li_k++)
                                        {
                                            if (weaponSort_list[li_i.ToString()].id != 46)
                                            {
                                                zArr.Add(weaponSort_list[li_i.ToString()].id);
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        ELNOVO.util.Utils.Shuffle(zArr);
                        // After the shuffle, the first entry is the drawn id.
                        // GLOBAL.iWeaponRandomIdx holds a weapon id, not a slot number, for the
                        // random-weapon popup.
                        GLOBAL.iWeaponRandomIdx = zArr[0];
                        GLOBAL.bTouch = true;

                        Prj.Manager.PopupMgr.Inst.ShowPopup(DEFINE.POPUP.POPUP_RANDOMWEAPON, false);
                        break;
                    default:
                        break;
                }
            }
            else
            {
                GLOBAL.bTouch = true;
            }
        }
    }
}
