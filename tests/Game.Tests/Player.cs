using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Host;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>Plays the game through host as a player would, on its own save folder.</summary>
public sealed class Player : IDisposable
{
    public readonly string Root = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
    public readonly List<string> Log = new List<string>();

    public Player(string serverUrl = null)
    {
        Directory.CreateDirectory(Root);
        Environment.SetEnvironmentVariable("GAME_SAVE_DIR", Path.Combine(Root, "save"));
        Environment.SetEnvironmentVariable("GAME_SERVER_URL", serverUrl ?? "http://127.0.0.1:" + FreePort() + "/");
        Debug.Quiet = true;
        Debug.Logged += Log.Add;
    }

    public static int FreePort()
    {
        var l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        int port = ((IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        return port;
    }

    /// <summary>Starts the program (again, on the same saves) and runs until the logo has moved on.</summary>
    public Player Start(string scene = "FirstScene", float seconds = 3f)
    {
        GameHost.Boot(scene);
        Engine.Run(seconds);
        return this;
    }

    /// <summary>A returning player on the title taps start: the lobby's weapon panel.</summary>
    public Player ToLobby()
    {
        Start();
        Do("click Btn_Next", "click Btn_Next");
        Start();
        Do("click Btn_Start", "wait 0.5");
        return this;
    }

    /// <summary>A first run: the intro, then the tutorial's two marked taps, which start its shooting lesson.</summary>
    public Player ToShootingLesson()
    {
        Start();
        Do("click Btn_Next", "click Btn_Next", "wait 2", "touch 160 400", "release", "touch 560 400", "release");
        return this;
    }

    /// <summary>A first run: the intro, then the whole tutorial, played by touch.</summary>
    public Player PlayTutorial()
    {
        ToShootingLesson();
        Do("wait 4.5", "touch 360 400", "wait 0.3", "release", "wait 4", "touch 360 400", "wait 0.3", "release", "wait 2",
           "click Btn_CloseTutorial", "wait 1");
        return this;
    }

    /// <summary>A returning player who has seen the tutorial starts a round from the lobby.</summary>
    public Player StartRound(Action<Game.GameControl> beforeStart = null, int weapon = 26, int[] quests = null)
    {
        Start();
        Do("click Btn_Next", "click Btn_Next");
        ELNOVO.Global.GLOBAL.bTuto = true;
        ELNOVO.Global.GLOBAL.bWeaponoPurchasedList[weapon] = true;
        ELNOVO.Manager.DataMgr.Inst.SaveWeaponData();
        Prj.Manager.SendInfoMgr.Inst.iSelectWeaponId = weapon;
        if (quests != null)
        {
            ELNOVO.Global.GLOBAL.iSelectChallengeList.Clear();
            ELNOVO.Global.GLOBAL.iSelectChallengeList.AddRange(quests);
            ELNOVO.Manager.DataMgr.Inst.SaveChallengeData();
        }
        ELNOVO.Manager.DataMgr.Inst.SaveData();
        ToLobby();
        Prj.Manager.PopupMgr.Inst.HidePopupNow();
        Do("click Btn_Play", "wait 1");
        beforeStart?.Invoke(Control);
        Do("click GameStartSlide", "wait 1.5");
        return this;
    }

    /// <summary>A round with no waves running and no objects in the field, on ground that never gives way.</summary>
    public Player Calm(int weapon = 26, int[] quests = null)
    {
        StartRound(gc => gc.groundControl.maxHealth = 100000, weapon, quests);
        Control.lockLevelProgress();
        Game.HostileObjectCreator.Inst.destroyAllObjects();
        Do("wait 0.1");
        return this;
    }

    public static Game.GameControl Control => Object.FindObjectOfType<Game.GameControl>();
    public static Prj.Lobby.LobbyMgr Lobby => GameObject.Find("Lobby").GetComponent<Prj.Lobby.LobbyMgr>();

    /// <summary>A ball put in play, held in the air, with the health given.</summary>
    public static Game.Objects.HostileObject Place(Vector3 at, float health = 1000) => Place("Ball", at, health: health);

    /// <summary>A bullet of the kind named, fired by no weapon, among the turrets' bullets.</summary>
    public static Game.Weaponry.Bullet Shot(string bullet = "Plain") =>
        Object.Instantiate((GameObject)Resources.Load("Prefabs/Bullets/" + bullet), Game.TurretManager.Inst.objectParent.transform).GetComponent<Game.Weaponry.Bullet>();

    /// <summary>The object takes a plain bullet's hit for the damage given.</summary>
    public static void Hit(Game.Objects.HostileObject h, float damage) =>
        h.onHitBy(Shot(), h.GetComponent<Rigidbody2D>(), Vector2.zero, damage);

    /// <summary>An object put in play by the game's own creator, held in the air unless it should fall.</summary>
    public static Game.Objects.HostileObject Place(string name, Vector3 at, bool still = true, float health = 0)
    {
        var prefab = (GameObject)Resources.Load("Prefabs/Objects/" + name);
        var h = Game.HostileObjectCreator.Inst.generateHostileObject(prefab, Vector2.zero, at).GetComponent<Game.Objects.HostileObject>();
        if (still) h.GetComponent<Rigidbody2D>().gravityScale = 0;
        if (health > 0) h.setMaxHealth(health);
        return h;
    }

    public string Do(params string[] commands) => string.Concat(commands.Select(GameHost.Execute));
    public bool Logged(string text) => Log.Any(l => l.Contains(text));
    public string Scene => Engine.ActiveScene;

    public void Dispose()
    {
        Debug.Logged -= Log.Add;
        try { Directory.Delete(Root, true); } catch (IOException) { }
    }
}
