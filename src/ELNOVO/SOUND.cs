/*
 * Holds the music and sound-effect asset names as static strings that other code reads by field.
 * The fields are not readonly, so any code can change them at run time. Several fields share one
 * name: all hit fields use one clip, all explosion fields another and all launch fields a third,
 * so changing one field's text changes only that slot.
 */
using UnityEngine;

namespace ELNOVO
{
    namespace Global
    {
        public class SOUND
        {
            /// <summary>
            /// One music name each for the title, lobby and in-game scenes.
            /// </summary>
            public static string BGM_TITLE               = "bgm_title";
            public static string BGM_LOBBY               = "bgm_lobby";
            public static string BGM_GAME                = "bgm_ingame";

            /// <summary>
            /// SFX_BTN0 and SFX_SELECT hold the same text gb1 but are separate fields, so editing
            /// one leaves the other as it is.
            /// </summary>
            public static string SFX_BTN0                = "gb1";
            public static string SFX_BTN1                = "gb6";
            public static string SFX_POPUP0              = "popup0";
            public static string SFX_POPUP1              = "";
            public static string SFX_COIN                = "CM139_FX11";
            public static string SFX_GET                 = "pp_ui_popup_item_get";
            public static string SFX_GACHA               = "pp_poop";
            public static string SFX_CLEAR               = "challenge_complete_ingame";
            public static string SFX_ALLCLEAR            = "challenge_all_complete_ingame";

            public static string SFX_SELECT              = "gb1";
            public static string SFX_BUY                 = "buy";

            /// <summary>
            /// Six hit slots share hit2, so each can get its own clip by editing only its own
            /// string.
            /// </summary>
            public static string SFX_HIT0                = "hit2";
            public static string SFX_HIT1                = "hit2";
            public static string SFX_HIT2                = "hit2";
            public static string SFX_HIT3                = "hit2";
            public static string SFX_HIT4                = "hit2";
            public static string SFX_HIT5                = "hit2";

            /// <summary>
            /// Seven explosion slots all name hit, a different clip from the hit slots above.
            /// </summary>
            public static string SFX_EXPLOSION0          = "hit";
            public static string SFX_EXPLOSION1          = "hit";
            public static string SFX_EXPLOSION2          = "hit";
            public static string SFX_EXPLOSION3          = "hit";
            public static string SFX_EXPLOSION4          = "hit";
            public static string SFX_EXPLOSION5          = "hit";
            public static string SFX_EXPLOSION6          = "hit";

            public static string SFX_CHARGE0             = "";
            public static string SFX_CHARGE1             = "";

            /// <summary>
            /// Four launch slots share shot.
            /// </summary>
            public static string SFX_LAUNCH0             = "shot";
            public static string SFX_LAUNCH1             = "shot";
            public static string SFX_LAUNCH2             = "shot";
            public static string SFX_LAUNCH3             = "shot";

            public static string SFX_GAMEOVER            = "over";
            public static string SFX_BALLOON             = "";
        }

    } //end matser namespace
}
