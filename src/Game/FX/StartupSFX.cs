/*
 * On Start, plays startingSFX through SoundMgr, but only when the manager exists and the name is
 * not empty.
 */
using UnityEngine;
using ELNOVO.Manager;


namespace Game.FX {
	public class StartupSFX : MonoBehaviour {

		public string startingSFX;

		// Use this for initialization
		void Start () {
			if (SoundMgr.Inst != null && 
				startingSFX != null && startingSFX.Length > 0) {

				SoundMgr.Inst.PlaySFX (startingSFX);
			}
		}

	}
}
