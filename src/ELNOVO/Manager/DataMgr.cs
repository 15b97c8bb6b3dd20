/*
 * Saves and restores player progress, sound options, the ad cooldown, weapon purchases and
 * challenge selections through the ES2 key store and PlayerPrefs. It also reads a serialized
 * GAMEINFO_DATA object from disk. Awake publishes the static Inst and runs Init, which calls
 * LoadData. LoadData first loads options, challenge data, weapon data and the ad time, then the
 * main save block, so those stores are filled even when the main block falls back to defaults.
 * Shared state lives in static GLOBAL fields and on SendInfoMgr.Inst, which must already exist
 * when LoadData runs. Each Save method writes a marker key that the matching Load method checks
 * before reading anything else.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ELNOVO.Global;
using Prj.Data;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using Prj.Manager;

namespace ELNOVO.Manager
{
    public class DataMgr : MonoBehaviour {

        /// <summary>
        /// Set in Awake, so it stays null until this component has awoken.
        /// </summary>
        public static DataMgr Inst = null;

        /// <summary>
        /// LoadFile and SaveFile append this directly to Application.persistentDataPath with no
        /// separator added between them.
        /// </summary>
        public string sInfoFilename = "infodata";


        private void Awake()
        {
            Inst = this;
            Init();
        }


        public void Init()
        {
            Debug.Log("Data Manager Init()");
            // Passing false keeps any stored progress. With true, the challenge, weapon and main
            // blocks start from defaults.
            LoadData(false);


        }

        #region SAVEDATA

        /// <summary>
        /// LoadOption reads the BGM and EFF keys only after it finds the OPTION_SAVE marker written
        /// here.
        /// </summary>
        public void SaveOption()
        {

            ES2.Save(GLOBAL.bBGM, "BGM");
            ES2.Save(GLOBAL.bSFX, "EFF");
            ES2.Save(true, "OPTION_SAVE");
        }

        public void LoadOption()
        {
            if (ES2.Exists("OPTION_SAVE"))
            {
                GLOBAL.bBGM = ES2.Load<bool>("BGM");
                GLOBAL.bSFX = ES2.Load<bool>("EFF");
            }
            else
            {
                // On a first run both sounds are turned on and saved at once, so the marker exists
                // on the next launch.
                GLOBAL.bBGM = true; GLOBAL.bSFX = true;
                SaveOption();
            }
        }

        /// <summary>
        /// The bReset flag affects only the challenge, weapon and main blocks. Options and the ad
        /// time are always read from storage.
        /// </summary>
        public void LoadData(bool bReset = false)
        {
            LoadOption();
            LoadChallengeData(bReset);
            LoadWeaponData(bReset);
            LoadAdTime();

            // SaveData writes GAMESAVEDATASTORE, so when the marker is present the unguarded keys
            // below are expected to have been saved with it.
            if (ES2.Exists("GAMESAVEDATASTORE") && bReset == false)
            {

                GLOBAL.iDataVersion = ES2.Load<Int32>("iDataVersion");
                GLOBAL.bFirst = ES2.Load<bool>("bFirst");
                GLOBAL.bTuto = ES2.Load<bool>("bTuto");
                GLOBAL.bTuto2 = ES2.Load<bool>("bTuto2");

                GLOBAL.iCoin = ES2.Load<Int32>("iCoin");
                GLOBAL.iBestWave = ES2.Load<int>("iBestWave");
                GLOBAL.iBestScore = ES2.Load<int>("iBestScore");

                // Each key from here on is guarded with Exists and falls back to a default, so a
                // save without it still loads. For example, a missing iRewardCoin becomes 20 and a
                // missing iClientGroup becomes -1, whereas a fresh save rolls a group.
                SendInfoMgr.Inst.iSelectWeaponId = ES2.Exists("iSelectWeaponId") ? ES2.Load<Int32>("iSelectWeaponId") : 0;

                GLOBAL.iRewardDay = ES2.Exists("iRewardDay") ? ES2.Load<Int32>("iRewardDay") : 0;
                GLOBAL.iRewardAllDay = ES2.Exists("iRewardAllDay") ? ES2.Load<Int32>("iRewardAllDay") : 0;
                GLOBAL.iRewardCoin = ES2.Exists("iRewardCoin") ? ES2.Load<Int32>("iRewardCoin") : 20;
                GLOBAL.sNowdate = ES2.Exists("sNowdate") ? ES2.Load<String>("sNowdate") : "no";
                GLOBAL.iClientGroup = ES2.Exists("iClientGroup") ? ES2.Load<Int32>("iClientGroup") : -1;

                GLOBAL.bFirstSession = ES2.Exists("bFirstSession") ? ES2.Load<bool>("bFirstSession") : true;

                // sNowdate holds the last reward day in local time as yyyy/MM/dd. The reward shows
                // unless that string equals today's date, so the default "no" always shows it.
                if (GLOBAL.sNowdate.Equals(System.DateTime.Now.ToString("yyyy/MM/dd")))
                {
                    GLOBAL.bDailyRewardShow = false;
                }
                else
                {
                    GLOBAL.bDailyRewardShow = true;
                }
            }
            else
            {
                // This branch runs for a fresh install or a reset. Every field gets the same
                // default the load branch uses when a key is missing, except iClientGroup.
                GLOBAL.iDataVersion = DEFINE.DATA_VERSION;
                GLOBAL.iCoin = 0;
                GLOBAL.bFirst = true;
                GLOBAL.bTuto = false;
                GLOBAL.bTuto2 = false;
                GLOBAL.iBestWave = 0;
                GLOBAL.iBestScore = 0;

                SendInfoMgr.Inst.iSelectWeaponId = 0;

                GLOBAL.iRewardAllDay = 0;
                GLOBAL.iRewardDay = 0;
                GLOBAL.iRewardCoin = 20;
                GLOBAL.bDailyRewardShow = true;
                GLOBAL.sNowdate = "no";
                // With int arguments Random.Range excludes the upper bound, so the group is 0
                // through 9.
                GLOBAL.iClientGroup = UnityEngine.Random.Range(0, 10);
                GLOBAL.bFirstSession = true;


                // adCreatetime is set only in this branch, and SaveData does not store it.
                GLOBAL.adCreatetime = System.DateTime.Now;


                // Saving right away writes GAMESAVEDATASTORE, so the next launch takes the load
                // branch.
                SaveData();
            }
        }

        /// <summary>
        /// Writes every key the load branch of LoadData reads, marker first. iSelectWeaponId is
        /// taken from SendInfoMgr.Inst, so that instance must exist.
        /// </summary>
        public void SaveData()
        {
            ES2.Save(true, "GAMESAVEDATASTORE");
            ES2.Save(GLOBAL.iDataVersion, "iDataVersion");
            ES2.Save(GLOBAL.bFirst, "bFirst");
            ES2.Save(GLOBAL.bTuto, "bTuto");
            ES2.Save(GLOBAL.bTuto2, "bTuto2");

            ES2.Save(GLOBAL.iCoin, "iCoin");
            ES2.Save(GLOBAL.iBestWave, "iBestWave");
            ES2.Save(GLOBAL.iBestScore, "iBestScore");

            ES2.Save(SendInfoMgr.Inst.iSelectWeaponId, "iSelectWeaponId");
            ES2.Save(GLOBAL.iRewardDay, "iRewardDay");
            ES2.Save(GLOBAL.iRewardAllDay, "iRewardAllDay");
            ES2.Save(GLOBAL.iRewardCoin, "iRewardCoin");
            ES2.Save(GLOBAL.sNowdate, "sNowdate");
            ES2.Save(GLOBAL.iClientGroup, "iClientGroup");
            ES2.Save(GLOBAL.bFirstSession, "bFirstSession");
        }

        /// <summary>
        /// Defaults to notifications on and not yet set when the keys are absent. LoadData does not
        /// call this, so it must be invoked on its own.
        /// </summary>
        public void LoadPushNoti()
        {

            GLOBAL.bNoti = ES2.Exists("bNoti") ? ES2.Load<bool>("bNoti") : true;
            GLOBAL.bNotiSet = ES2.Exists("bNotiSet") ? ES2.Load<bool>("bNotiSet") : false;
        }

        public void SavePushNoti()
        {


            ES2.Save(GLOBAL.bNoti, "bNoti");
            ES2.Save(GLOBAL.bNotiSet, "bNotiSet");


        }



        /// <summary>
        /// The cooldown end time is kept as six PlayerPrefs ints, but they are read only when the
        /// ES2 marker AD_SAVE_DATA exists.
        /// </summary>
        public void LoadAdTime()
        {

            if (ES2.Exists("AD_SAVE_DATA"))
            {
                GLOBAL.ad_year = PlayerPrefs.GetInt("ad_year");
                GLOBAL.ad_month = PlayerPrefs.GetInt("ad_month");
                GLOBAL.ad_day = PlayerPrefs.GetInt("ad_day");
                GLOBAL.ad_hour = PlayerPrefs.GetInt("ad_hour");
                GLOBAL.ad_min = PlayerPrefs.GetInt("ad_min");
                GLOBAL.ad_sec = PlayerPrefs.GetInt("ad_sec");
                GLOBAL.bShowCoinAd = ES2.Load<bool>("bShowheartAd");

            }

            // A stored year of 1 means there is no running cooldown. The ad is offered at once,
            // and adSavetime is set AD_COOLTIME seconds ahead.
            if (GLOBAL.ad_year == 1)
            {
                GLOBAL.adSavetime = System.DateTime.Now.AddSeconds(DEFINE.AD_COOLTIME);
                GLOBAL.bShowCoinAd = true;
            }
            else
            {
                
                GLOBAL.bShowCoinAd = false;

                
                GLOBAL.adSavetime = new System.DateTime(GLOBAL.ad_year, GLOBAL.ad_month, GLOBAL.ad_day, GLOBAL.ad_hour, GLOBAL.ad_min, GLOBAL.ad_sec);
                GLOBAL.adNowtime = DateTime.Now;
                GLOBAL.adCurtime = GLOBAL.adSavetime;
                // adRemaintime is the time left until the saved moment and turns negative once
                // that moment has passed. SaveAdTime adds it back onto the current clock.
                GLOBAL.adRemaintime = GLOBAL.adCurtime - GLOBAL.adNowtime;

                // The ad becomes available once at least AD_COOLTIME seconds have passed since the
                // saved time. For example, with a cooldown of 600 and a saved time 900 s ago,
                // 900/600 = 1.5, which is at least 1.
                if ((System.DateTime.Now - GLOBAL.adSavetime).TotalSeconds / DEFINE.AD_COOLTIME >= 1.0f)
                {
                    GLOBAL.bShowCoinAd = true;
                }
            }

        }

        /// <summary>
        /// Stores the moment the cooldown ends (now plus adRemaintime), split into whole-second
        /// fields, so any fraction of a second is dropped.
        /// </summary>
        public void SaveAdTime()
        {
            ES2.Save(true, "AD_SAVE_DATA");
            ES2.Save(GLOBAL.bShowCoinAd, "bShowheartAd");

            var savetime = System.DateTime.Now.AddSeconds(GLOBAL.adRemaintime.TotalSeconds);

            PlayerPrefs.SetInt("ad_year", savetime.Year);
            PlayerPrefs.SetInt("ad_month", savetime.Month);
            PlayerPrefs.SetInt("ad_day", savetime.Day);
            PlayerPrefs.SetInt("ad_hour", savetime.Hour);
            PlayerPrefs.SetInt("ad_min", savetime.Minute);
            PlayerPrefs.SetInt("ad_sec", savetime.Second);

        }


        /// <summary>
        /// Both collections are recreated on each call, so they stay empty on a reset or when there
        /// is no marker. The dictionary is filled by position: entry i is keyed by the i-th stored
        /// index, so the bool count must not exceed the index count.
        /// </summary>
        public void LoadWeaponData(bool bReset = false)
        {
            GLOBAL.bWeaponoPurchasedList = new Dictionary<int, bool>();
            GLOBAL.WeaponoPurchasedListIdx = new List<int>();

            if (ES2.Exists("WEAPONDATAS3") && bReset == false)
            {
                // The count key is read again on each loop test, and it must exist whenever the
                // WEAPONDATAS3 marker does.
                for (int i = 0; i < ES2.Load<Int32>("WeaponoPurchasedListIdx.Count"); i++)
                {
                    GLOBAL.WeaponoPurchasedListIdx.Add(ES2.Load<Int32>("WeaponoPurchasedListIdx_" + i));
                }

                for (int i = 0; i < ES2.Load<Int32>("bWeaponoPurchasedList.Count"); i++)
                {
                    GLOBAL.bWeaponoPurchasedList.Add(GLOBAL.WeaponoPurchasedListIdx[i], ES2.Load<bool>("bWeaponoPurchasedList_" + GLOBAL.WeaponoPurchasedListIdx[i]));
                }

            }
            else
            {
            }
        }

        /// <summary>
        /// Each bool is saved under a key named by the weapon index, not by its position. It is
        /// looked up through WeaponoPurchasedListIdx[i], so the first Count entries of that list
        /// must all be keys of the dictionary.
        /// </summary>
        public void SaveWeaponData()
        {
            ES2.Save(true, "WEAPONDATAS3");

            for (int i = 0; i < GLOBAL.WeaponoPurchasedListIdx.Count; i++)
            {
                ES2.Save(GLOBAL.WeaponoPurchasedListIdx[i], "WeaponoPurchasedListIdx_" + i);
            }

            for (int i = 0; i < GLOBAL.bWeaponoPurchasedList.Count; i++)
            {
                ES2.Save(GLOBAL.bWeaponoPurchasedList[GLOBAL.WeaponoPurchasedListIdx[i]], "bWeaponoPurchasedList_" + GLOBAL.WeaponoPurchasedListIdx[i]);
            }

            // Counts are written last. The load side reads only this many numbered keys, so
            // entries left over from an earlier, larger save stay in storage but are ignored.
            ES2.Save(GLOBAL.WeaponoPurchasedListIdx.Count, "WeaponoPurchasedListIdx.Count");
            ES2.Save(GLOBAL.bWeaponoPurchasedList.Count, "bWeaponoPurchasedList.Count");
        }

        /// <summary>
        /// Uses the same positional scheme as LoadWeaponData, with four collections rebuilt empty
        /// on each call. The shuffle list is optional within a save.
        /// </summary>
        public void LoadChallengeData(bool bReset = false)
        {
            Debug.Log("LoadChallengeData");
            GLOBAL.bChallengeList = new Dictionary<int, bool>();
            GLOBAL.iSelectChallengeList = new List<int>();
            GLOBAL.ChallengeListIdx = new List<int>();
            GLOBAL.ChallengeShuffleListIdx = new List<int>();

            if (ES2.Exists("CHALLENGEDATAS7") && bReset == false)
            {
                for (int i = 0; i < ES2.Load<Int32>("ChallengeListIdx.Count"); i++)
                {
                    GLOBAL.ChallengeListIdx.Add(ES2.Load<Int32>("ChallengeListIdx_" + i));
                }

                for (int i = 0; i < ES2.Load<Int32>("bChallengeList.Count"); i++)
                {
                    GLOBAL.bChallengeList.Add(GLOBAL.ChallengeListIdx[i], ES2.Load<bool>("bChallengeList_" + GLOBAL.ChallengeListIdx[i]));
                }

                for (int i = 0; i < ES2.Load<Int32>("iSelectChallengeList.Count"); i++)
                {
                    GLOBAL.iSelectChallengeList.Add(ES2.Load<Int32>("iSelectChallengeList_" + i));
                }
                // The shuffle count is checked on its own, so a save without shuffle keys loads
                // with an empty shuffle list.
                if(ES2.Exists("ChallengeShuffleListIdx.Count"))
                {
                    for (int i = 0; i < ES2.Load<Int32>("ChallengeShuffleListIdx.Count"); i++)
                    {
                        GLOBAL.ChallengeShuffleListIdx.Add(ES2.Load<Int32>("ChallengeShuffleListIdx_" + i));
                    }
                }
                  
                
                // This runs only in the load branch. On a reset or with no marker, SendInfoMgr
                // keeps whatever selection it already had.
                SendInfoMgr.Inst.iSelectChallengeId = GLOBAL.iSelectChallengeList;

            }
            else
            {
            }
        }

        /// <summary>
        /// Mirrors SaveWeaponData for each challenge collection: items first under position or
        /// index keys, then each count.
        /// </summary>
        public void SaveChallengeData()
        {
            ES2.Save(true, "CHALLENGEDATAS7");

            for (int i = 0; i < GLOBAL.ChallengeListIdx.Count; i++)
            {
                ES2.Save(GLOBAL.ChallengeListIdx[i], "ChallengeListIdx_" + i);
            }

            ES2.Save(GLOBAL.ChallengeListIdx.Count, "ChallengeListIdx.Count");

            for (int i = 0; i < GLOBAL.bChallengeList.Count; i++)
            {
                ES2.Save(GLOBAL.bChallengeList[GLOBAL.ChallengeListIdx[i]], "bChallengeList_" + GLOBAL.ChallengeListIdx[i]);
            }

            ES2.Save(GLOBAL.bChallengeList.Count, "bChallengeList.Count");

            for (int i = 0; i < GLOBAL.iSelectChallengeList.Count; i++)
            {
                ES2.Save(GLOBAL.iSelectChallengeList[i], "iSelectChallengeList_" + i);
            }

            ES2.Save(GLOBAL.iSelectChallengeList.Count, "iSelectChallengeList.Count");

            for (int i = 0; i < GLOBAL.ChallengeShuffleListIdx.Count; i++)
            {
                ES2.Save(GLOBAL.ChallengeShuffleListIdx[i], "ChallengeShuffleListIdx_" + i);
            }

            ES2.Save(GLOBAL.ChallengeShuffleListIdx.Count, "ChallengeShuffleListIdx.Count");


        }

        /// <summary>
        /// Writes only the version, without the GAMESAVEDATASTORE marker that LoadData checks.
        /// </summary>
        public void SaveVersionData()
        {
            ES2.Save(GLOBAL.iDataVersion, "iDataVersion");
        }

        /// <summary>
        /// Prefers the copy that SaveFile writes in persistentDataPath. Otherwise it reads the
        /// bundled StreamingAssets file chosen by GLOBAL.sLocale. It returns null when that request
        /// reports an error.
        /// </summary>
        public GAMEINFO_DATA LoadFile()
        {

            Debug.Log("LoadFile");
            BinaryFormatter formatter = new BinaryFormatter();
            GAMEINFO_DATA gameData = null;


            if (File.Exists(Application.persistentDataPath + sInfoFilename))
            {
                using (FileStream file = File.Open(Application.persistentDataPath + sInfoFilename, FileMode.Open))
                {
                    gameData = (GAMEINFO_DATA)formatter.Deserialize(file);
                }

                return gameData;
            }
            else
            {

                string path;
                if (GLOBAL.sLocale.Equals("Korean"))
                {
                    path = Application.streamingAssetsPath + "/gameinfo_k.dat";
                }
                else
                {
                    path = Application.streamingAssetsPath + "/gameinfo.dat";
                }

                Debug.Log("path:" + path);

                WWW www = new WWW(path);
                // The loop spins on the calling thread until the request finishes, so the caller
                // blocks for the whole read.
                while (!www.isDone)
                {
                    // just wait
                }
                if (string.IsNullOrEmpty(www.error))
                {
                    Stream stream = new MemoryStream(www.bytes);
                    gameData = (GAMEINFO_DATA)formatter.Deserialize(stream);
                }
                else
                {
                    Debug.Log("ERROR: doesn't exist in the StreamingAssets Folder, please copy it there.");
                }


                return gameData;
            }
        }

        /// <summary>
        /// Creates the file on the first save and later writes over it in place. LoadFile then
        /// reads this file in preference to the bundled one.
        /// </summary>
        public void SaveFile(GAMEINFO_DATA _gameInfo)
        {
            if (File.Exists(Application.persistentDataPath + sInfoFilename))
            {
                BinaryFormatter formatter = new BinaryFormatter();
                FileStream file = File.Open(Application.persistentDataPath + sInfoFilename, FileMode.Open);
                formatter.Serialize(file, _gameInfo);
                file.Close();
            }
            else
            {
                BinaryFormatter formatter = new BinaryFormatter();

                FileStream file = File.Create(Application.persistentDataPath + sInfoFilename);
                formatter.Serialize(file, _gameInfo);
                file.Close();
            }
        }


        #endregion
    }
}
