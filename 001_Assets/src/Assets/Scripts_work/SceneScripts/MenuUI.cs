/*
 * Runs the tank game's menu scene. On Start it subscribes one handler, onBtnClicked, to the button
 * events of every screen controller singleton and of the GUI frames it builds, then finds or
 * creates the shared GameServer object and subscribes to its network callbacks. Button messages go
 * into onBtnClicked, which switches screens and starts server requests, often through short
 * delayed coroutines. Server replies come back through the gameServer events; most of them pass
 * their message to MainController.ShowMsg and pick the next screen. clear must run before any
 * scene load so the long-lived controllers and server stop calling this component.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Screens reachable through ShowUI; every value has its own case there and shows exactly one
/// controller.
/// </summary>
public enum UI
{
    LOADING,
    LOGIN,
    MAINMENU,
    GARAGE,
    RANK,
    SHOP,
    ROOM,
    AURA,
    SETTINGUI,
	ABOUTUI
}

/// <summary>
/// Listed under TankUI in the component menu; it is meant to sit on one object in the menu scene,
/// since Start publishes it through the static field i.
/// </summary>
[AddComponentMenu("TankUI/MenuUI")]
public class MenuUI : MonoBehaviour
{
    public Texture backgroundTex;
    /// <summary>
    /// Indexed by gameServer.lan.lanIndex in createGameServer and by 0 in Start, so it needs at
    /// least one entry and one for each language index in use.
    /// </summary>
    public Texture[] titleTexs;
    public Texture[] loadTex;
    public Texture aboutTex;

    public GameObject gameServerObj;
    /// <summary>
    /// Map list shared by several paths: onJoinRoom indexes it with myPlyData.map, ModeSelect_Hard
    /// picks a random entry, and onMapSelected bounds-checks an index against it.
    /// </summary>
    public MapDesc[] gameScenes;

    /// <summary>
    /// Handed to the Garage frame, which shows and hides this model; hideAll also hides it through
    /// mGarage.
    /// </summary>
    public TankShow tankShow;
    public Camera showCamera;

    /// <summary>
    /// Stays unset until createGameServer runs at the end of Start; Update and OnGUI use Unity's
    /// object-to-bool check on it as a guard.
    /// </summary>
    protected GameServer gameServer;
    /// <summary>
    /// These frames are built in Start, each starting hidden except the main menu, and hideAll
    /// switches them all off together.
    /// </summary>
    protected LoadFrame mLoadFrame;
    protected MainMenu mMainMenu;
    protected SubMenu mSubMenu;
	protected AboutFrame mAboutFrame;
    protected OptionMenu mOptionMenu;
    protected ProfileFrame mProfileFrame;
    protected RoomList mRoomList;
    protected Top10Frame mTop10Frame;
    protected ModeSelect mModeSelect;
    protected Garage mGarage;

    /// <summary>
    /// Scene name passed to gameServer.loadScene; it is set just before a load, or by
    /// onMapSelected.
    /// </summary>
    protected string currentSelected = string.Empty;

    /// <summary>
    /// Set in Start rather than Awake, so scripts that read MenuUI.i during their own Awake see no
    /// instance yet.
    /// </summary>
    public static MenuUI i;

    void Awake()
    {
    }

    // Use this for initialization
    void Start()
    {
        i = this;
        // Each controller singleton must already exist when this Start runs, otherwise this
        // throws; clear later removes each of these subscriptions.
        LoadingController.i.onBtnClicked += onBtnClicked;
        MainController.i.onBtnClicked += onBtnClicked;
        GarageController.i.onBtnClicked += onBtnClicked;
        ShopController.i.onBtnClicked += onBtnClicked;
        RoomController.i.onBtnClicked += onBtnClicked;
        AuraController.i.onBtnClicked += onBtnClicked;
        LoginController.i.onBtnClicked += onBtnClicked;
        RankController.i.onBtnClicked += onBtnClicked;
        OptionController.i.onBtnClicked += onBtnClicked;
		AboutController.i.onBtnClicked += onBtnClicked;

        // The loading frame covers the whole screen and receives the loading textures. Its text is
        // set each time it is shown, by randomText or setText.
        mLoadFrame = new LoadFrame();
        mLoadFrame.visible = false;
        mLoadFrame.loadTexs = loadTex;
        mLoadFrame.setLayout(0f, 0f, Screen.width, Screen.height, GUIAlign.Center);

        // create main menu
        mMainMenu = new MainMenu();
        mMainMenu.visible = true;
        // Index 0 is only an initial title; createGameServer replaces it with the texture for the
        // active language.
        mMainMenu.titleTex = titleTexs[0];
        mMainMenu.onBtnClicked += onBtnClicked;
        mMainMenu.setLayout(0f, 0f, Screen.width * 0.4f, Screen.height * 0.8f, GUIAlign.Center);

        // create sub menu
        mSubMenu = new SubMenu();
        mSubMenu.visible = false;
        mSubMenu.maps = gameScenes;
        mSubMenu.onBtnClicked += onBtnClicked;
        mSubMenu.setLayout(0f, 0f, Screen.width, Screen.height, GUIAlign.Center);

        // create about frame not visible
        mAboutFrame = new AboutFrame();
        mAboutFrame.visible = false;
        mAboutFrame.onBtnClicked += onBtnClicked;
        mAboutFrame.aboutTex = aboutTex;
        mAboutFrame.setLayout(0f, 0f, Screen.width, Screen.height, GUIAlign.Center);

        mOptionMenu = new OptionMenu();
        mOptionMenu.visible = false;
        mOptionMenu.onBtnClicked += onBtnClicked;
        mOptionMenu.setLayout(0f, 0f, Screen.width * 0.4f, Screen.height * 0.8f, GUIAlign.Center);

        // create profile menu not visible
        mProfileFrame = new ProfileFrame();
        // Mode 0 is also the value SubMenu_ChangeUser sets before it shows this frame.
        mProfileFrame.mode = 0;
        mProfileFrame.visible = false;
        mProfileFrame.onBtnClicked += onBtnClicked;
        mProfileFrame.setLayout(0f, 0f, Screen.width * 0.4f, Screen.height * 0.6f, GUIAlign.Center);

        // create room list not visible
        mRoomList = new RoomList();
        mRoomList.visible = false;
        mRoomList.onBtnClicked += onBtnClicked;
        mRoomList.setLayout(0f, 0f, Screen.width, Screen.height, GUIAlign.Center);

        // create Top10 frame
        mTop10Frame = new Top10Frame();
        mTop10Frame.visible = false;
        mTop10Frame.onBtnClicked += onBtnClicked;
        mTop10Frame.setLayout(0f, 0f, Screen.width, Screen.height, GUIAlign.Center);

        // create mode select not visible
        mModeSelect = new ModeSelect();
        mModeSelect.visible = false;
        mModeSelect.titleTex = titleTexs[0];
        mModeSelect.onBtnClicked += onBtnClicked;
        mModeSelect.setLayout(0f, 0f, Screen.width * 0.4f, Screen.height * 0.8f, GUIAlign.Center);

        // create garage menu
        mGarage = new Garage();
        mGarage.visible = false;
        mGarage.onBtnClicked += onBtnClicked;
        // Equip events from the garage go straight to onItemEquiped, which forwards both item ids
        // to the server.
        mGarage.onItemEquiped += onItemEquiped;
        mGarage.tankShow = tankShow;
        // The preview model stays hidden until SubMenu_MyItems calls show on it.
        mGarage.tankShow.hide();
        mGarage.setLayout(0f, 0f, Screen.width, Screen.height, GUIAlign.Center);

        // Must come last, because createGameServer writes the language, server lists and server
        // reference into the frames built above.
        createGameServer();
    }

    void Update()
    {
        // Only the loading frame and the garage need a per-frame tick, and only once a server
        // exists.
        if (!gameServer) return;

        mLoadFrame.update();

        mGarage.update();
    }

    void OnGUI()
    {
        // Nothing is drawn here after the guard; background is not called from this method.
        if (!gameServer) return;
    }

    /// <summary>
    /// Besides hiding every frame and the tank preview, this moves the sub menu back to page 0 and
    /// selection 0, and clears the messages of four frames. Any handler that needs
    /// mSubMenu.selected must read it before calling this.
    /// </summary>
    void hideAll()
    {
        mLoadFrame.visible = false;
        mMainMenu.visible = false;
		mAboutFrame.visible = false;
        mOptionMenu.visible = false;
        mProfileFrame.visible = false;
        mRoomList.visible = false;
        mSubMenu.visible = false;
        mTop10Frame.visible = false;
        mModeSelect.visible = false;
        mGarage.visible = false;
        mGarage.tankShow.hide();
        mSubMenu.pageIndex = 0;
        mSubMenu.selected = 0;
        mSubMenu.msg = string.Empty;
        mMainMenu.msg = string.Empty;
        mProfileFrame.msg = string.Empty;
        mGarage.msg = string.Empty;
    }

    void createGameServer()
    {
        // If an object named GameServer already exists it is reused and the DataMgr setup is
        // skipped. Otherwise preConfig runs before the prefab is created and loadAllData after it.
        // The new copy is renamed so a later Find locates it.
        GameObject go = GameObject.Find("GameServer");
        if (go == null)
        {
            DataMgr.preConfig();
            go = Instantiate(gameServerObj) as GameObject;
            go.name = "GameServer";
            DataMgr.loadAllData();
        }
        gameServer = go.GetComponent<GameServer>();
        // These seventeen subscriptions match the removals in clear one for one; add any new event
        // to both places.
        gameServer.onConnectedFailed += onConnectedFailed;
        gameServer.onConnected += onConnected;
        gameServer.onJoinRoom += onJoinRoom;
        gameServer.onNetDataChanged += onNetDataChanged;
        gameServer.onLoginOK += onLoginOK;
        gameServer.onLoginFailed += onLoginFailed;
        gameServer.onRoomListChanged += onRoomListChanged;
        gameServer.onRoomPlayerChanged += onRoomPlayerChanged;
        gameServer.onMyItemsChanged += onMyItemsChanged;
        gameServer.onShopChanged += onShopChanged;
        gameServer.onShopBuy += onShopBuy;
        gameServer.onAbandonItems += onAbandonItems;
        gameServer.onSvrMsgRec += onSvrMsgRec;
        gameServer.onIStoreChanged += onIStoreChanged;
        gameServer.onIStoreBuy += onIStoreBuy;
        gameServer.onTop10List += onTop10List;
        gameServer.onFindPassEnd += onFindPassEnd;

        // Reads the saved config and pushes the audio and option values into OptionController
        // before any screen is shown.
        InitMusic();

        mMainMenu.titleTex = titleTexs[gameServer.lan.lanIndex];
        mMainMenu.lan = gameServer.lan;
        mSubMenu.lan = gameServer.lan;
        // The sub menu gets the server's own istores, items and rooms objects rather than
        // snapshots, so later indexing by mSubMenu.selected reads whatever the server holds at
        // that moment.
        mSubMenu.istores = gameServer.istores;
        mSubMenu.items = gameServer.items;
        mSubMenu.rooms = gameServer.rooms;
        mProfileFrame.lan = gameServer.lan;
        mOptionMenu.lan = gameServer.lan;
		mAboutFrame.lan = gameServer.lan;
		mAboutFrame.ver = gameServer.ver;
        mModeSelect.lan = gameServer.lan;
        mModeSelect.titleTex = titleTexs[gameServer.lan.lanIndex];
        mTop10Frame.gs = gameServer;
        mGarage.gs = gameServer;
        mLoadFrame.gs = gameServer;

        // 进入游戏直接进入登陆或者直接游戏
        if (gameServer.mode == 1)
        {
            LoginController.i._UserName = gameServer.cfg.userName;
            LoginController.i._Password = gameServer.cfg.userPass;
            ShowUI(UI.GARAGE);
        }
        else if (GameServer.i.GameMode == 1)
        {
            ShowUI(UI.LOADING);
            StartCoroutine(startConnect());
        }
        else if (GameServer.i.GameMode == 2)
        {
            ShowUI(UI.MAINMENU);
        }
    }

    /// <summary>
    /// Reads the config file, copies its option values into OptionController and starts music and
    /// sound with them. Only when gameServer.mode is 0 and SDKController.isTno is 1 are both
    /// volumes replaced by the billing instance's music flag, 1.0 if enabled and 0.0 if not, and
    /// the file written back. For example, a disabled flag saves 0 for both volumes even if the
    /// file held 0.7.
    /// </summary>
    void InitMusic()
    {
        ConfigParser cfg = gameServer.cfg;
        cfg.read();

        if (gameServer.mode == 0)
        {
            // Logged at error level, like the other trace lines in this class, so it appears in
            // error-only logs.
            Debug.LogError("createGameserver:\t" + SDKController.isTno);
            if(SDKController.isTno == 1)
            {
				bool bisMusicEnabled = CmBillingAndroid.Instance.IsMusicEnabled();
                cfg.musicVolume = bisMusicEnabled ? 1.0f: 0.0f;
                cfg.soundVolume = bisMusicEnabled ? 1.0f: 0.0f;
                OptionController.i.bOpenMusic = cfg.bOpenMusic;
                OptionController.i.bOpenSound = cfg.bOpenSound;
                OptionController.i.bshowPlayerName = cfg.teamName;
                OptionController.i.musicvolumn = cfg.musicVolume;
                OptionController.i.soundvolumn = cfg.soundVolume;
                OptionController.i.lodfactor = cfg.lodfactor;
                cfg.write();
            }
            else
            {
                OptionController.i.bOpenMusic = cfg.bOpenMusic;
                OptionController.i.bOpenSound = cfg.bOpenSound;
                OptionController.i.bshowPlayerName = cfg.teamName;
                OptionController.i.musicvolumn = cfg.musicVolume;
                OptionController.i.soundvolumn = cfg.soundVolume;
                OptionController.i.lodfactor = cfg.lodfactor;
            }
        }
        else
        {
            OptionController.i.bOpenMusic = cfg.bOpenMusic;
            OptionController.i.bOpenSound = cfg.bOpenSound;
            OptionController.i.bshowPlayerName = cfg.teamName;
            OptionController.i.musicvolumn = cfg.musicVolume;
            OptionController.i.soundvolumn = cfg.soundVolume;
            OptionController.i.lodfactor = cfg.lodfactor;
        }

        // The global listener volume follows the music volume, not the sound volume, so it also
        // scales sound effects.
        AudioListener.volume = cfg.musicVolume;
        Debug.LogError(cfg.soundVolume + "//" + cfg.musicVolume);
        // Music and sound both restart with the flags and volumes from the config as it stands
        // now, including any volumes overridden above.
        SMusicController.PlayMusic(cfg.bOpenMusic, cfg.musicVolume, 0f, true, 0f, false);
        SMusicController.PlaySound(cfg.bOpenSound, cfg.soundVolume, 0f, false, 0f, false);
    }

    /// <summary>
    /// Reverse of the copy in InitMusic: OptionController values go into the config, the file is
    /// written, and music and sound restart with the new values. AudioListener.volume is left
    /// untouched here.
    /// </summary>
    void SaveCFG()
    {
        ConfigParser cfg = gameServer.cfg;
        cfg.bOpenMusic = OptionController.i.bOpenMusic;
        cfg.bOpenSound = OptionController.i.bOpenSound;
        cfg.teamName = OptionController.i.bshowPlayerName;
        cfg.musicVolume = OptionController.i.musicvolumn;
        cfg.soundVolume = OptionController.i.soundvolumn;
        cfg.lodfactor = OptionController.i.lodfactor;
        cfg.write();
        SMusicController.PlayMusic(cfg.bOpenMusic, cfg.musicVolume, 0f, true, 0f, false);
        SMusicController.PlaySound(cfg.bOpenSound, cfg.soundVolume, 0f, false, 0f, false);
    }

    /// <summary>
    /// Detaches every server event and controller button subscription and stops pending coroutines,
    /// for example a requestShop still waiting out its one second. Every path that loads another
    /// scene calls this first, so a callback or coroutine cannot reach this component after it is
    /// gone.
    /// </summary>
    void clear()
    {
        gameServer.onConnectedFailed -= onConnectedFailed;
        gameServer.onConnected -= onConnected;
        gameServer.onJoinRoom -= onJoinRoom;
        gameServer.onNetDataChanged -= onNetDataChanged;
        gameServer.onLoginOK -= onLoginOK;
        gameServer.onLoginFailed -= onLoginFailed;
        gameServer.onRoomListChanged -= onRoomListChanged;
        gameServer.onRoomPlayerChanged -= onRoomPlayerChanged;
        gameServer.onMyItemsChanged -= onMyItemsChanged;
        gameServer.onShopChanged -= onShopChanged;
        gameServer.onShopBuy -= onShopBuy;
        gameServer.onAbandonItems -= onAbandonItems;
        gameServer.onSvrMsgRec -= onSvrMsgRec;
        gameServer.onIStoreChanged -= onIStoreChanged;
        gameServer.onIStoreBuy -= onIStoreBuy;
        gameServer.onTop10List -= onTop10List;
        gameServer.onFindPassEnd -= onFindPassEnd;
        LoadingController.i.onBtnClicked -= onBtnClicked;
        MainController.i.onBtnClicked -= onBtnClicked;
        GarageController.i.onBtnClicked -= onBtnClicked;
        ShopController.i.onBtnClicked -= onBtnClicked;
        RoomController.i.onBtnClicked -= onBtnClicked;
        AuraController.i.onBtnClicked -= onBtnClicked;
        LoginController.i.onBtnClicked -= onBtnClicked;
        RankController.i.onBtnClicked -= onBtnClicked;
        OptionController.i.onBtnClicked -= onBtnClicked;
		AboutController.i.onBtnClicked -= onBtnClicked;
        StopAllCoroutines();
    }

    /// <summary>
    /// Resets eight controllers; OptionController and AboutController are not reset. It is called
    /// only after a failed connection.
    /// </summary>
    void ResetController()
    {
        MainController.i.Reset();
        AuraController.i.Reset();
        GarageController.i.Reset();
        RoomController.i.Reset();
        LoginController.i.Reset();
        ShopController.i.Reset();
        LoadingController.i.Reset();
        RankController.i.Reset();
    }

    /// <summary>
    /// HideAllUI runs first, so after this call only the requested controller screen is open.
    /// </summary>
    void ShowUI(UI ui)
    {
        HideAllUI();
        switch (ui)
        {
            case UI.LOADING:
                LoadingController.i.Show();
                break;
            case UI.MAINMENU:
                MainController.i.Show();
                break;
            case UI.LOGIN:
                LoginController.i.Show();
                break;
            case UI.GARAGE:
                GarageController.i.Show();
                break;
            case UI.SHOP:
                ShopController.i.Show();
                break;
            case UI.ROOM:
                RoomController.i.Show();
                break;
            case UI.AURA:
                AuraController.i.Show();
                break;
            case UI.RANK:
                RankController.i.Show();
                break;
            case UI.SETTINGUI:
                OptionController.i.Show();
                break;
            case UI.ABOUTUI:
                AboutController.i.Show();
                break;
        }
    }

    /// <summary>
    /// Hides all ten controller screens; ShowUI relies on this before it shows one.
    /// </summary>
    void HideAllUI()
    {
        LoadingController.i.Hide();
        MainController.i.Hide();
        LoginController.i.Hide();
        GarageController.i.Hide();
        ShopController.i.Hide();
        RoomController.i.Hide();
        AuraController.i.Hide();
        RankController.i.Hide();
        OptionController.i.Hide();
        AboutController.i.Hide();
    }

    /// <summary>
    /// Handles every button message in two stages that both run. First, a switch on the prefix
    /// covers the MSG_ messages; then an if chain matches whole names from the older frames. Every
    /// message must contain an underscore: without one, LastIndexOf returns -1 and Substring
    /// throws.
    /// </summary>
    void onBtnClicked(string message, object obj)
    {
        // The prefix is everything before the last underscore: "MSG_GARAGE_BATTLE" gives
        // "MSG_GARAGE", and "MainMenu_Single" gives "MainMenu", which matches no case and falls
        // through to the if chain.
        string prefix = message.Substring(0, message.LastIndexOf("_"));
        switch (prefix)
        {
            case "MSG_MAINMENU":
                if (message.Equals("MSG_MAINMENU_MUTIPLE"))
                {
                    ShowUI(UI.LOADING);
                    // The connect starts 0.1 s later in startConnect; onConnected or
                    // onConnectedFailed then moves the screen on.
                    StartCoroutine(startConnect());
                }
                else if (message.Equals("MSG_MAINMENU_SINGLE"))
                {
                    ShowUI(UI.LOADING);
                    // Subscriptions are removed before the single-player garage scene is loaded.
                    clear();
                    LoadSceneMgr.LoadScene("Garage_Single");
                }
                else if (message.Equals("MSG_MAINMENU_SETTING"))
                {
                    ShowUI(UI.SETTINGUI);
                }
                else if (message.Equals("MSG_MAINMENU_ABOUT"))
                {
                    ShowUI(UI.ABOUTUI);
                }
                break;
            case "MSG_GARAGE":
                if (message.Equals("MSG_GARAGE_BATTLE"))
                {
                    ShowUI(UI.LOADING);
                    // Joins a random room with the server's player id and the name LoginController
                    // holds, set from the config or by onLoginOK; onJoinRoom handles the result.
                    gameServer.joinRandomRoom(gameServer.myPlyData.id, LoginController.i._UserName);
                }
                else if (message.Equals("MSG_GARAGE_AURA"))
                {
                    ShowUI(UI.AURA);
                }
                else if (message.Equals("MSG_GARAGE_SHOP"))
                {
                    ShowUI(UI.LOADING);
                    // The loading screen stays up until onShopChanged opens the shop, or the
                    // coroutine falls back to the main menu when offline.
                    StartCoroutine(requestShop());
                }
                else if (message.Equals("MSG_GARAGE_RELOGIN"))
                {
                    ShowUI(UI.LOGIN);
                }
                else if (message.Equals("MSG_GARAGE_ROOMLIST"))
                {
                    ShowUI(UI.LOADING);
                    StartCoroutine(requestRoomList());
                }
                else if (message.Equals("MSG_GARAGE_TOPLIST"))
                {
                    ShowUI(UI.LOADING);
                    // onTop10List opens the rank screen when the list arrives.
                    gameServer.requestTop10();
                }
                else if (message.Equals("MSG_GARAGE_BACK"))
                {
                    // Leaving the garage drops the connection before the main menu returns.
                    gameServer.disconnect();
                    ShowUI(UI.MAINMENU);
                }
                break;
            case "MSG_AURA":
                if (message.Equals("MSG_AURA_SKIN1"))
                {
                }
                else if (message.Equals("MSG_AURA_SKIN2"))
                {
                }
                else if (message.Equals("MSG_AURA_SHOP"))
                {
                    ShowUI(UI.LOADING);
                    StartCoroutine(requestShop());
                }
                else if (message.Equals("MSG_AURA_BACK"))
                {
                    ShowUI(UI.GARAGE);
                }
                break;
            case "MSG_LOGIN":
                if (message.Equals("MSG_LOGIN_CONFIRM"))
                {
                    ShowUI(UI.LOADING);
                    // The loading screen stays up while LoginController.LoginAccount handles the
                    // login.
                    LoginController.i.LoginAccount();
                }
                else if (message.Equals("MSG_LOGIN_EXIT"))
                {
                    gameServer.disconnect();
                    ShowUI(UI.MAINMENU);
                }
                else if (message.Equals("MSG_LOGIN_REGISTER"))
                {
                    // Builds a random password from the first 8 of the 32 hex digits of a new
                    // GUID, keeps it in LoginController and the config, and registers with an
                    // empty name and mail. The config is not written here; onLoginOK writes it.
                    LoginController.i._Password = Guid.NewGuid().ToString("N").Substring(0, 8);
                    gameServer.cfg.userPass = LoginController.i._Password;
                    gameServer.registerAccount(string.Empty, LoginController.i._Password, string.Empty);
                }
                break;
            case "MSG_ROOM":
                if (message.Equals("MSG_ROOM_BACK"))
                {
                    ShowUI(UI.GARAGE);
                }
                else if (message.Equals("MSG_ROOM_JOIN"))
                {
                    ShowUI(UI.LOADING);
                    // The loading screen stays up while RoomController.JoinRoom handles the join;
                    // onJoinRoom receives the result.
                    RoomController.i.JoinRoom();
                }
                break;
            case "MSG_SHOP":
                if (message.Equals("MSG_SHOP_BACK"))
                {
                    ShowUI(UI.GARAGE);
                }
                else if (message.Equals("MSG_SHOP_BUY"))
                {
                    ShowUI(UI.LOADING);
                    // The loading screen stays up during the purchase; onShopBuy reopens the shop.
                    ShopController.i.BuyAura();
                }
                else if (message.Equals("MSG_SHOP_BACKTOMAINMENU"))
                {
                    ShowUI(UI.MAINMENU);
                }
                break;
            case "MSG_RANK":
                if (message.Equals("MSG_RANK_KILL"))
                {
                    ShowUI(UI.LOADING);
                    // The list type is set before the request so the rank screen knows which list
                    // it is showing when onTop10List opens it.
                    RankController.i.curListType = RankController.LIST_TYPE.LIST_KILL;
                    gameServer.requestTop10();
                }
                else if (message.Equals("MSG_RANK_RANK"))
                {
                    ShowUI(UI.LOADING);
                    RankController.i.curListType = RankController.LIST_TYPE.LIST_RANK;
                    gameServer.requestTop10();
                }
                else if (message.Equals("MSG_RANK_OK"))
                {
                    ShowUI(UI.GARAGE);
                }
                break;
            case "MSG_SETTING":
                if ("MSG_SETTING_CLOSE" == message)
                {
                    // Option values are saved and applied before the main menu returns.
                    SaveCFG();
                    ShowUI(UI.MAINMENU);
                }
                break;
            case "MSG_ABOUT":
                if ("MSG_ABOUT_CLOSE" == message)
                {
                    ShowUI(UI.MAINMENU);
                }
                break;
        }
        // Whole-name messages from the older GUI frames; most first hide every frame and then show
        // one frame or the loading frame.
        if (message == "MainMenu_Single")
        {
            hideAll();
            mModeSelect.visible = true;
        }
        else if (message == "MainMenu_Online")
        {
            hideAll();
            mLoadFrame.randomText();
            mLoadFrame.visible = true;
            StartCoroutine(startConnect());
        }
        else if (message == "MainMenu_Option")
        {
            hideAll();
            // Loads the saved teammate-name flag, sound volume and LOD factor into the option menu
            // and the live engine values, and records the main menu as the frame to return to.
            mOptionMenu.showTeammateName = gameServer.cfg.teamName;
            AudioListener.volume = gameServer.cfg.soundVolume;
            LodChecker.factor = gameServer.cfg.lodfactor;
            mOptionMenu.visible = true;
            mOptionMenu.mode = 1;
            mOptionMenu.prevFrame = mMainMenu;
        }
        else if (message == "MainMenu_About")
        {
            hideAll();
            mAboutFrame.visible = true;
        }
        else if (message == "AboutFrame_Back")
        {
            hideAll();
            mMainMenu.visible = true;
        }
        else if (message == "OptionMenu_Back")
        {
            // Stores the live listener volume and LOD factor back into the config and writes it;
            // no frame is hidden or shown here.
            gameServer.cfg.teamName = mOptionMenu.showTeammateName;
            gameServer.cfg.soundVolume = AudioListener.volume;
            gameServer.cfg.lodfactor = LodChecker.factor;
            gameServer.cfg.write();
        }
        else if (message == "ProfileFrame_GO")
        {
        }
        else if (message == "Login_NO")
        {
            gameServer.disconnect();
            hideAll();
            mMainMenu.visible = true;
        }
        else if (message == "Register_OK")
        {
            // On failure, checkRegInfo has already reopened the profile frame with an error, so
            // returning leaves that frame in view.
            if (!checkRegInfo()) return;
            hideAll();
            mLoadFrame.visible = true;
            // The registration name and password become the login fields, so the profile frame
            // holds them for a later login.
            mProfileFrame.userName = mProfileFrame.regName;
            mProfileFrame.password = mProfileFrame.regPass;
            gameServer.registerAccount(mProfileFrame.regName, mProfileFrame.regPass, mProfileFrame.regMail);
        }
        else if (message == "Login_OK")
        {
            // An invalid name leaves the profile frame open with the message that isValidName set.
            if (!isValidName(mProfileFrame.userName)) return;
            hideAll();
            mLoadFrame.randomText();
            mLoadFrame.visible = true;
            gameServer.loginAccount(mProfileFrame.userName, mProfileFrame.password);
        }
        else if (message == "Login_Facebook")
        {
            hideAll();
            mLoadFrame.randomText();
            mLoadFrame.visible = true;
            gameServer.loginWithFB();
        }
        else if (message == "Login_QQWeibo")
        {
            hideAll();
            mLoadFrame.randomText();
            mLoadFrame.visible = true;
            gameServer.loginWithQQWB();
        }
        else if (message == "ProfileFrame_JoinRoom")
        {
            // A selected room id of 0 or less means no room was chosen, so no join is sent; the
            // selection is cleared in both cases.
            if (mRoomList.selectedRoom > 0)
                gameServer.joinRoom(gameServer.myPlyData.id, mRoomList.selectedRoom, mProfileFrame.userName);
            mRoomList.selectedRoom = 0;
        }
        else if (message == "MainMenu_ShowProfile")
        {
            hideAll();
            mProfileFrame.visible = true;
        }
        else if (message == "SubMenu_QuickGame")
        {
            hideAll();
            mLoadFrame.randomText();
            mLoadFrame.visible = true;
            gameServer.joinRandomRoom(gameServer.myPlyData.id, mProfileFrame.userName);
        }
        else if (message == "SubMenu_ChangeUser")
        {
            hideAll();
            mProfileFrame.mode = 0;
            mProfileFrame.userName = gameServer.cfg.userName;
            mProfileFrame.password = gameServer.cfg.userPass;
            mProfileFrame.visible = true;
        }
        else if (message == "SubMenu_RoomList")
        {
            hideAll();
            // hideAll already resets the page and selection; oldIndex is reset only here and in
            // SubMenu_Shop.
            mSubMenu.pageIndex = 0;
            mSubMenu.oldIndex = 0;
            mSubMenu.selected = 0;
            StartCoroutine(requestRoomList());
            mLoadFrame.randomText();
            mLoadFrame.visible = true;
        }
        else if (message == "SubMenu_MyItems")
        {
            hideAll();
            mGarage.visible = true;
            mGarage.tankShow.show();
            mGarage.refreshItems();
        }
        else if (message == "SubMenu_Shop")
        {
            hideAll();
            mSubMenu.pageIndex = 0;
            mSubMenu.oldIndex = 0;
            mSubMenu.selected = 0;
            StartCoroutine(requestShop());
            mLoadFrame.randomText();
            mLoadFrame.visible = true;
        }
        else if (message == "SubMenu_Back")
        {
            hideAll();
            gameServer.disconnect();
            mMainMenu.visible = true;
        }
        else if (message == "RoomList_Back")
        {
            hideAll();
            mSubMenu.mode = 0;
            mSubMenu.visible = true;
        }
        else if (message == "RoomList_Join")
        {
            mLoadFrame.randomText();
            mLoadFrame.visible = true;
            // mSubMenu.selected must be a valid index into the server's room list at this moment.
            // The room is read before hideAll runs, because hideAll sets the selection back to 0.
            Room room = mSubMenu.rooms[mSubMenu.selected] as Room;
            gameServer.joinRoom(room.id);
            hideAll();
        }
        else if (message == "MyItems_Back")
        {
            hideAll();
            mSubMenu.mode = 0;
            mSubMenu.visible = true;
        }
        else if (message == "Garage_Back")
        {
            hideAll();
            mSubMenu.mode = 0;
            mSubMenu.visible = true;
        }
        else if (message == "MyItems_Abandon")
        {
            // The selection is captured before hideAll, because hideAll resets mSubMenu.selected
            // to 0 and the abandon request would then always use item 0.
            int index = mSubMenu.selected;
            hideAll();
            StartCoroutine(requestAbandonItems(index));
            mLoadFrame.randomText();
            mLoadFrame.visible = true;
        }
        else if (message == "Shop_Back")
        {
            hideAll();
            mSubMenu.mode = 0;
            mSubMenu.visible = true;
        }
        else if (message == "Shop_MoneyBuy")
        {
            // Captured for the same reason as in MyItems_Abandon: hideAll would zero the selection
            // before the coroutine reads it.
            int index = mSubMenu.selected;
            hideAll();
            StartCoroutine(requestShopBuy(index));
            mLoadFrame.setText(2);
            mLoadFrame.visible = true;
        }
        else if (message == "Shop_MakeMoney")
        {
            hideAll();
            StartCoroutine(requestIphoneStore());
            mLoadFrame.setText(1);
            mLoadFrame.visible = true;
        }
        else if (message == "FindPass_Name")
        {
            hideAll();
            StartCoroutine(requestFindPassName());
            mLoadFrame.randomText();
            mLoadFrame.visible = true;
        }
        else if (message == "FindPass_Mail")
        {
            hideAll();
            StartCoroutine(requestFindPassMail());
            mLoadFrame.randomText();
            mLoadFrame.visible = true;
        }
        else if (message == "SubMenu_TOP10")
        {
            hideAll();
            mLoadFrame.randomText();
            mLoadFrame.visible = true;
            gameServer.requestTop10();
        }
        else if (message == "Top10Frame_OK")
        {
            hideAll();
            mSubMenu.mode = 0;
            mSubMenu.visible = true;
        }
        else if (message == "SubMenu_QQWeiboFollow")
        {
            Application.OpenURL("http://t.qq.com/garvotiaGame");
        }
        else if (message == "ModeSelect_Back")
        {
            hideAll();
            mMainMenu.visible = true;
        }
        else if (message == "ModeSelect_Easy")
        {
            // Easy, Normal and Hard store 0, 1 and 2 as the single-game level before the scene
            // loads.
            gameServer.singleGameHardLevel = 0;
            UnityEngine.Random.seed = DateTime.Now.ToString().GetHashCode();
            currentSelected = gameScenes[UnityEngine.Random.Range(0, gameScenes.Length)].name;
            currentSelected = "BrickWalls";
            hideAll();
            clear();
            mLoadFrame.randomText();
            mLoadFrame.visible = true;
            gameServer.loadScene(currentSelected);
        }
        else if (message == "ModeSelect_Normal")
        {
            gameServer.singleGameHardLevel = 1;
            UnityEngine.Random.seed = DateTime.Now.ToString().GetHashCode();
            currentSelected = gameScenes[UnityEngine.Random.Range(0, gameScenes.Length)].name;
            currentSelected = "BrickWalls";
            hideAll();
            clear();
            mLoadFrame.randomText();
            mLoadFrame.visible = true;
            gameServer.loadScene(currentSelected);
        }
        else if (message == "ModeSelect_Hard")
        {
            gameServer.singleGameHardLevel = 2;
            UnityEngine.Random.seed = DateTime.Now.ToString().GetHashCode();
            // The seed comes from the hash of the current time's text. Random.Range with int
            // arguments excludes the upper bound, so with 4 scenes the index is 0 to 3.
            currentSelected = gameScenes[UnityEngine.Random.Range(0, gameScenes.Length)].name;
            hideAll();
            // Subscriptions are removed before the server loads the chosen scene.
            clear();
            mLoadFrame.randomText();
            mLoadFrame.visible = true;
            gameServer.loadScene(currentSelected);
        }
        else if (message == "Rank_Promotion")
        {
            gameServer.promotionRank();
        }
    }

    /// <summary>
    /// Keeps a scene name only for an index inside gameScenes; for example, with 3 scenes, index 3
    /// or -1 gives an empty name.
    /// </summary>
    void onMapSelected(int index)
    {
        if (index >= 0 && index < gameScenes.Length)
        {
            currentSelected = gameScenes[index].name;
        }
        else
        {
            currentSelected = string.Empty;
        }
    }

    /// <summary>
    /// Passes the id being equipped and the id being removed straight to the server.
    /// </summary>
    void onItemEquiped(int on, int off)
    {
        gameServer.equipItem(on, off);
    }

    /// <summary>
    /// After a failed connection the message is shown, the connection dropped, eight controllers
    /// reset and the main menu opened.
    /// </summary>
    void onConnectedFailed(string msg)
    {
        Debug.LogError("onConnectedFailed_________________________________________________");
        MainController.i.ShowMsg(msg);
        gameServer.disconnect();
        ResetController();
        ShowUI(UI.MAINMENU);
    }

    /// <summary>
    /// After connecting, a saved user name is copied into LoginController and logged in at once if
    /// isValidName accepts it; a rejected name leaves the profile frame showing why. With no saved
    /// name, a new account is registered with a random 8-digit hex password, as in
    /// MSG_LOGIN_REGISTER.
    /// </summary>
    void onConnected(string msg)
    {
        Debug.LogError("onConnected__________________________________________________________");
        MainController.i.ShowMsg(msg);
        Debug.Log("TEST:\t\t" + gameServer.cfg.userName + "______________________________________________");
        if (gameServer.cfg.userName.Length > 0)
        {
            LoginController.i._UserName = gameServer.cfg.userName;
            LoginController.i._Password = gameServer.cfg.userPass;
            if (isValidName(gameServer.cfg.userName))
            {
                // try login at once!
                gameServer.loginAccount(LoginController.i._UserName, LoginController.i._Password);
            }
        }
        else
        {
            LoginController.i._Password = Guid.NewGuid().ToString("N").Substring(0, 8);
            gameServer.cfg.userPass = LoginController.i._Password;
            gameServer.registerAccount(string.Empty, LoginController.i._Password, string.Empty);
        }
    }

    /// <summary>
    /// The displayed user name comes from the server's player data, not from what was typed.
    /// Writing the config here also saves a password that registration generated.
    /// </summary>
    void onLoginOK(string msg)
    {
        Debug.LogError("onLoginOK__________________________________________________________");
        LoginController.i._UserName = gameServer.myPlyData.name;
        MainController.i.ShowMsg(msg);
        ShowUI(UI.GARAGE);
        gameServer.cfg.write();
    }

    /// <summary>
    /// The log line looks up msg in DataMgr.lan, while the displayed message is msg as received.
    /// </summary>
    void onLoginFailed(string msg)
    {
        Debug.LogError("onLoginFailed__________________________________________________________" + DataMgr.lan.str(msg));
        MainController.i.ShowMsg(msg);
        ShowUI(UI.LOGIN);
    }

    /// <summary>
    /// Garage data is refreshed while the current screen stays as it is.
    /// </summary>
    void onNetDataChanged(string msg)
    {
        Debug.LogError("onNetDataChanged:\t\t" + msg);
        MainController.i.ShowMsg(msg);
        GarageController.i.UpdateData();
    }

    // join room!
    void onJoinRoom(string msg)
    {
        if (msg.Length > 0)
        {
            MainController.i.ShowMsg(msg);
            ShowUI(UI.GARAGE);
        }
        else
        {
            clear();
            currentSelected = gameScenes[gameServer.myPlyData.map].name;
            gameServer.loadScene(currentSelected);
        }
    }

    /// <summary>
    /// Reports the message and opens the room list screen for the list the server has just updated.
    /// </summary>
    void onRoomListChanged(string msg)
    {
        MainController.i.ShowMsg(msg);
        ShowUI(UI.ROOM);
    }

    /// <summary>
    /// Room player changes are only reported; the screen does not change.
    /// </summary>
    void onRoomPlayerChanged(string msg)
    {
        MainController.i.ShowMsg(msg);
    }

    /// <summary>
    /// A change to the player's items opens the aura screen.
    /// </summary>
    void onMyItemsChanged(string msg)
    {
        MainController.i.ShowMsg(msg);
        ShowUI(UI.AURA);
    }

    /// <summary>
    /// Both a shop list update and a purchase result reopen the shop screen.
    /// </summary>
    void onShopChanged(string msg)
    {
        MainController.i.ShowMsg(msg);
        ShowUI(UI.SHOP);
    }

    void onShopBuy(string msg)
    {
        MainController.i.ShowMsg(msg);
        ShowUI(UI.SHOP);
    }

    /// <summary>
    /// The next four callbacks only show the message; the lvl argument of onSvrMsgRec is not used.
    /// </summary>
    void onAbandonItems(string msg)
    {
        MainController.i.ShowMsg(msg);
    }

    void onSvrMsgRec(int lvl, string msg)
    {
        MainController.i.ShowMsg(msg);
    }

    void onIStoreChanged(string msg)
    {
        MainController.i.ShowMsg(msg);
    }

    void onIStoreBuy(string msg)
    {
        MainController.i.ShowMsg(msg);
    }

    /// <summary>
    /// The rank screen opens once the top-10 list arrives, for whichever list type RankController
    /// holds.
    /// </summary>
    void onTop10List(string msg)
    {
        MainController.i.ShowMsg(msg);
        ShowUI(UI.RANK);
    }

    /// <summary>
    /// Password recovery always ends on the login screen with the server's message.
    /// </summary>
    void onFindPassEnd(string msg)
    {
        MainController.i.ShowMsg(msg);
        ShowUI(UI.LOGIN);
    }

    #region Coroutine!
    /// <summary>
    /// Fallback for each coroutine below when the server is missing or not in the required online
    /// state.
    /// </summary>
    void backToMainmenu()
    {
        ShowUI(UI.MAINMENU);
    }

    /// <summary>
    /// Waits 0.1 s, then connects only if the server exists and is offline. If it is already
    /// online, the main menu comes back and no new connect is made.
    /// </summary>
    IEnumerator startConnect()
    {
        yield return new WaitForSeconds(0.1f);
        if (gameServer != null && !gameServer.online)
        {
            gameServer.connect();
        }
        else
        {
            backToMainmenu();
        }
    }

    /// <summary>
    /// Each request below waits one second, then sends only if the server exists and is online, and
    /// otherwise falls back to the main menu. This one asks for rooms from 0 up to the count
    /// already held in gameServer.rooms.
    /// </summary>
    IEnumerator requestRoomList()
    {
        yield return new WaitForSeconds(1f);
        if (gameServer != null && gameServer.online)
        {
            gameServer.requestRoomList(0, gameServer.rooms.Count);
        }
        else
        {
            backToMainmenu();
        }
    }

    /// <summary>
    /// Same wait-and-check pattern as requestRoomList, sending a request for the player's own
    /// items.
    /// </summary>
    IEnumerator requestMyItems()
    {
        yield return new WaitForSeconds(1f);
        if (gameServer != null && gameServer.online)
        {
            gameServer.requestMyItems();
        }
        else
        {
            backToMainmenu();
        }
    }

    IEnumerator requestShop()
    {
        yield return new WaitForSeconds(1f);
        if (gameServer != null && gameServer.online)
        {
            gameServer.requestShop();
        }
        else
        {
            backToMainmenu();
        }
    }

    /// <summary>
    /// The item is read from mSubMenu.items before the online check, so the index must be valid
    /// even when the request is not sent. The purchase sends that item's id with true and 1.
    /// </summary>
    IEnumerator requestShopBuy(int index)
    {
        yield return new WaitForSeconds(1f);
        Item item = mSubMenu.items[index] as Item;
        if (gameServer != null && gameServer.online)
        {
            gameServer.requestShopBuy(item.id, true, 1);
        }
        else
        {
            backToMainmenu();
        }
    }

    /// <summary>
    /// Sends the sub menu index captured in MyItems_Abandon, not an item id.
    /// </summary>
    IEnumerator requestAbandonItems(int index)
    {
        yield return new WaitForSeconds(1f);
        if (gameServer != null && gameServer.online)
        {
            gameServer.abandonItems(index);
        }
        else
        {
            backToMainmenu();
        }
    }

    /// <summary>
    /// Uses the shorter 0.1 s wait before the store request.
    /// </summary>
    IEnumerator requestIphoneStore()
    {
        yield return new WaitForSeconds(0.1f);
        if (gameServer != null && gameServer.online)
        {
            gameServer.requestIphoneStore();
        }
        else
        {
            backToMainmenu();
        }
    }

    /// <summary>
    /// Recovery by name sends the literal text "null" in place of a mail address;
    /// requestFindPassMail does the reverse.
    /// </summary>
    IEnumerator requestFindPassName()
    {
        yield return new WaitForSeconds(1f);
        if (gameServer != null && gameServer.online)
        {
            gameServer.requestFindPassword(mProfileFrame.regName, "null");
        }
        else
        {
            backToMainmenu();
        }
    }

    IEnumerator requestFindPassMail()
    {
        yield return new WaitForSeconds(1f);
        if (gameServer != null && gameServer.online)
        {
            gameServer.requestFindPassword("null", mProfileFrame.regMail);
        }
        else
        {
            backToMainmenu();
        }
    }
    #endregion
    #region GUI ext
    /// <summary>
    /// Draws the background texture, then the preview camera's render texture over it, both
    /// full-screen. GUI.DrawTexture only works while Unity runs OnGUI.
    /// </summary>
    protected void background()
    {
        if (backgroundTex)
        {
            GUI.DrawTexture(new Rect(0f, 0f, Screen.width, Screen.height), backgroundTex);
        }
        if (showCamera.targetTexture != null && showCamera.targetTexture.IsCreated())
        {
            GUI.DrawTexture(new Rect(0f, 0f, Screen.width, Screen.height), showCamera.targetTexture);
        }
    }

    /// <summary>
    /// Always returns false, so the checks in checkRegInfo can return it directly after they reopen
    /// the profile frame with the message.
    /// </summary>
    bool _profileErrorMsg(string msg)
    {
        hideAll();
        mProfileFrame.msg = msg;
        mProfileFrame.visible = true;
        return false;
    }

    /// <summary>
    /// Checks run in a fixed order and the first failure wins: name of at least 3 characters, no
    /// banned word, non-empty password of at least 8 characters, matching confirmation, then a
    /// non-empty mail containing "@" and ".". For example, "a@b" fails only the last check.
    /// </summary>
    protected bool checkRegInfo()
    {
        if (mProfileFrame.regName.Length < 3)
        {
            return _profileErrorMsg(gameServer.lan.str("Please Enter More Than 2 Chars."));
        }

        // error words!
        string[] bannedWords = new string[] { "nettest", "tankman", };
        // Matching is case-insensitive and by substring, so "MyTankMan" becomes "mytankman" and is
        // rejected.
        string lowerName = mProfileFrame.regName.ToLower();
        foreach (string word in bannedWords)
        {
            if (lowerName.Contains(word))
            {
                return _profileErrorMsg("[" + mProfileFrame.regName + "] " + gameServer.lan.str("WRONG_PASSWORD"));
            }
        }

        if (mProfileFrame.regPass.Length <= 0)
        {
            return _profileErrorMsg(gameServer.lan.str("Passwordempty"));
        }
        if (mProfileFrame.regPass.Length <= 7)
        {
            return _profileErrorMsg(gameServer.lan.str("Password8chars"));
        }
        if (!mProfileFrame.regPass.Equals(mProfileFrame.regPass2))
        {
            return _profileErrorMsg(gameServer.lan.str("Passwordsarenotsame"));
        }
        if (mProfileFrame.regMail.Length <= 0)
        {
            return _profileErrorMsg(gameServer.lan.str("Emailempty"));
        }
        if (!mProfileFrame.regMail.Contains("@") || !mProfileFrame.regMail.Contains("."))
        {
            return _profileErrorMsg(gameServer.lan.str("InvalidEmail"));
        }

        return true;
    }

    /// <summary>
    /// Accepts any name when the saved password equals a fixed string. Otherwise it applies the
    /// same length and banned-word rules as checkRegInfo, setting the profile frame message
    /// directly instead of through _profileErrorMsg.
    /// </summary>
    protected bool isValidName(string name)
    {
        // password gm
        if (gameServer.cfg.userPass == "GM_PASSWORD_HASH_PLACEHOLDER")
        {
            return true;
        }

        // Two characters or fewer fail, so "ab" is rejected and "abc" passes this check.
        if (name.Length < 3)
        {
            hideAll();
            mProfileFrame.msg = gameServer.lan.str("Please Enter More Than 2 Chars");
            mProfileFrame.visible = true;
            return false;
        }

        // error words!
        string[] bannedWords = new string[] { "nettest", "tankman", };
        // Same case-insensitive substring test as in checkRegInfo, here on the name passed in
        // rather than the registration field.
        string lowerName = name.ToLower();
        foreach (string word in bannedWords)
        {
            if (lowerName.Contains(word))
            {
                hideAll();
                mProfileFrame.msg = "[" + name + "] " + gameServer.lan.str("WRONG_PASSWORD");
                mProfileFrame.visible = true;
                return false;
            }
        }

        return true;
    }
    #endregion
}
