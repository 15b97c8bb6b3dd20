/*
 * Declares an empty MonoBehaviour with no fields or behaviour.
 */
using UnityEngine;
using Prj.Data;
using Prj.Manager;
using ELNOVO.Global;
using ELNOVO.Manager;

namespace ELNOVO.Manager
{
    public class NotificationMgr : MonoBehaviour
    {




    }
}
