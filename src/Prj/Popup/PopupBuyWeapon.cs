/*
 * Popup with no behaviour of its own beyond BasePopup; setup wires the show and hide callbacks and
 * parks it, inactive, at STARTPOS.
 */
using UnityEngine;
using Prj.Manager;

namespace Prj.Popup
{
	public class PopupBuyWeapon : BasePopup {

		public override void OnShowPopup(bool callback) {
			base.OnShowPopup(callback);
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

		/// <summary>
		/// Hiding through this callback parks and deactivates the popup instead of destroying it.
		/// </summary>
		void OnHideCallBack() {
			m_Trans.localPosition = ELNOVO.Global.DEFINE.STARTPOS;
			gameObject.SetActive(false);
		}
	}
}
