using UnityEngine;

namespace Prj.Manager
{
    /// <summary>
    /// The back key outside the game scene asks whether to quit the app.
    /// </summary>
    public class BackKeyMgr : MonoBehaviour
    {
        public static BackKeyMgr Inst = null;

        //----------------------------------------------------------------------

        void Awake()
        {
            Inst = this;
        }

        void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape) && ELNOVO.Global.GLOBAL.CurrentSceneIdx != ELNOVO.Global.DEFINE.SCENE.GAME && !ELNOVO.Global.GLOBAL.bPopupShow)
                PopupMgr.Inst.ShowPopup(ELNOVO.Global.DEFINE.POPUP.POPUP_EXIT, false);

        }
    }
}
