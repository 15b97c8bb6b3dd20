// LobbyScene and the popup and status-icon prefabs: LobbyMgr on the object named "Lobby" with its
// panels, labels and buttons; each button wired to the handler it stands for.
using System.Linq;
using Prj.Lobby;
using Prj.Popup;
using UnityEngine;

namespace Host
{
    public static partial class Scenes
    {
        /// <summary>
        /// Each entry becomes a status-icon prefab at "Prefabs/Lobby/Status/" plus the entry, and
        /// the entry is also the object's name. Only the text after the last slash is used as the
        /// sprite name, so "02_Effect/Effect_Freeze" shows sprite "Effect_Freeze", while "Random",
        /// which has no slash, keeps its whole name.
        /// </summary>
        static readonly string[] statusIcons =
        {
            "00_Trigger/Trigger_Charge", "00_Trigger/Trigger_Burst", "01_Shot/Shot_Multi", "01_Shot/Shot_Melee", "01_Shot/Shot_Bonus",
            "01_Shot/Shot_Spray", "01_Shot/Shot_Scatter", "01_Shot/Shot_Reflect", "02_Effect/Effect_Freeze", "02_Effect/Effect_Poison",
            "02_Effect/Effect_Critical", "02_Effect/Effect_Homing", "02_Effect/Effect_Pierce", "02_Effect/Effect_Sleep",
            "02_Effect/Effect_Attract", "02_Effect/Effect_Floating", "02_Effect/Effect_Explosive", "Random",
        };

        static void RegisterLobby()
        {
            Engine.RegisterScene("LobbyScene", LobbyScene);
            // Since C# 5 a foreach variable is fresh on each pass, so each registered lambda keeps
            // its own icon rather than the last one. Nothing is built here: each lambda makes a
            // new sprite object only when it is invoked.
            foreach (string icon in statusIcons)
                Resources.Register("Prefabs/Lobby/Status/" + icon,
                    () => Add<UISprite>(icon, null, s => s.spriteName = icon.Split('/').Last()).gameObject);
            // Each popup builder below is registered by its Prefabs/Popup path and returns the
            // root object that carries the popup component.
            Resources.Register("Prefabs/Popup/Popup_DailyBonus", DailyBonusPopup);
            Resources.Register("Prefabs/Popup/Popup_Config", ConfigPopup);
            Resources.Register("Prefabs/Popup/Popup_CoinShop", CoinShopPopup);
            Resources.Register("Prefabs/Popup/Popup_Exit", ExitPopup);
            Resources.Register("Prefabs/Popup/Popup_RandomWeapon", RandomWeaponPopup);
        }

        /// <summary>Objects named name_0 .. name_(n-1) under the parent.</summary>
        static GameObject[] Objs(string name, GameObject parent, int n) =>
            Enumerable.Range(0, n).Select(i => Obj(name + "_" + i, parent)).ToArray();

        /// <summary>
        /// Pairs names with parents by index: Labels("Label_Quest", rows) puts Label_Quest_0 under
        /// rows[0] through Label_Quest_2 under rows[2]. This keeps every label array as long as,
        /// and aligned with, the array it came from.
        /// </summary>
        static UILabel[] Labels(string name, GameObject[] parents) =>
            parents.Select((p, i) => Label(name + "_" + i, p)).ToArray();

        /// <summary>A tween that plays when the game resets the object's tweens.</summary>
        static GameObject Tweened(GameObject g)
        {
            // Only the length is set, 0.3 seconds. Returning the same object lets a call wrap Obj
            // or Button inline while assigning a field.
            g.AddComponent<TweenScale>().duration = 0.3f;
            return g;
        }

        /// <summary>
        /// Builds four panels under one "Lobby" object (top bar, weapon select, result and draw)
        /// and assigns each part to the LobbyMgr field that drives it. Handler names are strings
        /// that EventDelegate looks up by name on the target, so renaming a LobbyMgr method, or
        /// respelling one of these strings, breaks the button without a compile error.
        /// </summary>
        static void LobbyScene()
        {
            var lobby = Obj("Lobby");
            var m = lobby.AddComponent<LobbyMgr>();

            m.gTop = Obj("Top", lobby);
            m.lbCoin = Label("Label_Coin", m.gTop);
            // Btn_Config is wired to TouchFunction; button names and handler names need not match.
            Button("Btn_Config", m.gTop, m, "TouchFunction");
            Button("Btn_CoinShop", m.gTop, m, "TouchCoinShop");
            Button("Btn_Back", m.gTop, m, "TouchBack");
            Button("Btn_Home", m.gTop, m, "TouchHome");
            Button("Btn_Rank", m.gTop, m, "TouchRank");

            // Weapon panel: the slot grid and the selected weapon.
            var ws = m.gWeaponSelect = Tweened(Obj("WeaponSelect", lobby));
            // The scroll view, its clipping panel and the grid are separate levels, ScrollView
            // above Grid, so the grid's children are what scroll.
            var scroll = Obj("ScrollView", ws);
            // A vertical scroll view in a clipping panel, the slots in rows of four 162 apart.
            var view = scroll.AddComponent<UIScrollView>();
            view.canMoveHorizontally = false;
            view.canMoveVertically = true;
            // SoftClip makes the panel hide slots that have scrolled outside its area.
            scroll.AddComponent<UIPanel>().clipping = UIDrawCall.Clipping.SoftClip;
            var grid = m.gWeaponGrid = Obj("Grid", scroll);
            var layout = grid.AddComponent<UIGrid>();
            // Cells are 162 square, so with four per line the slot at index 5 lands in row 1,
            // column 1, offset (162, -162) from the first slot.
            layout.cellWidth = layout.cellHeight = 162;
            layout.maxPerLine = 4;
            // The template is a child of the weapon panel, not of the grid.
            m.gWeaponPrefab = WeaponSlotTemplate(ws);
            m.sprWeapon = Add<UISprite>("Sprite_Weapon", ws);
            m.lbWeaponName = Label("Label_WeaponName", ws);
            m.lbWeaponDescription = Label("Label_WeaponDescription", ws);
            // Four grade markers, Grade_0 to Grade_3, are made for the selected weapon; a slot
            // made by WeaponSlotTemplate has five.
            m.gGrade = Objs("Grade", ws, 4);
            m.gLock = Obj("Lock", ws);
            // The price label is a child of Lock, so it shows and hides with Lock.
            m.lbPrice = Label("Label_Price", m.gLock);
            m.gUnpurchased = Obj("Unpurchased", ws);
            Button("Btn_BuyCoin", m.gUnpurchased, m, "TouchWeaponBuyCoin");
            Button("Btn_BuyCash", m.gUnpurchased, m, "TouchWeaponBuyCash");
            m.gPlayBtn = Button("Btn_Play", ws, m, "TouchStartGame");
            // Both ad buttons call TouchRandomWeapon with no arguments, so the handler receives
            // the same call from either one.
            m.gWatchBtn = Button("Btn_WatchAd", ws, m, "TouchRandomWeapon");
            m.gWatchBtn2 = Button("Btn_WatchAdWait", ws, m, "TouchRandomWeapon");
            m.gPurchasedEff = Tweened(Obj("PurchasedEffect", ws));
            m.gStatus = Obj("Status", ws);
            // This UIGrid lays out whatever children are later put under Status.
            m.gStatus.AddComponent<UIGrid>();
            m.gFreeGift = Button("Btn_FreeGift", ws, m, "TouchFreeGift");
            Button("Btn_GetWeapon", ws, m, "TouchGetWeapon");
            Button("Btn_SpecialOffer", ws, m, "TouchSpecialOffer");

            // Result panel: score, coins and the three quests.
            var res = m.gResult = Obj("Result", lobby);
            // The result panel holds labels and objects only; its buttons further down each call
            // their own LobbyMgr handler.
            m.lbScore = Label("Label_Score", res);
            m.lbCoinResult = Label("Label_CoinResult", res);
            m.gNewScore = Obj("NewBest", res);
            Label("Label_NewBest", m.gNewScore, "New best!");
            m.ResultGrid = Add<UIGrid>("QuestGrid", res);
            // Builds three quest rows, Quest_0 to Quest_2, under the quest grid; every per-quest
            // array below is indexed 0 to 2 to match them.
            var rows = Objs("Quest", m.ResultGrid.gameObject, 3);
            // These are made at the scene root and moved into the rows in the loop, because Objs
            // gives all its objects one parent while each of these needs the row with its own
            // index.
            m.gQuestNormal = Objs("Normal", null, 3);
            m.gQuestClear = Objs("Clear", null, 3);
            m.gQuestAni = Objs("ClearAnimation", null, 3);
            m.gAdbtn = new GameObject[3];
            for (int i = 0; i < 3; i++)
            {
                // Passing false keeps the local position, rotation and scale, so the object sits
                // at its row's origin, as Obj's own parenting does.
                m.gQuestNormal[i].transform.SetParent(rows[i].transform, false);
                m.gQuestClear[i].transform.SetParent(rows[i].transform, false);
                m.gQuestAni[i].transform.SetParent(rows[i].transform, false);
                m.gQuestAni[i].AddComponent<Animator>();
                // Each skip button is named by its index, "0" to "2", and passes its own object to
                // TouchSkipQuest, so the one handler receives the button of the row that was
                // pressed.
                var skip = m.gAdbtn[i] = Obj(i.ToString(), rows[i]);
                skip.AddComponent<UIButton>().onClick.Add(new EventDelegate(m, "TouchSkipQuest", skip));
            }
            // The progress, shadow and quota labels go directly under each row. The clear and
            // normal label sets go under the state object of the same index, so hiding that state
            // object also hides them.
            m.lbQuest = Labels("Label_Quest", rows);
            m.lbQuestNumber1 = Labels("Label_QuestProgress", rows);
            m.lbQuestNumber1_2 = Labels("Label_QuestProgressShadow", rows);
            m.lbQuestNumber2 = Labels("Label_QuestQuota", rows);
            m.lbQuestClear = Labels("Label_QuestClear", m.gQuestClear);
            m.lbQuestClearNumber1 = Labels("Label_QuestClearProgress", m.gQuestClear);
            m.lbQuestClearNumber2 = Labels("Label_QuestClearQuota", m.gQuestClear);
            m.lbQuestNormal = Labels("Label_QuestNormal", m.gQuestNormal);
            m.lbQuestNormalNumber1 = Labels("Label_QuestNormalProgress", m.gQuestNormal);
            m.lbQuestNormalNumber2 = Labels("Label_QuestNormalQuota", m.gQuestNormal);
            m.slQuest = Add<UISlider>("QuestSlider", res);
            m.lbQuestProgress = Label("Label_QuestCount", res);
            // The hint and done texts are kept as their GameObjects rather than as UILabels.
            m.lbQuestProgressText = Label("Label_QuestHint", res, "Clear all three quests for a reward").gameObject;
            m.lbQuestProgressText2 = Label("Label_QuestDone", res, "All quests clear!").gameObject;
            // Tweened returns the object Button made, so gQuestBox is the button object itself,
            // now carrying a scale tween.
            m.gQuestBox = Tweened(Button("Btn_Box", res, m, "TouchBox"));
            m.gTooltipReward = Obj("Tooltip", res);
            Label("Label_Tooltip", m.gTooltipReward, "Clear all quests to open the box");
            m.gComp = Tweened(Obj("Complete", res));
            m.gRewardFx = Tweened(Obj("RewardEffect", res));
            m.gRewardBtn = Button("Btn_Reward", res, m, "TouchGoGacha");
            m.gBtns = Tweened(Obj("Buttons", res));
            Button("Btn_Continue", m.gBtns, m, "TouchStartSelect");
            Button("Btn_ShareScoreOpen", m.gBtns, m, "TouchShareScoreOpen");
            m.gFreeCoin = Obj("FreeCoin", res);
            m.gFreeCoinBtn = Button("Btn_FreeCoin", m.gFreeCoin, m, "TouchFreeCoin");
            m.lbAdCoinGet = Label("Label_AdCoin", m.gFreeCoin);
            // The share panel starts inactive with its button inside it, so the button can't be
            // seen until the panel is switched on; the button passes its own object to
            // TouchShareScore.
            m.gBtnShareScore = Obj("SharePanel", res, false);
            var shareScore = Obj("Btn_ShareScore", m.gBtnShareScore);
            shareScore.AddComponent<UIButton>().onClick.Add(new EventDelegate(m, "TouchShareScore", shareScore));

            // Draw panel: the weapon or coins won.
            var gacha = m.gGacha = Tweened(Obj("Gacha", lobby));
            // The weapon result and the coin result are sibling objects under the draw panel, each
            // with its own sprite or labels.
            m.gGachaWeapon = Obj("GachaWeapon", gacha);
            m.sprGachaWeapon = Add<UISprite>("Sprite_GachaWeapon", m.gGachaWeapon);
            m.lbGachaWeaponName = Label("Label_GachaWeaponName", m.gGachaWeapon);
            m.lbGachaWeaponDescription = Label("Label_GachaWeaponDescription", m.gGachaWeapon);
            // As on the weapon panel, four grade markers are made, here GachaGrade_0 to
            // GachaGrade_3.
            m.gGachaGrade = Objs("GachaGrade", m.gGachaWeapon, 4);
            m.gGachaCoin = Obj("GachaCoin", gacha);
            m.lbGachaCoin = Label("Label_GachaCoin", m.gGachaCoin);
            m.gShareBtn = Button("Btn_ShareGachaOpen", gacha, m, "TouchShareGatchaOpen");
            // Follows the same pattern as the score share: an inactive panel whose button passes
            // itself to the handler.
            m.gBtnShareGacha = Obj("ShareGachaPanel", gacha, false);
            var shareGacha = Obj("Btn_ShareGacha", m.gBtnShareGacha);
            shareGacha.AddComponent<UIButton>().onClick.Add(new EventDelegate(m, "TouchShareGatcha", shareGacha));
            Button("Btn_Comeback", gacha, m, "ComebackGacha");
        }

        /// <summary>The weapon slot that InitWeapon clones into the grid, one a weapon.</summary>
        static GameObject WeaponSlotTemplate(GameObject parent)
        {
            var slot = Obj("WeaponSlot", parent);
            var s = slot.AddComponent<WeaponSlot>();
            slot.AddComponent<UICenterOnClick>();
            // A click calls TouchWeapon on this slot's own WeaponSlot component, not on LobbyMgr.
            slot.AddComponent<UIButton>().onClick.Add(new EventDelegate(s, "TouchWeapon"));
            // Five grade markers and two Selected objects are made; the object named Locked is
            // stored in the field gPurchased.
            s.gGrade = Objs("Grade", slot, 5);
            s.SprWeapon = Add<UISprite>("Sprite_Slot", slot);
            s.gCheckbox = Objs("Selected", slot, 2);
            s.gPurchased = Obj("Locked", slot);
            s.gUnlockFx = Tweened(Obj("UnlockEffect", slot));
            return slot;
        }

        // ---- popups: each under its class from src/Prj/Popup ------------------------------------------
        static GameObject DailyBonusPopup()
        {
            var p = Add<PopupDailyBonus>("Popup_DailyBonus");
            var go = p.gameObject;
            // Seven days, Day_0 to Day_6, whose labels read "Day 1" to "Day 7" because the text
            // adds one to the index; rDay[i] is the day with suffix i.
            p.rDay = Enumerable.Range(0, 7).Select(i =>
            {
                var day = Add<DailyReward>("Day_" + i, go);
                day.lbDay = Label("Label_Day_" + i, day.gameObject, "Day " + (i + 1));
                day.gCheck = Obj("Check_" + i, day.gameObject);
                day.gToday = Obj("Today_" + i, day.gameObject);
                // Only the Today marker gets an Animator; the check mark is a plain object.
                day.gToday.AddComponent<Animator>();
                return day;
            }).ToArray();
            p.lbCoin = Label("Label_Coin", go);
            // Unlike the close buttons of the other popups, this popup's reward and close buttons
            // are kept in fields.
            p.gReward = Button("Btn_GetReward", go, p, "TouchGetReward");
            p.gContinue = Button("Btn_Close", go, p, "TouchClose");
            return go;
        }

        /// <summary>An on/off button: its off and on labels, as the sound popups show them.</summary>
        static GameObject[] Toggle(string name, GameObject parent, MonoBehaviour target, string method, string text)
        {
            var b = Button("Btn_" + name, parent, target, method);
            // Element 0 is the off label and element 1 the on label. For example, Toggle("Bgm",
            // go, p, "TouchBgm", "Music") makes Btn_Bgm holding "Music: off" and "Music: on", both
            // under the one button.
            return new[] { Label("Label_" + name + "Off", b, text + ": off").gameObject, Label("Label_" + name + "On", b, text + ": on").gameObject };
        }

        static GameObject ConfigPopup()
        {
            var p = Add<PopupConfig>("Popup_Config");
            var go = p.gameObject;
            p.gBgm = Toggle("Bgm", go, p, "TouchBgm", "Music");
            p.gSfx = Toggle("Sfx", go, p, "TouchSfx", "Sound");
            Button("Btn_Achievement", go, p, "TouchAchievement");
            Button("Btn_Like", go, p, "TouchLike");
            Button("Btn_Rate", go, p, "TouchRate");
            // The close button here calls TouchExit on PopupConfig.
            Button("Btn_Close", go, p, "TouchExit");
            return go;
        }

        static GameObject CoinShopPopup()
        {
            var p = Add<PopupCoinShop>("Popup_CoinShop");
            var go = p.gameObject;
            // Five tiers named "0" to "4". Each tier object is itself the button and passes itself
            // to TouchBuyCoin, and the resulting array keeps tier i's label at index i.
            p.lbCoinValue = Enumerable.Range(0, 5).Select(i =>
            {
                var tier = Obj(i.ToString(), go);
                tier.AddComponent<UIButton>().onClick.Add(new EventDelegate(p, "TouchBuyCoin", tier));
                return Label("Label_Tier_" + i, tier);
            }).ToArray();
            p.gCoin = Obj("Coin", go);
            p.lbCoin = Label("Label_Coin", p.gCoin);
            // Both ad buttons call TouchAd; gAdBtn[0] is Btn_Ad and gAdBtn[1] is Btn_AdWait.
            p.gAdBtn = new[] { Button("Btn_Ad", go, p, "TouchAd"), Button("Btn_AdWait", go, p, "TouchAd") };
            Button("Btn_Close", go, p, "TouchClose");
            return go;
        }

        static GameObject ExitPopup()
        {
            var p = Add<PopupExit>("Popup_Exit");
            // The exit popup sets no fields; only its buttons refer to the component.
            Label("Label_Question", p.gameObject, "Quit the game?");
            Button("Btn_Exit", p.gameObject, p, "TouchExit");
            Button("Btn_Close", p.gameObject, p, "TouchClose");
            return p.gameObject;
        }

        static GameObject RandomWeaponPopup()
        {
            var p = Add<PopupRandomWeapon>("Popup_RandomWeapon");
            var go = p.gameObject;
            p.sprWeapon = Add<UISprite>("Sprite_Weapon", go);
            p.lbWeaponName = Label("Label_WeaponName", go);
            p.lbWeaponDescription = Label("Label_WeaponDescription", go);
            // Like the lobby's weapon panel, this popup gets four grade markers.
            p.gGrade = Objs("Grade", go, 4);
            Button("Btn_Play", go, p, "TouchPlay");
            Button("Btn_Close", go, p, "TouchClose");
            return go;
        }
    }
}
