/*
 * Plays background music on one AudioSource and each sound effect on its own spawned object,
 * loading both from Resources and parenting them under this manager. Awake sets Inst, creates the
 * effect list and starts a coroutine that destroys finished effect objects once a second. Init
 * applies the GLOBAL on/off flags. These set music volume to 1 or 0 and effect volume to 0.5 or 0.
 * PlayBGM and PlaySFX also return early while their flag is off.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Prj.Manager;
using ELNOVO.Global;

namespace ELNOVO.Manager
{
    public class SoundMgr : MonoBehaviour
    {

        public static SoundMgr Inst = null;

        #region Member Variables

        /// <summary>
        /// These levels are applied to new sources. SetBGM_ON and SetSFX_ON switch them between
        /// these starting values and 0.
        /// </summary>
        private float bgmVolume = 1.0f;
        private float sfxVolume = 0.5f;
        private readonly string bgmPath = "Sound/BGM/";
        private readonly string bgmObjPath = "Sound/BGM/BGM_Object";
        private readonly string sfxPath = "Sound/SFX/";
        private readonly string sfxObjPath = "Sound/SFX/SFX_Object";

        public AudioSource bgmAudio;
        public GameObject bgmObject;

        public AudioSource sfxAudio;
        public GameObject sfxObject;
        /// <summary>
        /// Holds every spawned effect object until the cleanup coroutine destroys it.
        /// </summary>
        public LinkedList<GameObject> sfxObjects;

        #endregion


        #region Start & Stop

        void Awake()
        {
            Inst = this;
            sfxObjects = new LinkedList<GameObject>();
            StartCoroutine(checkForFinishedSFX());
        }

        #endregion



        public void Init()
        {
            Debug.Log("Sound Manager Init()");
            
            SetBGM_ON(GLOBAL.bBGM);
            SetSFX_ON(GLOBAL.bSFX);
        }


        // destroy unused sfx objects
        IEnumerator checkForFinishedSFX()
        {
            while (true)
            {
                // removed gameobjects that contain a sfx that is no longer playing
                if (sfxObjects.First != null)
                {
                    LinkedListNode<GameObject> currNode = sfxObjects.First;
                    while (currNode != null)
                    {
                        LinkedListNode<GameObject> tmpNode = currNode;
                        AudioSource audio = tmpNode.Value.GetComponent<AudioSource>();
                        // Next is read before any Remove, so removing the current node does not
                        // break the walk.
                        currNode = tmpNode.Next;


                        if (audio == null)
                        {
                            // audio has been destroyed (i.e., scene closed)
                            Destroy(tmpNode.Value);
                            sfxObjects.Remove(tmpNode);
                        }
                        else if (audio.clip != null && !audio.isPlaying)
                        {
                            // The check runs once per second, so a finished effect can linger for
                            // up to about a second.
                            Destroy(tmpNode.Value);
                            sfxObjects.Remove(tmpNode);
                        }
                    }
                }
                yield return new WaitForSeconds(1.0f);
            }
        }



        #region Mute ON/OFF


        public void SetBGM_ON(bool _isOn)
        {
            GLOBAL.bBGM = _isOn;
            
            // Turning music off only drops the volume to 0. A source that is already playing keeps
            // playing silently.
            bgmVolume = (GLOBAL.bBGM == true) ? 1.0f : 0.0f;
            if (bgmAudio != null)
            {
                bgmAudio.volume = bgmVolume;
            }
        }
        public void SetSFX_ON(bool _isOn)
        {
            GLOBAL.bSFX = _isOn;
            
            // Only effects already spawned are updated here. New ones pick up sfxVolume in
            // PlaySFX.
            sfxVolume = (GLOBAL.bSFX == true) ? 0.5f : 0.0f;
            LinkedListNode<GameObject> currNode = sfxObjects.First;
            while (currNode != null)
            {
                AudioSource audio = currNode.Value.GetComponent<AudioSource>();

                if (audio != null)
                {
                    audio.volume = sfxVolume;
                }
                currNode = currNode.Next;
            }
        }



        #endregion

        #region BGM 조작


        public void PlayBGM(string _name)
        {
            // An empty name returns without doing anything, but a null name throws on Length.
            if (_name.Length < 1)
                return;

            if (GLOBAL.bBGM == false)
                return;

            // The source is created on first use. After StopBGM destroys it, Unity reports the
            // component as null, so the next call builds a new one.
            if (bgmAudio == null)
            {
                bgmObject = Instantiate(Resources.Load(bgmObjPath)) as GameObject;
                bgmAudio = bgmObject.GetComponent<AudioSource>();
            }
            AudioClip audioFile = Resources.Load(bgmPath + _name) as AudioClip;

            bgmAudio.volume = bgmVolume;
            bgmAudio.clip = audioFile;
            bgmAudio.loop = true;
            bgmAudio.Play();

            // Parenting ties the music object's lifetime to this manager's object.
            bgmObject.transform.parent = gameObject.transform;
        }

        public void StopBGM()
        {
            if (bgmAudio != null)
            {
                bgmAudio.Stop();
                Destroy(bgmObject);
            }
        }

        #endregion

        #region SFX 조작

        public void PlaySFX(string _name)
        {
            
            if (_name.Length < 1)
                return;

            if (GLOBAL.bSFX == false)
                return;

            // create new sfx object
            GameObject newSFXObj = Instantiate(Resources.Load(sfxObjPath)) as GameObject;
            AudioSource audio = newSFXObj.GetComponent<AudioSource>();
            AudioClip audioFile = Resources.Load(sfxPath + _name) as AudioClip;

            audio.volume = sfxVolume;
            // The clip is also stored on the source because the cleanup coroutine only removes
            // objects whose clip is set.
            audio.clip = audioFile;
            audio.loop = false;
            audio.PlayOneShot(audio.clip);

            newSFXObj.transform.parent = gameObject.transform;
            sfxObjects.AddLast(newSFXObj);

        }

        #endregion

    }
}
