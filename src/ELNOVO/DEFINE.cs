using UnityEngine;

namespace ELNOVO
{
    namespace Global
    {
        /// <summary>
        /// Shared enums and tuning constants. Several arrays are indexed by an enum value, so
        /// entries must stay in the same order as their enum.
        /// </summary>
        public class DEFINE
        {
            public enum SCENE
            {
                /// <summary>
                /// NONE is -1 and the first real entry is 0, so (int)value can index SCENE_NAME
                /// directly; NUM is the count, 5.
                /// </summary>
                NONE = -1,
                FIRST,           //파이어 와이어 v1 시작씬
                INTRO,           //파이어 와이어 v1 인트로씬
                MAIN,            //파이어 와이어 v1 타이틀
                LOBBY,           //파이어 와이어 v1 로비
                GAME,            //파이어 와이어 v1 게임
                NUM,
            };
            /// <summary>
            /// Order must match POPUP_NAME, one name per entry, fifteen in all.
            /// </summary>
            public enum POPUP
            {
                NONE = -1,
                POPUP_BUYWEAPON,        //파이어 와이어 v1 무기 구매 팝업
                POPUP_CONFIG,           //파이어 와이어 v1 설정 팝업
                POPUP_CONTINUE,         //파이어 와이어 v1 이어서 하기 팝업
                POPUP_FREECOIN,         //파이어 와이어 v1 무료 코인 팝업
                POPUP_FREECOIN_GET,     //파이어 와이어 v1 무료 코인 보상 팝업
                POPUP_NEWWEAPON,        //파이어 와이어 v1 신규 무기 팝업
                POPUP_PAUSE,            //파이어 와이어 v1 일시 정지 팝업
                POPUP_QUEST_COMP,       //파이어 와이어 v1 퀘스트 완료 팝업
                POPUP_QUEST_PASS,       //파이어 와이어 v1 퀘스트 포기 팝업
                POPUP_TRYFORFREE,       //파이어 와이어 v1 무기 한정 강화 체험 팝업
                POPUP_EXIT,             //파이어 와이어 v1 인게임 전용 팝업
                POPUP_QUITGAME,         //파이어 와이어 v1 인게임 기록 종료
                POPUP_COINSHOP,         //파이어 와이어 v1 상점
                POPUP_DAILYBONUS,       //파이어 와이어 v1 일일 출석 보상
                POPUP_RANDOMWEAPON,     //파이어 와이어 v1 무작위 무기
                NUM,
            };
            public enum SHARE
            {
                NONE = -1,
                SCORE,          //파이어 와이어 v1 점수 공유
                GATCHA,         //파이어 와이어 v1 무기 뽑기 공유
                NUM,
            }
            public enum VERSION
            {
                NONE = -1,
                ANDROID = 0,    //안드로이드
                IOS,            //IOS
                NUM,
            }
            public enum NETWORK
            {
                NONE = -1,
                GAME_START = 0,      //게임시작시 데이터 보냄
                BUY_WEAPON_CASH,     //상점에서 캐시로 무기 구입
                BUY_WEAPON_COIN,     //무기 업그레이드 할 때 코인으로 무기 구입
                AD_REWARD,           //광고보고 보상
                NUM,
            }
            /// <summary>
            /// The int value of the chosen type is sent as "AdType" in the ad request analytics
            /// event, so reordering shifts reported numbers.
            /// </summary>
            public enum AD
            {
                NONE = -1,
                COIN = 0,        //코인 버튼
                COINSHOP,        //코인 상점
                QUEST,           //퀘스트 버튼
                CONTINUE,        //이어하기 버튼 (게임 오버시에)
                RANDOM,          //코인 뽑기
                NUM,
            }
            public enum LOBBY
            {
                NONE = -1,
                WEAPON = 0,      //무기
                RESULT,          //결과
                GACHA,           //뽑기
                DAILYGACHA,      //일일 뽑기
                NUM,
            }
            public enum VISITOR
            {
                NONE = -1,
                NORMAL = 0, // 일반 방문기록
                ENEMY, // 상대 동맹 기록
                FRIEND, // 나의 동맹 기록
                NUM,
            }
            //--------------------------------------------------------
            // 파이어 와이어 v1 개발에 사용하는 일반 상수
            //--------------------------------------------------------
            public const string     PREF_KEY_BGM = "prefkeybgm";
            public const string     PREF_KEY_SFX = "prefkeysfx";

            public static int       APP_VERSION_IOS = 101;            //IOS 앱 버전 코드.
            public static int       APP_VERSION_ANDROID = 101;            //안드로이드 앱 버전 코드.
            public static string    APP_VERSION_IOS_S = "Ver 1.0.1";            //IOS 버전.
            public static string    APP_VERSION_ANDROID_S = "Ver 1.0.1";            //안드로이드 버전.
            public static int       DATA_VERSION = 10225;          //파이어 와이어 v1 데이터 버전.
            
            /// <summary>
            /// Set to IOS here, while Logo and AnalyticsMgr always send the Android version code.
            /// </summary>
            public static VERSION   PLATFORM = VERSION.IOS; // 플랫폼 체크용
            
            /// <summary>
            /// Indexed by (int)SCENE; five names for the five scenes from FIRST to GAME.
            /// </summary>
            public static readonly string[] SCENE_NAME =              //파이어 와이어 v1 씬 이름
            {
                "FirstScene",    //시작씬  
                "IntroScene",    //인트로씬  
                "MainScene",     //타이틀씬  
                "LobbyScene",    //로비씬  
                "Game_Scene_Beta",     //게임씬  
            };
            /// <summary>
            /// WEAPON_NAME holds 16 names, so index 15 is valid and this value is the highest index
            /// rather than the count.
            /// </summary>
            public static int       MAX_WEAPON = 15;            //파이어 와이어 v1 최대 무기 개수.
            public static readonly string[] WEAPON_NAME =             //파이어 와이어 v1 무기 이름
            {
                "Singleshot Turret",
                "Multishot Turret",
                "Explosive Turret",
                "Gattling Turret",
                "Melee Turret",
                "Burst Turret",
                "Insane Turret",
                "Burst Turret2",
                "Aimed Turret",
                "Helix Turret",
                "Spiral Turret",
                "Thunderbolt Turret",
                "Proxymity Mine Turret",
                "Dualeshot Turret",
                "Dualeshock Turret",
                "Lightsabre Turret",
            };
            /// <summary>
            /// Indexed by (int)POPUP; adding a popup means adding its prefab name here at the same
            /// position.
            /// </summary>
            public static readonly string[] POPUP_NAME =
            {
                "Popup_BuyWeapon",
                "Popup_Config",
                "Popup_Continue",
                "Popup_FreeCoin",
                "Popup_FreeCoin_Get",
                "Popup_NewWeapon",
                "Popup_Pause",
                "Popup_Quest_Comp",
                "Popup_Quest_Pass",
                "Popup_TryForFree",
                "Popup_Exit",
                "Popup_QuitGame",
                "Popup_CoinShop",
                "Popup_DailyBonus",
                "Popup_RandomWeapon"
            };
            /// <summary>
            /// A popup grows from 0.01, not 0, so its scale is never zero at the start of the
            /// tween.
            /// </summary>
            public static float     POPUP_SCALE_MIN = 0.01f;
            public static float     POPUP_SCALE_MAX = 1.0f;
            public static float     POPUP_PUNCH_SCALE = 0.15f;
            public static float     POPUP_ANI_TIME = 0.1f;
            public static float     POPUP_ANI_TIME2 = 0.1f;

            //메인 무기 시작 포지션
            public static Vector3   STARTPOS = new Vector3(0f, 40f, 0f);

            //필요한 광고 쿨타임
            public static int AD_COOLTIME = 300;
            // 광고 일일 보상량
            public static int AD_SHOP_COIN = 100;

            //코인사용별 프리코인 획득량
            public static int[] COIN_TIER = 
            {
                300, 2900, 9500, 33000, 200000
            };
        }

    } //end matser namespace
}
