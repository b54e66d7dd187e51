/*
 * Drives the single-player garage scene through its UI as a player would, starting from the setup
 * the main menu performs, and checks labels, sprites, saved prefs and SingleMaster's player data.
 * Enter and EnterTankMenus prepare DataMgr and a GameServer object, load Garage_Single and let
 * frames run; EnterTankMenus also switches the scene's MainListener to the tank-style main UI
 * before it starts. Text, Click and Shown find widgets by paths under the shared panel prefix, and
 * Click lets a few frames pass so the UI has reacted before the next check.
 */
using UnityEngine;
using Xunit;

/// <summary>The single-player menus (Garage_Single), entered as the main menu enters them.</summary>
public class SingleMenusTests : PlayerTest
{
    /// <summary>
    /// Every widget path in these tests is relative to this panel.
    /// </summary>
    const string P = "UI Root/Camera/Anchor/Panel/";

    // what the main menu does before SINGLE (MenuUI.createGameServer), then the scene load
    void Enter()
    {
        DataMgr.preConfig();
        GameObject gs = (GameObject)Object.Instantiate(Resources.Load("Prefabs/GameServer"));
        // Instantiate adds "(Clone)" to the name, so it is renamed for
        // GameObject.Find("GameServer") to find it, as EnterTankMenus checks.
        gs.name = "GameServer";
        DataMgr.loadAllData();
        Application.LoadLevel("Garage_Single");
        // Ten frames let the loaded scene start its components.
        FramesUntil(() => false, 10);
    }
    static string Text(string path) { return Obj(P + path).GetComponent<UILabel>().text; }
    static void Click(string path) { UICamera.Click(Obj(P + path)); FramesUntil(() => false, 5); }
    /// <summary>
    /// GameObject.Find returns no inactive object, and the null check turns both a missing and a
    /// hidden widget into false.
    /// </summary>
    static bool Shown(string path) { GameObject go = GameObject.Find(P + path); return go != null && go.activeInHierarchy; }

    [Fact]
    public void FpsMainMenuShowsTheSavedCoins()
    {
        Enter();
        Assert.True(Shown("UI_MAINFPS"));
        // The left label shows the 1500 silver and the right one the 100 gold that the other tests
        // read from _PlayerInfo.money and gold.
        Assert.Equal("1500", Text("UI_MAINFPS/TOPLEFT/Label_Money"));
        Assert.Equal("100", Text("UI_MAINFPS/TOPRIGHT/Label_Money"));
    }

    [Fact]
    public void BattleListsMapsAndLevelsAndStartsALevel()
    {
        Enter();
        Click("UI_MAINFPS/_OFFSET/BTN1_EATTLE");
        Assert.Equal("SCENE1_FPSKL", Text("UI_MAP/_OFFSET/MAPS/ListView/Grid/item0/Label"));
        // A visible lock sprite marks a locked entry: the second map and the second level are
        // locked, the first level is open.
        Assert.True(Obj(P + "UI_MAP/_OFFSET/MAPS/ListView/Grid/item1/Sprite_Lock").GetComponent<UISprite>().enabled);
        Assert.False(Obj(P + "UI_MAP/_OFFSET/LEVELS/ListView/Grid/item0/Sprite_Lock").GetComponent<UISprite>().enabled);
        Assert.True(Obj(P + "UI_MAP/_OFFSET/LEVELS/ListView/Grid/item1/Sprite_Lock").GetComponent<UISprite>().enabled);
        UICamera.Click(Obj(P + "UI_MAP/_OFFSET/LEVELS/ListView/Grid/item0"));
        Assert.True(Shown("UI_LOADING"));
        Assert.Equal("SCENE1_FPSKL", SingleMaster.i.selectFPSMap.map);
        Assert.Equal(1, SingleMaster.i.selectFPLevel.level);
        // Waits up to 300 frames for the loading screen to reach the map's scene.
        Assert.True(FramesUntil(() => Application.loadedLevelName == "SCENE1_FPSKL", 300));   // through the loading screen
    }

    [Fact]
    public void WeaponShopBuysWithGoldAndFailsWithoutSilver()
    {
        Enter();
        Click("UI_MAINFPS/_OFFSET/BTN2_WEAPON");
        Assert.True(Obj(P + "UI_SHOPFPS/_OFFSET/ListView/Grid/item1/Sprite_Buy").GetComponent<UISprite>().enabled);
        // 18000 is more than the 1500 the player has, so the purchase fails and money stays at
        // 1500.
        Click("UI_SHOPFPS/_OFFSET/ListView/Grid/item3");           // 18000 silver, the player has 1500
        Click("UI_SHOPFPS/_SECPROMPT/BUTTONS/BTN_BUY");
        Assert.Equal("Purchase failed.", Text("_Label_MSG"));
        Assert.Equal(1500, SingleMaster.i._PlayerInfo.money);
        SingleMaster.i._PlayerInfo.gold = 5000;
        Click("UI_SHOPFPS/_OFFSET/ListView/Grid/item4");           // 1800 gold
        Click("UI_SHOPFPS/_SECPROMPT/BUTTONS/BTN_BUY");
        // 5000 - 1800 = 3200.
        Assert.Equal(3200, SingleMaster.i._PlayerInfo.gold);
        // Once bought, item4 shows its Sprite_Buy sprite, the way item1 does at the start.
        Assert.True(Obj(P + "UI_SHOPFPS/_OFFSET/ListView/Grid/item4/Sprite_Buy").GetComponent<UISprite>().enabled);
    }

    [Fact]
    public void CoinPackIsAnsweredUnpaid()
    {
        Enter();
        Click("UI_MAINFPS/TOPRIGHT/BTN_CJ");
        Click("UI_SHOPFPS/_SHOP_CJ/ListView/Grid/item1");
        Assert.Equal("Purchase failed.", Text("_Label_MSG"));
        // Gold stays at 100, and the log records the failed-purchase callback.
        Assert.Equal(100, SingleMaster.i._PlayerInfo.gold);
        Assert.Contains(log, l => l.Contains("BuySuccessFailedForCJ"));
    }

    [Fact]
    public void ProgressAndOwnedMeshSurviveARestart()
    {
        Enter();
        SingleMaster.i._PlayerInfo.gold = 5000;
        Click("UI_MAINFPS/_OFFSET/BTN2_WEAPON");
        Click("UI_SHOPFPS/_OFFSET/ListView/Grid/item4");
        Click("UI_SHOPFPS/_SECPROMPT/BUTTONS/BTN_BUY");
        // The DataMgr tables are replaced with new instances so the second Enter loads them again
        // instead of reusing the loaded ones.
        Engine.Reset(); PlayerPrefs.Reload();                       // quit, start again: a new process loads its tables anew
        DataMgr.lan = new Languager(); DataMgr.sfs = new SkinFonts(); DataMgr.ppd = new PropsData();
        DataMgr.tkd = new TankData(); DataMgr.vl = new VersionList(); DataMgr.fpsLD = new FPSLevelsData();
        Enter();
        // The 3200 gold left after the purchase is shown again after the restart.
        Assert.Equal("3200", Text("UI_MAINFPS/TOPRIGHT/Label_Money"));
        Assert.Contains(SingleMaster.i._PlayerInfo.mMyWeapons, w => w.tmpl == 4003);
        // After the restart the current mesh is 1307.
        Assert.Equal(1307, SingleMaster.getCurSelectMesh().tmpl);
    }

    // the tank-style menus show when the scene's MainListener.SUI_CURINDEX is MAINUI (the field's own default); this scene
    // holds MAINUIFPS and no button leads there, so the test sets it before MainListener starts
    void EnterTankMenus()
    {
        // The GameServer is made only when none exists, so a second call within one test reuses
        // the one already there and only reloads the scene.
        if (GameObject.Find("GameServer") == null) { DataMgr.preConfig(); Object.Instantiate(Resources.Load("Prefabs/GameServer")).name = "GameServer"; DataMgr.loadAllData(); }
        Application.LoadLevel("Garage_Single");
        // One frame after LoadLevel lets the scene's UI Root/Camera exist before its field is set.
        Engine.Frame();
        Obj("UI Root/Camera").GetComponent<MainListener>().SUI_CURINDEX = SUI.MAINUI;
        FramesUntil(() => false, 10);
    }

    [Fact]
    public void TankStyleMainGarageAndExitDialog()
    {
        EnterTankMenus();
        Assert.True(Shown("UI_MAIN"));
        Assert.Equal("1500", Text("UI_MAIN/STATUS/_OFFSET/_PLAYERINFO/Label_SliverCoin"));
        Assert.Equal("100", Text("UI_MAIN/STATUS/_OFFSET/STATUS1/Label_value"));
        // The slider is partly filled, neither empty nor full.
        Assert.InRange(Obj(P + "UI_MAIN/STATUS/_OFFSET/STATUS1/SLIDER_VALUE").GetComponent<UISlider>().sliderValue, 0.01f, 0.99f);   // of the max level's
        // Adds tank 1413 straight to the owned items, so the garage gets a second row.
        SingleMaster.UpdateMyItems(new SItem { tmpl = 1413, shopType = TYPE_SHOP.MESH });   // a second tank owned
        Click("UI_MAIN/_OFFSET_RIGHTTOP/BTN_GAGAGE");
        Click("UI_GARAGE/_OFFSET/ListView/Grid/item1");                 // select it
        Assert.True(Obj(P + "UI_GARAGE/_OFFSET/ListView/Grid/item1/Sprite_EQUIPED").GetComponent<UISprite>().enabled);
        Assert.False(Obj(P + "UI_GARAGE/_OFFSET/ListView/Grid/item0/Sprite_EQUIPED").GetComponent<UISprite>().enabled);
        // The selected tank shows 60 for its fourth stat.
        Assert.Equal("60", Text("UI_GARAGE/_OFFSET/_MESHINFO/_OFFSET/STATUS4/Label_value"));
        Assert.InRange(Obj(P + "UI_GARAGE/_OFFSET/_MESHINFO/_OFFSET/STATUS4/SLIDER_VALUE").GetComponent<UISlider>().sliderValue, 0.01f, 0.99f);
        Assert.Equal(1413, Obj("TankShow").GetComponent<TankShow>().meshID());
        Click("UI_GARAGE/_OFFSET_LEFTBOTTOM/BTN_BACK");
        // Back on the main menu, the status now reads 110 instead of 100, following the newly
        // selected tank.
        Assert.Equal("110", Text("UI_MAIN/STATUS/_OFFSET/STATUS1/Label_value"));
        Click("UI_MAIN/_OFFSET_LEFTBOTTOM/BTN_BACK");                   // the exit dialog
        Assert.True(Shown("UI_EXIT"));
        // Cancel closes the dialog and shows the main menu again; the second try confirms and
        // requests a quit.
        Click("UI_EXIT/BUTTONS/BTN_CANCEL");
        Assert.True(Shown("UI_MAIN"));
        Click("UI_MAIN/_OFFSET_LEFTBOTTOM/BTN_BACK");
        Click("UI_EXIT/BUTTONS/BTN_CONFIRM");
        Assert.True(Engine.QuitRequested);
        // 1 is the garage row selected earlier.
        Assert.Equal(1, PlayerPrefs.GetInt("MESH_CURSELECT", 0));         // the selection is saved on quit
    }

    [Fact]
    public void TankStyleShopTabsAndBuyWithTheSecondPrompt()
    {
        EnterTankMenus();
        Click("UI_MAIN/_OFFSET_LEFTTOP/BTN_SHOP");
        // item24 is the last row the ALL tab shows.
        Assert.True(Shown("UI_SHOP/_OFFSET/ListView/Grid/item24"));       // ALL: 16 coin packs, 3 auras, 5 weapons
        Assert.False(Shown("UI_SHOP/_OFFSET/ListView/Grid/item25"));
        Click("UI_SHOP/_OFFSET/BUTTONS/BTN_MESH");
        Assert.False(Shown("UI_SHOP/_OFFSET/ListView/Grid/item1"));       // the catalogue sells no tank
        Click("UI_SHOP/_OFFSET/BUTTONS/BTN_CJ");
        // The coin-pack tab labels its third row "156 Gold" and shows no item17.
        Assert.Equal("156 Gold", Text("UI_SHOP/_OFFSET/ListView/Grid/item2/Label_Name"));
        Assert.False(Shown("UI_SHOP/_OFFSET/ListView/Grid/item17"));
        Click("UI_SHOP/_OFFSET/ListView/Grid/item2");
        Click("UI_SHOP/_SECPROMPT/BUTTONS/BTN_BUY");                      // billing answers unpaid
        Assert.Equal("Purchase failed.", Text("_Label_MSG"));
        Assert.Equal(100, SingleMaster.i._PlayerInfo.gold);
        Assert.Contains(log, l => l.Contains("BuySuccessFailedForCJ"));
        SingleMaster.i._PlayerInfo.money = 5000;
        // Money is set to 5000, then the scene is loaded afresh; the existing GameServer is kept.
        EnterTankMenus();
        Click("UI_MAIN/_OFFSET_LEFTTOP/BTN_SHOP");
        Click("UI_SHOP/_OFFSET/BUTTONS/BTN_AURA");
        Assert.Equal("Repair", Text("UI_SHOP/_OFFSET/ListView/Grid/item1/Label_Name"));
        Assert.False(Shown("UI_SHOP/_OFFSET/ListView/Grid/item4"));
        Click("UI_SHOP/_OFFSET/ListView/Grid/item1");                     // 2000 silver
        Click("UI_SHOP/_SECPROMPT/BUTTONS/BTN_BUY");
        Assert.Equal("Purchase successful!", Text("_Label_MSG"));
        // 5000 - 2000 = 3000, and the repair aura with tmpl 1 now counts 4.
        Assert.Equal(3000, SingleMaster.i._PlayerInfo.money);
        Assert.Equal(4, SingleMaster.i._PlayerInfo.mMyAuras.Find(a => a.tmpl == 1).num);
    }

    [Fact]
    public void SettingsAreSavedAndRestored()
    {
        Enter();
        Click("UI_MAINFPS/_OFFSET/BTN3_SETTING");
        // Clicking the checkbox turns music off, and closing the panel saves that and the volume
        // for the reopened panel to show.
        Click("UI_SETTING/_OFFSET/CHECKBOX_MUSIC");
        Obj(P + "UI_SETTING/_OFFSET/SLIDER_VOLUM").GetComponent<UISlider>().sliderValue = 0.4f;
        Click("UI_SETTING/_OFFSET/BTN_CLOSE");
        Assert.True(Shown("UI_MAINFPS"));
        Assert.Equal("False", PlayerPrefs.GetString("openmusic", "False"));
        Click("UI_MAINFPS/_OFFSET/BTN3_SETTING");
        Assert.False(Obj(P + "UI_SETTING/_OFFSET/CHECKBOX_MUSIC").GetComponent<UICheckbox>().isChecked);
        // The volume is compared to three decimal places.
        Assert.Equal(0.4f, Obj(P + "UI_SETTING/_OFFSET/SLIDER_VOLUM").GetComponent<UISlider>().sliderValue, 3);
        Click("UI_SETTING/_OFFSET/BTN_CLOSE");
        Click("UI_MAINFPS/_OFFSET/BTN4_EXIT");
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void RemoteKeysMoveTheHighlightAndClick()
    {
        Enter();
        GameObject keys = Obj("AndroidKeyEvent");
        // After DPAD_LEFT the weapon button is highlighted green and the battle button is back to
        // white.
        keys.SendMessage("KEYCODE_DPAD_LEFT"); FramesUntil(() => false, 3);
        Assert.Equal(Color.green, Obj(P + "UI_MAINFPS/_OFFSET/BTN2_WEAPON/Background").GetComponent<UISprite>().color);
        Assert.Equal(Color.white, Obj(P + "UI_MAINFPS/_OFFSET/BTN1_EATTLE/Background").GetComponent<UISprite>().color);
        // DPAD_CENTER clicks the highlighted weapon button and opens the shop; BACK then returns
        // to the main menu.
        keys.SendMessage("KEYCODE_DPAD_CENTER"); FramesUntil(() => false, 5);
        Assert.True(Shown("UI_SHOPFPS/_OFFSET"));
        keys.SendMessage("KEYCODE_BACK"); FramesUntil(() => false, 5);
        Assert.True(Shown("UI_MAINFPS"));
    }
}
