/*
 * Shows popups by loading their prefab under a parent object and enabling a blur on the camera
 * named "NGUI Camera". Each shown id is tracked in an active list and counted, and asking for an
 * id that is already active queues it in a waiting list. Update calls ShowWaitPopup every frame;
 * once the global popup flag is off, it shows the first waiting id and clears the list. The hide
 * methods turn the blur off and call the hide handler on the most recently loaded popup object.
 */
using UnityEngine;
using UnityStandardAssets.ImageEffects;
using System.Collections.Generic;
using ELNOVO.Global;
using ELNOVO.Manager;
using ELNOVO.util;
using Prj.Popup;

namespace Prj.Manager
{
    public class PopupMgr : MonoBehaviour
    {
        public static PopupMgr Inst = null;

        public GameObject goParent;
        /// <summary>
        /// Holds only the last popup instantiated; each ShowPopup replaces it.
        /// </summary>
        GameObject Popup;

        [HideInInspector]
        public int m_iPopupCount;

        [HideInInspector]
        public int m_iSlideCount;

        [HideInInspector]
        public bool m_bisWaiting;

        [HideInInspector]
        public bool m_bisWaitingSlide;

        /// <summary>
        /// Waiting ids: AddWaitPopup appends one unless it is already queued, while InsertWaitPopup
        /// puts one at the front without that check.
        /// </summary>
        List<DEFINE.POPUP> m_RevPopupList = new List<DEFINE.POPUP>();

        /// <summary>
        /// Ids currently shown; ShowPopup sends a repeat id to the waiting list, so an id never
        /// appears here twice.
        /// </summary>
        List<DEFINE.POPUP> m_ActivePopup = new List<DEFINE.POPUP>();

        public delegate void OnDelegateShowCallBack();
        public OnDelegateShowCallBack ShowDelegate;
        public OnDelegateShowCallBack HideDelegate;

        public DEFINE.POPUP curIdx;

        bool ShowCallBack;
        bool HideCallBack;

        //----------------------------------------------------------------------

        void Awake()
        {
            Inst = this;

            m_iPopupCount = 0;
        }

        void Update()
        {
            ShowWaitPopup();
        }

        public void ShowPopup(DEFINE.POPUP popupIdx, bool callback = false)
        {
            // The enum value indexes DEFINE.POPUP_NAME, so the enum and the name array must stay
            // in the same order.
            string sPopup = DEFINE.POPUP_NAME[(int)popupIdx];

            if (!m_ActivePopup.Contains(popupIdx))
            {
                BlurOptimized blur = GameObject.Find("NGUI Camera").GetComponent<BlurOptimized>();
                blur.enabled = true;

                m_iPopupCount++;
                Popup = Utils.LoadPopupPrefab(goParent, sPopup);
                Popup.GetComponent<BasePopup>().OnShowPopup(false);

                m_ActivePopup.Add(popupIdx);

                curIdx = popupIdx;

                // Showing an id drops any waiting copy of it, so the queue does not show it a
                // second time.
                if (m_RevPopupList.Contains(popupIdx))
                {
                    m_RevPopupList.Remove(popupIdx);
                }
            }
            else
            {
                AddWaitPopup(popupIdx);
            }
        }

        public void HidePopup(DEFINE.POPUP popupIdx, bool callback = false)
        {
            // An id that is not active is ignored, leaving the count and the blur unchanged.
            if (m_ActivePopup.Contains(popupIdx))
            {
                m_iPopupCount--;
                Popup.GetComponent<BasePopup>().OnHidePopup(callback);
                m_ActivePopup.Remove(popupIdx);

                BlurOptimized blur = GameObject.Find("NGUI Camera").GetComponent<BlurOptimized>();

                // The blur is turned off on every hide, even when other popups remain active.
                blur.enabled = false;
            }
        }

        public void HidePopup(bool callback = false)
        {
            if (m_ActivePopup.Count > 0)
            {
                // Takes the first active id, which is the oldest one still shown.
                DEFINE.POPUP popupIdx = m_ActivePopup[0];
                m_iPopupCount--;
                Popup.GetComponent<BasePopup>().OnHidePopup(callback);
                m_ActivePopup.Remove(popupIdx);

                BlurOptimized blur = GameObject.Find("NGUI Camera").GetComponent<BlurOptimized>();

                blur.enabled = false;
            }
        }

        public void HidePopupNow(bool callback = false)
        {
            if (m_ActivePopup.Count > 0)
            {
                DEFINE.POPUP popupIdx = m_ActivePopup[0];
                m_iPopupCount--;
                // Same bookkeeping as HidePopup, but it calls OnHidePopupNow on the popup.
                Popup.GetComponent<BasePopup>().OnHidePopupNow(callback);
                m_ActivePopup.Remove(popupIdx);

                BlurOptimized blur = GameObject.Find("NGUI Camera").GetComponent<BlurOptimized>();

                blur.enabled = false;
            }
        }

        public void AddWaitPopup(DEFINE.POPUP popupIdx)
        {
            if (m_RevPopupList.Contains(popupIdx))
            {
                return;
            }

            // Records whether any popup was active when the id was queued.
            if (m_ActivePopup.Count > 0)
            {
                m_bisWaiting = true;
            }
            else
            {
                m_bisWaiting = false;
            }

            m_RevPopupList.Add(popupIdx);
        }

        public void InsertWaitPopup(DEFINE.POPUP popupIdx)
        {
            if (m_ActivePopup.Count > 0)
            {
                m_bisWaiting = true;
            }
            else
            {
                m_bisWaiting = false;
            }

            m_RevPopupList.Insert(0, popupIdx);
        }

        public void ShowWaitPopup()
        {
            if (m_RevPopupList.Count > 0 && !GLOBAL.bPopupShow)
            {
                Debug.Log("ShowWaitPopup");

                m_bisWaiting = true;

                DEFINE.POPUP popupIdx = m_RevPopupList[0];
                ShowPopup(popupIdx, true);
                m_RevPopupList.Clear();
            }
        }
    }
}
