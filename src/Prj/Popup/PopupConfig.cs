/*
 * Settings popup. It toggles the BGM and SFX flags and saves them with SaveOption, and it sets the
 * achievement, like and rate flags in SaveData. For like and rate it logs analytics and then opens
 * an external page. gBgm and gSfx are two-element pairs whose visible element matches the flag.
 */
using UnityEngine;

namespace Prj.Popup
{
	public class PopupConfig : BasePopup
	{
		public GameObject[] gBgm;
		public GameObject[] gSfx;

		public override void OnShowPopup(bool callback) {
			
			base.OnShowPopup(callback);

			SetBgm();
			SetSfx();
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

		public void TouchBgm() {
			Debug.Log("TouchBgm");
			// The flag flips first, so SetBgm and the play-or-stop choice below see the new value;
			// the track started is the lobby one.
			ELNOVO.Global.GLOBAL.bBGM = !ELNOVO.Global.GLOBAL.bBGM;

			ELNOVO.Manager.SoundMgr.Inst.PlaySFX(ELNOVO.Global.SOUND.SFX_BTN0);

			SetBgm();

			if (ELNOVO.Global.GLOBAL.bBGM) {
				ELNOVO.Manager.SoundMgr.Inst.PlayBGM(ELNOVO.Global.SOUND.BGM_LOBBY);
			} else {
				ELNOVO.Manager.SoundMgr.Inst.StopBGM();
			}

			ELNOVO.Manager.DataMgr.Inst.SaveOption();
		}

		public void TouchSfx() {
			Debug.Log("TouchSfx");
			ELNOVO.Global.GLOBAL.bSFX = !ELNOVO.Global.GLOBAL.bSFX;

			ELNOVO.Manager.SoundMgr.Inst.PlaySFX(ELNOVO.Global.SOUND.SFX_BTN0);

			SetSfx();

			ELNOVO.Manager.DataMgr.Inst.SaveOption();
		}


		/// <summary>
		/// Only records the flag and plays the button sound.
		/// </summary>
		public void TouchAchievement () {
			Debug.Log("TouchAchievement");
			ELNOVO.Manager.SoundMgr.Inst.PlaySFX(ELNOVO.Global.SOUND.SFX_BTN0);

			ELNOVO.Game.SaveData.Inst.achivement = 1;
		}

		public void TouchLike () {
			Debug.Log("TouchLike");

			ELNOVO.Game.SaveData.Inst.like = 1;
			ELNOVO.Manager.SoundMgr.Inst.PlaySFX(ELNOVO.Global.SOUND.SFX_BTN0);

			ELNOVO.Platform.Analytics.Inst.onAppLikeAccessed();

			// Opens the address held in the URLs constant outside the app.
			Application.OpenURL(ELNOVO.Global.URLs.FACEBOOK);
		}

		public void TouchRate () {
			Debug.Log("TouchRate");

			ELNOVO.Game.SaveData.Inst.rate = 1;
			ELNOVO.Manager.SoundMgr.Inst.PlaySFX(ELNOVO.Global.SOUND.SFX_BTN0);

			ELNOVO.Platform.Analytics.Inst.onAppRatingAccessed();

			Application.OpenURL(ELNOVO.Global.URLs.RATE_AND);
		}

		public void TouchExit() {
			Debug.Log("TouchExit");
			ELNOVO.Manager.SoundMgr.Inst.PlaySFX(ELNOVO.Global.SOUND.SFX_BTN0);
			// Closes through PopupMgr instead of destroying the popup directly.
			Prj.Manager.PopupMgr.Inst.HidePopup(false);
		}

		/// <summary>
		/// Index 1 is shown when the flag is on and index 0 when it is off; e.g. bBGM true
		/// activates gBgm[1] and hides gBgm[0].
		/// </summary>
		void SetBgm() {
            gBgm[ELNOVO.Global.GLOBAL.bBGM ? 1 : 0].SetActive(true);
            gBgm[!ELNOVO.Global.GLOBAL.bBGM ? 1 : 0].SetActive(false);
		}

		void SetSfx() {
			gSfx[ELNOVO.Global.GLOBAL.bSFX ? 1 : 0].SetActive(true);
			gSfx[!ELNOVO.Global.GLOBAL.bSFX ? 1 : 0].SetActive(false);
		}
	}
}
