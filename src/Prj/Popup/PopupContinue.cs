/*
 * Game-over popup that offers a continue. Showing it pauses the game, picks layout A or B from the
 * parity of GLOBAL.iClientGroup and finds its labels by scene name. It fills in the current and
 * best score and the three chosen challenges, then starts a countdown from 10. GoGameOver ticks
 * once per real second and sends the player to the lobby when the count runs out. A continue is
 * paid with an ad, which halts the countdown until FailAd resumes it, or with 250 coins.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ELNOVO.Global;
using ELNOVO.Game;
using ELNOVO.Manager;
using Prj.Networks;
using Prj.Manager;
using ELNOVO.util;

using Game;

namespace Prj.Popup {
    public class PopupContinue : BasePopup {
		/// <summary>
		/// Countdown label, looked up by name each time the popup is shown.
		/// </summary>
		UILabel lbCount;

		int iCount;

		/// <summary>
		/// While this is true, GoGameOver keeps waiting without lowering iCount.
		/// </summary>
		bool bPause = false;

        public GameObject gTypeA;
        public UILabel lbCoin;
        UILabel lbCurScore;
        UILabel lbBestScore;

        public GameObject gTypeB;

		public GameObject[] gAdBtnA;
		public GameObject[] gAdBtnB;

        GameObject gScoreView;
        GameObject gQuestView;

        public UILabel[] lbQuestClear;
        public UILabel[] lbQuestNormal;
        public UILabel[] lbQuestNormalNumber1;
        public UILabel[] lbQuestNormalNumber2;
        public UILabel[] lbQuestClearNumber1;
        public UILabel[] lbQuestClearNumber2;
        public GameObject[] gQuestNormal;
        public GameObject[] gQuestClear;

        public UILabel[] lbQuestClear2;
        public UILabel[] lbQuestNormal2;
        public UILabel[] lbQuestNormalNumber2_1;
        public UILabel[] lbQuestNormalNumber2_2;
        public UILabel[] lbQuestClearNumber2_1;
        public UILabel[] lbQuestClearNumber2_2;
        public GameObject[] gQuestNormal2;
        public GameObject[] gQuestClear2;

        /// <summary>
        /// 0 for layout A and 1 for layout B; it selects which quest label arrays SetQuest fills
        /// and which ContinueType is reported.
        /// </summary>
        int iType;

        public override void OnShowPopup( bool callback ) {
            base.OnShowPopup( callback );

			bPause = false;

			GameControl.requestPause();

            // Odd groups get layout B and even ones layout A; e.g. group 3 shows B and group 4
            // shows A. Only layout A sets lbCoin.
            if ( GLOBAL.iClientGroup % 2 == 1 ) {
                iType = 1;
                gTypeA.SetActive( false );
                lbCount = GameObject.Find( "Label_CoinB" ).GetComponent<UILabel>();
                lbCurScore = GameObject.Find( "Label_Score_B" ).GetComponent<UILabel>();
                lbBestScore = GameObject.Find( "Label_Best_B" ).GetComponent<UILabel>();
                gScoreView = GameObject.Find( "ScoreViewB" );
                gQuestView = GameObject.Find( "QuestViewB" );

				// The first ad button stays when an ad is ready, and the second otherwise.
				if (GLOBAL.bAdReady) {
					gAdBtnB[1].SetActive(false);
				} else {
					gAdBtnB[0].SetActive(false);
				}

            } else {
                iType = 0;
                gTypeB.SetActive( false );
                lbCount = GameObject.Find( "Label_CoinA" ).GetComponent<UILabel>();
                lbCurScore = GameObject.Find( "Label_Score_A" ).GetComponent<UILabel>();
                lbBestScore = GameObject.Find( "Label_Best_A" ).GetComponent<UILabel>();
                gScoreView = GameObject.Find( "ScoreViewA" );
                gQuestView = GameObject.Find( "QuestViewA" );

				if (GLOBAL.bAdReady) {
					gAdBtnA[1].SetActive(false);
				} else {
					gAdBtnA[0].SetActive(false);
				}

                lbCoin.text = Utils.formatNumber2( GLOBAL.iCoin );
            }

            lbCurScore.text = Utils.formatNumber2( GameResult.lastGame.score );
            // The best score shown is the larger of the stored best and this game's score; e.g.
            // best 500 and score 620 shows 620.
            lbBestScore.text = Utils.formatNumber2( ( GLOBAL.iBestScore > GameResult.lastGame.score ) ? GLOBAL.iBestScore : GameResult.lastGame.score ) ;
			// Starting from 10, the label reads 9 down to 0 over ten real seconds; the eleventh
			// tick takes iCount to -1 and leaves for the lobby.
			iCount = 10;
            lbCount.text = iCount.ToString();

            // When all three challenges are done the score view stays visible; otherwise the quest
            // view does.
            if ( bCompletedChallenge() ) {
                gQuestView.SetActive( false );
            } else {
                gScoreView.SetActive( false );
            }

            SetQuest();

            // Started by name so that StopCoroutine("GoGameOver") can halt it.
            StartCoroutine ("GoGameOver");
		}

        public override void OnHidePopup(bool callback) {
            base.OnHidePopup(callback);
        }

        public override void OnHidePopupNow(bool callback) {
            base.OnHidePopupNow(callback);
        }

        public override void OnUpdatePopup() {
            base.OnUpdatePopup();
        }

        public override void OnSetPopupData() {
            base.OnSetPopupData();

            ShowDelegate = OnShowCallBack;
            HideDelegate = OnHideCallBack;

            m_Trans.localPosition = ELNOVO.Global.DEFINE.STARTPOS;
            gameObject.SetActive(false);
        }

        public override void OnSetPopupButton() {
            base.OnSetPopupButton();
        }

        void OnShowCallBack() {
        }

        void OnHideCallBack() {
            m_Trans.localPosition = ELNOVO.Global.DEFINE.STARTPOS;
            gameObject.SetActive(false);
        }

        public void TouchClose() {
            Debug.Log("TouchClose");
            if (!ELNOVO.Global.GLOBAL.bTouch)
                return;

            // Locks touch before leaving, so a second tap during the scene change hits the guard
            // above.
            ELNOVO.Global.GLOBAL.bTouch = false;

            ELNOVO.Manager.SoundMgr.Inst.PlaySFX(ELNOVO.Global.SOUND.SFX_BTN0);

            // The Popup Elements object is destroyed before the popup hides and the scene changes.
            Destroy(GameObject.Find("Popup Elements"));

            Prj.Manager.PopupMgr.Inst.HidePopup(false);
            ELNOVO.Manager.SceneMgr.Inst.ChangeScene(ELNOVO.Global.DEFINE.SCENE.LOBBY);
        }

        public void TouchContinue() {
			// Halts the countdown while the ad plays; FailAd is what restarts it.
			bPause = true;
			StopCoroutine("GoGameOver");

            ELNOVO.Manager.SoundMgr.Inst.PlaySFX(ELNOVO.Global.SOUND.SFX_BTN0);
            AdsMgr.Inst.TouchShowVideo(ELNOVO.Global.DEFINE.AD.CONTINUE);

			Dictionary<string, object> param = new Dictionary<string, object>();
			// ContinueType 0 means an ad continue from layout B and 1 from layout A; coin
			// continues report 2.
			if (iType == 1) {
				param["ContinueType"] = 0;
			} else {
				param["ContinueType"] = 1;
			}

			ELNOVO.Platform.Analytics.Inst.onGameContinued(param);
		}

        public void TouchContinueCoin() {

			Dictionary<string, object> param = new Dictionary<string, object>();
			param["ContinueType"] = 2;

			ELNOVO.Platform.Analytics.Inst.onGameContinued(param);

			ELNOVO.Manager.SoundMgr.Inst.PlaySFX(ELNOVO.Global.SOUND.SFX_BTN0);

            // A coin continue costs 250; with fewer coins it falls through to TouchClose and
            // returns to the lobby.
            if ( GLOBAL.iCoin >= 250 ) {
				GLOBAL.iCoin -= 250;
                lbCoin.text = Utils.formatNumber2( GLOBAL.iCoin );

                ContinueGame();
            } else {
                TouchClose();
            }
        }



        public void TouchCoin() {

        }

        //퀘스트 모두 수행했나 확인
        bool bCompletedChallenge() {
            bool bData = true;

            for ( int i = 0; i < 3; ++i ) {
                if ( !GameResult.lastGame.challenges[i].isCompleted && !GLOBAL.bChallengeList[GameResult.lastGame.challenges[i].challengeConfig.challengeID] ) {
                    bData = false;
                }
            }
            return bData;
        }

        /// <summary>
        /// Fills three quest rows from ArrChallengeConfig, keyed by GLOBAL.iSelectChallengeList[i].
        /// Progress is capped at the quota; e.g. progress 7 of quota 5 shows 5 / 5, and progress 3
        /// shows 3 / 5.
        /// </summary>
        void SetQuest() {
            int iVal1, iVal2;

            for ( int i = 0; i < 3; ++i ) {

                if ( iType == 0 ) {
                    lbQuestClear[i].text = JsonParser.ArrChallengeConfig[GLOBAL.iSelectChallengeList[i]].description;
                    lbQuestNormal[i].text = JsonParser.ArrChallengeConfig[GLOBAL.iSelectChallengeList[i]].description;

                    iVal1 = GameResult.lastGame.challenges[i].progress < JsonParser.ArrChallengeConfig[GLOBAL.iSelectChallengeList[i]].quota ? GameResult.lastGame.challenges[i].progress : JsonParser.ArrChallengeConfig[GLOBAL.iSelectChallengeList[i]].quota;
                    iVal2 = JsonParser.ArrChallengeConfig[GLOBAL.iSelectChallengeList[i]].quota;

                    lbQuestNormalNumber1[i].text = iVal1.ToString();
                    lbQuestNormalNumber2[i].text = iVal2.ToString();
                    lbQuestClearNumber1[i].text = iVal1.ToString();
                    lbQuestClearNumber2[i].text = iVal2.ToString();
                    // Both label sets are filled; then the clear row stays for finished challenges
                    // and the normal row stays otherwise.
                    if ( GameResult.lastGame.challenges[i].isCompleted || GLOBAL.bChallengeList[GameResult.lastGame.challenges[i].challengeConfig.challengeID] ) {
                        gQuestNormal[i].SetActive( false );
                    } else {
                        gQuestClear[i].SetActive( false );
                    }
                } else {
                    lbQuestClear2[i].text = JsonParser.ArrChallengeConfig[GLOBAL.iSelectChallengeList[i]].description;
                    lbQuestNormal2[i].text = JsonParser.ArrChallengeConfig[GLOBAL.iSelectChallengeList[i]].description;

                    iVal1 = GameResult.lastGame.challenges[i].progress < JsonParser.ArrChallengeConfig[GLOBAL.iSelectChallengeList[i]].quota ? GameResult.lastGame.challenges[i].progress : JsonParser.ArrChallengeConfig[GLOBAL.iSelectChallengeList[i]].quota;
                    iVal2 = JsonParser.ArrChallengeConfig[GLOBAL.iSelectChallengeList[i]].quota;

                    lbQuestNormalNumber2_1[i].text = iVal1.ToString();
                    lbQuestNormalNumber2_2[i].text = iVal2.ToString();
                    lbQuestClearNumber2_1[i].text = iVal1.ToString();
                    lbQuestClearNumber2_2[i].text = iVal2.ToString();
                    if ( GameResult.lastGame.challenges[i].isCompleted || GLOBAL.bChallengeList[GameResult.lastGame.challenges[i].challengeConfig.challengeID] ) {
                        gQuestNormal2[i].SetActive( false );
                    } else {
                        gQuestClear2[i].SetActive( false );
                    }
                }
            }
        }

        /// <summary>
        /// Reached from TouchContinueCoin after the 250 coins are taken.
        /// </summary>
        public void ContinueGame() {
            Prj.Manager.PopupMgr.Inst.HidePopup(false);
            GLOBAL.bRevived = true;

            GameControl.requestRevive();
        }

		/// <summary>
		/// Resumes the countdown from the current iCount rather than restarting at 10.
		/// </summary>
		public void FailAd() {
			Debug.Log("FailAd");

			bPause = false;
			StartCoroutine ("GoGameOver");

		}

		/// <summary>
		/// Each run waits one real second, then either leaves for the lobby or starts a fresh run
		/// by name and ends; stopping by name breaks this chain.
		/// </summary>
		IEnumerator GoGameOver() {
			yield return StartCoroutine(WaitForRealSeconds(1f));
			Debug.Log("GoGameOver");
			if (!bPause)
				--iCount;

			if (iCount < 0) {
				Destroy(GameObject.Find("Popup Elements"));

				Prj.Manager.PopupMgr.Inst.HidePopup(false);
				ELNOVO.Manager.SceneMgr.Inst.ChangeScene(ELNOVO.Global.DEFINE.SCENE.LOBBY);
			} else {
				lbCount.text = iCount.ToString();
				StartCoroutine ("GoGameOver");
			}

		}

		/// <summary>
		/// Uses Time.realtimeSinceStartup so the wait still advances when Time.timeScale is zero.
		/// </summary>
		IEnumerator WaitForRealSeconds(float delay) {
			float start = Time.realtimeSinceStartup;

			while (Time.realtimeSinceStartup < start + delay) {
				yield return null;
			}
		}
	}
}
