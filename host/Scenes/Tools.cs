// The scenes outside the menu flow, played alone by name as Unity's editor plays one scene: the bounce
// demo of src/Game/Demo and the turret tester of src/Game/Test.
using System.Linq;
using Game.Test;
using Game.Weaponry;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static partial class Scenes
    {
        /// <summary>
        /// Layers 13 and 14 are used only by the bounce demo's wire and walls.
        /// </summary>
        const int LayerDemoWire = 13, LayerDemoWall = 14;

        static void RegisterTools()
        {
            // IgnoreLayerCollision is a global setting applied at registration, so these two
            // layers ignore each other in every scene, not only in the demo.
            Physics2D.IgnoreLayerCollision(LayerDemoWire, LayerDemoWall);
            Engine.RegisterScene("BounceDemo", BounceDemo);
            Engine.RegisterScene("TurretTester", TurretTesterScene);
            // BounceDemo loads this prefab for its points marks.
            Resources.Register("Prefabs/Demo/PointsMark", () =>
            {
                var m = Add<Game.Demo.PointsMark>("PointsMark");
                m.mainPoint = Add<Text>("Text_Points", m.gameObject);
                m.multiplier = Add<Text>("Text_Multiplier", m.gameObject);
                return m.gameObject;
            });
        }

        /// <summary>
        /// Places the body at the given position with the given gravity scale, then adds a collider
        /// of type C and PhysicsEvents; it returns the Rigidbody2D.
        /// </summary>
        static Rigidbody2D DemoBody<C>(string name, Vector3 at, float gravity) where C : Collider2D
        {
            var g = Obj(name);
            g.transform.localPosition = at;
            var rb = g.AddComponent<Rigidbody2D>();
            rb.gravityScale = gravity;
            g.AddComponent<C>();
            g.AddComponent<Game.Demo.PhysicsEvents>();
            return rb;
        }

        // ---- the bounce demo: a tap fires a wire upward that bounces the ball; spikes take lives ----
        static void BounceDemo()
        {
            var cam = Add<Camera>("Main Camera");
            cam.tag = "MainCamera";
            cam.orthographicSize = 12;
            // The camera sits at z -10, behind the plane at z 0 where the bodies are.
            cam.transform.position = new Vector3(0, 0, -10);

            var ui = Obj("Canvas");
            var gc = Add<Game.Demo.GameControl>("DemoControl");
            gc.UIRoot = ui.transform;
            gc.scoreText = Add<Text>("Text_Score", ui);
            gc.livesText = Add<Text>("Text_Lives", ui);
            gc.livesMark = "*";
            gc.pointMarkPrefab = Load<Game.Demo.PointsMark>("Prefabs/Demo/PointsMark");
            // Btn_Start calls "reset" on the demo control, and its Start label is a child of the
            // button.
            gc.startButton = Button("Btn_Start", ui, gc, "reset").transform;
            Label("Label_Start", gc.startButton.gameObject, "Start");

            gc.ballObject = DemoBody<CircleCollider2D>("Ball", new Vector3(0, 4), 1);
            // The ball starts at (0, 4) with gravity 1 and an initial velocity of (2, 0).
            gc.ballObject.gameObject.AddComponent<Game.RigidbodySetup>().initialVelocity = new Vector3(2, 0);
            gc.ballObject.GetComponent<Collider2D>().sharedMaterial = new PhysicsMaterial2D { bounciness = 0.9f };
            gc.wireObject = DemoBody<BoxCollider2D>("Wire", new Vector3(0, -11), 0);
            // With gravity 0, the wire is 0.2 wide and 1.5 tall at y -11, so it spans y -11.75 to
            // -10.25; as a trigger it reports touching the ball without pushing it.
            gc.wireObject.GetComponent<BoxCollider2D>().size = new Vector2(0.2f, 1.5f);
            gc.wireObject.GetComponent<Collider2D>().isTrigger = true;
            gc.wireObject.gameObject.layer = LayerDemoWire;
            // The spikes rise above the parked wire (top at y -10), on the walls' layer, which the wire passes through.
            var spikes = Obj("BottomSpikes");
            spikes.layer = LayerDemoWall;
            spikes.transform.position = new Vector3(0, -12);
            // The spikes, 40 by 4 at y -12, span x -20 to 20 and y -14 to -10.
            spikes.AddComponent<BoxCollider2D>().size = new Vector2(40, 4);
            gc.bottomSpikes = spikes.GetComponent<Collider2D>();
            foreach (int side in new[] { -1, 1 })
            {
                var wall = Obj(side < 0 ? "WallLeft" : "WallRight");
                wall.layer = LayerDemoWall;
                // The walls are 20 wide at x -16.75 and 16.75, so their inner faces are at -6.75
                // and 6.75, leaving 13.5 units of play width.
                wall.transform.position = new Vector3(side * 16.75f, 0);
                var c = wall.AddComponent<BoxCollider2D>();
                c.size = new Vector2(20, 100);
                c.sharedMaterial = new PhysicsMaterial2D { bounciness = 1 };
            }
            // The touch handler gets the camera and the demo control.
            Add<Game.Demo.InGameTouch>("DemoTouch", null, t => { t.screenCamera = cam; t.gameLogic = gc; });
        }

        // ---- the turret tester: the game scene in test mode with turrets to switch between ----------
        static void TurretTesterScene()
        {
            // GameScene has to run first: FindObjectOfType then finds the GameControl it built,
            // and the turret shelf is placed under that control's turret parent.
            GameScene();
            var gc = Object.FindObjectOfType<Game.GameControl>();
            var shelf = Obj("TestTurrets", gc.turretManager.turretParent);
            // Make instantiates the turret prefab for a weapon name under the shelf and returns
            // its Turret component.
            Turret Make(string weapon) => Object.Instantiate((GameObject)Resources.Load("Prefabs/Turrets/" + weapon), shelf.transform).GetComponent<Turret>();
            var tester = Add<TurretTester>("TurretTester");
            // Two groups of three turrets, TurretGroup_0 and TurretGroup_1, each made by mapping
            // its name list through Make.
            var groups = new[] { new[] { "BurstCannon", "TripleShot", "FreezeRay" }, new[] { "ChargeCannon", "Bubble", "LockLaser" } }
                .Select((names, i) => Add<TurretGroup>("TurretGroup_" + i, shelf, g => g.turrets = names.Select(Make).ToArray())).ToArray();
            var ui = Obj("TesterButtons");
            // Joker is built on its own and passed as the button's argument.
            Button("Btn_Turret_Joker", ui, tester, "setTurret", Make("Joker"));
            for (int i = 0; i < groups.Length; i++) Button("Btn_Group_" + i, ui, tester, "setTurrets", groups[i]);
            // The index buttons pass 0 to 2, matching the three turrets in each group.
            for (int i = 0; i < 3; i++) Button("Btn_Index_" + i, ui, tester, "setTurretGroupIndex", i);
            // The slider pans by pixels: the stage goes under a view whose local position counts pixels.
            var view = Obj("View", PixelSpace("Screen", null));
            // The view is scaled by PixelsPerUnit, so one local unit inside it counts as one
            // pixel.
            view.transform.localScale = Vector3.one * PixelsPerUnit;
            // Moving the shake target under the view makes the slider's panning carry the game
            // stage with it.
            gc.screenShakerTarget.SetParent(view.transform);
            var slider = Add<TurretTesterSliderScript>("Slider", ui, s => s.targetTransform = view.transform);
            Add<UISlider>("UISlider", slider.gameObject);
            // The pan buttons are named Btn_Pan_0, Btn_Pan_50 and Btn_Pan_100 and pass 0, 0.5 and
            // 1; the name uses (int)(v * 100), so 0.5 gives 50.
            foreach (var v in new[] { 0f, 0.5f, 1f }) Button("Btn_Pan_" + (int)(v * 100), ui, slider, "onSliderChanged", v);
        }
    }
}
