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
        bool bChage = true;   

        //----------------------------------------------------------------------

        void Awake()
        {
            Inst = this;

            gCoinEff.SetActive(false);
            gLoading.SetActive(false);

            bShow = false;
            bChage = true;
        }

        public void StartCoinEff()
        {
            gCoinEff.SetActive(true);
            gCoinEff.GetComponent<Animator>().Play(0);
        }

        /// <summary>
        /// With _bChage true the label shows scene load progress; with it false it shows fixed
        /// text.
        /// </summary>
        public void SetLoading(bool _bShow, bool _bChage = true)
        {
            gLoading.SetActive(_bShow);

            bChage = _bChage;
            bShow = _bShow;
        }

        /// <summary>
        /// The label is refreshed every frame only while loading is shown.
        /// </summary>
        void Update()
        {
            if (bShow)
            {
                if (bChage)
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
