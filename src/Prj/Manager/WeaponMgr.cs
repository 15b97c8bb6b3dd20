/*
 * Keeps the global purchased-weapon map in step with the weapon list in the loaded game info. When
 * the map is empty, it adds every listed weapon, marked purchased only for keys 26 and 46, and
 * saves. When the counts differ, it adds newly listed weapons the same way, removes ids no longer
 * listed, and saves. When the counts match, nothing changes.
 */
using UnityEngine;
using System.Collections.Generic;
using ELNOVO.Global;
using ELNOVO.Manager;

#pragma warning disable

namespace Prj.Manager
{
    public class WeaponMgr : MonoBehaviour
    {
        public static WeaponMgr Inst = null;

        //----------------------------------------------------------------------

        void Awake()
        {
            Inst = this;
        }

        public void Init()
        {
            if (GLOBAL.bWeaponoPurchasedList.Count == 0)
            {

                // Keys in weapon_list are strings parsed as ints, so a non-numeric key throws
                // FormatException.
                foreach (KeyValuePair<string, Data.BaseWeapon> item in Networks.JsonParser.gameInfo.weapon_list)
                {
                    if (int.Parse(item.Key) == 26 || int.Parse(item.Key) == 46)
                    {
                        GLOBAL.bWeaponoPurchasedList.Add(int.Parse(item.Key), true);
                    }
                    else
                    {
                        GLOBAL.bWeaponoPurchasedList.Add(int.Parse(item.Key), false);
                    }
                    // The ordered id list gets the same ids as the map, so the two stay the same
                    // length.
                    GLOBAL.WeaponoPurchasedListIdx.Add(int.Parse(item.Key));
                }

                DataMgr.Inst.SaveWeaponData();
            }
            else if (GLOBAL.bWeaponoPurchasedList.Count != Networks.JsonParser.gameInfo.weapon_list.Count)
            {
                // For example, a saved map of 10 against a list of 12 adds the 2 new ids and keeps
                // every existing purchase flag.
                List<int> iKeyList = new List<int>();

                foreach (KeyValuePair<string, Data.BaseWeapon> item in Networks.JsonParser.gameInfo.weapon_list)
                {
                    iKeyList.Add(int.Parse(item.Key));

                    if (!GLOBAL.bWeaponoPurchasedList.ContainsKey(int.Parse(item.Key)))
                    {
                        if (int.Parse(item.Key) == 26 || int.Parse(item.Key) == 46)
                        {
                            GLOBAL.bWeaponoPurchasedList.Add(int.Parse(item.Key), true);
                        }
                        else
                        {
                            GLOBAL.bWeaponoPurchasedList.Add(int.Parse(item.Key), false);
                        }

                        GLOBAL.WeaponoPurchasedListIdx.Add(int.Parse(item.Key));
                    }
                }

                // Walks backwards so RemoveAt does not shift ids not yet checked; each map entry
                // is removed together with its index entry.
                for (int i = GLOBAL.WeaponoPurchasedListIdx.Count - 1; i > -1; --i)
                {
                    if (!iKeyList.Contains(GLOBAL.WeaponoPurchasedListIdx[i]))
                    {
                        GLOBAL.bWeaponoPurchasedList.Remove(GLOBAL.WeaponoPurchasedListIdx[i]);
                        GLOBAL.WeaponoPurchasedListIdx.RemoveAt(i);
                    }
                }

                DataMgr.Inst.SaveWeaponData();
            }
        }
    }
}
