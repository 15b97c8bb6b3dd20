/*
 * Holds selection values shared between managers through Inst: weapon id, item id, previous
 * experience and selected challenge ids. The challenge list starts empty in Awake, and
 * ChallengeMgr later points it at the global selection list.
 */
using System.Collections.Generic;
using UnityEngine;

#pragma warning disable

namespace Prj.Manager
{
    public class SendInfoMgr : MonoBehaviour
    {
        public static SendInfoMgr Inst = null;

        public int iSelectWeaponId { get; set; }        //id --> json id, idx --> weapon array idx

        public int iSelectItemId { get; set; }

        public float fPreExp { get; set; }

        public List<int> iSelectChallengeId { get; set; }

        //----------------------------------------------------------------------

        void Awake()
        {
            Inst = this;
            iSelectChallengeId = new List<int>();
        }
    }
}
