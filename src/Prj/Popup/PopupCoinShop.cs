/*
 * Coin shop popup. On show it fills in the tier prices and the current coin total, and it shows
 * the ad button that matches whether an ad is ready. A successful ad adds AD_SHOP_COIN coins and
 * saves. It then refreshes the lobby counter or plays the coin effect, and finally updates this
 * popup's label.
 */
using System;
using UnityEngine;
using Prj.Manager;
using Prj.Lobby;

namespace Prj.Popup
{
	public class PopupCoinShop : BasePopup
	{
		public UILabel[] lbCoinValue;
		public UILabel lbCoin;

		public GameObject gCoin;

        public GameObject[] gAdBtn;

		public override void OnShowPopup(bool callback) {

			base.OnShowPopup(callback);

			// Label i shows COIN_TIER[i], so COIN_TIER needs at least as many entries as
			// lbCoinValue.
			for (int i = 0; i < lbCoinValue.Length; ++i) {
				lbCoinValue[i].text = ELNOVO.util.Utils.formatNumber2(ELNOVO.Global.DEFINE.COIN_TIER[i]);
			}

			gCoin.SetActive(true);

			// gAdBtn[0] stays visible when an ad is ready, and gAdBtn[1] otherwise.
			if (ELNOVO.Global.GLOBAL.bAdReady) {
				gAdBtn[1].SetActive(false);
			} else {
				gAdBtn[0].SetActive(false);
			}

			SetCoin();
        }

        /// <summary>
        /// This override is empty, so the base scale reset and touch enable do not run for this
        /// popup.
        /// </summary>
        public override void EndShowPopup() {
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

        //광고
        public void ReturnAd(bool _bSuccess) {
            // A failed ad changes nothing.
            if (!_bSuccess) return;
            ELNOVO.Global.GLOBAL.iCoin += ELNOVO.Global.DEFINE.AD_SHOP_COIN;

			ELNOVO.Manager.DataMgr.Inst.SaveData();
			ELNOVO.Manager.SoundMgr.Inst.PlaySFX(ELNOVO.Global.SOUND.SFX_COIN);

			if (ELNOVO.Global.GLOBAL.CurrentSceneIdx == ELNOVO.Global.DEFINE.SCENE.LOBBY) {
				GameObject.Find("Lobby").GetComponent<LobbyMgr>().SetCoin(false);
			} else {
				StartCoinEff();
			}

			SetCoin();
		}

		//코인 상점 코인 이펙 시작
		public void StartCoinEff() {
			EffMgr.Inst.StartCoinEff();
		}

		//로비 현재 코인 갱신
		public void SetCoin() {
			lbCoin.text = ELNOVO.util.Utils.formatNumber2(ELNOVO.Global.GLOBAL.iCoin);
		}

		/// <summary>
		/// Ignored while touch is locked.
		/// </summary>
		public void TouchClose() {
			if (!ELNOVO.Global.GLOBAL.bTouch)
				return;

			ELNOVO.Manager.SoundMgr.Inst.PlaySFX(ELNOVO.Global.SOUND.SFX_BTN0);
			PopupMgr.Inst.HidePopup(false);
		}

		public void TouchBuyCoin(GameObject _go) {
			if (!ELNOVO.Global.GLOBAL.bTouch)
				return;

			// The button's GameObject name must be an integer string, or Int32.Parse throws. Touch
			// stays locked after iIapIdx is recorded.
			int iIdx = Int32.Parse(_go.name);

			ELNOVO.Global.GLOBAL.bTouch = false;
			ELNOVO.Global.GLOBAL.iIapIdx = iIdx;
		}

		//광고로 코인 구매
		public void TouchAd() {
			if (!ELNOVO.Global.GLOBAL.bTouch)
				return;

			ELNOVO.Manager.SoundMgr.Inst.PlaySFX(ELNOVO.Global.SOUND.SFX_BTN0); 
			AdsMgr.Inst.TouchShowVideo(ELNOVO.Global.DEFINE.AD.COINSHOP);
		}
	}
}
