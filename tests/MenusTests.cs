/*
 * Drives the online menus of scene Garage_Muti against a local game server started for each test.
 * Start writes that server's port into the GameServer prefab before scene 0 loads, so the scene's
 * GameServer connects there. Restart ends the connection, resets the engine, reloads saved
 * settings and fresh tables, then starts again with the same server and settings file. This is how
 * tests check what survives a restart. Click, Label and Shown take paths under the panel root P,
 * and Wait allows 1500 frames for network and asset answers.
 */
using UnityEngine;
using Xunit;

/// <summary>The online menus (scene Garage_Muti) against the game server stand-in.</summary>
public class MenusTests : PlayerTest
{
    const string P = "UI Root/Camera/Anchor/Panel/";
    /// <summary>
    /// Kept across Restart, so the second start talks to the same server and the accounts it holds.
    /// </summary>
    StandIn.Server server;

    // Starts the game (scene 0) with its GameServer pointed at the stand-in.
    void Start(bool http = false)
    {
        // Only the first Start creates the server, so http has an effect only then.
        if (server == null) server = StartServer(http);
        // The port is set on the prefab loaded from Resources, before scene 0 loads.
        Resources.Load<GameObject>("Prefabs/GameServer").GetComponent<GameServer>().port = server.Port;
        Engine.LoadScene(0);
        // One frame lets the loading panel give way to the main menu.
        Engine.Frames(1);
    }

    // Quits and starts Play again: same saved settings file, same server.
    void Restart()
    {
        GameObject gs = GameObject.Find("GameServer");
        if (gs != null) gs.GetComponent<GameServer>().disconnect();   // the process ends: its connection closes
        Engine.Reset();
        // PlayerPrefs.Reload reads back the same settings file, so what was saved carries over.
        PlayerPrefs.Reload();
        DataMgr.lan = new Languager(); DataMgr.sfs = new SkinFonts(); DataMgr.ppd = new PropsData();
        DataMgr.tkd = new TankData(); DataMgr.vl = new VersionList(); DataMgr.fpsLD = new FPSLevelsData();
        Start();
    }

    // network and bundle answers may take a while on a busy machine
    static bool Wait(System.Func<bool> done) { return FramesUntil(done, 1500); }

    static void Click(string path) { UICamera.Click(Obj(P + path)); Engine.Frames(1); }
    static string Label(string path) { return Obj(P + path).GetComponent<UILabel>().text; }
    /// <summary>
    /// GameObject.Find returns active objects only, so a hidden panel counts as not shown.
    /// </summary>
    static bool Shown(string path) { return GameObject.Find(P + path) != null; }
    /// <summary>
    /// Looked up on each read, so it follows the GameServer of the current start.
    /// </summary>
    static GameServer Gs { get { return GameObject.Find("GameServer").GetComponent<GameServer>(); } }

    void Online()
    {
        Click("UI_MAIN/BUTTONS/BTN_MUTIPLE");
        // The garage appears only after connecting and logging in, which can take many frames.
        Assert.True(Wait(() => Shown("UI_GARAGE")));
    }

    void Buy(string item)
    {
        Click("UI_GARAGE/AREA_MIDDLE/_OFFSET/BTN_SHOP");
        // The shop list fills from the server, so the item row is awaited before it is clicked.
        Assert.True(Wait(() => Shown("UI_SHOP/_OFFSET/ListView/Grid/" + item)));
        Click("UI_SHOP/_OFFSET/ListView/Grid/" + item);
        Click("UI_SHOP/_OFFSET/BUTTONS/BTN_BUY");
    }

    [Fact]
    public void StartShowsLoadingThenTheMainMenu()
    {
        // Done by hand instead of Start, so the loading panel can be checked before any frame
        // runs.
        server = StartServer();
        Resources.Load<GameObject>("Prefabs/GameServer").GetComponent<GameServer>().port = server.Port;
        Engine.LoadScene(0);
        Assert.Equal("Garage_Muti", Application.loadedLevelName);
        Assert.True(Shown("UI_LOADING"));
        Engine.Frames(1);
        Assert.False(Shown("UI_LOADING"));
        Assert.Equal("SINGLE", Label("UI_MAIN/BUTTONS/BTN_SINGLE/Label"));
        Assert.Equal("MULTIPLE", Label("UI_MAIN/BUTTONS/BTN_MUTIPLE/Label"));
        Assert.True(Obj("Main Camera/Music").audio.isPlaying);
        // no server there: the server's message in the player's language, back on the main menu
        server.Stop();
        Click("UI_MAIN/BUTTONS/BTN_MUTIPLE");
        Assert.True(Wait(() => Label("_Label_MSG") == "Can't connect to the server."));
        Assert.True(Shown("UI_MAIN"));
    }

    [Fact]
    public void SettingsAreSavedAndShownAfterARestart()
    {
        Start();
        Click("UI_MAIN/BUTTONS/BTN_SETTING");
        // One click on each checkbox turns music and sound off. The sliders are set by value
        // directly.
        Click("UI_SETTING/_OFFSET/CHECKBOX_MUSIC");
        Click("UI_SETTING/_OFFSET/CHECKBOX_SOUND");
        Obj(P + "UI_SETTING/_OFFSET/SLIDER_VOLUM").GetComponent<UISlider>().sliderValue = 0.5f;
        Obj(P + "UI_SETTING/_OFFSET/SLIDER_GRAPHIC").GetComponent<UISlider>().sliderValue = 0.3f;
        Click("UI_SETTING/_OFFSET/BTN_CLOSE");
        Assert.True(Shown("UI_MAIN"));
        Assert.False(Obj("Main Camera/Music").audio.isPlaying);
        // On close, music off is saved as 0 under openmusic and the volume under music.
        Assert.Equal(0, PlayerPrefs.GetInt("openmusic"));
        Assert.Equal(0.5f, PlayerPrefs.GetFloat("music"));

        Restart();
        Click("UI_MAIN/BUTTONS/BTN_SETTING");
        Assert.False(Obj(P + "UI_SETTING/_OFFSET/CHECKBOX_MUSIC").GetComponent<UICheckbox>().isChecked);
        Assert.False(Obj(P + "UI_SETTING/_OFFSET/CHECKBOX_SOUND").GetComponent<UICheckbox>().isChecked);
        // The graphic slider comes back within three decimal places.
        Assert.Equal(0.3f, Obj(P + "UI_SETTING/_OFFSET/SLIDER_GRAPHIC").GetComponent<UISlider>().sliderValue, 3);
        // (the volume: this carrier build takes it from the billing SDK's music switch at each start)
        Assert.False(Obj("Main Camera/Music").audio.isPlaying);
    }

    [Fact]
    public void MusicSwitchedOffAndOnAgainRestartsOnlyOnItsOwnLoop()
    {
        Start();
        AudioSource music = Obj("Main Camera/Music").audio;
        // 500 frames of play pass before music is switched.
        Engine.Frames(500);
        for (int i = 0; i < 2; i++)   // off, then on again 10 s into the 60 s track
        {
            Click("UI_MAIN/BUTTONS/BTN_SETTING");
            Click("UI_SETTING/_OFFSET/CHECKBOX_MUSIC");
            Click("UI_SETTING/_OFFSET/BTN_CLOSE");
        }
        Assert.True(music.isPlaying);
        Engine.Frames(1950);   // past the first loop's restart (at 80% of the track), which was stopped
        // A time above 30 s shows the track wasn't sent back to its start by the first loop's
        // restart point. The message reports the time seen.
        Assert.True(music.time > 30f, "restarted at " + music.time);
    }

    [Fact]
    public void AboutOpensAndCloses()
    {
        Start();
        Click("UI_MAIN/BUTTONS/BTN_ABOUT");
        // About replaces the main menu, and closing it brings the main menu back.
        Assert.True(Shown("UI_ABOUT/BTN_CLOSE"));
        Assert.False(Shown("UI_MAIN"));
        Click("UI_ABOUT/BTN_CLOSE");
        Assert.False(Shown("UI_ABOUT"));
        Assert.True(Shown("UI_MAIN"));
    }

    [Fact]
    public void AFirstRunRegistersAndTheSavedUserLogsInAtOnce()
    {
        Start();
        Online();
        string name = Label("UI_GARAGE/AREA_MIDDLE/_OFFSET/STATUS/Label_PLAYERNAME");
        // A first run registers a Guest name and saves it under username.
        Assert.StartsWith("Guest", name);
        Assert.Equal(name, PlayerPrefs.GetString("username"));

        Restart();
        Online();
        Assert.Equal(name, Label("UI_GARAGE/AREA_MIDDLE/_OFFSET/STATUS/Label_PLAYERNAME"));
        // After the restart the saved name logs in again, and the server still holds one account,
        // so nothing was registered twice.
        Assert.Single(server.World.Accounts);
    }

    [Fact]
    public void LoginPanelWrongPasswordTypedLoginRegisterAndExit()
    {
        Start();
        Online();
        string name = Label("UI_GARAGE/AREA_MIDDLE/_OFFSET/STATUS/Label_PLAYERNAME");
        string pass = PlayerPrefs.GetString("userpass");
        Click("UI_GARAGE/AREA_MIDDLE/_OFFSET/BTN_RELOGIN");
        // The login panel opens with the current name filled in.
        Assert.Equal(name, Label("UI_LOGIN/_OFFSET/INPUT_NAME/Label"));

        // Typing is simulated by setting the input's label text.
        Obj(P + "UI_LOGIN/_OFFSET/INPUT_PWD/Label").GetComponent<UILabel>().text = "wrongpass";
        Click("UI_LOGIN/_OFFSET/BUTTONS/BTN_CONFIRM");
        // A wrong password shows the server's message and leaves the login panel open.
        Assert.True(Wait(() => Label("_Label_MSG") == "Wrong password."));
        Assert.True(Shown("UI_LOGIN"));

        // the name is sent without its blanks
        Obj(P + "UI_LOGIN/_OFFSET/INPUT_NAME/Label").GetComponent<UILabel>().text = " " + name.Insert(2, " ") + " ";
        Obj(P + "UI_LOGIN/_OFFSET/INPUT_PWD/Label").GetComponent<UILabel>().text = PlayerPrefs.GetString("userpass");
        Click("UI_LOGIN/_OFFSET/BUTTONS/BTN_CONFIRM");
        Assert.True(Wait(() => Shown("UI_GARAGE")));
        Assert.Equal(name, Label("UI_GARAGE/AREA_MIDDLE/_OFFSET/STATUS/Label_PLAYERNAME"));

        Click("UI_GARAGE/AREA_MIDDLE/_OFFSET/BTN_RELOGIN");
        // Register creates a new account and logs in with it.
        Click("UI_LOGIN/_OFFSET/BUTTONS/BTN_REGISTER");
        Assert.True(Wait(() => Shown("UI_GARAGE")));
        Assert.NotEqual(name, Label("UI_GARAGE/AREA_MIDDLE/_OFFSET/STATUS/Label_PLAYERNAME"));
        Assert.NotEqual(pass, PlayerPrefs.GetString("userpass"));   // each registered account has a password of its own

        Click("UI_GARAGE/AREA_MIDDLE/_OFFSET/BTN_RELOGIN");
        // Exit returns to the main menu and leaves the GameServer offline.
        Click("UI_LOGIN/_OFFSET/BUTTONS/BTN_EXIT");
        Assert.True(Shown("UI_MAIN"));
        Assert.False(Gs.online);
    }

    [Fact]
    public void LobbyShowsMyDataAndBackDisconnects()
    {
        Start();
        Online();
        const string S = "UI_GARAGE/AREA_MIDDLE/_OFFSET/STATUS/";
        // A new account starts with $ 1000 and no kills. The server reports one player, this one,
        // and 10 rooms.
        Assert.Equal("$ 1000", Label(S + "Label_MONEY"));
        Assert.Equal("Killed0", Label(S + "Label_KILLS"));
        Assert.Equal("1 players", Label(S + "Label_NUM_ONLINE"));
        Assert.Equal("10 rooms", Label(S + "Label_NUM_ROOM"));
        Click("UI_GARAGE/AREA_MIDDLE/_OFFSET/BTN_BACK");
        Assert.True(Shown("UI_MAIN"));
        Assert.False(Gs.online);
    }

    [Fact]
    public void ShopBuysAndRefusesWithoutMoney()
    {
        // Start(true) also starts the asset host on port 80 for the shop's list.
        Start(true);
        Online();
        Click("UI_GARAGE/AREA_MIDDLE/_OFFSET/BTN_SHOP");
        Assert.True(Wait(() => Shown("UI_SHOP/_OFFSET/ListView/Grid/item2001")));
        Assert.Equal("Desert Camo", Label("UI_SHOP/_OFFSET/ListView/Grid/item2001/Label"));
        Click("UI_SHOP/_OFFSET/ListView/Grid/item2001");
        Assert.Equal("Desert Camo", Label("UI_SHOP/_OFFSET/INFO/Label_AuraName"));
        Assert.Equal("$ 400", Label("UI_SHOP/_OFFSET/INFO/Label_AuraMoney"));
        Assert.Equal("$ 1000", Label("UI_SHOP/_OFFSET/INFO/Label_MyMoney"));
        Assert.Equal("skin2001", Obj(P + "UI_SHOP/_OFFSET/ICON").GetComponent<UISprite>().spriteName);
        // After buying at $ 400 from $ 1000, the aura list opens with the new item as row 3, and
        // the garage shows $ 600.
        Click("UI_SHOP/_OFFSET/BUTTONS/BTN_BUY");
        // bought: my items come with the new one
        Assert.True(Wait(() => Shown("UI_AURAS/_LIST/ListView/Grid/item3")));
        Assert.Equal("Purchase successful!", Label("_Label_MSG"));
        Assert.Equal("Desert Camo", Label("UI_AURAS/_LIST/ListView/Grid/item3/Label"));
        Click("UI_AURAS/_OFFSET/BUTTONS/LEFT/_OFFSET/BTN_BACK");
        Assert.Equal("$ 600", Label("UI_GARAGE/AREA_MIDDLE/_OFFSET/STATUS/Label_MONEY"));

        // item1004 costs more than the $ 600 left. The server refuses, the shop stays open and the
        // money is unchanged.
        Buy("item1004");
        Assert.True(Wait(() => Label("_Label_MSG") == "Not enough money."));
        Assert.True(Shown("UI_SHOP"));
        Assert.Equal(600, Gs.myPlyData.money);
    }

    [Fact]
    public void InventoryEquipsAndTakesOffAtMostThreeAuras()
    {
        Start(true);
        Online();
        foreach (string item in new[] { "item1", "item2", "item3", "item6", "item2001" })
        {
            // Each purchase is confirmed by the money dropping and the aura list opening. BTN_BACK
            // then returns to the garage for the next one.
            int money = Gs.myPlyData.money;
            Buy(item);
            Assert.True(Wait(() => Gs.myPlyData.money < money && Shown("UI_AURAS")));
            Click("UI_AURAS/_OFFSET/BUTTONS/LEFT/_OFFSET/BTN_BACK");
        }
        Click("UI_GARAGE/AREA_MIDDLE/_OFFSET/BTN_AURA");
        Assert.True(Wait(() => Shown("UI_AURAS/_LIST/ListView/Grid/item7")));
        // Seven rows, and the tank shown still wears the default skin2000.
        Assert.Equal(7, Obj(P + "UI_AURAS/_LIST/ListView/Grid").transform.childCount);
        Assert.Equal("skin2000", Obj("TankShow/ROT/TARGET/TankBody/Body").renderer.material.mainTexture.name);

        // rows: 1 Light Tank, 2 Green Camo, then the bought ones in order (four auras, Desert Camo)
        for (int i = 3; i <= 5; i++)
        {
            // Rows 3 to 5 are equipped one by one, each awaiting its Mark_USED. n copies i for the
            // lambda.
            Click("UI_AURAS/_LIST/ListView/Grid/item" + i);
            int n = i;
            Assert.True(Wait(() => Shown("UI_AURAS/_LIST/ListView/Grid/item" + n + "/Mark_USED")));
        }
        // A fourth equip, on row 6, is refused. After 60 frames it has no mark, the list is
        // unchanged and the third equipped slot still shows its icon.
        Click("UI_AURAS/_LIST/ListView/Grid/item6");
        FramesUntil(() => false, 60);
        Assert.False(Shown("UI_AURAS/_LIST/ListView/Grid/item6/Mark_USED"));
        Assert.Equal(7, Obj(P + "UI_AURAS/_LIST/ListView/Grid").transform.childCount);
        Assert.True(Obj(P + "UI_AURAS/_OFFSET/STATUS/_OFFSET/AURAEQUIPED/AURA3/ICON").GetComponent<UISprite>().enabled);

        // Clicking an equipped row takes it off. Its mark goes, the list comes back with item7,
        // and the third slot's icon is cleared.
        Click("UI_AURAS/_LIST/ListView/Grid/item3");
        Assert.True(Wait(() => !Shown("UI_AURAS/_LIST/ListView/Grid/item3/Mark_USED") && Shown("UI_AURAS/_LIST/ListView/Grid/item7")));
        Assert.False(Obj(P + "UI_AURAS/_OFFSET/STATUS/_OFFSET/AURAEQUIPED/AURA3/ICON").GetComponent<UISprite>().enabled);

        // Row 7, Desert Camo, changes the tank's texture to skin2001. Back in the garage the
        // tank's renderer is off again.
        Click("UI_AURAS/_LIST/ListView/Grid/item7");
        Assert.True(Wait(() => Obj("TankShow/ROT/TARGET/TankBody/Body").renderer.material.mainTexture.name == "skin2001"));
        Click("UI_AURAS/_OFFSET/BUTTONS/LEFT/_OFFSET/BTN_BACK");
        Assert.True(Shown("UI_GARAGE"));
        Assert.False(Obj("TankShow/ROT/TARGET/TankBody/Body").renderer.enabled);
    }

    [Fact]
    public void RoomListJoinAndBattleLoadTheRoomsMapThroughTheLoadingScene()
    {
        Start(true);
        Online();
        Click("UI_GARAGE/AREA_MIDDLE/_OFFSET/BTN_ROOMLIST");
        // The list reaches item10, with room 1 selected before any click.
        Assert.True(Wait(() => Shown("UI_ROOM/_OFFSET/ListView/Grid/item10")));
        Assert.Equal("Room NO.1", Label("UI_ROOM/_OFFSET/INFO/Label_RoomName"));
        Click("UI_ROOM/_OFFSET/ListView/Grid/item3");
        Assert.Equal("Room NO.3", Label("UI_ROOM/_OFFSET/INFO/Label_RoomName"));
        Assert.Equal("Player : 0/20", Label("UI_ROOM/_OFFSET/INFO/Label_PlayerNum"));
        Assert.Equal("Mode : Free For All", Label("UI_ROOM/_OFFSET/INFO/Label_Mode"));
        Assert.Equal("Map : Brick Walls", Label("UI_ROOM/_OFFSET/INFO/Label_SceneName"));
        Click("UI_ROOM/_OFFSET/BUTTONS/BTN_JOIN");
        // Joining goes through the Loading scene and sets the player's room id to 3.
        Assert.True(Wait(() => Application.loadedLevelName == "Loading"));
        Assert.Equal(3, Gs.myPlyData.roomid);
        UISlider bar = Obj("SLIDER_PROGRESS").GetComponent<UISlider>();
        Engine.Frames(100);   // the slider fills at 0.33 a second before the map may show
        Assert.Equal("Loading", Application.loadedLevelName);
        // The value is checked to be part-filled but not yet full.
        Assert.InRange(bar.sliderValue, 0.3f, 0.99f);
        // Then the room's map, BrickWalls, loads.
        Assert.True(Wait(() => Application.loadedLevelName == "BrickWalls"));
    }

    [Fact]
    public void BattleJoinsARandomRoom()
    {
        Start();
        Online();
        Click("UI_GARAGE/AREA_MIDDLE/_OFFSET/BTN_BATTLE");
        Assert.True(Wait(() => Application.loadedLevelName == "Loading"));
        // BATTLE picks the room itself, so any room id above 0 passes.
        Assert.True(Gs.myPlyData.roomid > 0);
    }

    [Fact]
    public void TopTenListsKillsAndRanks()
    {
        Start(true);
        Online();
        Click("UI_GARAGE/AREA_RIGHT/_OFFSET/BTN_TOPLIST");
        const string Row = "UI_RANK/_OFFSET/ListView/Grid/item1/";
        Assert.True(Wait(() => Shown(Row + "Label_NAME")));
        // With one account, row 1 is this player: rank 1, no kills, flag zz and rank icon level1.
        Assert.Equal("1", Label(Row + "Label_NUM"));
        Assert.Equal(Gs.myPlyData.name, Label(Row + "Label_NAME"));
        Assert.Equal("0", Label(Row + "Label_KILL"));
        Assert.Equal("zz", Obj(P + Row + "Sprite_CTRY").GetComponent<UISprite>().spriteName);
        Assert.Equal("level1", Obj(P + Row + "Sprite_RANK").GetComponent<UISprite>().spriteName);
        // The rank button refills the same rows.
        Click("UI_RANK/_OFFSET/BUTTONS/BTN_RANK");
        Assert.True(Wait(() => Shown(Row + "Label_NAME")));
        Click("UI_RANK/_OFFSET/BUTTONS/BTN_OK");
        Assert.True(Shown("UI_GARAGE"));
    }

    [Fact]
    public void SingleLoadsGarageSingleThroughTheLoadingScene()
    {
        Start();
        Click("UI_MAIN/BUTTONS/BTN_SINGLE");
        // SINGLE goes through the Loading scene, with its progress slider, before Garage_Single.
        Assert.True(Wait(() => Application.loadedLevelName == "Loading"));
        Assert.NotNull(GameObject.Find("SLIDER_PROGRESS"));
        Assert.True(Wait(() => Application.loadedLevelName == "Garage_Single"));
    }
}
