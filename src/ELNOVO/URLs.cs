/*
 * Holds the server base address, the game-start request path and the store and social page
 * addresses as static strings.
 */
using UnityEngine;

namespace ELNOVO
{
    namespace Global
    {
        public class URLs
        {
            //운영서버 api.php 경로가 바뀔때만 여기를 바꾸면됨
            public static string BASE_URL           =  "######## Production environment endpoint ########";
            
            /// <summary>
            /// Built from BASE_URL once during static initialization, so a later change to BASE_URL
            /// does not reach GAME_START.
            /// </summary>
            public static string GAME_START         = BASE_URL+"data.php";

            //-----------------------------------------------------------------

            public static string RATE_IOS           = "https://itunes.apple.com/app/idYOUR_APP_ID?ls=1&mt=8";
            public static string RATE_AND           = "https://play.google.com/store/apps/details?id=com.example.firewire";
            public static string FACEBOOK           = "https://www.facebook.com/examplestudiogames";
        }

    } //end matser namespace
}
