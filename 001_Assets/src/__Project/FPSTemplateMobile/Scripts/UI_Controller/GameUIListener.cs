/*
 * Routes every message from the in-game UI panels to game actions and switches which panel is
 * shown. It also turns key-handler calls into aiming, firing and menu navigation. Start hands the
 * onBtnClicked handler to six UI controllers, loads the sound settings and shows the normal
 * screen. ShowUI and the game start and game-over hooks rebuild a navigation list: an ordered set
 * of button objects whose fixed indices the key handlers click directly. On the normal screen, key
 * presses set look deltas and flags that LateUpdate reapplies every frame. On other screens, key
 * presses go through Navigate, which moves a highlight and sends OnClick.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GameUIListener : Controller
{
    /// <summary>
    /// The screen last passed to ShowUI. RANKLIST and DEAD are stored here even though they leave
    /// the navigation list unchanged.
    /// </summary>
    public G_UI curSelectUI;
    /// <summary>
    /// Identifies which screen's buttons currently fill the navigation list; the key handlers
    /// branch on it.
    /// </summary>
    public enum GUI_INEDEX
    {
        GUI_NORMAL,
        GUI_PAUSE,
        GUI_SETTING,
        GUI_GAMEEND
    }
    /// <summary>
    /// Set in Awake, so it is already assigned by the time Start methods run.
    /// </summary>
    public static GameUIListener instance;
    /// <summary>
    /// The player given to SetMainPlayer; fire, weapon-switch and reload actions target it. It is
    /// separate from the cached mainPlayerTr below, which comes from FPSGamemaster.
    /// </summary>
    Transform mainPlayer;
    /// <summary>
    /// The current screen's buttons, in a fixed order. The key handlers rely on this index order,
    /// so reordering ResetGOList changes which button each key clicks.
    /// </summary>
    public List<GameObject> goList ;
    public GUI_INEDEX curSelectGUI;
    /// <summary>
    /// The screen shown before curSelectGUI. It is used to highlight the Setting button again when
    /// coming back from settings.
    /// </summary>
    public GUI_INEDEX lastSelectGUI;
    /// <summary>
    /// The highlighted entry of the navigation list; Navigate keeps it within 0 to Count-1.
    /// </summary>
    public int curSelectIndex;
    /// <summary>
    /// Real time of the last accepted navigation key, used to throttle repeats.
    /// </summary>
    float lastTime;
    
    /// <summary>
    /// Background tints for unselected and selected buttons that lack a SpriteSelect child.
    /// </summary>
    Color normalColor = Color.white;
    Color selectedColor = Color.green;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        // Every panel reports clicks through the same handler, which dispatches on the message
        // text.
        ChatSysController.i.onBtnClicked = onBtnClicked;
        FPSNormalUI.i.onBtnClicked = onBtnClicked;
        PauseUIController.i.onBtnClicked = onBtnClicked;
        OptionController.i.onBtnClicked = onBtnClicked;
        RankListUIController.i.onBtnClicked = onBtnClicked;
        DeadUIController.i.onBtnClicked = onBtnClicked;
        
        // Init Music
        InitMusic();

        // Showing the normal screen also builds its navigation list, so the key handlers have
        // buttons to index from the start.
        ShowUI(G_UI.NORMAL);
    }

    public void OnGameOver()
    {
       // Zeroing both look deltas and releasing fire stops turning and shooting once the game
       // ends.
       _BodyLook.deltaPos = Vector3.zero;
        _GunLook.deltaPos=Vector3.zero;
        UP_KEYCODE_BUTTON_A();

        FPSNormalUI.i.UpdateGameMode(4);
        // The game-end list holds only its close button, so Center or A closes it.
        ResetGOList(GUI_INEDEX.GUI_GAMEEND);
    }

    // setup game UI when new game start
    public void onGameInit()
    {
        FPSNormalUI.i.UpdateGameMode(2);
        // Restores the normal HUD mode and its button list for a new round.
        ResetGOList(GUI_INEDEX.GUI_NORMAL);
    }

    // assign main player after create new player 
    public void SetMainPlayer(Transform target)
    {
        // Stored before the status refresh, which reads mainPlayer.
        mainPlayer = target;
        UpdatePlayerStatus();
        // Pushes the current kill totals so the HUD matches them for the new player.
        FPSNormalUI.i.UpdateKillInfo(SingleMaster.i.mKillInfo);
    }

    // killed partner
    public void OnPlayerDead(Transform att, Transform dead)
    {
        // Updates the shared KillInfo in place, so the dead object must carry an EnemyInfo.
        // Experience grows by the victim's health. For example, killing an enemy with health 100,
        // coin 5 and score 10 adds one kill, 5 coin, 10 score and 100 exp.
        KillInfo killInfo = SingleMaster.i.mKillInfo;

        EnemyInfo partnerAgent = dead.GetComponent<EnemyInfo>();
        killInfo.kills++;
        killInfo.coin+= partnerAgent.coin;
        killInfo.score += partnerAgent.score;
        killInfo.exp += partnerAgent.health;

        FPSNormalUI.i.UpdateKillInfo(killInfo);
    }

    public void UpdatePlayerStatus()
    {
        FPSNormalUI.i.UpdateTargetStatue(mainPlayer);
    }

    // play vignette camera effect while shoot     
    public void PlayBloodEffect()
    {
        FPSNormalUI.i.PlayBloodEffect();
    }

    // callback - update timer text
    public void onUpdateGameTimer(float timer)
    {
        // Negative timer values display as 0; for example, -0.3 shows as 0.
        FPSNormalUI.i.timeLeft = (timer > 0) ? timer : 0;
        FPSNormalUI.i.UpdateGameInfo();
    }

    void InitMusic()
    {
        // Without a GameServer, the options keep their Inspector values and no music starts.
        if (null == GameServer.i)
        {
            return;
        }

        ConfigParser m_pcfg = GameServer.i.cfg;
        m_pcfg.read();

        OptionController.i.bOpenMusic = m_pcfg.bOpenMusic;
        OptionController.i.bOpenSound = m_pcfg.bOpenSound;
        OptionController.i.bshowPlayerName = m_pcfg.teamName;
        OptionController.i.musicvolumn = m_pcfg.musicVolume;
        OptionController.i.soundvolumn = m_pcfg.soundVolume;
        OptionController.i.lodfactor = m_pcfg.lodfactor;

        // The global listener volume follows the music volume, so it scales sound effects as well.
        AudioListener.volume = m_pcfg.musicVolume;
        SMusicController.PlayMusic(m_pcfg.bOpenMusic, m_pcfg.musicVolume, 0, true, 0, false);
        SMusicController.PlaySound(m_pcfg.bOpenSound, m_pcfg.soundVolume, 0, false, 0, false);
    }

    void ShowUI(G_UI ui)
    {
        // Every screen first hides all panels and then shows one; chat stays visible only on the
        // normal screen.
        curSelectUI = ui;
        HideAllUI();
        if(ui == G_UI.NORMAL)
        {
            FPSNormalUI.i.Show();
            ChatSysController.i.Show();
            ResetGOList(GUI_INEDEX.GUI_NORMAL);
        }
        else if (ui == G_UI.OPTION)
        {
            OptionController.i.Show();
            ChatSysController.i.Hide();
            ResetGOList(GUI_INEDEX.GUI_SETTING);
        }
        else if (ui == G_UI.PAUSE)
        {
            PauseUIController.i.Show();
            ChatSysController.i.Hide();
            ResetGOList(GUI_INEDEX.GUI_PAUSE);
        }
        else if (ui == G_UI.RANKLIST)
        {
            // The rank list and dead screens don't rebuild the navigation list, so keys keep
            // acting on the previous screen's buttons.
            RankListUIController.i.Show();
            ChatSysController.i.Hide();
        }
        else if (ui == G_UI.DEAD)
        {
            DeadUIController.i.Show();
            ChatSysController.i.Hide();
        }
    }
    void HideAllUI()
    {
        FPSNormalUI.i.Hide();
        OptionController.i.Hide();
        PauseUIController.i.Hide();
        RankListUIController.i.Hide();
        DeadUIController.i.Hide();
        ChatSysController.i.Hide();
    }

    //游戏界面回到前台
    void OnApplicationFocus(bool bTrue)
    {
        // Regaining focus sends the pause message, so returning to the app lands on the pause menu
        // with time stopped.
        if (bTrue)
        {
            onBtnClicked("MSG_NORMAL_PAUSE");
        }
    }

    /// <summary>
    /// The handler shared by all panels. obj carries the clicked object or extra data, and only
    /// some messages read it.
    /// </summary>
    public void onBtnClicked(string message, object obj = null)
    {
        // The message family is the text before the last underscore; for example, MSG_PAUSE_RESUME
        // gives MSG_PAUSE. A message with no underscore makes Substring throw.
        string format = message.Substring(0, message.LastIndexOf("_"));
        switch (format)
        {
            case "MSG_NORMAL":        // common UI message = normal
                {
                    if ("MSG_NORMAL_MSG" == message)
                    {
                    }
                    else if ("MSG_NORMAL_PAUSE" == message)
                    {
                        // Time stops before the pause menu shows; Navigate uses real time, so keys
                        // still work while paused.
                        Time.timeScale = 0;
                        ShowUI(G_UI.PAUSE);
                    }                    
                    else if ("MSG_NORMAL_AURA" == message)
                    {
                        // For this message, obj must be a GameObject carrying AuraInfo.
                        AuraInfo aInfo = (obj as GameObject).GetComponent<AuraInfo>();
                        if(false == aInfo.cding)
                        {

                        }
                    }
                    else if ("MSG_NORMAL_FIRE" == message)
                    {
                        // obj is passed to every script under the main player that has an
                        // onFireChangeStatus method.
                        mainPlayer.BroadcastMessage("onFireChangeStatus", obj);
                    }
                    else if ("MSG_NORMAL_TELEVIEW" == message)
                    {
                        SmoothFollow.i.SwitchViewMode(VIEW_MODE.VIEW_TELEVIEW);
                    }
                    else if ("MSG_NORMAL_NORVIEW" == message)
                    {
                        SmoothFollow.i.SwitchViewMode(VIEW_MODE.VIEW_NORMAL);
                    }
                    else if ("MSG_NORMAL_TURRETVIEW" == message)
                    {
                        SmoothFollow.i.SwitchViewMode(VIEW_MODE.VIEW_TURRETVIEW);
                    }
                    else if ("MSG_NORMAL_EXIT" == message)
                    {
                        Application.Quit();
                    }
                    else if ("MSG_NORMAL_RETURN" == message)
                    {
                        FPSGamemaster.Instance.returnRoomList();
                    }
                    else if ("MSG_NORMAL_RANK" == message)
                    {
                        ShowUI(G_UI.RANKLIST);
                    }
                    else if ("MSG_NORMAL_SWITCHGUN" == message)
                    {
                        FPSGamemaster.Instance.SwitchWeapon(mainPlayer);

                        // After a switch, the JU button appears only when the selected weapon id
                        // is 4004; KEYCODE_BUTTON_Y checks the same id.
                        if (SingleMaster.i._SingleInfo.curSelectWeapon == 4004)
                        {
                            FPSNormalUI.i.ShowJUBtn(true);
                        }
                        else
                        {
                            FPSNormalUI.i.ShowJUBtn(false);
                        }
                    }
                    else if ("MSG_NORMAL_RELOAD" == message)
                    {
                        FPSGamemaster.Instance.ReloadBullets(mainPlayer);
                    }
                    else if ("MSG_NORMAL_JU" == message)
                    {
                        FPSNormalUI.i.SwitchJUViewPort();
                    }
                    break;
                }
            case "MSG_PAUSE":         // pause UI message = pause
                {
                    if ("MSG_PAUSE_SETTING" == message)
                    {
                        ShowUI(G_UI.OPTION);
                    }
                    else if ("MSG_PAUSE_RANK" == message)
                    {
                        ShowUI(G_UI.RANKLIST);
                    }
                    else if ("MSG_PAUSE_EXIT" == message)
                    {
                        FPSGamemaster.Instance.returnRoomList();
                    }
                    else if ("MSG_PAUSE_RESUME" == message)
                    {
                        // The normal screen is restored before time resumes.
                        ShowUI(G_UI.NORMAL);
                        Time.timeScale = 1;
                    }
                    break;
                }
            case "MSG_DEAD":      // player dead/gameover
                {
                    if ("MSG_DEAD_ARROWLEFT" == message)
                    {

                    }
                    else if ("MSG_DEAD_ARROWRIGHT" == message)
                    {

                    }
                    else if ("MSG_DEAD_RELIVE" == message)
                    {
                    }
                    break;
                }
            case "MSG_RANKLIST":      // rank list message = rank list
                {
                    if ("MSG_RANKLIST_CLOSE" == message)
                    {
                        // Closing the rank list returns to the normal screen once the game has
                        // ended, and to the pause menu otherwise.
                        if (FPSGamemaster.Instance.isGameEnded())
                        {
                            ShowUI(G_UI.NORMAL);
                        }
                        else
                        {
                            ShowUI(G_UI.PAUSE);
                        }
                    }
                    break;
                }
            case "MSG_SETTING":       // setting message = setting
                {
                    if ("MSG_SETTING_CLOSE" == message)
                    {
                        // Settings are written and reapplied before returning to the pause menu,
                        // where the Setting button is highlighted again.
                        SaveCFG();
                        ShowUI(G_UI.PAUSE);
                    }
                    break;
                }
        }
    }

    /// <summary>
    /// Mirrors InitMusic in reverse: copies the option values into the config, writes it, then
    /// restarts music and sound with them.
    /// </summary>
    void SaveCFG()
    {
        if (null == GameServer.i)
        {
            return;
        }

        ConfigParser m_pcfg = GameServer.i.cfg;
        m_pcfg.bOpenMusic = OptionController.i.bOpenMusic;
        m_pcfg.bOpenSound = OptionController.i.bOpenSound;
        m_pcfg.teamName = OptionController.i.bshowPlayerName;
        m_pcfg.musicVolume = OptionController.i.musicvolumn;
        m_pcfg.soundVolume = OptionController.i.soundvolumn;
        m_pcfg.lodfactor = OptionController.i.lodfactor;
        m_pcfg.write();

        SMusicController.PlayMusic(m_pcfg.bOpenMusic, m_pcfg.musicVolume, 0, true, 0, false);
        SMusicController.PlaySound(m_pcfg.bOpenSound, m_pcfg.soundVolume, 0, false, 0, false);
    }

    void HightLightTr(Transform target)
    {
        // A button with a SpriteSelect child shows selection by enabling that sprite; any other
        // button does so by tinting its Background sprite green.
        if (target.Find("SpriteSelect"))
        {
            
            target.Find("SpriteSelect").GetComponent<UISprite>().enabled = true;
        }
        else
        {
            target.Find("Background").GetComponent<UISprite>().color = selectedColor;
        }
    }

    void ResetSelected()
    {
        // Clears the highlight on every listed button, undoing HightLightTr; null or destroyed
        // entries are skipped.
        for (int i = 0; i < _GOList.Count; i++)
        {
            if (_GOList[i])
            {
                if (_GOList[i].transform.Find("SpriteSelect"))
                {
                   
                    _GOList[i].transform.Find("SpriteSelect").GetComponent<UISprite>().enabled = false;
                }
                else
                {
                    if (null == _GOList[i].transform.Find("Background"))
                    {
                        // Logs the name of a button that has neither a SpriteSelect nor a
                        // Background child, to identify it.
                        Debug.Log(_GOList[i].name);
                    }
                    _GOList[i].transform.Find("Background").GetComponent<UISprite>().color = normalColor;
                }
            }
        }
    }

    
    /// <summary>
    /// Creates the list on first access if it is null, so callers can always add to it.
    /// </summary>
    public List<GameObject> _GOList
    {
        get
        {
            if (null == goList)
            {
                goList = new List<GameObject>();
            }
            return goList;
        }
    }

    Transform planeTr;
    /// <summary>
    /// The panel root under the UI camera, found once and cached; every screen's buttons are looked
    /// up beneath it.
    /// </summary>
    Transform _PlaneTr
    {
        get
        {
            if (null == planeTr)
            {
                planeTr = _UICamera.transform.Find("Anchor/Panel");
            }
            return planeTr;
        }
    }

    void ResetGOList(GUI_INEDEX curUIIndex)
    {
        // The old highlight is cleared while the old entries are still listed, before the list is
        // emptied.
        ResetSelected();
        _GOList.Clear();

        // Net effect: lastSelectGUI takes the screen being left. For example, going from settings
        // to pause leaves lastSelectGUI at GUI_SETTING.
        if(lastSelectGUI != curSelectGUI)
        {
            lastSelectGUI = curSelectGUI;
        }

        curSelectGUI = curUIIndex;
        if (curUIIndex == GUI_INEDEX.GUI_NORMAL)
        {
            // Normal screen order is 0 pause, 1 reload, 2 JU, 3 switch gun, 4 fire; START, X and B
            // click indices 0, 1 and 3. No highlight is drawn for this screen.
            Transform normal_uitr = _PlaneTr.Find("UI_NORMAL");
            _GOList.Add(normal_uitr.Find("_OFFSET/LEFTTOP/BTN_PAUSE").gameObject);
            _GOList.Add(normal_uitr.Find("_OFFSET/RIGHTBOTTOM/BTN_RELOAD").gameObject);
             _GOList.Add(normal_uitr.Find("_OFFSET/RIGHT/BTN_JU").gameObject);
            _GOList.Add(normal_uitr.Find("_OFFSET/RIGHT/BTN_SWITCHGUN").gameObject);
            _GOList.Add(normal_uitr.Find("_OFFSET/RIGHT/BTN_FIRE").gameObject);
        }
        else if (curUIIndex == GUI_INEDEX.GUI_PAUSE)
        {
            // Pause order is 0 close, 1 setting, 2 exit, 3 resume; Back and B click index 3.
            Transform pause_uitr = _PlaneTr.Find("UI_PAUSE");
            _GOList.Add(pause_uitr.Find("_OFFSET/BTN_CLOSE").gameObject);
            _GOList.Add(pause_uitr.Find("_OFFSET/BTN_SETTING").gameObject);
            _GOList.Add(pause_uitr.Find("_OFFSET/BTN_EXIT").gameObject);
            _GOList.Add(pause_uitr.Find("_OFFSET/BTN_RESUME").gameObject);

            // Coming back from settings highlights the Setting button at index 1; otherwise the
            // first button is highlighted.
            if (lastSelectGUI == GUI_INEDEX.GUI_SETTING)
            {
                curSelectIndex = 1;
            }
            else
            {
                curSelectIndex = 0;
            }
            
            HightLightTr(_GOList[curSelectIndex].transform);
        }
        else if (curUIIndex == GUI_INEDEX.GUI_SETTING)
        {
            // Settings order is 0 close, 1 and 2 checkboxes, 3 and 4 sliders. Back and B click
            // close, and left and right only move the sliders.
            Transform setting_uitr = _PlaneTr.Find("UI_SETTING");
            _GOList.Add(setting_uitr.transform.Find("_OFFSET/BTN_CLOSE").gameObject);
            _GOList.Add(setting_uitr.Find("_OFFSET/CHECKBOX_MUSIC").gameObject);
            _GOList.Add(setting_uitr.Find("_OFFSET/CHECKBOX_SOUND").gameObject);
            _GOList.Add(setting_uitr.Find("_OFFSET/SLIDER_VOLUM").gameObject);
            _GOList.Add(setting_uitr.Find("_OFFSET/SLIDER_GRAPHIC").gameObject);

            curSelectIndex = 0;
            HightLightTr(_GOList[curSelectIndex].transform);
        }
        else if (curUIIndex == GUI_INEDEX.GUI_GAMEEND)
        {
            // The game-end screen has one button, found under the normal UI, so it is always the
            // selection.
            Transform gameend_uitr = _PlaneTr.Find("UI_NORMAL/GAMEEND/_OFFSET_2");
            _GOList.Add(gameend_uitr.Find("BTN_CLOSE").gameObject);

            curSelectIndex = 0;
            HightLightTr(_GOList[curSelectIndex].transform);
        }
    }

    Transform mainPlayerTr;
    /// <summary>
    /// The main player from FPSGamemaster, cached. It is looked up again while the cache is null or
    /// the object has been destroyed.
    /// </summary>
    Transform _MainPlayerTr
    {
        get
        {
            if (null == mainPlayerTr)
            {
                mainPlayerTr = FPSGamemaster.Instance._MainPlayer;
            }

            return mainPlayerTr;
        }
    }


    MouseLook bodyLook;
    /// <summary>
    /// The MouseLook on the player root; it takes the horizontal look delta.
    /// </summary>
    MouseLook _BodyLook
    {
        get
        {
            if (null == bodyLook)
            {
                bodyLook = _MainPlayerTr.GetComponent<MouseLook>();
            }

            return bodyLook;
        }
    }


    float sensityX;
    /// <summary>
    /// Treated as unset while it is not above float.Epsilon, then fixed at 50 divided by the screen
    /// width. For example, 1920 pixels gives about 0.026.
    /// </summary>
    float _SensityX
    {
        get
        {
            if (sensityX - float.Epsilon < 0)
            {
                sensityX = 50f / Screen.width;
            }

            return sensityX;
        }
    }


    public float sensityY;
    /// <summary>
    /// Same rule with the screen height; for example, 1080 gives about 0.046. Being public, a
    /// positive Inspector value is used as is.
    /// </summary>
    float _SensityY
    {
        get
        {
            if (sensityY - float.Epsilon < 0)
            {
                sensityY = 50f / Screen.height;
            }

            return sensityY;
        }
    }

    GunAnimation gunAnimation;
    /// <summary>
    /// Stays null while the player or its GunCamera/GunPrefab/Body child is missing, and the lookup
    /// is retried on the next access.
    /// </summary>
    GunAnimation _GunAnimation
    {
        get
        {
            if (null == gunAnimation && _MainPlayerTr && _MainPlayerTr.Find("GunCamera/GunPrefab/Body"))
            {
                gunAnimation = _MainPlayerTr.Find("GunCamera/GunPrefab/Body").GetComponent<GunAnimation>();
            }

            return gunAnimation;
        }
    }

    MouseLook gunLook;
    /// <summary>
    /// The MouseLook on the player's GunCamera child; it takes the vertical look delta.
    /// </summary>
    MouseLook _GunLook
    {
        get
        {
            if (null == gunLook)
            {
                gunLook = _MainPlayerTr.Find("GunCamera").GetComponent<MouseLook>();
            }

            return gunLook;
        }
    }


    /// <summary>
    /// Reapplies the held directions every frame. Up wins over down and left wins over right when
    /// both are held, and fire keeps calling shoot for as long as bFire is set.
    /// </summary>
    void LateUpdate()
    {
        if (bUpTouch)
        {
            _GunLook.deltaPos = _SensityY * 1 * Vector3.up;
        }
        else if (bDownTouch)
        {
            _GunLook.deltaPos = _SensityY * (-1) * Vector3.up;
        }

        if (bLeftTouch)
        {
            _BodyLook.deltaPos = _SensityX * (-1) * Vector3.right;
        }
        else if (bRightTouch)
        {
            _BodyLook.deltaPos = _SensityX * 1 * Vector3.right;
        }

        if (bFire)
        {
            _GunAnimation.shoot(true, 1);
        }
    }


    /// <summary>
    /// Held-key flags, set by the press handlers and cleared by the release handlers on the normal
    /// screen.
    /// </summary>
    bool bUpTouch;
    bool bDownTouch;
    bool bLeftTouch;
    bool bRightTouch;
    bool bFire = false;


    /// <summary>
    /// Releasing stops the vertical look and clears the flag, so LateUpdate stops reapplying it;
    /// the release is ignored outside the normal screen.
    /// </summary>
    void UP_KEYCODE_DPAD_UP()
    {
        if (curSelectGUI == GUI_INEDEX.GUI_NORMAL)
        {
            _GunLook.deltaPos = Vector3.zero;
            bUpTouch = false;
        }
    }

    void UP_KEYCODE_DPAD_DOWN()
    {
        if (curSelectGUI == GUI_INEDEX.GUI_NORMAL)
        {
            _GunLook.deltaPos = Vector3.zero;
            bDownTouch = false;
        }
    }

    void UP_KEYCODE_DPAD_LEFT()
    {
        if (curSelectGUI == GUI_INEDEX.GUI_NORMAL)
        {
            _BodyLook.deltaPos = Vector3.zero;
            bLeftTouch = false;
        }
    }

    void UP_KEYCODE_DPAD_RIGHT()
    {
        if (curSelectGUI == GUI_INEDEX.GUI_NORMAL)
        {
            _BodyLook.deltaPos = Vector3.zero;
            bRightTouch = false;
        }
    }

    /// <summary>
    /// On the normal screen, a press starts aiming at once and sets the flag that LateUpdate
    /// repeats; on other screens it becomes navigation.
    /// </summary>
    void KEYCODE_DPAD_UP()
    {
        if (curSelectGUI == GUI_INEDEX.GUI_NORMAL)
        {
            _GunLook.deltaPos = _SensityY * 1 * Vector3.up;
            bUpTouch = true;
        }
        else
        {
            Navigate(KEYCODE.KEYCODE_UP);
        }
    }

    void KEYCODE_DPAD_DOWN()
    {
        if (curSelectGUI == GUI_INEDEX.GUI_NORMAL)
        {
            _GunLook.deltaPos = _SensityY * (-1) * Vector3.up;
            bDownTouch = true;
        }
        else
        {
            Navigate(KEYCODE.KEYCODE_DOWN);
        }
    }

    /// <summary>
    /// Left turns the body with a negative X delta; the delta is logged after either branch.
    /// </summary>
    void KEYCODE_DPAD_LEFT()
    {
        if (curSelectGUI == GUI_INEDEX.GUI_NORMAL)
        {
            _BodyLook.deltaPos = _SensityX * (-1) * Vector3.right;
            bLeftTouch = true;
        }
        else
        {
            Navigate(KEYCODE.KEYCODE_LEFT);
        }
        Debug.Log(_BodyLook.deltaPos.ToString());
    }

    void KEYCODE_DPAD_RIGHT()
    {
        if (curSelectGUI == GUI_INEDEX.GUI_NORMAL)
        {
            _BodyLook.deltaPos = _SensityX * 1 * Vector3.right;
            bRightTouch = true;
        }
        else
        {
            Navigate(KEYCODE.KEYCODE_RIGHT);
        }
        Debug.Log(_BodyLook.deltaPos.ToString());
    }

    /// <summary>
    /// START acts only on the normal screen, where it reaches Navigate as KEYCODE_START and clicks
    /// the pause button.
    /// </summary>
    void KEYCODE_BUTTON_START()
    {
        if (curSelectGUI == GUI_INEDEX.GUI_NORMAL)
        {
            KEYCODE_MENU();
        }
    }

    /// <summary>
    /// Center does nothing on the normal screen; on other screens it clicks the highlighted button.
    /// </summary>
    void KEYCODE_DPAD_CENTER()
    {
        if (curSelectGUI == GUI_INEDEX.GUI_NORMAL)
        {
        }
        else
        {
            Navigate(KEYCODE.KEYCODE_CENTER);
        }
    }

    /// <summary>
    /// Back pauses the game from the normal screen; on other screens Navigate treats it like B.
    /// </summary>
    void KEYCODE_BACK()
    {
        if (curSelectGUI == GUI_INEDEX.GUI_NORMAL)
        {
            KEYCODE_MENU();    
        }
        else
        {
            Navigate(KEYCODE.KEYCODE_BACK);
        }
    }

    void KEYCODE_MENU()
    {
        if (curSelectGUI == GUI_INEDEX.GUI_NORMAL)
        {
            Navigate(KEYCODE.KEYCODE_START);
        }
    }

    /// <summary>
    /// The shoulder buttons reuse the face-button handlers: L1 reloads via X, R1 fires via A, L2
    /// switches guns via B, and R2 toggles the JU view via Y.
    /// </summary>
    void KEYCODE_BUTTON_L1()
    {
        KEYCODE_BUTTON_X();
    }

    void KEYCODE_BUTTON_R1()
    {
        KEYCODE_BUTTON_A();
    }

    void UP_KEYCODE_BUTTON_R1()
    {
        UP_KEYCODE_BUTTON_A();
    }

    void KEYCODE_BUTTON_L2()
    {
        KEYCODE_BUTTON_B();
    }

    void KEYCODE_BUTTON_R2()
    {
        KEYCODE_BUTTON_Y();
    }

    /// <summary>
    /// Firing starts at once here, and LateUpdate keeps calling shoot while bFire stays true.
    /// </summary>
    void KEYCODE_BUTTON_A()
    {
        if (curSelectGUI == GUI_INEDEX.GUI_NORMAL)
        {
            bFire = true;
            _GunAnimation.shoot(bFire, 1);
        }
        else
        {
            Navigate(KEYCODE.KEYCODE_BUTTON_A);
        }
    }

    /// <summary>
    /// Stopping fire applies on any screen, unlike the direction releases; OnGameOver uses it to
    /// stop firing.
    /// </summary>
    void UP_KEYCODE_BUTTON_A()
    {
        bFire = false;
        _GunAnimation.shoot(bFire, 1);
    }

    /// <summary>
    /// Index 3 of the normal list is the switch-gun button.
    /// </summary>
    void KEYCODE_BUTTON_B()
    {
        if (curSelectGUI == GUI_INEDEX.GUI_NORMAL)
        {
            _GOList[3].SendMessage("OnClick");
        }
        else
        {
            Navigate(KEYCODE.KEYCODE_BUTTON_B);
        }
    }

    /// <summary>
    /// Index 1 of the normal list is the reload button; off the normal screen, X does nothing.
    /// </summary>
    void KEYCODE_BUTTON_X()
    {
        if (curSelectGUI == GUI_INEDEX.GUI_NORMAL)
        {
            _GOList[1].SendMessage("OnClick");
        }
    }

    /// <summary>
    /// The JU viewport toggles only with weapon id 4004, the same id that shows the JU button.
    /// </summary>
    void KEYCODE_BUTTON_Y()
    {
        if (curSelectGUI == GUI_INEDEX.GUI_NORMAL && SingleMaster.i._SingleInfo.curSelectWeapon == 4004)
        {
            FPSNormalUI.i.SwitchJUViewPort();
        }
    }

    /// <summary>
    /// Select behaves exactly like Center.
    /// </summary>
    void KEYCODE_BUTTON_SELECT()
    {
        KEYCODE_DPAD_CENTER();
    }

    void Navigate(KEYCODE keyCode)
    {
        // Drops any key that arrives sooner than timeSpan after the last accepted one. Real time
        // is used, so the menus still respond while Time.timeScale is 0.
        if (Time.realtimeSinceStartup - lastTime < timeSpan)
        {
            return;
        }

        if (curSelectGUI == GUI_INEDEX.GUI_PAUSE)
        {
            // Up and down move the highlight and clamp at the ends instead of wrapping. For
            // example, on the four pause buttons, Down at index 3 stays at 3.
            if (keyCode == KEYCODE.KEYCODE_DOWN || keyCode == KEYCODE.KEYCODE_UP)
            {
                ResetSelected();
                if (keyCode == KEYCODE.KEYCODE_DOWN)
                {
                    curSelectIndex++;
                    curSelectIndex = curSelectIndex > _GOList.Count - 1 ? _GOList.Count - 1 : curSelectIndex;
                }
                else
                {
                    curSelectIndex--;
                    curSelectIndex = curSelectIndex < 0 ? 0 : curSelectIndex;
                }

                HightLightTr(_GOList[curSelectIndex].transform);
            }
        }

        else if (curSelectGUI == GUI_INEDEX.GUI_SETTING)
        {
            if (keyCode == KEYCODE.KEYCODE_DOWN || keyCode == KEYCODE.KEYCODE_UP)
            {
                ResetSelected();
                if (keyCode == KEYCODE.KEYCODE_DOWN)
                {
                    curSelectIndex++;
                    curSelectIndex = curSelectIndex > _GOList.Count - 1 ? _GOList.Count - 1 : curSelectIndex;
                }
                else
                {
                    curSelectIndex--;
                    curSelectIndex = curSelectIndex < 0 ? 0 : curSelectIndex;
                }

                HightLightTr(_GOList[curSelectIndex].transform);
            }
            else if (keyCode == KEYCODE.KEYCODE_LEFT || keyCode == KEYCODE.KEYCODE_RIGHT)
            {
                // Left and right change only a selected slider, by 0.1 per accepted press;
                // checkboxes and the close button ignore them.
                if (keyCode == KEYCODE.KEYCODE_LEFT)
                {
                    if (null != _GOList[curSelectIndex].GetComponent<UISlider>())
                    {
                        _GOList[curSelectIndex].GetComponent<UISlider>().sliderValue -= 0.1f;
                    }
                }
                else
                {
                    if (null != _GOList[curSelectIndex].GetComponent<UISlider>())
                    {
                        _GOList[curSelectIndex].GetComponent<UISlider>().sliderValue += 0.1f;
                    }
                }

            }
        }

        // Center and A click the highlighted button on every screen except the normal one,
        // including game-end.
        if (keyCode == KEYCODE.KEYCODE_CENTER || keyCode == KEYCODE.KEYCODE_BUTTON_A)
        {
            if (curSelectGUI == GUI_INEDEX.GUI_NORMAL)
            {

            }
            else
            {
                if (_GOList[curSelectIndex].GetComponent<UIButtonSound>())
                {
                    _GOList[curSelectIndex].SendMessage("OnClick");
                }
                else
                {
                    _GOList[curSelectIndex].SendMessage("OnClick");
                }
            }
        }
        else if (keyCode == KEYCODE.KEYCODE_BUTTON_B || keyCode == KEYCODE.KEYCODE_BACK)
        {
            // B and Back click resume on the pause screen and close on the settings screen; other
            // screens ignore them.
            if (curSelectGUI == GUI_INEDEX.GUI_PAUSE || curSelectGUI == GUI_INEDEX.GUI_SETTING)
            {
                if (curSelectGUI == GUI_INEDEX.GUI_PAUSE)
                {
                    _GOList[3].SendMessage("OnClick");
                }
                else if (curSelectGUI == GUI_INEDEX.GUI_SETTING)
                {
                    _GOList[0].SendMessage("OnClick");
                }
            }
        }
        else if (keyCode == KEYCODE.KEYCODE_START)
        {
            // START, routed from KEYCODE_MENU, clicks the pause button at index 0 of the normal
            // list.
            if (curSelectGUI == GUI_INEDEX.GUI_NORMAL)
            {
                _GOList[0].SendMessage("OnClick");
            }
        }

        // Stamped after every key that passes the throttle, including keys that matched no branch.
        lastTime = Time.realtimeSinceStartup;
    }

}
