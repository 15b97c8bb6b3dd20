/*
 * Keeps three selected challenges in global state, drawn from configured challenges that are
 * neither cleared nor already selected. Init fills the cleared-flag map and the ordered id list
 * from the parsed config when empty, builds a shuffled pool from every id after the first three,
 * then calls SetChallenges. When too few uncleared challenges remain, SetChallenges clones the
 * last config in the pool at the best wave, registers the clone wherever configs are kept, selects
 * it and saves game info. The selection is then shared with SendInfoMgr and saved.
 */
using System.Collections.Generic;
using UnityEngine;
using Prj.Networks;
using Game;
using Game.Challenge;
using ELNOVO.Global;
using ELNOVO.Manager;
using ELNOVO.util;

namespace Prj.Manager
{
    public class ChallengeMgr : MonoBehaviour
    {
        public static ChallengeMgr Inst = null;

        //----------------------------------------------------------------------

        void Awake()
        {
            Inst = this;
        }

        public void Init()
        {
            // Filling only when empty keeps saved cleared flags; each id goes into both the flag
            // map and the ordered list, so their counts match.
            if (GLOBAL.bChallengeList.Count == 0)
            {
                foreach (KeyValuePair<int, ChallengeConfig> item in JsonParser.ArrChallengeConfig)
                {
                    GLOBAL.bChallengeList.Add(item.Key, false);
                    GLOBAL.ChallengeListIdx.Add(item.Key);
                }
            }

            SetShuffleChallengeList();
            SetChallenges();
        }

        void SetShuffleChallengeList()
        {

            if (GLOBAL.ChallengeShuffleListIdx.Count == 0)
            {
                // Starting at 3 keeps the first three ids out of the pool; with five ids, only
                // those at positions 3 and 4 enter it. The pool is rebuilt only once it is empty.
                for (int i = 3; i < GLOBAL.ChallengeListIdx.Count; ++i)
                {
                    GLOBAL.ChallengeShuffleListIdx.Add(GLOBAL.ChallengeListIdx[i]);
                }
                Utils.Shuffle(GLOBAL.ChallengeShuffleListIdx);
            }
        }

        public void SetChallenges()
        {
            // First the selection is topped up from uncleared configured challenges. It is capped
            // at the number still available, so with two uncleared and none selected only two are
            // added, and with every uncleared one already selected none.
            if (GLOBAL.iSelectChallengeList.Count != 3)
            {
                int iPossibleCount = GetPossibleChallengeCount();

                int iMaxCount = 3;
                int iIdx = 0;
                int iCurIdx = GLOBAL.ChallengeListIdx[iIdx];         //클리어한 도전과제는 제외

                if (GLOBAL.iSelectChallengeList.Count + iPossibleCount < iMaxCount)
                {
                    iMaxCount = GLOBAL.iSelectChallengeList.Count + iPossibleCount;
                }

                while (GLOBAL.iSelectChallengeList.Count < iMaxCount)           //3개가 채워지지 않았다면 도전과제 리스트에 할당
                {
                    while (GLOBAL.bChallengeList[iCurIdx] || GLOBAL.iSelectChallengeList.Contains(iCurIdx))
                    {
                        iCurIdx = GLOBAL.ChallengeListIdx[iIdx];
                        iIdx += 1;
                    }

                    GLOBAL.iSelectChallengeList.Add(iCurIdx);
                }
            }

            // Reached when fewer than three uncleared challenges exist; each pass adds one clone,
            // so with one uncleared challenge and an empty selection, two clones are made.
            if (GLOBAL.iSelectChallengeList.Count != 3)
            {
                while (GLOBAL.iSelectChallengeList.Count < 3)
                {
                    int iLastIdx = GLOBAL.ChallengeShuffleListIdx[GLOBAL.ChallengeShuffleListIdx.Count - 1];
                    // The clone is built from the pool's last id at GLOBAL.iBestWave and stored
                    // under its own challengeID.
                    ChallengeConfig mConfig = JsonParser.ArrChallengeConfig[iLastIdx].clone(GLOBAL.iBestWave);
                    JsonParser.ArrChallengeConfig.Add(mConfig.challengeID, mConfig);

                    // Clones are parented under the scene object named ChallengeConfigCollection
                    // and serialized into gameInfo, so the file saved below holds them.
                    JsonParser.ArrChallengeConfig[mConfig.challengeID].transform.parent = GameObject.Find("ChallengeConfigCollection").transform;
                    JsonParser.gameInfo.challenge_config.Add(mConfig.serializeToBaseChallengeConfig());
                    
                    GLOBAL.bChallengeList.Add(mConfig.challengeID, false);
                    GLOBAL.ChallengeListIdx.Add(mConfig.challengeID);
                    GLOBAL.iSelectChallengeList.Add(mConfig.challengeID);
                    // Removing the used id and calling SetShuffleChallengeList rebuilds the pool,
                    // now including the new clone, once it runs empty.
                    GLOBAL.ChallengeShuffleListIdx.RemoveAt(GLOBAL.ChallengeShuffleListIdx.Count - 1);
                    SetShuffleChallengeList();

                }

                DataMgr.Inst.SaveFile(JsonParser.gameInfo);
            }

            // The global list reference is shared, not copied, so later changes to the selection
            // show through SendInfoMgr.
            SendInfoMgr.Inst.iSelectChallengeId = GLOBAL.iSelectChallengeList;
            DataMgr.Inst.SaveChallengeData();
        }

        /// <summary>
        /// Counts uncleared challenges not yet selected by walking ChallengeListIdx, which is kept
        /// the same length as bChallengeList.
        /// </summary>
        int GetPossibleChallengeCount()
        {
            int iCount = 0;

            for (int i = 0; i < GLOBAL.bChallengeList.Count; ++i)
            {
                if (GLOBAL.bChallengeList[GLOBAL.ChallengeListIdx[i]] == false && !GLOBAL.iSelectChallengeList.Contains(GLOBAL.ChallengeListIdx[i]))
                {
                    iCount += 1;
                }
            }

            return iCount;
        }

        public void CompleteChallenges(List<int> _iCompletedList)
        {
            for (int i = 0; i < _iCompletedList.Count; ++i)
            {
                // Ids are flagged cleared but stay in the selection until CheckAllClearChallenges
                // replaces it.
                GLOBAL.bChallengeList[_iCompletedList[i]] = true;
            }

            DataMgr.Inst.SaveChallengeData();
        }

        /// <summary>
        /// Reports whether every selected challenge is cleared; an empty selection counts as all
        /// clear. With bChange true the selection is cleared and picked again whatever the result.
        /// </summary>
        public bool CheckAllClearChallenges(bool bChange = true)       //리스트에 있는 도전과제 모두 클리어
        {
            bool bShow = true;

            for (int i = 0; i < GLOBAL.iSelectChallengeList.Count; ++i)
            {
                if (!GLOBAL.bChallengeList[GLOBAL.iSelectChallengeList[i]])
                {
                    bShow = false;
                }
            }

            if (bChange)
            {
                GLOBAL.iSelectChallengeList.Clear();
                SetChallenges();
            }

            return bShow;
        }

        public void CancleChallenge(int _iIdx)
        {
            // Removing an id leaves fewer than three selected, so the next SetChallenges tops the
            // selection up.
            GLOBAL.iSelectChallengeList.Remove(_iIdx);
        }
    }
}
