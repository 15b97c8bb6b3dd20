/*
 * Drives one weapon slot in the lobby list. SetWeapon fills it with a grade, sprite and index and
 * resets its checkboxes and unlock effect. TouchWeapon records the slot as the chosen weapon in
 * global state and asks the lobby manager to refresh the selection. The slot keeps its own
 * purchased flag, which decides which of the two checkbox objects SelectWeapon toggles.
 */
using UnityEngine;
using ELNOVO.Global;
using ELNOVO.Manager;
using Prj.Popup;

namespace Prj.Lobby
{
    public class WeaponSlot : MonoBehaviour
    {
        public GameObject[] gGrade;         //[i:grade]
        public UISprite SprWeapon;
        public GameObject[] gCheckbox;
        public GameObject gPurchased;
        public GameObject gUnlockFx;
        bool bPurchased;
        bool bFirst = false;
        int iIdx;

        //----------------------------------------------------------------------

        public void SetWeapon(int iGrade, string sPrefabName, int _iIdx, bool _bPurchased)
        {
            // Assumes gGrade has at least five entries. Only the matching grade object is shown.
            for (int i = 0; i < 5; ++i)
            {
                gGrade[i].SetActive(i == iGrade);

                SprWeapon.spriteName = sPrefabName;
            }

            // Resets the unlock effect's tweens with false before hiding it; SetPurchasedSelect
            // resets them with true when it shows the effect.
            Util.Utility.resetNGUITweens(gUnlockFx, false);

            bFirst = false;
            iIdx = _iIdx;
            bPurchased = _bPurchased;

            gUnlockFx.SetActive(false);
            gCheckbox[0].SetActive(false);
            gCheckbox[1].SetActive(false);

            SetPurchased(bPurchased);
        }

        public void TouchWeapon()
        {
            // Touches are ignored while a popup is open or when this slot is already the selected
            // weapon.
            if (GLOBAL.bPopupShow) { return; }

            if (GLOBAL.iWeaponIdx == iIdx) { return; }
            Debug.Log("TouchWeapon");
            // The previous selection is saved in iPreWeaponIdx before the new index replaces it.
            GLOBAL.iPreWeaponIdx = GLOBAL.iWeaponIdx;
            GLOBAL.iWeaponIdx = iIdx;
            Debug.Log("GLOBAL.iWeaponIdx:" + GLOBAL.iWeaponIdx);
            SoundMgr.Inst.PlaySFX(SOUND.SFX_SELECT);
            GameObject.Find("Lobby").GetComponent<LobbyMgr>().SelectWeapon(false);
        }

        public void SelectWeapon(bool bShow)
        {
            // gCheckbox index 0 is the marker for purchased weapons and index 1 for unpurchased
            // ones; only the one matching bPurchased changes.
            if (bPurchased)
            {
                gCheckbox[0].SetActive(bShow);
            }
            else
            {
                gCheckbox[1].SetActive(bShow);
            }
        }

        /// <summary>
        /// Unlike SetPurchased, setting purchased here plays the unlock effect and shows the
        /// purchased checkbox while hiding the other; with false only gPurchased is shown.
        /// </summary>
        public void SetPurchasedSelect(bool _bPurchased)
        {
            bPurchased = _bPurchased;

            gPurchased.SetActive(!bPurchased);

            if (bPurchased)
            {
                gUnlockFx.SetActive(true);
                Util.Utility.resetNGUITweens(gUnlockFx, true);
                gCheckbox[0].SetActive(true);
                gCheckbox[1].SetActive(false);
            }
        }

        /// <summary>
        /// Used by SetWeapon: purchased hides both gPurchased and the unlock effect, while
        /// unpurchased shows gPurchased and leaves the effect as it is.
        /// </summary>
        public void SetPurchased(bool _bPurchased)
        {
            bPurchased = _bPurchased;

            gPurchased.SetActive(!bPurchased);

            if (bPurchased)
            {
                gUnlockFx.SetActive(false);
            }
        }
    }
}
