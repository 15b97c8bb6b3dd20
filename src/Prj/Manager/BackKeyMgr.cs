using UnityEngine;

namespace Prj.Manager
{
    /// <summary>
    /// Holds only a static instance; Update does nothing.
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

        }
    }
}
