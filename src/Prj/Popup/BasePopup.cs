/*
 * Base class for the popups. OnSetPopupButton caches the transform in m_Trans, which subclass
 * OnSetPopupData uses, so it must run first. Showing sets GLOBAL.bPopupShow, parks the popup at
 * STARTPOS and plays the popup sound. Both hide paths re-enable touch, clear bPopupShow and
 * destroy the GameObject.
 */
using UnityEngine;
using Prj.Manager;


namespace Prj.Popup
{
	public class BasePopup : MonoBehaviour {
		public delegate void OnDelegateShowCallBack();

		public OnDelegateShowCallBack ShowDelegate;
		public OnDelegateShowCallBack HideDelegate;

		protected Transform m_Trans;

		public ELNOVO.Global.DEFINE.POPUP type;

		bool ShowCallBack = false;
		bool HideCallBack = false;

		public virtual void OnSetPopupData() {

		}

		public virtual void OnSetPopupButton() {
			m_Trans = transform;
		}


		/// <summary>
		/// The callback argument is not read here, and bTouch ends as true.
		/// </summary>
		public virtual void OnShowPopup(bool callback) {
			ELNOVO.Global.GLOBAL.bPopupShow = true;
			ELNOVO.Global.GLOBAL.bTouch = false;

			gameObject.transform.localPosition = ELNOVO.Global.DEFINE.STARTPOS;

			ELNOVO.Global.GLOBAL.bTouch = true;

			ELNOVO.Manager.SoundMgr.Inst.PlaySFX(ELNOVO.Global.SOUND.SFX_POPUP0);
		}

		/// <summary>
		/// Sets the popup to its full scale and re-enables touch.
		/// </summary>
		public virtual void EndShowPopup() {
			gameObject.transform.localScale = new Vector3(ELNOVO.Global.DEFINE.POPUP_SCALE_MAX, ELNOVO.Global.DEFINE.POPUP_SCALE_MAX, ELNOVO.Global.DEFINE.POPUP_SCALE_MAX);
			ELNOVO.Global.GLOBAL.bTouch = true;
		}

		public virtual void OnHidePopup(bool callback) {
			ELNOVO.Global.GLOBAL.bTouch = false;

			EndHidePopup();
		}

		public virtual void OnHidePopupNow(bool callback) {
			ELNOVO.Global.GLOBAL.bTouch = true;
			ELNOVO.Global.GLOBAL.bPopupShow = false;
			Destroy(gameObject);
		}

		private void EndHidePopup() {
			ELNOVO.Global.GLOBAL.bTouch = true;
			ELNOVO.Global.GLOBAL.bPopupShow = false;
			Destroy(gameObject);
		}

		public virtual void OnUpdatePopup() {

		}
	}
}
