/*
 * Shows a coin effect and a loading overlay. SetLoading stores whether the overlay is up and which
 * text it uses. Update rewrites the label every frame while the overlay is shown, either with the
 * scene manager's progress text or with fixed loading text.
 */
using UnityEngine;
using ELNOVO.Manager;

#pragma warning disable

namespace Prj.Manager
{
    public class EffMgr : MonoBehaviour
    {
        public static EffMgr Inst = null;

        public GameObject gCoinEff;
        public GameObject gLoading;
        public UILabel lbLoading;   

        bool bShow = false;
        bool bChange = true;   

        //----------------------------------------------------------------------

        void Awake()
        {
            Inst = this;

            gCoinEff.SetActive(false);
            gLoading.SetActive(false);

            bShow = false;
            bChange = true;
        }

        public void StartCoinEff()
        {
            gCoinEff.SetActive(true);
            gCoinEff.GetComponent<Animator>().Play(0);
        }

        /// <summary>
        /// With _bChange true the label shows scene load progress; with it false it shows fixed
        /// text.
        /// </summary>
        public void SetLoading(bool _bShow, bool _bChange = true)
        {
            gLoading.SetActive(_bShow);

            bChange = _bChange;
            bShow = _bShow;
        }

        void Update()
        {
            // Nothing is written while the overlay is hidden, so the label keeps its last text
            // until it is shown again.
            if (bShow)
            {
                if (bChange)
                {
                    lbLoading.text = SceneMgr.Inst.GetProgress();
                }
                else
                {
                    lbLoading.text = "加载中...";
                }
            }
        }
    }
}
