using UnityEngine;
using Game;
using Prj.Manager;
using Prj.Networks;

namespace Prj.Popup
{
    /// <summary>
    /// Shows the weapon drawn after the random-weapon video (GLOBAL.iWeaponRandomIdx holds its id)
    /// and lets the player play one run with it. The weapon is not bought: back in the lobby the
    /// selection falls back to the owned weapons.
    /// </summary>
    public class PopupRandomWeapon : BasePopup
    {
        public UISprite sprWeapon;
        public UILabel lbWeaponName;
        public UILabel lbWeaponDescription;
        public GameObject[] gGrade;

        public override void OnShowPopup(bool callback)
        {
            base.OnShowPopup(callback);
            Data.BaseWeapon weapon = JsonParser.gameInfo.weapon_list[ELNOVO.Global.GLOBAL.iWeaponRandomIdx.ToString()];
            Weapon_TableItem zItem = TableBaseMgr.Singleton._Weapon_Table.GetItemByID(weapon.id);
            lbWeaponName.text = zItem.m_name_zh;
            lbWeaponDescription.text = zItem.m_description_zh;
            sprWeapon.spriteName = weapon.lobby_asset;
            for (int i = 0; i < gGrade.Length; i++)
            {
                gGrade[i].SetActive(i == weapon.rarity);
            }
        }

        public void TouchPlay()
        {
            if (!ELNOVO.Global.GLOBAL.bTouch)
                return;
            ELNOVO.Manager.SoundMgr.Inst.PlaySFX(ELNOVO.Global.SOUND.SFX_BTN0);
            ELNOVO.Global.GLOBAL.bRevived = false;
            SendInfoMgr.Inst.iSelectWeaponId = ELNOVO.Global.GLOBAL.iWeaponRandomIdx;
            PopupMgr.Inst.HidePopup(false);
            ELNOVO.Manager.SceneMgr.Inst.ChangeScene(ELNOVO.Global.DEFINE.SCENE.GAME);
        }

        public void TouchClose()
        {
            ELNOVO.Manager.SoundMgr.Inst.PlaySFX(ELNOVO.Global.SOUND.SFX_BTN0);
            PopupMgr.Inst.HidePopup(false);
        }
    }
}
