/*
 * Drives the single-player FPS battle through simulated frames, touches and keys. Battle builds
 * what the menus would leave behind and loads the map's scene directly. FromMenus reaches the same
 * battle by clicking through Garage_Single from Menus' start-up. Playing waits out the countdown
 * before a test acts. The GM, Player, Gun and Enemies helpers go through FPSGamemaster.Instance,
 * so they work only once a map scene with its game master is running. Tests cover the countdown,
 * spawning, turning and shooting, reloading, weapon switch and scope, the pause menus, win and
 * loss payouts, and the AnimatedGuns viewer.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The single-player FPS battle: a level chosen in Garage_Single played in its map scene, and the AnimatedGuns viewer.</summary>
public class FpsTests : PlayerTest
{
    // What the menus leave behind when BATTLE is clicked in Garage_Single: the kept GameServer (offline) and SingleMaster
    // with the chosen map and level (MainListener "MSG_MAP_BATTLE"); then the map's scene, after a few seconds in the menus.
    void Battle(string map, int level)
    {
        GameObject gso = new GameObject("GameServer");
        GameServer gs = gso.AddComponent<GameServer>();
        // The ConfigParser sits on the GameServer's own object and is handed over as cfg, where
        // the pause test later reads bOpenMusic.
        gs.cfg = gso.AddComponent<ConfigParser>();
        gso.AddComponent<LoadSceneMgr>();
        new GameObject("_SingleMaster").AddComponent<SingleMaster>();
        // SingleMaster.Read runs before the map and level are set on SingleMaster.i.
        SingleMaster.Read();
        DataMgr.fpsLD.load("DinosaurLevels.xml");
        // Maps are keyed by scene name, and mFPSLevel is zero-based: level 1 is index 0, level 2
        // is index 1.
        SingleMaster.i.selectFPSMap = DataMgr.fpsLD.maps[map];
        SingleMaster.i.selectFPLevel = DataMgr.fpsLD.maps[map].mFPSLevel[level - 1];
        Engine.Frames(100);
        Engine.LoadScene(SingleMaster.i.selectFPSMap.map);
    }

    /// <summary>
    /// Throws through Obj when the path is missing, rather than returning null.
    /// </summary>
    static string Text(string path) { return Obj(path).GetComponent<UILabel>().text; }
    const string HUD = "UI Root/Camera/Anchor/Panel/UI_NORMAL/";
    static FPSGamemaster GM { get { return FPSGamemaster.Instance; } }
    static Transform Player { get { return FPSGamemaster.Instance._MainPlayer; } }
    static GunAnimation Gun { get { return Player.Find("GunCamera/GunPrefab/Body").GetComponent<GunAnimation>(); } }
    /// <summary>
    /// Every active FPSGameData other than the player's counts as an enemy. The array is rebuilt on
    /// each read, so a condition polled each frame sees new spawns and loses removed ones.
    /// </summary>
    static FPSGameData[] Enemies { get { return Engine.All<FPSGameData>().Where(d => d.transform != Player && d.gameObject.activeInHierarchy).ToArray(); } }

    [Fact]
    public void TheLevelCountsDownAndThePlayerStandsAtItsPlaceWithTheWeapon()
    {
        Battle("SCENE1_FPSKL", 1);
        string seen = "";
        // Builds the countdown as it is seen. A label text is appended only when seen doesn't
        // already end with it, so a text held over many frames counts once, and empty frames are
        // skipped. Four texts give num3num2num1numGO. The loop stops once play begins or after 400
        // frames.
        FramesUntil(() => { string t = Text("UI Root/Camera/Anchor/Panel/Label_ReadTime"); if (t != "" && !seen.EndsWith(t)) seen += t; return GM.bGamePlaying; }, 400);
        Assert.Equal("num3num2num1numGO", seen);
        // Only x is compared, to two decimal places, against the POS1 marker.
        Assert.Equal(Obj("RespawnRoot/PLAYERPOS/POS1").transform.position.x, Player.position.x, 2);
        Assert.NotNull(Gun);
        // The count sits inside a [00ff00]…[-] colour tag: 30 in the magazine out of 30.
        Assert.Equal("[00ff00]30[-]/30", Text(HUD + "_OFFSET/RIGHTBOTTOM/Label_BULLET"));
        Assert.Equal("100/100", Text(HUD + "_OFFSET/BOTTOM/_OFFSET_STATUS/Label_HP"));
        // Kills are shown in red and the level's target in white, so 0 of 3 at the start.
        Assert.Equal("[FF0000]0/[-][FFFFFF]3[-]", Text(HUD + "_OFFSET/LEFTTOP/Label_KILLINFO"));
        // The timer label must change within 60 frames, which shows the clock runs once play has
        // begun.
        string t0 = Text(HUD + "_OFFSET/RIGHTTOP/_OFFSET/Label_Timer");
        Engine.Frames(60);
        Assert.NotEqual(t0, Text(HUD + "_OFFSET/RIGHTTOP/_OFFSET/Label_Timer"));
    }

    void Playing(string map, int level)
    {
        Battle(map, level);
        // Fails the test if the countdown hasn't ended within 400 frames.
        Assert.True(FramesUntil(() => GM.bGamePlaying, 400));
    }

    [Fact]
    public void TheWavesSpawnAtTheirPointsComeAtThePlayerAndHurtHim()
    {
        Playing("SCENE1_FPSKL", 2);
        Assert.True(FramesUntil(() => Enemies.Length >= 1, 300));
        // The first enemy must appear within 6 units of SPAWN1.
        Assert.True((Enemies[0].transform.position - Obj("RespawnRoot/SPAWN1").transform.position).magnitude < 6);
        // An enemy whose name contains &2& is awaited and checked against SPAWN2 in the same way.
        Assert.True(FramesUntil(() => Enemies.Any(e => e.name.Contains("&2&")), 1000));
        Assert.True((Enemies.First(e => e.name.Contains("&2&")).transform.position - Obj("RespawnRoot/SPAWN2").transform.position).magnitude < 6);
        // Waits up to 3000 frames for the player's health to drop below 100. At that point some
        // enemy must be within 3 units of him.
        Assert.True(FramesUntil(() => Player.GetComponent<FPSGameData>().tmpl.health < 100, 3000));
        Assert.Contains(Enemies, e => (e.transform.position - Player.position).magnitude < 3);
        Assert.Equal("0/100", Text(HUD + "_OFFSET/BOTTOM/_OFFSET_STATUS/Label_HP"));   // a bite deals the enemy's damage x100
    }

    [Fact]
    public void ADragTurnsATapFiresAHeadShotKillsAndTheKillCounts()
    {
        Playing("SCENE1_FPSKL", 1);
        float yaw = Player.eulerAngles.y;
        // The cancelled touch uses id 1, so the drag that follows, with id 0, must still turn the
        // player.
        Input.SetTouch(1, new Vector2(100, 100), TouchPhase.Began); Engine.Frame();   // a touch the system cancels
        Input.SetTouch(1, new Vector2(100, 100), TouchPhase.Canceled); Engine.Frame();
        // A 40-pixel horizontal drag with touch 0 must change the player's yaw.
        Input.SetTouch(0, new Vector2(100, 100), TouchPhase.Began); Engine.Frame();
        Input.SetTouch(0, new Vector2(140, 100), TouchPhase.Moved); Engine.Frame();
        Input.SetTouch(0, new Vector2(140, 100), TouchPhase.Ended); Engine.Frame();
        Assert.NotEqual(yaw, Player.eulerAngles.y);
        // With the identity rotation, the enemy placed at z 8, one unit up, stands straight ahead
        // of the player.
        Player.rotation = Quaternion.identity;
        Assert.True(FramesUntil(() => Enemies.Length >= 1, 300));
        FPSGameData enemy = Enemies[0];
        enemy.transform.position = new Vector3(0, 1, 8);
        enemy.transform.rotation = Quaternion.Euler(0, 180, 0);
        // The animation scripts and the NavMeshAgent are switched off where present. This keeps
        // the enemy where it was placed, facing the player; the frame after lets the placement
        // take effect.
        foreach (Behaviour b in new Behaviour[] { enemy.GetComponent<ZombieAnimation>(), enemy.GetComponent<NavMeshAgent>(), enemy.transform.Find("Body").GetComponent<DinosaurAnimation>() }) if (b) b.enabled = false;
        Engine.Frame();
        // A tap at the same point fires a single shot at the enemy ahead.
        Input.SetTouch(0, new Vector2(200, 200), TouchPhase.Began); Engine.Frame();
        Input.SetTouch(0, new Vector2(200, 200), TouchPhase.Ended); Engine.Frame();
        // Up to 200 frames for the kill. The checks after it read the state that the one shot left
        // behind.
        Assert.True(FramesUntil(() => enemy.dead, 200));
        Assert.Equal(1, GameObject.Find("__S_BLOODS__").transform.childCount);   // the hit effect
        Assert.Equal(1f, Time.timeScale);                                         // the bullet's slow motion is over
        Assert.Equal("[00ff00]29[-]/30", Text(HUD + "_OFFSET/RIGHTBOTTOM/Label_BULLET"));
        Assert.Contains(Engine.All<UILabel>(), l => l.name.StartsWith("Label_AttackTip_"));
        Assert.Equal(1, SingleMaster.i.mKillInfo.kills);
        Assert.Equal("[FF0000]1/[-][FFFFFF]3[-]", Text(HUD + "_OFFSET/LEFTTOP/Label_KILLINFO"));
        // Unity's overloaded == makes a destroyed object compare equal to null, so this waits for
        // the dead enemy's object to be removed.
        Assert.True(FramesUntil(() => enemy == null, 300));
    }

    // ---- from the menus: the main menu's tables and GameServer, Garage_Single, BATTLE, the map's level ----
    const string MENU = "UI Root/Camera/Anchor/Panel/";
    /// <summary>
    /// inMenus, when given, runs after Garage_Single has loaded and before BATTLE is clicked, for
    /// example to add an owned item. The level row clicked is item(level-1).
    /// </summary>
    void FromMenus(int level, System.Action inMenus = null)
    {
        Menus();
        if (inMenus != null) inMenus();
        // Five frames let the map panel open before its level row is clicked.
        UICamera.Click(Obj(MENU + "UI_MAINFPS/_OFFSET/BTN1_EATTLE")); Engine.Frames(5);
        UICamera.Click(Obj(MENU + "UI_MAP/_OFFSET/LEVELS/ListView/Grid/item" + (level - 1)));
        // Allows 800 frames for the map to load and the countdown to end. The Instance check comes
        // first because GM is null until the game master exists.
        Assert.True(FramesUntil(() => FPSGamemaster.Instance != null && GM.bGamePlaying, 800));
    }
    void Menus()
    {
        DataMgr.preConfig();
        // Instantiate names the copy with a (Clone) suffix. It is renamed so that
        // GameObject.Find("GameServer") and GameServer lookups by that name reach it.
        GameObject gs = (GameObject)Object.Instantiate(Resources.Load("Prefabs/GameServer"));
        gs.name = "GameServer";
        DataMgr.loadAllData();
        Application.LoadLevel("Garage_Single");
        // A condition that never holds makes FramesUntil simply run 60 frames, with its short
        // real-time sleeps.
        FramesUntil(() => false, 60);      // a player spends more than the gun's switch time (1 s) in the menus
    }
    static void Click(string path) { UICamera.Click(Obj(path)); Engine.Frames(3); }
    /// <summary>
    /// False both when the object is missing and when it or a parent is inactive.
    /// </summary>
    static bool Shown(string path) { GameObject go = GameObject.Find(path); return go != null && go.activeInHierarchy; }
    /// <summary>
    /// Presses and releases touch 0 at one point on two consecutive frames, then lets two more
    /// frames run.
    /// </summary>
    static void Tap() { Input.SetTouch(0, new Vector2(200, 200), TouchPhase.Began); Engine.Frame(); Input.SetTouch(0, new Vector2(200, 200), TouchPhase.Ended); Engine.Frames(2); }
    static string Ammo { get { return Text(HUD + "_OFFSET/RIGHTBOTTOM/Label_BULLET"); } }

    [Fact]
    public void FiringEmptiesTheMagazineAndReloadTOrAnEmptyMagazineRefillsIt()
    {
        Playing("SCENE1_FPSKL", 1);
        Player.position = new Vector3(0, 0.1f, -90);         // far from the dinosaurs, turned away: the shots hit nothing
        Player.rotation = Quaternion.Euler(0, 180, 0);
        // One tap spends one bullet and plays Single_Shot.
        Tap();
        Assert.Equal("[00ff00]29[-]/30", Ammo);
        Assert.True(Gun.animation.IsPlaying("Single_Shot"));
        // The reload button starts the Reload clip within 30 frames, and the magazine reads full
        // again within 200.
        Click(HUD + "_OFFSET/RIGHTBOTTOM/BTN_RELOAD");
        Assert.True(FramesUntil(() => Gun.animation.IsPlaying("Reload"), 30));
        Assert.True(FramesUntil(() => Ammo == "[00ff00]30[-]/30", 200));
        Engine.Frames(30);
        Tap();
        // After one more shot, the T key reloads as the button did.
        Input.PressKey(KeyCode.T);
        Assert.True(FramesUntil(() => Ammo == "[00ff00]30[-]/30", 200));
        Engine.Frames(30);
        Input.SetTouch(0, new Vector2(200, 200), TouchPhase.Began);          // held: automatic fire
        // Keeping the touch down empties all 30 rounds. Once it is released, the empty magazine
        // starts Reload without any button and refills to 30.
        Assert.True(FramesUntil(() => Ammo == "[00ff00]0[-]/30", 400));
        Input.SetTouch(0, new Vector2(200, 200), TouchPhase.Ended);
        Assert.True(FramesUntil(() => Gun.animation.IsPlaying("Reload"), 100));
        Assert.True(FramesUntil(() => Ammo == "[00ff00]30[-]/30", 200));
    }

    [Fact]
    public void SwitchGunGoesToTheNextOwnedWeaponAndTheScopeTogglesForTheSniper()
    {
        // The shop item with tmpl 4004 is added to the owned items before BATTLE, so the switch
        // has a second weapon to go to.
        FromMenus(1, () => SingleMaster.UpdateMyItems(SingleMaster.i._ShopItems.Find(si => si.tmpl == 4004)));   // the sniper bought in the shop
        // The scope button stays hidden while weapon 4000 is held.
        Assert.False(Shown(HUD + "_OFFSET/RIGHT/BTN_JU"));
        Click(HUD + "_OFFSET/RIGHT/BTN_SWITCHGUN");
        Assert.Equal(4004, SingleMaster.i._SingleInfo.curSelectWeapon);
        // The sniper's magazine holds 5 of 5, and its scope button appears.
        Assert.Equal("[00ff00]5[-]/5", Ammo);
        Assert.True(Shown(HUD + "_OFFSET/RIGHT/BTN_JU"));
        Click(HUD + "_OFFSET/RIGHT/BTN_JU");
        // Scoping turns on the scope viewport and narrows the main camera to 20 degrees. It also
        // disables Gun.gun and hides the normal HUD.
        Assert.True(Player.Find("GunCamera/_OFFSET/JUViewport").renderer.enabled);
        Assert.Equal(20f, Camera.main.fieldOfView);
        Assert.False(Gun.gun.enabled);
        Assert.False(Shown(HUD + "_OFFSET"));
        // The scope has its own button under OFFSET_VIEWBUTOTN. It turns the viewport off and
        // brings the field of view back to 41.
        Click(HUD + "OFFSET_VIEWBUTOTN/BTN_JU");
        Assert.False(Player.Find("GunCamera/_OFFSET/JUViewport").renderer.enabled);
        Assert.Equal(41f, Camera.main.fieldOfView);
        Engine.Frames(60);                                   // a switch waits a second after the last
        Click(HUD + "_OFFSET/RIGHT/BTN_SWITCHGUN");
        // The next switch goes back to 4000, with 30 of 30 and no scope button.
        Assert.Equal(4000, SingleMaster.i._SingleInfo.curSelectWeapon);
        Assert.Equal("[00ff00]30[-]/30", Ammo);
        Assert.False(Shown(HUD + "_OFFSET/RIGHT/BTN_JU"));
    }

    [Fact]
    public void PauseStopsTimeAndOpensSettingRankResumeAndExit()
    {
        FromMenus(1);
        const string PAUSE = "UI Root/Camera/Anchor/Panel/UI_PAUSE/_OFFSET/";
        // The timer text before pausing; after resume it must differ within 100 frames.
        string t = Text(HUD + "_OFFSET/RIGHTTOP/_OFFSET/Label_Timer");
        Click(HUD + "_OFFSET/LEFTTOP/BTN_PAUSE");
        Assert.True(Shown(PAUSE + "BTN_RESUME"));
        Assert.False(Shown(HUD + "_OFFSET"));
        // The 100 frames that follow run at time scale 0, and the pause menu must still answer
        // clicks.
        Assert.Equal(0f, Time.timeScale);
        Engine.Frames(100);
        Click(PAUSE + "BTN_SETTING");
        Assert.True(Shown("UI Root/Camera/Anchor/Panel/UI_SETTING/_OFFSET/CHECKBOX_MUSIC"));
        // One click on the music checkbox leaves bOpenMusic false.
        Click("UI Root/Camera/Anchor/Panel/UI_SETTING/_OFFSET/CHECKBOX_MUSIC");
        Click("UI Root/Camera/Anchor/Panel/UI_SETTING/_OFFSET/BTN_CLOSE");
        Assert.False(GameServer.i.cfg.bOpenMusic);                            // saved on close
        Assert.True(Shown(PAUSE + "BTN_RESUME"));
        // The rank panel, like the setting panel, returns to the pause menu when closed.
        Click(PAUSE + "BTN_RANK");
        Assert.True(Shown("UI Root/Camera/Anchor/Panel/UI_RANKLIST/_OFFSET/Label_Title"));
        Click("UI Root/Camera/Anchor/Panel/UI_RANKLIST/_OFFSET/BTN_CLOSE");
        Assert.True(Shown(PAUSE + "BTN_RESUME"));
        Click(PAUSE + "BTN_RESUME");
        Assert.Equal(1f, Time.timeScale);
        Assert.True(Shown(HUD + "_OFFSET/LEFTTOP/BTN_PAUSE"));
        Assert.True(FramesUntil(() => Text(HUD + "_OFFSET/RIGHTTOP/_OFFSET/Label_Timer") != t, 100));
        Click(HUD + "_OFFSET/LEFTTOP/BTN_PAUSE");
        // Exit leads back to Garage_Single with the time scale restored to 1, so the pause does
        // not carry into the menus.
        Click(PAUSE + "BTN_EXIT");
        Assert.True(FramesUntil(() => Application.loadedLevelName == "Garage_Single", 300));
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void KillingAllTheLevelsEnemiesWinsPaysSavesAndOpensTheNextLevel()
    {
        FromMenus(1);
        // the shots' path is another job's: the enemies take the game's own damage call (a head hit)
        Assert.True(FramesUntil(() => { foreach (FPSGameData e in Enemies) GM.onDamage(Player, e.transform, e.transform.position, 0, 10000); return !GM.bGamePlaying; }, 1500));
        Assert.Equal("[FF0000]3/[-][FFFFFF]3[-]", Text(HUD + "_OFFSET/LEFTTOP/Label_KILLINFO"));
        const string END = HUD + "GAMEEND/_OFFSET_2/";
        // Waits for the end panel's prize label before reading the panel's values.
        Assert.True(FramesUntil(() => Shown(END + "_LABELS_/Label_Prize"), 300));
        Assert.Equal("WIN", Text(END + "Label_Result"));
        Assert.Equal("3", Text(END + "_LABELS_/Label_KILL_Value"));
        KillInfo ki = SingleMaster.i.mKillInfo;
        // Coin, score and exp on the panel match SingleMaster's kill info. Exp is formatted with
        // no decimals (f0).
        Assert.Equal(ki.coin.ToString(), Text(END + "_LABELS_/Label_Coin_Value"));
        Assert.Equal(ki.score.ToString(), Text(END + "_LABELS_/Label_SCORE_Value"));
        Assert.Equal("EXP+200", Text(END + "_LABELS_/Label_Prize"));
        Assert.Equal(ki.exp.ToString("f0"), Text(END + "_LABELS_/Label_EXP_Value"));
        // For level 1 the level's part alone is 50 × 1 + 5000 × 1 = 5050, so the total is above
        // 5000.
        Assert.True(ki.coin > 5000);                                        // 50 x level² + 5000 x level for a new level, and the kills
        // The saved money is the 1500 a fresh player starts with plus the coin just earned.
        Assert.Equal(1500 + ki.coin, PlayerPrefs.GetInt("TEST_MONEY"));
        // Either exp was saved, or it was enough to raise the saved level above 1.
        Assert.True(PlayerPrefs.GetFloat("TEST_EXP") > 0 || PlayerPrefs.GetInt("TEST_LEVEL") > 1);
        Click(END + "BTN_CLOSE");
        // Closing the panel returns to Garage_Single, where the second row, item1, must be shown
        // with its lock sprite disabled.
        Assert.True(FramesUntil(() => Application.loadedLevelName == "Garage_Single" && Shown(MENU + "UI_MAP/_OFFSET/LEVELS/ListView/Grid/item1"), 300));
        Assert.False(Obj(MENU + "UI_MAP/_OFFSET/LEVELS/ListView/Grid/item1/Sprite_Lock").GetComponent<UISprite>().enabled);
    }

    [Fact]
    public void ThePlayersDeathOrTheTimeLosesWithoutPay()
    {
        FromMenus(1);
        Assert.True(FramesUntil(() => !GM.bGamePlaying, 3000));              // the dinosaurs reach and bite
        Assert.True(Player.GetComponent<FPSGameData>().dead);
        const string END = HUD + "GAMEEND/_OFFSET_2/";
        Assert.True(FramesUntil(() => Shown(END + "_LABELS_/Label_EXP_Value"), 300));
        Assert.Equal("LOST", Text(END + "Label_Result"));
        // A loss shows no prize label and leaves the saved money at 1500. The scene's saved level
        // stays 0.
        Assert.False(Shown(END + "_LABELS_/Label_Prize"));
        Assert.Equal(1500, PlayerPrefs.GetInt("TEST_MONEY"));
        Assert.Equal(0, SingleMaster.GetSeceneLevel("SCENE1_FPSKL"));

        Click(END + "BTN_CLOSE");                                            // again: the clock runs out (20 minutes, here its last second)
        Assert.True(FramesUntil(() => Application.loadedLevelName == "Garage_Single" && Shown(MENU + "UI_MAP/_OFFSET/LEVELS/ListView/Grid/item0"), 300));
        UICamera.Click(Obj(MENU + "UI_MAP/_OFFSET/LEVELS/ListView/Grid/item0"));
        Assert.True(FramesUntil(() => FPSGamemaster.Instance != null && GM.bGamePlaying, 800));
        // Reflection writes the private gameTimer on the live game master. If the name doesn't
        // match a field, GetField returns null and SetValue throws.
        typeof(FPSGamemaster).GetField("gameTimer", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(GM, 1f);
        Assert.True(FramesUntil(() => !GM.bGamePlaying, 100));
        // Play ends on the clock with the player alive, and the result still reads LOST.
        Assert.False(Player.GetComponent<FPSGameData>().dead);
        Assert.True(FramesUntil(() => Shown(END + "Label_Result"), 300));
        Assert.Equal("LOST", Text(END + "Label_Result"));
    }

    [Fact]
    public void AnimatedGunsShowsTheGunsRSwitchesFiringAndReloadingPlayTheirClips()
    {
        Menus();
        GameServer.i.loadScene("AnimatedGuns");                              // MainListener "MSG_MAIN_FPS"
        Assert.True(FramesUntil(() => Application.loadedLevelName == "AnimatedGuns", 300));
        Transform guns = Obj("Player/GunCamera/GunPrefab").transform;
        // The gun's Body appears under GunPrefab after the scene loads, so it is awaited for up to
        // 10 frames.
        Assert.True(FramesUntil(() => guns.Find("Body") != null, 10));
        GunAnimation gun = guns.Find("Body").GetComponent<GunAnimation>();
        Assert.Equal(30, gun.maxBullets);                                    // weapon4000
        Engine.Frames(2);
        Assert.True(FramesUntil(() => !gun.bReload, 200));                   // it comes in reloading
        // SendMessage reaches the GunAnimation method named StartShoot, firing without any touch
        // input.
        gun.SendMessage("StartShoot");
        Assert.True(FramesUntil(() => gun.animation.IsPlaying("Single_Shot"), 5));
        // The viewer's bullet label sits directly under the panel, not in the battle HUD.
        Assert.Equal("[00ff00]29[-]/30", Obj("UI Root/Camera/Anchor/Panel/Label_BULLET").GetComponent<UILabel>().text);
        Engine.Frames(30);
        // The T key starts Reload, and the count returns to 30 within 200 frames.
        Input.PressKey(KeyCode.T);
        Assert.True(FramesUntil(() => gun.animation.IsPlaying("Reload"), 5));
        Assert.True(FramesUntil(() => gun.numOfBullets == 30, 200));
        // R switches guns. The Body is looked up again rather than reusing gun, and the one found
        // holds 40.
        Input.PressKey(KeyCode.R);
        Engine.Frames(2);
        Assert.Equal(40, guns.Find("Body").GetComponent<GunAnimation>().maxBullets);  // weapon4001
    }
}
