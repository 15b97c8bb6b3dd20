// The scene builders and prefabs: Unity's scenes and prefabs are not in the repo, so each builder
// creates the GameObjects with the game's own components and wires the inspector fields the code uses.
using System;
using UnityEngine;

namespace Host
{
    public static partial class Scenes
    {
        /// <summary>
        /// Mostly stores builders under names and paths for later use; the exception is
        /// RegisterTools, which also changes a global physics setting at once.
        /// </summary>
        public static void Register()
        {
            Engine.RegisterScene("FirstScene", FirstScene);
            Engine.RegisterScene("IntroScene", IntroScene);
            Engine.RegisterScene("MainScene", MainScene);
            RegisterLobby();
            RegisterGame();
            RegisterWeapons();
            RegisterObjects();
            RegisterTools();
            // Each sound prefab is a bare object holding one AudioSource.
            Resources.Register("Sound/BGM/BGM_Object", () => Obj("BGM_Object").AddComponent<AudioSource>().gameObject);
            Resources.Register("Sound/SFX/SFX_Object", () => Obj("SFX_Object").AddComponent<AudioSource>().gameObject);
        }

        // ---- building blocks ----------------------------------------------------------------------------
        public static GameObject Obj(string name, GameObject parent = null, bool active = true)
        {
            var g = new GameObject(name);
            // Passing false keeps the local transform at its defaults relative to the parent
            // instead of keeping the world position; with no parent, the object stays at the scene
            // root.
            if (parent != null) g.transform.SetParent(parent.transform, false);
            // Deactivation comes after parenting, so the object starts inactive already in place.
            if (!active) g.SetActive(false);
            return g;
        }

        public static T Add<T>(string name, GameObject parent = null, Action<T> init = null) where T : Component
        {
            var c = Obj(name, parent).AddComponent<T>();
            // init runs on the new component before it is returned, which lets callers set fields
            // inline.
            init?.Invoke(c);
            return c;
        }

        public static UILabel Label(string name, GameObject parent, string text = "") =>
            Add<UILabel>(name, parent, l => l.text = text);

        /// <summary>A button that calls the method on the target when clicked.</summary>
        public static GameObject Button(string name, GameObject parent, MonoBehaviour target, string method, params object[] args)
        {
            // The args go into the EventDelegate with the target and method name. The GameObject,
            // not the UIButton, is returned so callers can store it in GameObject fields and
            // parent labels to it.
            var b = Add<UIButton>(name, parent);
            b.onClick.Add(new EventDelegate(target, method, args));
            return b.gameObject;
        }

        // ---- FirstScene: the logo and the managers that live for the whole run -------------------------
        static void FirstScene()
        {
            // The logo's scene change time is set to 2.
            Add<ELNOVO.Logo.Logo>("Logo", null, l => l.fSceneChangeTime = 2f);

            var uiRoot = Obj("UI Root_P");
            // The UI root is marked Dontdestroy; the camera, popup parent, loading panel and coin
            // effect are all built as its children.
            uiRoot.AddComponent<ELNOVO.util.Dontdestroy>();
            var camera = Add<Camera>("NGUI Camera", uiRoot);
            // The blur effect is added but starts disabled.
            camera.gameObject.AddComponent<UnityStandardAssets.ImageEffects.BlurOptimized>().enabled = false;
            var popupParent = Obj("POPUP", uiRoot);
            var loading = Obj("Loading", uiRoot);
            var loadingLabel = Label("Label_Loading", loading);
            var coinEff = Obj("CoinEffect", uiRoot);
            coinEff.AddComponent<Animator>();

            // These two collection objects are empty apart from Dontdestroy.
            Obj("WaveConfigCollection").AddComponent<ELNOVO.util.Dontdestroy>();
            Obj("ChallengeConfigCollection").AddComponent<ELNOVO.util.Dontdestroy>();

            // Each manager on its own object under MainMgr, in the order their Awakes need each other.
            var main = Obj("MainMgr");
            main.AddComponent<ELNOVO.Manager.MainMgr>();
            Add<Prj.Manager.SendInfoMgr>("SendInfoMgr", main);
            Add<ELNOVO.Manager.SceneMgr>("SceneMgr", main);
            Add<Game.TableBaseMgr>("TableBaseMgr", main);
            Add<ELNOVO.Game.SaveData>("SaveData", main);
            Add<ELNOVO.Manager.DataMgr>("DataMgr", main);
            Add<ELNOVO.Manager.SoundMgr>("SoundMgr", main);
            // The popup parent and the loading objects made above are handed to these managers, so
            // the UI root has to be built before these lines run.
            Add<Prj.Manager.PopupMgr>("PopupMgr", main, p => p.goParent = popupParent);
            Add<Prj.Manager.EffMgr>("EffMgr", main, e => { e.gLoading = loading; e.lbLoading = loadingLabel; e.gCoinEff = coinEff; });
            Add<AdsMgr>("AdsMgr", main);
            Add<Prj.Manager.NetworkMgr>("NetworkMgr", main);
            Add<Prj.Manager.ChallengeMgr>("ChallengeMgr", main);
            Add<Prj.Manager.WeaponMgr>("WeaponMgr", main);
            Add<Prj.Manager.LocalizationMgr>("LocalizationMgr", main);
            Add<Prj.Manager.BackKeyMgr>("BackKeyMgr", main);
            Add<ELNOVO.Manager.NotificationMgr>("NotificationMgr", main);
            Add<ELNOVO.Manager.AnalyticsMgr>("AnalyticsMgr", main);
            Add<ELNOVO.Platform.Analytics>("Analytics", main);
            Add<ELNOVO.Platform.AchievementManager>("AchievementManager", main);
        }

        // ---- IntroScene: two cuts; a tap anywhere goes to the next ------------------------------------
        static void IntroScene()
        {
            var intro = Add<Prj.Main.Intro>("Intro");
            // gCut[0] and gCut[1] are the two cuts, each holding one caption label.
            intro.gCut = new[] { Obj("Cut_0", intro.gameObject), Obj("Cut_1", intro.gameObject) };
            Label("Label_Cut0", intro.gCut[0], "Objects are falling from the sky...");
            Label("Label_Cut1", intro.gCut[1], "...only your turret can stop them!");
            Button("Btn_Next", intro.gameObject, intro, "TouchNext");
        }

        // ---- MainScene: the title ----------------------------------------------------------------------
        static void MainScene()
        {
            var main = Add<Prj.Main.Main>("Main");
            main.lbVersion = Label("Label_Version", main.gameObject);
            // The title sprite's atlas size is set to 600 by 300.
            main.titleSprite = Add<UISprite>("Sprite_Title", main.gameObject, s => { s.spriteName = "title"; s.atlasWidth = 600; s.atlasHeight = 300; });
            Button("Btn_Start", main.gameObject, main, "TouchStart");
        }
    }
}
