/*
 * Builds the game's wave and challenge tables from one of two config sources: a local file loaded
 * through DataMgr, or a JSON string the server left in GLOBAL.sResultData. LoadStartInfo runs
 * first so gameInfoLocal is ready. GetGameStartInfo then parses the server copy and picks a
 * source. SetConfig rebuilds the static dictionaries, parents each config object under scene
 * collection objects, stores the version and weapon count, saves the chosen data and initializes
 * the challenge and weapon managers. The sFileName parameters are not read.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using JsonFx.Json;
using Prj.Data;

using Game.Challenge;
using Game.Objects;

namespace Prj.Networks {
    public class JsonParser : MonoBehaviour {

		// 서버 데이터
        public static GAMEINFO_DATA gameInfo = null;

        // local data
        public static GAMEINFO_DATA gameInfoLocal;

        public static Dictionary<int, ChallengeConfig> ArrChallengeConfig;
        public static Dictionary<int, WaveConfig> ArrWaveConfig;
        
		/// <summary>
		/// On any load failure both copies are set to null, which leaves SetConfig(true) with
		/// nothing to read.
		/// </summary>
		public static void LoadStartInfo() {
			try
			{
				gameInfoLocal = ELNOVO.Manager.DataMgr.Inst.LoadFile();
				Debug.Log("local data load");
				return;
			}
			catch (System.Exception ex)
			{
				Debug.Log("err:" + ex);
				gameInfo = null;
				gameInfoLocal = null;

				return;
			}
		}


		// 게임 초기 설정값 받아 오기
		public static void GetGameStartInfo(string sFileName) {
            bool bSuccess = true;

            try 
			{
				Debug.Log("server data load");
				Debug.Log(ELNOVO.Global.GLOBAL.sResultData);
				gameInfo = JsonReader.Deserialize<GAMEINFO_DATA>(ELNOVO.Global.GLOBAL.sResultData);

                bSuccess = true;
            } catch (Exception e) {
				Debug.Log("err:" + e);

				bSuccess = false;
			}
            // Server data is used only when parsing succeeded and its data_version is strictly
            // newer than the stored one; e.g. stored 3 and server 4 picks server, while server 3
            // or a parse error falls back to local.
            if (!bSuccess )
			{
				Debug.Log("local data get");
				SetConfig (true);
			}
			else {
				if (ELNOVO.Global.GLOBAL.iDataVersion < gameInfo.data_version)
				{
					Debug.Log("server data get");
					Debug.Log("gameInfo.data_version :" + gameInfo.data_version);
					SetConfig (false);
				}
				else {
					Debug.Log("local data get");
					SetConfig (true);
				}
			}
            Debug.Log("GLOBAL.iDataVersion :" + ELNOVO.Global.GLOBAL.iDataVersion);
        }

		public static void SetConfig(bool bLocal  = true)
		{
			// Fresh dictionaries are made on every call, so a second run replaces the tables
			// instead of merging into them.
			ArrWaveConfig = null;
			ArrWaveConfig = new Dictionary<int, WaveConfig>();
			ArrChallengeConfig = null;
			ArrChallengeConfig = new Dictionary<int, ChallengeConfig>();

			WaveConfig waveConfig;
			ChallengeConfig challengeConfig;

			int iWaveCnt;
			int iChallengeCnt;

			if (bLocal) {

				gameInfo = null;
				// Points gameInfo at the local object, so the save and version write below reflect
				// the local data.
				gameInfo = gameInfoLocal;

				iWaveCnt = gameInfo.wave_config.Count;
				iChallengeCnt = gameInfo.challenge_config.Count;

				// Each loop has its own try: an exception, including Dictionary.Add on a repeated
				// ID, ends the rest of that loop but lets the challenges still load.
				try
				{
					for (int i = 0; i < iWaveCnt; ++i)
					{
						waveConfig = WaveConfig.deserialize(gameInfo.wave_config[i]);
						ArrWaveConfig.Add(waveConfig.waveID, waveConfig);
						// Requires a scene object named WaveConfigCollection, which is looked up
						// once per entry.
						ArrWaveConfig[waveConfig.waveID].transform.parent = GameObject.Find("WaveConfigCollection").transform;
					}
				}
				catch(Exception ex)	{
					Debug.LogError("err :" + ex);
				}
				try
				{
					for (int i = 0; i < iChallengeCnt; ++i)
					{
						challengeConfig = ChallengeConfig.deserialize(gameInfo.challenge_config[i]);
						ArrChallengeConfig.Add(challengeConfig.challengeID, challengeConfig);
						ArrChallengeConfig[challengeConfig.challengeID].transform.parent = GameObject.Find("ChallengeConfigCollection").transform;
					}
				}
				catch(Exception ex) {
					Debug.LogError("err :" + ex);
				}

			} else {
				iWaveCnt = gameInfo.wave_config.Count;
				iChallengeCnt = gameInfo.challenge_config.Count;

				try {
					for (int i = 0; i < iWaveCnt; ++i)
					{
						waveConfig = WaveConfig.deserialize(gameInfo.wave_config[i]);
						// Here a repeated ID is skipped, so the first server entry with that ID is
						// kept.
						if(!ArrWaveConfig.ContainsKey(waveConfig.waveID)) {
							ArrWaveConfig.Add(waveConfig.waveID, waveConfig);
							ArrWaveConfig[waveConfig.waveID].transform.parent = GameObject.Find("WaveConfigCollection").transform;
						}
					}
				}
				catch(Exception ex) {
					Debug.LogError("err :" + ex);
				}

				try
				{
					for (int i = 0; i < iChallengeCnt; ++i)
					{
						challengeConfig = ChallengeConfig.deserialize(gameInfo.challenge_config[i]);
						if (!ArrChallengeConfig.ContainsKey(challengeConfig.challengeID)) {
							ArrChallengeConfig.Add(challengeConfig.challengeID, challengeConfig);
							ArrChallengeConfig[challengeConfig.challengeID].transform.parent = GameObject.Find("ChallengeConfigCollection").transform;
						} 
					}
				}
				catch(Exception ex)	{
					Debug.LogError("err :" + ex);
				}

				//10000 이상을 찾아서 추가
				for (int i = 0; gameInfoLocal != null && i < gameInfoLocal.challenge_config.Count; ++i)
				{
					if (gameInfoLocal.challenge_config[i].id >= 10000)
					{
						challengeConfig = ChallengeConfig.deserialize(gameInfoLocal.challenge_config[i]);
						ArrChallengeConfig.Add(challengeConfig.challengeID, challengeConfig);
						ArrChallengeConfig[challengeConfig.challengeID].transform.parent = GameObject.Find("ChallengeConfigCollection").transform;
						gameInfo.challenge_config.Add(challengeConfig.serializeToBaseChallengeConfig());
					}
				}
			}


			// This runs after the tables are built because the managers' Init calls below read
			// them; the stored version comes from whichever source was chosen.
			ELNOVO.Global.DEFINE.MAX_WEAPON = gameInfo.weapon_list.Count;
			ELNOVO.Global.GLOBAL.iDataVersion = gameInfo.data_version;
			ELNOVO.Manager.DataMgr.Inst.SaveVersionData();

			ELNOVO.Manager.DataMgr.Inst.SaveFile(gameInfo);

			Manager.ChallengeMgr.Inst.Init();
			Manager.WeaponMgr.Inst.Init();

			// 첫 데이터 로드 이벤트 전송
			if (ELNOVO.Global.GLOBAL.bFirst) {
				Dictionary<string, object> param = new Dictionary<string, object>();
				if (bLocal) {
					param["DataSource"] = 0;
				} else {
					param["DataSource"] = 1;
				}

				ELNOVO.Platform.Analytics.Inst.onFirstDataLoaded(param);
			}
		}


        public static void GetBuyWeaponCash(string sFileName) {

        }

        public static void GetBuyWeaponCoin(string sFileName) {

        }

        public static void GetAdReward(string sFileName) {

        }


    }
}
