/*
 * Confirms quitting the app. TouchClose plays the click and hides the popup through PopupMgr,
 * while TouchExit plays the click and calls Application.Quit. OnSetPopupData parks the popup at
 * DEFINE.STARTPOS, disables it and registers the callbacks, and OnHideCallBack repeats the park
 * and disable after each hide.
 */
using UnityEngine;

namespace Prj.Popup
{
    public class PopupExit : BasePopup
    {
        public override void OnShowPopup(bool callback)
        {
            base.OnShowPopup(callback);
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

            // OnHideCallBack goes in as HideDelegate, so a hidden popup is moved back to STARTPOS
            // and disabled, ready for its next show.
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

        public void TouchExit()
        {
            Debug.Log("TouchClose");
            ELNOVO.Manager.SoundMgr.Inst.PlaySFX(ELNOVO.Global.SOUND.SFX_BTN0);
            // Application.Quit is ignored in the Unity editor, so this path only ends the app in a
            // build.
            Application.Quit();
        }
    }
}
