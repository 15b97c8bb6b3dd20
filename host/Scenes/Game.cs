// Game_Scene_Beta and its prefabs: GameControl and every part it is wired to, the starter turret,
// bullets, hostile objects, FX and the tutorial. Layers and their collisions are project settings.
using System.Collections.Generic;
using System.Linq;
using Game;
using Game.Boosts;
using Game.Challenge;
using Game.FX;
using Game.Objects;
using Game.Objects.Tutorial;
using Game.Tutorial;
using Game.UI;
using Game.Weaponry;
using Game.Weaponry.Bullets;
using Game.Weaponry.Bullets.Tutorial;
using Game.Weaponry.Weapons;
using Prj.Popup;
using UnityEngine;
using UnityStandardAssets.ImageEffects;

namespace Host
{
    public static partial class Scenes
    {
        /// <summary>
        /// These layer numbers are set on the hostile bodies, the bullet bodies, the ground and the
        /// walls below, and RegisterGame's IgnoreLayerCollision calls use the same constants, so a
        /// change here moves both the objects and their collision rules together.
        /// </summary>
        public const int LayerHostile = 8, LayerBullet = 9, LayerGround = 10, LayerWall = 11;
        /// <summary>Objects, bullets and FX live in NGUI's pixel space: their containers are scaled to world units.</summary>
        public const float PixelsPerUnit = 40f;

        /// <summary>A container in pixel space; what NGUI adds under it takes its layer.</summary>
        static GameObject PixelSpace(string name, GameObject parent, int layer = 0)
        {
            // The container is scaled by 1/PixelsPerUnit, so a child placed 40 pixels from it ends
            // up 1 world unit away (40 × 1/40 = 1).
            var g = Obj(name, parent);
            g.layer = layer;
            g.transform.localScale = Vector3.one / PixelsPerUnit;
            return g;
        }

        /// <summary>
        /// Each Resources.Register call receives a factory delegate rather than a built object;
        /// nothing here invokes those delegates.
        /// </summary>
        static void RegisterGame()
        {
            // GameScene is passed as the builder for the name Game_Scene_Beta; a LoadScene call
            // with that name is what runs it.
            Engine.RegisterScene("Game_Scene_Beta", GameScene);
            // The layer collision matrix: bullets pass through each other, the ground and the walls.
            Physics2D.IgnoreLayerCollision(LayerBullet, LayerBullet);
            Physics2D.IgnoreLayerCollision(LayerBullet, LayerGround);
            Physics2D.IgnoreLayerCollision(LayerBullet, LayerWall);
            // The ground and the walls overlap. The ground box spans x −21 to 39 and y −19 to 1,
            // and the left wall spans x −20 to 0 and y 0 to 1000, so the two share the strip at y
            // 0 to 1. This pair is switched off as well.
            Physics2D.IgnoreLayerCollision(LayerGround, LayerWall);

            // The plain bullet is a trigger body with radius 0.4 units and no gravity. The starter
            // cannon's weapon fires it.
            Resources.Register("Prefabs/Bullets/Plain", () => Bullet<PlainBullet>("Bullet_Plain", 0.4f));
            Resources.Register("Prefabs/Bullets/TutorialFreezer", () =>
            {
                // It waits in the air for the whole shooting lesson, freezing each target that falls on it
                // once: its re-hit delay lasts its whole life, so a frozen target waits for the player's shot.
                var g = Bullet<TutorialObjectFreezerBullet>("Bullet_TutorialFreezer", 0.6f);
                var b = g.GetComponent<TutorialObjectFreezerBullet>();
                // nextHitDelay is set equal to lifeTime (600). This equality is what the comment
                // above relies on, so changing one without the other would let a target be
                // refrozen during the lesson.
                b.lifeTime = 600; b.life = 100; b.reflectHeightPower = 0; b.nextHitDelay = 600f;
                return g;
            });
            // The starter cannon is a Turret whose child "Weapon" is a BasicWeapon. It fires the
            // plain bullet, and its setup sets 0.2 between shots.
            Resources.Register("Prefabs/Turrets/StarterCannon", () => Turret<Turret, BasicWeapon>("Turret_StarterCannon", "Prefabs/Bullets/Plain", w => w.delayBetweenFire = 0.2f));
            // Hostile arguments are health, then radius in world units. The Ball has 30 health and
            // radius 1, and its setup sets categoryID 2.
            Resources.Register("Prefabs/Objects/Ball", () => Hostile<HostileObject>("Ball", 30, 1f, h => h.categoryID = 2));
            Resources.Register("Prefabs/Objects/CoinBonus", () => Hostile<CoinBonusHostileObject>("CoinBonus", 10, 0.8f, h => h.rewardCoins = 5));
            Resources.Register("Prefabs/Objects/Meteorite", () => Hostile<HostileObject>("Meteorite", 60, 1.2f, h => h.typeID = 2));
            // The tutorial target gets 1000 health and 0 reward coins, so the lesson's shots do
            // not pay out. Its class is TutorialHostileObject, which the tutorial's shooting data
            // loads.
            Resources.Register("Prefabs/Objects/TutorialTarget", () => Hostile<TutorialHostileObject>("TutorialTarget", 1000, 1f, h => h.rewardCoins = 0));
            Resources.Register("Prefabs/UI/HealthGauge", HealthGauge);
            // The damage text prefab is a FlyingDamageText whose textField is a label child named
            // Label_Damage.
            Resources.Register("Prefabs/UI/DamageText", () => { var t = Add<FlyingDamageText>("DamageText"); t.textField = Label("Label_Damage", t.gameObject); return t.gameObject; });
            Resources.Register("Prefabs/UI/ChallengeComplete", () => Notifier("ChallengeComplete", "Quest complete!"));
            Resources.Register("Prefabs/UI/AllClear", () => Notifier("AllClear", "All quests clear!"));
            Resources.Register("Prefabs/UI/MagazineCell", () => { var c = Obj("MagazineCell"); Tweened(Add<UISprite>("Sprite_Cell", c).gameObject); return c; });
            // The burst FX is created with no parent. Hostile stores this prefab as destroyFX.
            Resources.Register("Prefabs/FX/Burst", () => { var fx = Add<UISprite>("FX_Burst", null, s => s.spriteName = "burst"); fx.gameObject.AddComponent<TweenCompleteCallbacks>(); return fx.gameObject; });
            Resources.Register("Prefabs/Boosts/Magazine", () => Boost<UnlimitedMagazineBoost>("Boost_Magazine"));
            Resources.Register("Prefabs/Boosts/Coin", () => Boost<DoubleCoinBoost>("Boost_Coin"));
            Resources.Register("Prefabs/Boosts/Score", () => Boost<DoubleScoreBoost>("Boost_Score"));
            Resources.Register("Prefabs/Popup/Popup_Continue", ContinuePopup);
            Resources.Register("Prefabs/Popup/Popup_Pause", PausePopup);
        }

        /// <summary>
        /// Whatever Resources.Load returns for the path must be a GameObject, or the explicit cast
        /// throws InvalidCastException. Load then returns that object's T component.
        /// </summary>
        static T Load<T>(string path) where T : Component => ((GameObject)Resources.Load(path)).GetComponent<T>();

        /// <summary>A body with a circle collider on a layer: what every bullet and falling object is made of.</summary>
        static GameObject Body(string name, int layer, float radius, float gravity, bool trigger, float bounce = 0)
        {
            // The radius is given in world units. It is multiplied by PixelsPerUnit because these
            // bodies are meant to sit under a PixelSpace container scaled by 1/40: radius 1
            // becomes a collider radius of 40, which is back to 1 unit once placed there.
            var g = Obj(name);
            g.layer = layer;
            var rb = g.AddComponent<Rigidbody2D>();
            rb.gravityScale = gravity;
            var c = g.AddComponent<CircleCollider2D>();
            c.radius = radius * PixelsPerUnit;
            c.isTrigger = trigger;
            // A physics material is added only when bounce is above 0. Bullets pass the default of
            // 0, and hostile objects pass 0.6.
            if (bounce > 0) c.sharedMaterial = new PhysicsMaterial2D { bounciness = bounce };
            // Every body gets a PhysicsEvents component, whatever its layer or trigger setting.
            g.AddComponent<Game.PhysicsEvents>();
            return g;
        }

        static GameObject Bullet<T>(string name, float radius) where T : Bullet
        {
            // Bullets are bodies on LayerBullet with gravity 0 and isTrigger true, so they
            // register overlaps instead of colliding solidly.
            var g = Body(name, LayerBullet, radius, 0, true);
            g.AddComponent<T>();
            // The bullet's sprite name is the prefab name, for example "Bullet_Plain".
            g.AddComponent<UISprite>().spriteName = name;
            return g;
        }

        /// <summary>
        /// The turret is built as a TT with a child "Weapon" of type TW. The weapon's bullet is the
        /// Bullet component of the prefab at the bullet path.
        /// </summary>
        static GameObject Turret<TT, TW>(string name, string bullet, System.Action<TW> setup = null) where TT : Turret where TW : Weapon
        {
            var t = Add<TT>(name);
            var w = Add<TW>("Weapon", t.gameObject);
            w.bulletToFire = Load<Bullet>(bullet);
            // onFireSFX is set before setup runs, so a setup delegate can override it.
            w.onFireSFX = "shot";
            setup?.Invoke(w);
            return t.gameObject;
        }

        static GameObject Hostile<T>(string name, float health, float radius, System.Action<T> setup = null) where T : HostileObject
        {
            // Hostile objects are solid bodies on LayerHostile with gravity scale 0.35 and
            // bounciness 0.6.
            var g = Body(name, LayerHostile, radius, 0.35f, false, 0.6f);
            g.AddComponent<RigidbodySetup>();
            var h = g.AddComponent<T>();
            h.maxHealth = health;
            // destroyFX is loaded every time a hostile prefab is built. It is the burst registered
            // at Prefabs/FX/Burst.
            h.destroyFX = (GameObject)Resources.Load("Prefabs/FX/Burst");
            var sprite = g.AddComponent<UISprite>();
            sprite.spriteName = name;
            // The sprite is sized to the collider's diameter in pixels: the Ball at radius 1 gives
            // 1 × 2 × 40 = 80. The int cast truncates any fractional part.
            sprite.width = sprite.height = (int)(radius * 2 * PixelsPerUnit);
            // setup runs last, after maxHealth and destroyFX are assigned, so a setup delegate can
            // override either value.
            setup?.Invoke(h);
            return g;
        }

        static GameObject HealthGauge()
        {
            // The health gauge prefab is an ObjectHealthDisplay that holds a slider, a bar sprite,
            // a "Cells" parent and a "Cell" template with a UISprite. All of these are children of
            // the gauge itself.
            var d = Add<ObjectHealthDisplay>("HealthGauge");
            d.gaugeSlider = Add<UISlider>("Slider", d.gameObject);
            d.gaugeBar = Add<UISprite>("Sprite_Bar", d.gameObject);
            d.healthCellParent = Obj("Cells", d.gameObject);
            // The cell template is created under the gauge, and its UISprite is added on the next
            // line.
            d.healthCellGapPrefab = Obj("Cell", d.gameObject, false);
            d.healthCellGapPrefab.AddComponent<UISprite>();
            return d.gameObject;
        }

        static GameObject Notifier(string name, string text)
        {
            // Only Label_Notice gets fixed text here. The three quest labels are created empty and
            // handed to the notifier.
            var n = Add<ChallengeCompleteNotifier>(name);
            Label("Label_Notice", n.gameObject, text);
            n.questDescriptionText = Label("Label_Quest", n.gameObject);
            n.questProgressText = Label("Label_Progress", n.gameObject);
            n.questQuotaText = Label("Label_Quota", n.gameObject);
            // The sound is chosen from the name, so only a notifier built with exactly "AllClear"
            // gets the all-clear sound.
            n.popSFX = name == "AllClear" ? "challenge_all_complete_ingame" : "challenge_complete_ingame";
            var done = n.gameObject.AddComponent<TweenCompleteCallbacks>();
            var tween = n.gameObject.AddComponent<TweenScale>();
            tween.duration = 1.5f;
            // After the 1.5-second scale tween finishes, its onFinished list calls destroySelf on
            // the TweenCompleteCallbacks component added two lines up.
            tween.onFinished.Add(new EventDelegate(done, "destroySelf"));
            return n.gameObject;
        }

        static GameObject Boost<T>(string name) where T : BoostBase
        {
            // The boost object and its icon are built separately. The icon gets a progress bar
            // named Gauge.
            var b = Add<T>(name);
            var icon = Add<BoostIcon>("Icon_" + name);
            icon.boostGaugeLevel = Add<UIProgressBar>("Gauge", icon.gameObject);
            // SetParent with false keeps the icon's local transform values when it moves under the
            // boost.
            icon.transform.SetParent(b.transform, false);
            // The icon is deactivated and then stored as boostIconPrefab.
            icon.gameObject.SetActive(false);
            b.boostIconPrefab = icon;
            return b.gameObject;
        }

        /// <summary>A wave of the scene's own (every third wave adds one): a few objects from the top.</summary>
        static WaveConfig SpecialWave(GameObject parent, int id, params string[] objects) => Add<WaveConfig>("SpecialWave_" + id, parent, w =>
        {
            // A special wave has waveLevel 99, at most 2 objects and a spawn count of 2, and it
            // spawns objects as soon as the wave starts.
            w.waveID = id;
            w.waveLevel = 99;
            // Each object name is turned into a path under Prefabs/Objects/ and loaded as a
            // GameObject.
            w.objectPool = objects.Select(o => (GameObject)Resources.Load("Prefabs/Objects/" + o)).ToArray();
            w.maxObjects = 2;
            w.maximumSpawnCount = 2;
            w.spawnObjectAtWaveStart = true;
            // The spawn box is centred at (9, 34) with size (14, 2), so it spans x 2 to 16 and y
            // 33 to 35. The camera is centred at y 16 with orthographic size 16, so it shows y 0
            // to 32, which puts spawns just above the view.
            w.generationTopRegion = new Bounds(new Vector3(9, 34), new Vector3(14, 2));
            // Only the top rate is non-zero, so side spawning is off.
            w.topSpawnRate = 1; w.leftSpawnRate = w.rightSpawnRate = 0;
            w.childWaveIDs = new int[0];
        });

        static GameObject Wall(string name, int layer, Vector3 center, Vector2 size, GameObject parent)
        {
            // Walls get a BoxCollider2D and no Rigidbody2D.
            var w = Obj(name, parent);
            w.layer = layer;
            w.transform.position = center;
            w.AddComponent<BoxCollider2D>().size = size;
            return w;
        }

        internal static void GameScene()
        {
            // The camera is tagged MainCamera. Orthographic size 16 at y 16 puts the bottom of the
            // view at y 0.
            var cam = Add<Camera>("Main Camera");
            cam.tag = "MainCamera";
            cam.orthographicSize = 16;
            cam.transform.position = new Vector3(9, 16, -10);
            // The blur component is added to the camera and later handed to GameControl as
            // blurEffectRenderer.
            var blur = cam.gameObject.AddComponent<BlurOptimized>();

            // Ground, walls, falling objects, bullets, FX and the player all go under Stage, and
            // Stage is the screen shaker's target. A shake therefore moves them together, while
            // the HUD, which is not under Stage, stays put.
            var stage = Obj("Stage");
            var gc = Add<GameControl>("GameControl");
            gc.blurEffectRenderer = blur;
            gc.screenShakerTarget = stage.transform;

            // The ground's PhysicsEvents component, not its GameObject, is what GroundControl
            // receives as groundPhysicsObject.
            var ground = Wall("Ground", LayerGround, new Vector3(9, -9), new Vector2(60, 20), stage).AddComponent<Game.PhysicsEvents>();
            // The side walls are 1000 units tall, from y 0 to 1000, and stand beside the play
            // area: the left wall ends at x 0 and the right wall starts at x 18.
            Wall("WallLeft", LayerWall, new Vector3(-10, 500), new Vector2(20, 1000), stage);
            Wall("WallRight", LayerWall, new Vector3(28, 500), new Vector2(20, 1000), stage);
            gc.groundControl = Add<GroundControl>("GroundControl", null, g => g.groundPhysicsObject = ground);

            // Falling objects: the main creator first (it is HostileObjectCreator.Inst), then the special one.
            var objects = PixelSpace("Objects", stage, LayerHostile);
            // The main creator is flagged isMainObjectCreator. It parents objects under "Objects",
            // and it supplies the coin bonus, the wave-complete bonus and the health gauge prefab.
            gc.hostileObjectCreator = Add<HostileObjectCreator>("ObjectCreator", null, c =>
            {
                c.isMainObjectCreator = true;
                c.objectParent = objects;
                c.coinBonusObject = Load<CoinBonusHostileObject>("Prefabs/Objects/CoinBonus");
                c.waveCompleteBonusObjects = new[] { Load<HostileObject>("Prefabs/Objects/Drone") };
                c.healthCounterPrefab = (GameObject)Resources.Load("Prefabs/UI/HealthGauge");
            });
            var specialObjects = PixelSpace("SpecialObjects", stage, LayerHostile);
            // The special creator reuses the main creator's healthCounterPrefab. It must therefore
            // be built after gc.hostileObjectCreator is assigned, or it would read null.
            var specialCreator = Add<HostileObjectCreator>("SpecialObjectCreator", null, c =>
            {
                c.objectParent = specialObjects;
                // The special creator gets an empty bonus array instead of the main creator's
                // Drone bonus.
                c.waveCompleteBonusObjects = new HostileObject[0];
                c.healthCounterPrefab = gc.hostileObjectCreator.healthCounterPrefab;
            });
            gc.specialLevelControl = Add<SpecialLevelControl>("SpecialLevelControl", null, s =>
            {
                // The special waves are children of the SpecialLevelControl object and use IDs 901
                // and 902.
                s.objectCreator = specialCreator; s.specialObjectParent = specialObjects;
                s.specialWaves = new[] { SpecialWave(s.gameObject, 901, "CoinBooster", "ScoreBooster", "MagazineBooster"), SpecialWave(s.gameObject, 902, "BulletCreator", "DroneCreator") };
            });

            // HUD, score and waves (the magazine display first: weapons report to it from their Start).
            var hud = Obj("HUD");
            // MagazineDisplay lives under HUD. Its cells are instantiated from the MagazineCell
            // prefab under the Gauge child.
            var magazine = Add<MagazineDisplay>("MagazineDisplay", hud);
            magazine.gaugeDisplay = Obj("Gauge", magazine.gameObject);
            magazine.magazineCellPrefab = (GameObject)Resources.Load("Prefabs/UI/MagazineCell");
            magazine.reloadWarningObject = Obj("ReloadWarning", magazine.gameObject, false);
            // The Animator is added to the reload warning object itself, and the "Reloading" label
            // is placed under that object.
            magazine.reloadWarningObjectAnimator = magazine.reloadWarningObject.AddComponent<Animator>();
            Label("Label_Reload", magazine.reloadWarningObject, "Reloading");
            magazine.gaugeBackgroundObject = Tweened(Obj("GaugeBackground", magazine.gameObject));
            magazine.gaugeEmptyEffect = Tweened(Obj("EmptyEffect", magazine.gameObject, false));
            magazine.gaugeFullEffect = Tweened(Obj("FullEffect", magazine.gameObject, false));
            magazine.magazineBoostFX = Obj("BoostFX", magazine.gameObject, false);
            // The setup delegate places the score, best and coin labels under hud itself, not
            // under the InGameHUD object.
            gc.inGameHUD = Add<InGameHUD>("InGameHUD", hud, h =>
            {
                h.scoreCounter = Label("Label_Score", hud);
                h.bestScoreTitle = Label("Label_BestTitle", hud, "Best");
                h.bestScoreCounter = Label("Label_Best", hud);
                h.bestScorePBTitle = Label("Label_NewBest", hud, "New best!");
                // The "New best!" title starts hidden.
                h.bestScorePBTitle.gameObject.SetActive(false);
                h.magazineCounter = Add<UISlider>("MagazineSlider", hud);
                h.coinGainCounter = Label("Label_CoinGain", hud);
                h.coinGainAnimation = Add<UIPlayTween>("CoinGainAnimation", hud);
                // InGameHUD receives the same MagazineDisplay that is built above.
                h.magazineDisplay = magazine;
            });
            // Turrets: the scene's own turret is used until the chosen weapon's turret replaces it.
            var turrets = Obj("Turrets", stage);
            // The starter cannon is instantiated under Turrets, and its Turret component becomes
            // the single entry in t.turrets.
            var defaultTurret = Object.Instantiate((GameObject)Resources.Load("Prefabs/Turrets/StarterCannon"), turrets.transform).GetComponent<Turret>();
            gc.turretManager = Add<TurretManager>("TurretManager", null, t =>
            {
                t.turretParent = turrets;
                // Bullets and lower bullets each get a pixel-space container on LayerBullet.
                t.objectParent = PixelSpace("Bullets", stage, LayerBullet);
                t.lowerObjectParent = PixelSpace("LowerBullets", stage, LayerBullet);
                t.turrets = new[] { defaultTurret };
                // Rare and epic weapons come with a turret that fires by itself.
                t.autoRareTurret = Object.Instantiate((GameObject)Resources.Load("Prefabs/Turrets/AutoBlaster"), turrets.transform).GetComponent<Turret>();
                t.autoEpicTurret = Object.Instantiate((GameObject)Resources.Load("Prefabs/Turrets/AutoSeeker"), turrets.transform).GetComponent<Turret>();
            });

            // ScoreControl reads gc.inGameHUD, so it has to be built after the InGameHUD is
            // assigned.
            var score = Add<ScoreControl>("ScoreControl", null, s => s.inGameHUD = gc.inGameHUD);
            // maxDiscoveryLevel is 5, and testWaveConfigs starts empty. TestMode may replace it.
            gc.levelControl = Add<LevelControl>("LevelControl", null, l => { l.scoreControl = score; l.maxDiscoveryLevel = 5; l.testWaveConfigs = new WaveConfig[0]; });
            var notifiers = Add<ChallengeCompleteNotifierParent>("ChallengeNotifiers", hud, n =>
            {
                // The notifier parent holds the two prefabs registered as ChallengeComplete and
                // AllClear.
                n.challengeNotifierPrefab = (GameObject)Resources.Load("Prefabs/UI/ChallengeComplete");
                n.allClearNotifierPrefab = (GameObject)Resources.Load("Prefabs/UI/AllClear");
            });
            // testChallenges starts empty. TestMode may fill it.
            gc.challengeControl = Add<ActiveChallengeControl>("ChallengeControl", null, c => { c.challengeNotifierContainer = notifiers; c.testChallenges = new ChallengeConfig[0]; });
            Add<GameBoostStates>("GameBoostStates", hud, b =>
            {
                // Boost icons go into a UIGrid under HUD. The three boost prefabs are loaded by
                // their component types.
                b.boostIconParent = Add<UIGrid>("BoostIcons", hud);
                b.boostEnableFXParent = Obj("BoostFX", hud);
                b.magazineDisplayOnScene = magazine;
                b.magazineBoostPrefab = Load<UnlimitedMagazineBoost>("Prefabs/Boosts/Magazine");
                b.coinBoostPrefab = Load<DoubleCoinBoost>("Prefabs/Boosts/Coin");
                b.scoreBoostPrefab = Load<DoubleScoreBoost>("Prefabs/Boosts/Score");
            });
            // The effect container is its own container object, and it holds the DamageText
            // prefab.
            gc.uiEffectContainer = Add<UIEffectContainer>("UIEffects", hud, u => { u.container = u.gameObject; u.damageText = (GameObject)Resources.Load("Prefabs/UI/DamageText"); });
            // Vanilla FX and NGUI FX each get a pixel-space container under Stage on the default
            // layer 0.
            gc.vanillaEffectContainer = PixelSpace("VanillaFX", stage).AddComponent<VanillaFXConatiner>();
            PixelSpace("NGUIFX", stage).AddComponent<NGUIFXContainer>();
            // The night sprite starts with alpha 0. Meteorites use the main creator and the same
            // spawn box as the special waves: x 2 to 16, y 33 to 35.
            gc.daylightControl = Add<DaylightControl>("DaylightControl", null, d =>
            {
                d.nightSprites = new[] { Add<UISprite>("Sprite_Night", stage, s => s.alpha = 0) };
                d.objectCreator = gc.hostileObjectCreator;
                d.meteoriteObjectPrefab = Load<HostileObject>("Prefabs/Objects/Meteorite");
                d.meteoriteSpawnRegion = new Bounds(new Vector3(9, 34), new Vector3(14, 2));
            });
            // The screen shaker is deactivated right after creation.
            gc.screenShaker = Add<ScreenShaker>("ScreenShaker");
            gc.screenShaker.gameObject.SetActive(false);
            gc.playerCharacter = Add<PlayerCharacter>("PlayerCharacter", stage, p =>
            {
                // The player stands at (9, 2), just above the ground's top edge at y 1.
                p.transform.position = new Vector3(9, 2, 0);
                p.stillImage = Obj("Still", p.gameObject);
                p.animatedImage = Obj("Animated", p.gameObject, false);
            });

            // The touch handler converts screen input with the main camera and passes it to
            // GameControl.
            gc.inGameTouchHandler = Add<InGameTouch>("InGameTouch", null, t => { t.screenCamera = cam; t.gameLogic = gc; });

            // The start slide (tap it to go on), the cut-in and the game-over slide.
            var slide = gc.gameStartSlide = Add<GameStartSlide>("GameStartSlide", hud);
            // Three Quest rows each get a Normal_i and a Clear_i child, and QuestLabels then
            // builds six label arrays from those children.
            var rows = Objs("Quest", slide.gameObject, 3);
            slide.gQuestNormal = rows.Select((r, i) => Obj("Normal_" + i, r)).ToArray();
            slide.gQuestClear = rows.Select((r, i) => Obj("Clear_" + i, r)).ToArray();
            (slide.lbQuestNormal, slide.lbQuestNormalProgress, slide.lbQuestNormalQuota, slide.lbQuestClear, slide.lbQuestClearProgress, slide.lbQuestClearQuota) =
                QuestLabels(slide.gQuestNormal, slide.gQuestClear);
            // A UIButton on the slide calls its tweenOut, which is how tapping the slide moves on.
            slide.gameObject.AddComponent<UIButton>().onClick.Add(new EventDelegate(slide, "tweenOut"));
            slide.gameObject.SetActive(false);

            gc.gameStartCutIn = Obj("GameStartCutIn", hud);
            Label("Label_CutIn", gc.gameStartCutIn, "Ready... Go!");
            var cutInDone = gc.gameStartCutIn.AddComponent<TweenCompleteCallbacks>();
            var cutIn = gc.gameStartCutIn.AddComponent<TweenScale>();
            cutIn.duration = 1f;
            // The cut-in's onFinished list calls GameControl's onGameStartCutInFinished first and
            // then setAsInactive on the cut-in itself.
            cutIn.onFinished.Add(new EventDelegate(gc, "onGameStartCutInFinished"));
            cutIn.onFinished.Add(new EventDelegate(cutInDone, "setAsInactive"));
            gc.gameStartCutIn.SetActive(false);

            var over = gc.gameOverSlide = Add<GameOverSlide>("GameOverSlide", hud);
            Label("Label_GameOver", over.gameObject, "Game over");
            // The game-over slide's TweenScale runs for 1 second. Its UIPlayTween calls
            // onTweenCompleted when it finishes.
            Tweened(over.gameObject).GetComponent<TweenScale>().duration = 1f;
            over.tweenTarget = over.gameObject.AddComponent<UIPlayTween>();
            over.tweenTarget.onFinished.Add(new EventDelegate(over, "onTweenCompleted"));
            over.gameObject.SetActive(false);

            // Elements drawn over the popups: moved under UI Root_P by the game.
            gc.popupElements = Obj("Popup Elements");
            // The unpause countdown sits under Popup Elements. Its 3-second tween ends by calling
            // GameControl's resumeGame.
            gc.unpauseCountdown = Add<UIPlayTween>("UnpauseCountdown", gc.popupElements);
            Label("Label_Countdown", gc.unpauseCountdown.gameObject, "3... 2... 1...");
            Tweened(gc.unpauseCountdown.gameObject).GetComponent<TweenScale>().duration = 3f;
            gc.unpauseCountdown.onFinished.Add(new EventDelegate(gc, "resumeGame"));
            // resetOnPlay is set so the countdown can replay from the start on each pause.
            gc.unpauseCountdown.resetOnPlay = true;
            gc.unpauseCountdown.gameObject.SetActive(false);

            // The tutorial is built last and receives the GameControl and the MagazineDisplay
            // built above.
            gc.tutorialCutIn = Tutorial(gc, magazine);
            // Played alone, with none of FirstScene's managers, the scene runs in test mode on its own
            // waves and challenges, with the test tools in it.
            if (Prj.Manager.SendInfoMgr.Inst == null) TestMode(gc, hud);
        }

        static void TestMode(GameControl gc, GameObject hud)
        {
            // Test waves and test challenges are children of a separate TestConfigs object.
            var tests = Obj("TestConfigs");
            gc.levelControl.testLabel = Label("Label_Test", hud);
            // Waves 1001 to 1003 are built by SpecialWave, so they begin with its top-only
            // spawning.
            gc.levelControl.testWaveConfigs = new[] { SpecialWave(tests, 1001, "Ball"), SpecialWave(tests, 1002, "Ball", "Splitter"), SpecialWave(tests, 1003, "Spawner", "Trigger") };
            // This loop replaces SpecialWave's spawn limits with a 10-unit wave duration, a spawn
            // count of −1, up to 4 objects and a refill interval of 2.
            foreach (var w in gc.levelControl.testWaveConfigs) { w.waveDuration = 10; w.maximumSpawnCount = -1; w.maxObjects = 4; w.objectRefillInterval = 2; }
            // Both test challenges use waveConfigID −1. The first counts 10 hits on the Ball
            // prefab; the second has a quota of 30 for surviving.
            gc.challengeControl.testChallenges = new[]
            {
                Add<ChallengeConfig>("TestChallenge_1", tests, c => { c.challengeID = 1; c.type = ChallengeConfig.ChallengeType.HIT; c.quota = 10; c.description = "Hit balls 10 times"; c.targetObjects = new[] { (GameObject)Resources.Load("Prefabs/Objects/Ball") }; c.waveConfigID = -1; }),
                Add<ChallengeConfig>("TestChallenge_2", tests, c => { c.challengeID = 2; c.type = ChallengeConfig.ChallengeType.SURVIVE; c.quota = 30; c.description = "Survive for 30 seconds"; c.waveConfigID = -1; }),
            };
            // The counter's text label and target parent are placed under hud.
            Add<TestChallengeCounter>("TestChallengeCounter", hud, t => { t.counterText = Label("Label_Counter", hud); t.targetObjectParent = Obj("CounterTargets", hud); });
            Add<Game.Test.TestScript>("TestScript", null, t =>
            {
                // TestScript creates a TrampolineShield bullet at the fixed position (2, 4) and
                // uses the Critical status FX on activation.
                t.bulletToCreate = LoadBullet<Bullet>("TrampolineShield");
                t.useFixedBulletPosition = true;
                t.fixedBulletPosition = new Vector3(2, 4);
                t.activationFX = StatusFX("Critical");
            });
        }

        static TutorialCutIn Tutorial(GameControl gc, MagazineDisplay magazine)
        {
            // The tutorial's lessons are children of one TutorialCutIn object. Most of them are
            // created inactive, and the whole object is deactivated at the end.
            var t = Add<TutorialCutIn>("TutorialCutIn");
            var go = t.gameObject;
            t.cutInTweenTarget = Obj("CutIn", go);
            t.tapTutorialObject = Obj("TapTutorial", go, false);
            Label("Label_TapTutorial", t.tapTutorialObject, "Tap the marked places to move");
            t.tapTutorialInstructionRemoveTween = Tweened(t.tapTutorialObject).AddComponent<UIPlayTween>();
            // When the instruction-removal tween finishes, it calls setAsInactive on a
            // TweenCompleteCallbacks component of the tap tutorial object.
            t.tapTutorialInstructionRemoveTween.onFinished.Add(new EventDelegate(t.tapTutorialObject.AddComponent<TweenCompleteCallbacks>(), "setAsInactive"));
            t.tapTutorialRegions = Add<TutorialTapRegion>("TapRegions", t.tapTutorialObject, r =>
            {
                // The tap lesson has two input points, 4 and 14, with a tolerance of 2. The swipe
                // lesson below has one point, 9.
                r.inputPoints = new[] { 4f, 14f };
                r.inputTolerance = 2f;
                r.indicatorParent = r.gameObject;
            });
            t.swipeTutorialObject = Obj("SwipeTutorial", go, false);
            t.swipeTutorialRegions = Add<TutorialTapRegion>("SwipeRegions", t.swipeTutorialObject, r => r.inputPoints = new[] { 9f });
            t.movementInfoObject = Add<TutorialMovement>("MovementInfo", go);
            t.movementInfoObject.gameObject.SetActive(false);

            var shoot = t.shootTutorialObject = Add<TutorialShooting>("ShootTutorial", go);
            shoot.tutorialFreezerBullet = Load<TutorialObjectFreezerBullet>("Prefabs/Bullets/TutorialFreezer");
            // The freezer bullet waits at (9, 20). Both targets start directly above it, at (9,
            // 30) and (9, 32), with zero velocity, so gravity drops them onto it.
            shoot.tutorialFreezerBulletPosition = new Vector3(9, 20, 0);
            // throwFirstObjectIn is 1, the delay before the first target is thrown.
            shoot.throwFirstObjectIn = 1f;
            shoot.tutorialStartupScreen = Label("Label_ShootTutorial", shoot.gameObject, "Shoot the falling objects!").gameObject;
            // The two shooting steps use index 0 and 1, which are also used in their child names.
            shoot.tutorialObjects = new List<TutorialShootingData>
            {
                ShootingData(shoot.gameObject, 0, new Vector3(9, 30), "It is frozen: now shoot it down!", "Well done!"),
                ShootingData(shoot.gameObject, 1, new Vector3(9, 32), "Frozen again: finish it!", "Great!"),
            };
            shoot.gameObject.SetActive(false);

            var over = t.gameOverTutorialObject = Add<TutorialGameOver>("GameOverTutorial", go);
            over.gameController = gc;
            Label("Label_GameOverTutorial", over.gameObject, "If an object reaches the ground, the game is over.");
            over.forwardTweenControl = over.gameObject.AddComponent<UIPlayTween>();
            var closing = Tweened(Obj("Closing", over.gameObject));
            over.backwardTweenControl = closing.AddComponent<UIPlayTween>();
            // The backward tween plays the Closing object's tween, and when it finishes it calls
            // onCloseCompleted on the game-over lesson.
            over.backwardTweenControl.tweenTarget = closing;
            over.backwardTweenControl.onFinished.Add(new EventDelegate(over, "onCloseCompleted"));
            // The close button calls the lesson's close method.
            over.closeButton = Button("Btn_CloseTutorial", over.gameObject, over, "close");
            over.gameObject.SetActive(false);

            var reload = t.magazineTutorialObject = Add<TutorialMagazineReload>("MagazineTutorial", go);
            // The reload lesson shares the HUD's MagazineDisplay and the GameControl.
            reload.magazineDisplay = magazine;
            reload.gameController = gc;
            reload.gameObject.SetActive(false);
            // The game-over curtain gets tweens through Tweened.
            t.gameOverCurtain = Tweened(Obj("GameOverCurtain", go, false));
            go.SetActive(false);
            return t;
        }

        static TutorialShootingData ShootingData(GameObject parent, int i, Vector3 position, string onFreeze, string onDestroy)
        {
            // Each step loads the TutorialTarget prefab's TutorialHostileObject as its target.
            var d = Add<TutorialShootingData>("ShootingData_" + i, parent);
            d.targetObject = Load<TutorialHostileObject>("Prefabs/Objects/TutorialTarget");
            d.position = position;
            d.initialVelocity = Vector2.zero;
            d.textShownOnFreeze = Label("Label_Freeze_" + i, d.gameObject, onFreeze).gameObject;
            d.textShownOnDestroy = Label("Label_Destroy_" + i, d.gameObject, onDestroy).gameObject;
            // Both messages start hidden.
            d.textShownOnFreeze.SetActive(false);
            d.textShownOnDestroy.SetActive(false);
            return d;
        }

        // ---- the game scene's popups -------------------------------------------------------------------
        /// <summary>The labels of three quest rows: description, progress and quota, normal and cleared.</summary>
        static (UILabel[], UILabel[], UILabel[], UILabel[], UILabel[], UILabel[]) QuestLabels(GameObject[] normal, GameObject[] clear) =>
            (Labels("Label_Quest", normal), Labels("Label_QuestProgress", normal), Labels("Label_QuestQuota", normal),
             Labels("Label_QuestClear", clear), Labels("Label_QuestClearProgress", clear), Labels("Label_QuestClearQuota", clear));

        static GameObject ContinuePopup()
        {
            // The continue popup has two layouts, TypeA and TypeB, built by the local Layout
            // function. The out parameters let each layout fill its own set of popup fields.
            var p = Add<PopupContinue>("Popup_Continue");
            var go = p.gameObject;
            GameObject Layout(string s, out GameObject[] ad, out GameObject[] normal, out GameObject[] clear)
            {
                var layout = Obj("Type" + s, go);
                Label("Label_Coin" + s, layout);
                Label("Label_Score_" + s, layout);
                Label("Label_Best_" + s, layout);
                Obj("ScoreView" + s, layout);
                var quests = Obj("QuestView" + s, layout);
                normal = Objs("Normal" + s, quests, 3);
                clear = Objs("Clear" + s, quests, 3);
                // Both ad buttons in a layout call TouchContinue, and the coin button calls
                // TouchContinueCoin.
                ad = new[] { Button("Btn_ContinueAd", layout, p, "TouchContinue"), Button("Btn_ContinueAdWait", layout, p, "TouchContinue") };
                Button("Btn_ContinueCoin", layout, p, "TouchContinueCoin");
                return layout;
            }
            p.gTypeA = Layout("A", out p.gAdBtnA, out p.gQuestNormal, out p.gQuestClear);
            // The coin label is created only in layout A.
            p.lbCoin = Label("Label_MyCoin", p.gTypeA);
            (p.lbQuestNormal, p.lbQuestNormalNumber1, p.lbQuestNormalNumber2, p.lbQuestClear, p.lbQuestClearNumber1, p.lbQuestClearNumber2) =
                QuestLabels(p.gQuestNormal, p.gQuestClear);
            // Layout B fills the "2" set of fields, so the two layouts never share label arrays.
            p.gTypeB = Layout("B", out p.gAdBtnB, out p.gQuestNormal2, out p.gQuestClear2);
            (p.lbQuestNormal2, p.lbQuestNormalNumber2_1, p.lbQuestNormalNumber2_2, p.lbQuestClear2, p.lbQuestClearNumber2_1, p.lbQuestClearNumber2_2) =
                QuestLabels(p.gQuestNormal2, p.gQuestClear2);
            // The close button sits on the popup root, outside both layouts.
            Button("Btn_Close", go, p, "TouchClose");
            return go;
        }

        static GameObject PausePopup()
        {
            var p = Add<PopupPause>("Popup_Pause");
            var go = p.gameObject;
            // The music and sound toggles call TouchBgm and TouchSfx.
            p.gBgm = Toggle("Bgm", go, p, "TouchBgm", "Music");
            p.gSfx = Toggle("Sfx", go, p, "TouchSfx", "Sound");
            p.gQuestNormal = Objs("Normal", go, 3);
            p.gQuestClear = Objs("Clear", go, 3);
            (p.lbQuestNormal, p.lbQuestNormalNumber1, p.lbQuestNormalNumber2, p.lbQuestClear, p.lbQuestClearNumber1, p.lbQuestClearNumber2) =
                QuestLabels(p.gQuestNormal, p.gQuestClear);
            // Resume calls TouchClose, the same handler the continue popup's close button uses.
            // Home calls TouchHome.
            Button("Btn_Resume", go, p, "TouchClose");
            Button("Btn_Home", go, p, "TouchHome");
            return go;
        }
    }
}
