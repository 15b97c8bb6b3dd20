/*
 * Keeps a fixed set of integer counters in memory and in storage through ES2, each under its own
 * key string. Awake sets the static Inst and loads every counter, using 0 when a key was never
 * saved. Each getter then reads the field on Inst, and each setter writes that field and saves it
 * right away, so no separate save step exists. Every accessor goes through checkInstance and Inst
 * rather than this, so all instances share one set of values. No counter is clamped, and any int,
 * including a negative one, is stored as given.
 */
using UnityEngine;

namespace ELNOVO.Game
{
    public class SaveData : MonoBehaviour 
    {
        /// <summary>
        /// Awake points this at the most recent instance; checkInstance fills it only while it is
        /// null. Other scripts read counters through it, as AdsMgr.GetReward does with Inst.ad.
        /// </summary>
        public static SaveData Inst;
        
        /// <summary>
        /// Each key string is the storage name for the field below it. Changing a key's text leaves
        /// old saves under the old name, so loadInt returns 0 for that counter from then on.
        /// </summary>
        private static readonly string I_LIKE_IT = "I_LIKE_IT";
        private int             _like;                      //[각종 좋아요]
        /// <summary>
        /// The stored key text is LATE_RATE while the property is rate; the key, not the property
        /// name, is what gets saved and loaded.
        /// </summary>
        private static readonly string LATE_RATE = "LATE_RATE";
        private int             _rate;                      //[각종 좋아요]
        private static readonly string THIS_IS_COMPETITION = "THIS_IS_COMPETITION";
        private int             _ranking;                   //[랭킹에 등록하기]
        private static readonly string HOLE_OF_FAME = "HOLE_OF_FAME";
        private int             _achivement;                //[업적에 추가]
        private static readonly string SHARING_IS_CARING = "SHARING_IS_CARING";
        private int             _share;                     //[공유하기 (유니크)]
        private static readonly string SCORE_ACHIEVEMENT = "SCORE_ACHIEVEMENT";
        private int             _score;                     //[점수 도달]
        private static readonly string UNLOCK_ACHIEVEMENT = "UNLOCK_ACHIEVEMENT";
        private int             _unlock;                    //[unlock 무기]
        private static readonly string DESTROY = "DESTROY";
        private int             _destroytotal;              //[건물 파괴]
        private static readonly string GLUTTONY = "GLUTTONY";
        private int             _destroyfood;               //[건물 파괴]
        private static readonly string SPORTSMAN_IN_THE_HOLE = "SPORTSMAN_IN_THE_HOLE";
        private int             _destroyball;               //[건물 파괴]
        private static readonly string HOLES_KITCHEN = "HOLES_KITCHEN";
        private int             _destroykitchen;            //[건물 파괴]
        private static readonly string CHALLENGE = "CHALLENGE";
        private int             _challenge;                 //챌린지 완료
        private static readonly string DRON = "DRON";
        private int             _dron;                      //드론 공격
        private static readonly string METEOR = "METEOR";
        private int             _meteor;                    //운석 튕기기
        private static readonly string STATUS = "STATUS";
        private int             _status;                    //[각종 좋아요]
        /// <summary>
        /// The ad counter is stored under VIDEO, not under a name matching its field.
        /// </summary>
        private static readonly string VIDEO = "VIDEO";
        private int             _ad;                        //[각종 좋아요]
        private static readonly string COIN_SPEND = "COIN_SPEND";
        private int             _coinspend;                 //[코인 소비]
        private static readonly string COIN_GET = "COIN_GET";
        private int             _coinget;                   //[코인 소비]
        private static readonly string COIN_GACHA = "COIN_GACHA";
        private int             _coingacha;                 //[코인 소비]
        private static readonly string NEW_ITEM_IS_RARE = "NEW_ITEM_IS_RARE";
        private int             _weaponrare;                //[무기 구매]
        /// <summary>
        /// The stored key is FIRST_EPIC_ with a trailing underscore, not the constant's name, so
        /// lookups need this exact text.
        /// </summary>
        private static readonly string FIRST_EPIC_STEP = "FIRST_EPIC_";
        private int             _weaponepic;                //[무기 구매]
        private static readonly string PERFECTIONIST = "PERFECTIONIST";
        private int             _weaponall;                 //[무기 구매]
        private static readonly string COIN_HAVE = "COIN_HAVE";
        private int             _coinhave;                  //[무기 구매]
        private static readonly string AFK = "AFK";
        private int             _nontouch;                  //Afk 팔매
        private static readonly string COSMIC_CIRCUS = "COSMIC_CIRCUS";
        private int             _meteorreflects;            //운석 xx회 튀기기
        private static readonly string MAN_VS_HOLE = "MAN_VS_HOLE";
        private int             _survive;                   //팔매 유지
        
        // Properties
        public int like
        {
            // checkInstance runs first so the read does not hit a null Inst before any Awake; in
            // that case this instance becomes Inst with all fields still 0.
            get
            {
                checkInstance();
                return Inst._like;
            }

            // The field is written before ES2.Save, so memory and the saved I_LIKE_IT value agree
            // after each assignment; every set is one save, with no batching.
            set
            {
                checkInstance();
                Inst._like = value;
                ES2.Save(Inst._like, I_LIKE_IT);
            }
        }

        public int rate
        {
            get
            {
                checkInstance();
                return Inst._rate;
            }

            // Takes any int with no range check and keeps it under LATE_RATE.
            set
            {
                checkInstance();
                Inst._rate = value;
                ES2.Save(Inst._rate, LATE_RATE);
            }
        }

        public int ranking
        {
            get
            {
                checkInstance();
                return Inst._ranking;
            }

            set
            {
                checkInstance();
                Inst._ranking = value;
                // Saved under THIS_IS_COMPETITION; the key names follow their own wording, not the
                // property names.
                ES2.Save(Inst._ranking, THIS_IS_COMPETITION);
            }
        }

        public int achivement
        {
            get
            {
                checkInstance();
                return Inst._achivement;
            }

            set
            {
                checkInstance();
                Inst._achivement = value;
                ES2.Save(Inst._achivement, HOLE_OF_FAME);
            }
        }

        public int share
        {
            get
            {
                checkInstance();
                return Inst._share;
            }

            set
            {
                checkInstance();
                Inst._share = value;
                ES2.Save(Inst._share, SHARING_IS_CARING);
            }
        }

        public int score
        {
            get
            {
                checkInstance();
                return Inst._score;
            }

            set
            {
                checkInstance();
                Inst._score = value;
                // Saved under SCORE_ACHIEVEMENT; a high score assigned here is stored as an int,
                // so it cannot exceed int.MaxValue.
                ES2.Save(Inst._score, SCORE_ACHIEVEMENT);
            }
        }

        public int unlock
        {
            get
            {
                checkInstance();
                return Inst._unlock;
            }

            set
            {
                checkInstance();
                Inst._unlock = value;
                ES2.Save(Inst._unlock, UNLOCK_ACHIEVEMENT);
            }
        }

        public int destroytotal
        {
            get
            {
                checkInstance();
                return Inst._destroytotal;
            }

            set
            {
                checkInstance();
                Inst._destroytotal = value;
                // destroytotal, destroyfood, destroyball and destroykitchen are four independent
                // counters; setting one never updates the total.
                ES2.Save(Inst._destroytotal, DESTROY);
            }
        }

        public int destroyfood
        {
            get
            {
                checkInstance();
                return Inst._destroyfood;
            }

            set
            {
                checkInstance();
                Inst._destroyfood = value;
                ES2.Save(Inst._destroyfood, GLUTTONY);
            }
        }

        public int destroyball
        {
            get
            {
                checkInstance();
                return Inst._destroyball;
            }

            set
            {
                checkInstance();
                Inst._destroyball = value;
                ES2.Save(Inst._destroyball, SPORTSMAN_IN_THE_HOLE);
            }
        }

        public int destroykitchen
        {
            get
            {
                checkInstance();
                return Inst._destroykitchen;
            }

            set
            {
                checkInstance();
                Inst._destroykitchen = value;
                ES2.Save(Inst._destroykitchen, HOLES_KITCHEN);
            }
        }

        public int challenge
        {
            get
            {
                checkInstance();
                return Inst._challenge;
            }

            set
            {
                checkInstance();
                Inst._challenge = value;
                // Saved under CHALLENGE with the same write-through pattern as every other
                // counter.
                ES2.Save(Inst._challenge, CHALLENGE);
            }
        }

        public int dron
        {
            get
            {
                checkInstance();
                return Inst._dron;
            }

            set
            {
                checkInstance();
                Inst._dron = value;
                ES2.Save(Inst._dron, DRON);
            }
        }

        public int meteor
        {
            get
            {
                checkInstance();
                return Inst._meteor;
            }

            set
            {
                checkInstance();
                Inst._meteor = value;
                ES2.Save(Inst._meteor, METEOR);
            }
        }

        public int status
        {
            get
            {
                checkInstance();
                return Inst._status;
            }

            set
            {
                checkInstance();
                Inst._status = value;
                ES2.Save(Inst._status, STATUS);
            }
        }

        /// <summary>
        /// AdsMgr.GetReward increments this with ad++, which is a get followed by a set: with 4
        /// stored, the get returns 4 and the set writes 5 to _ad and saves 5 under VIDEO.
        /// </summary>
        public int ad
        {
            get
            {
                checkInstance();
                return Inst._ad;
            }

            set
            {
                checkInstance();
                Inst._ad = value;
                ES2.Save(Inst._ad, VIDEO);
            }
        }

        public int coinspend
        {
            get
            {
                checkInstance();
                return Inst._coinspend;
            }

            set
            {
                checkInstance();
                Inst._coinspend = value;
                // coinspend, coinget and coingacha are separate counters; nothing in this class
                // ties them to GLOBAL.iCoin.
                ES2.Save(Inst._coinspend, COIN_SPEND);
            }
        }

        public int coinget
        {
            get
            {
                checkInstance();
                return Inst._coinget;
            }

            set
            {
                checkInstance();
                Inst._coinget = value;
                ES2.Save(Inst._coinget, COIN_GET);
            }
        }

        public int coingacha
        {
            get
            {
                checkInstance();
                return Inst._coingacha;
            }

            set
            {
                checkInstance();
                Inst._coingacha = value;
                ES2.Save(Inst._coingacha, COIN_GACHA);
            }
        }

        public int weaponrare
        {
            get
            {
                checkInstance();
                return Inst._weaponrare;
            }

            set
            {
                checkInstance();
                Inst._weaponrare = value;
                ES2.Save(Inst._weaponrare, NEW_ITEM_IS_RARE);
            }
        }

        public int weaponepic
        {
            get
            {
                checkInstance();
                return Inst._weaponepic;
            }

            set
            {
                checkInstance();
                Inst._weaponepic = value;
                ES2.Save(Inst._weaponepic, FIRST_EPIC_STEP);
            }
        }

        public int weaponall
        {
            get
            {
                checkInstance();
                return Inst._weaponall;
            }

            set
            {
                checkInstance();
                Inst._weaponall = value;
                ES2.Save(Inst._weaponall, PERFECTIONIST);
            }
        }

        public int coinhave
        {
            get
            {
                checkInstance();
                return Inst._coinhave;
            }

            set
            {
                checkInstance();
                Inst._coinhave = value;
                // Saved under COIN_HAVE; the value is only what callers assign and is not computed
                // from coins held.
                ES2.Save(Inst._coinhave, COIN_HAVE);
            }
        }

        public int nontouch
        {
            get
            {
                checkInstance();
                return Inst._nontouch;
            }

            set
            {
                checkInstance();
                Inst._nontouch = value;
                ES2.Save(Inst._nontouch, AFK);
            }
        }

        public int meteorreflects
        {
            get
            {
                checkInstance();
                return Inst._meteorreflects;
            }

            set
            {
                checkInstance();
                Inst._meteorreflects = value;
                ES2.Save(Inst._meteorreflects, COSMIC_CIRCUS);
            }
        }

        public int survive
        {
            get
            {
                checkInstance();
                return Inst._survive;
            }

            set
            {
                checkInstance();
                Inst._survive = value;
                // The last counter, kept under MAN_VS_HOLE; adding a counter needs a new key,
                // field, property and a matching load line in Awake.
                ES2.Save(Inst._survive, MAN_VS_HOLE);
            }
        }

        /// <summary>
        /// Loads every counter at start-up with one key lookup each. Until this runs, SaveData.Inst
        /// is null for other scripts, and a property used through an instance beforehand reads 0.
        /// </summary>
        void Awake()
        {
            // Logged on every Awake, so a second SaveData in a scene shows up as a repeated line.
            Debug.Log("SaveData Awake");
            // Set before any load so that Inst is usable once Awake returns; a later Awake on
            // another instance replaces it.
            Inst = this;
            _like =             loadInt(I_LIKE_IT, 0);
            _rate =             loadInt(LATE_RATE, 0);
            _ranking =          loadInt(THIS_IS_COMPETITION, 0);
            _achivement =       loadInt(HOLE_OF_FAME, 0);
            _share =            loadInt(SHARING_IS_CARING, 0);
            _score =            loadInt(SCORE_ACHIEVEMENT, 0);
            _unlock =           loadInt(UNLOCK_ACHIEVEMENT, 0);
            _destroytotal =     loadInt(DESTROY, 0);
            _destroyfood =      loadInt(GLUTTONY, 0);
            _destroyball =      loadInt(SPORTSMAN_IN_THE_HOLE, 0);
            _destroykitchen =   loadInt(HOLES_KITCHEN, 0);
            _challenge =        loadInt(CHALLENGE, 0);
            _dron =             loadInt(DRON, 0);
            _meteor =           loadInt(METEOR, 0);
            _status =           loadInt(STATUS, 0);
            _ad =               loadInt(VIDEO, 0);
            _coinspend =        loadInt(COIN_SPEND, 0);
            _coinget =          loadInt(COIN_GET, 0);
            _coingacha =        loadInt(COIN_GACHA, 0);
            _weaponrare =       loadInt(NEW_ITEM_IS_RARE, 0);
            _weaponepic =       loadInt(FIRST_EPIC_STEP, 0);
            _weaponall =        loadInt(PERFECTIONIST, 0);
            _coinhave =         loadInt(COIN_HAVE, 0);
            _nontouch =         loadInt(AFK, 0);
            _meteorreflects =   loadInt(COSMIC_CIRCUS, 0);
            _survive =          loadInt(MAN_VS_HOLE, 0);
        }

        /// <summary>
        /// Checks Exists before Load so a missing key returns _default instead of loading it. Every
        /// call passes 0, so a fresh install starts all counters at 0.
        /// </summary>
        int loadInt(string _key, int _default = 0)
        {
            if(ES2.Exists(_key))
            {
                return ES2.Load<int>(_key);
            }
            return _default;
        }

        /// <summary>
        /// Assigns only when Inst is null and never replaces an existing one, so on a second
        /// instance the properties still read and write the first instance's fields.
        /// </summary>
        void checkInstance()
        {
            if (Inst == null)
            {
                Inst = this;
            }
        }
    }
}
