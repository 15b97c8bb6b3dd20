/*
 * Title screen: plays title music, shows the version string, sizes the title sprite to its image
 * in the atlas, and on a touch moves to the lobby, turning global touch off so further touches are
 * ignored.
 */
using UnityEngine;
using ELNOVO.Global;
using ELNOVO.Manager;
using Prj.Popup;
using Prj.Lobby;

namespace Prj.Main
{
    public class Main : MonoBehaviour
    {
        public UILabel lbVersion;
        public UISprite titleSprite;

        //----------------------------------------------------------------------

        void Awake()
        {
            SoundMgr.Inst.PlayBGM(SOUND.BGM_TITLE);

            // The Android version string is shown on every platform.
            lbVersion.text = DEFINE.APP_VERSION_ANDROID_S;

        }
        void Start()
        {
            titleSprite.SetDimensions(titleSprite.GetAtlasSprite().width, titleSprite.GetAtlasSprite().height);
        }

        public void TouchStart()
        {
            if (GLOBAL.bPopupShow || !GLOBAL.bTouch)
            {
                return;
            }

            GLOBAL.bTouch = false;

            SoundMgr.Inst.PlaySFX(SOUND.SFX_BTN0);

            SceneMgr.Inst.ChangeScene(DEFINE.SCENE.LOBBY);
        }
    }
}
