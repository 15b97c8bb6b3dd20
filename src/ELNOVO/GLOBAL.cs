using System.Collections.Generic;
using UnityEngine;

namespace ELNOVO
{
    namespace Global
    {
        public class GLOBAL
        {
            /// <summary>
            /// Starts at a lower number than DEFINE.DATA_VERSION (10200 against 10225) and is sent
            /// as "dv" in the start request parameters.
            /// </summary>
            public static int     iDataVersion = 10200; //버전
            public static bool    bBGM = true;        //bgm소리 사용 여부 
            public static bool    bSFX = true;        //사운드 효과 소리 사용 여부 
            public static bool    bNoti = true;
            public static bool    bNotiSet;
            public static float   UI_SCALE;
            public static bool    bFirst = true;      // 처음 시작인지 여부
            /// <summary>
            /// The ad_ date and time fields start at 1 so they form a valid date, January 1 of year
            /// 1, before any ad has been recorded.
            /// </summary>
            public static int     ad_year = 1;        //광고받은 마지막 "년" 저장
            public static int     ad_month = 1;       //광고받은 마지막 "월" 저장
            public static int     ad_day = 1;         //광고받은 마지막 "일" 저장
            public static int     ad_hour = 1;        //광고받은 마지막 "시" 저장
            public static int     ad_min = 1;         //광고받은 마지막 "분" 저장
            public static int     ad_sec = 1;         //광고받은 마지막 "초" 저장
            public static bool    bDailyRewardShow = true; //출석 보상이 잇는지 없는지 체크
            public static int     iRewardCoin = 20;

            public static int iWeaponIdx;               //최종적으로 선택된 무기의 인덱스
            public static int iWeaponRandomIdx;         //랜덤으로 정해진 무기 인덱스
            public static int iPreWeaponIdx;            //이어서 하기 눌렀을 때의 무기 인덱스 0~마지막 무기 인덱스
            public static bool bRevived;                //게임을 이어서 진행중일 경우 체크
            public static int iBestWave;                //최고 획득 레벨
            public static int iBestScore;               //최고 획득 점수
            public static bool bLoading;                //현재 로딩중인지 체크 (게임 시작시 표시)
            public static bool bTouch;                  //현재 터치중인지 체크 (무기 발사시 체크)
            public static bool bPopupShow;
            public static string CurrentSceneName;      //현재 씬이름 체크(공통 레이어에서 씬인터페이스에 상속될때 사용)
            public static DEFINE.SCENE CurrentSceneIdx;        //현재 씬 인덱스
            public static DEFINE.SCENE PreviousSceneIdx;        //이전 씬 인덱스

            public static bool bTuto;                   // 튜토리얼 여부 파악
            public static bool bTuto2;                  // 두번째 튜토 여부 파악
            public static bool bConnect;                // 파이어 와이어 v1 서버에 접속한다.
            /// <summary>
            /// Runtime state shared by every scene. Collections here are declared without a value
            /// and stay null until something assigns them.
            /// </summary>
            public static Dictionary<int, bool> bChallengeList;  //0~9번까지 채우기 체크용
            public static List<int> iSelectChallengeList;        //10개 중에 셔플 시킨 10개의 퀘스트
            public static List<int> ChallengeListIdx;            //현재 선택된 퀘스트
            public static List<int> ChallengeShuffleListIdx;     //미션 중 15개

            public static Dictionary<int, bool> bWeaponoPurchasedList;  //현재 구매 해놓은 무기 리스트
            public static List<int> WeaponoPurchasedListIdx;            //구매해 놓은 무기의 인덱스만 저장
            public static int iCoin;                    //현재 코인 보유량
            public static string sResultData;

#region // 각종 광고 세팅
            public static bool bShowCoinAd;             //코인 얻기 버튼 텍스트 "AD" or "COIN"

            public static System.DateTime adSavetime; //광고받은 마지막 시간 저장
            public static System.DateTime adCurtime; //광고 시간
            public static System.DateTime adNowtime; //광고의 차이값
            public static System.TimeSpan adRemaintime; //광고의 차이값
            public static long lad_time;             //광고 남은 시간
            public static System.DateTime adCreatetime; //체크용
            /// <summary>
            /// Set to true both when a video is requested and by the Android ready callback.
            /// </summary>
            public static bool bAdReady;                //광고 보상을 받은 상태인지 체크용
            public static bool bAdRetry;                //광고 상영에 실패한 경우
#endregion

            public static Texture2D ScreenShot;         //스크린 샷
            public static int       iIapIdx;

            public static int       iRewardDay = 0;     //보상을 준 연속 출석일
            public static int       iRewardAllDay = 0;  //보상을 준 총 출석일
            public static string    sNowdate;           //오늘 처음 실행한 시간을 뽑아 저장

            public static string    sLocale;            //해외 서버 체크용
            public static int       iClientGroup = 0;   //레이아웃 분석 결과를 위한 중간그룹
            public static bool      bFirstSession;
        }

    } //end matser namespace
}
