/*
 * Keeps its object alive across scene loads, publishes itself as Inst and reseeds Unity's random
 * generator from the UTC clock when it starts.
 */
using System;

using UnityEngine;





namespace ELNOVO.Manager
{
    public class MainMgr : MonoBehaviour
    {
        void Start ()
        {
            DontDestroyOnLoad(this.gameObject);
            Inst = this;
            Debug.Log("Main Manager Init()");
            
            UnityEngine.Random.seed =  (int)DateTime.UtcNow.Ticks; 
        }

        public static MainMgr Inst;
    }
}
