/*
 * Runs the in-match HUD for a touch-screen shooter built on NGUI widgets under the UI_NORMAL node.
 * Init wires each button to a handler that forwards a fixed message string through the inherited
 * onBtnClicked callback, so game logic reacts without holding widget references. UpdateGameMode
 * records the current mode and shows one of three panel groups; that stored mode then steers
 * UpdateGameInfo, the per-frame crosshair raycast in Update and the scope logic in
 * ResetJUViewport. LateUpdate turns one tracked finger into camera look and firing, using
 * sensitivities that Init computes and ResetJUViewport swaps when the scope opens or closes. Init
 * must run first, since it sets the crosshair sprite that Update and _TwinKle read.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class FPSNormalUI : Controller
{
    /// <summary>
    /// Signature of the callback raised when the fire cooldown drawn by fireCD finishes.
    /// </summary>
    public delegate void OnFireCDEnd();

    /// <summary>
    /// Optional subscriber; fireCD invokes it after the fill loop ends and before the sprite turns
    /// green, and skips it when null.
    /// </summary>
    public OnFireCDEnd onFireCDEnd;

    /// <summary>
    /// Cached main player transform; only _MainPlayerTr fills it.
    /// </summary>
    Transform mainPlayerTr;

    Collider touchColider;

    Transform statueTran;

    UILabel labelKillInfo;

    UILabel labelMsg;

    UILabel labelGP1;

    UILabel labelGP2;

    UILabel labelTimer;

    UILabel labelGameMode;

    /// <summary>
    /// Team scores, written from outside and displayed by UpdateGameInfo only in the TDM and CTF
    /// branches.
    /// </summary>
    public int kills1;
    public int kills2;
    public int maxKill;


    /// <summary>
    /// Last mode code passed to UpdateGameMode; it selects the UpdateGameInfo branch, stops Update
    /// when the match has ended and changes how ResetJUViewport treats the _OFFSET group.
    /// </summary>
    int mode;

    /// <summary>
    /// Remaining time in seconds, shown as minutes and seconds; 125.4 becomes "02:05", and since
    /// hours are not printed, 3725 also shows as "02:05".
    /// </summary>
    public float timeLeft;

    /// <summary>
    /// Centre crosshair sprite, assigned in Init; Update rescales it and _TwinKle reads its Twinkle
    /// component.
    /// </summary>
    protected UISprite tvSpritePoint;
    #region LABEL_STATUE
    UILabel labelPing;
    UISprite spritePing = null;
    #endregion

    /// <summary>
    /// Asks FPSGamemaster on every access until it returns a player, then keeps that transform.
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

    /// <summary>
    /// Every widget lookup in the class is a path relative to this node, found once under the UI
    /// camera and cached in the inherited root field.
    /// </summary>
    protected override Transform _ROOT
    {
        get
        {
            if (null == root)
            {
                root = _UICamera.transform.Find("Anchor/Panel" + "/" + "UI_NORMAL");
            }
            return root;
        }
    }

    /// <summary>
    /// Like the getters below, it caches after the first successful lookup; a wrong path makes Find
    /// return null and the GetComponent call throw.
    /// </summary>
    Collider _TouchColider
    {
        get
        {
            if (null == touchColider)
            {
                touchColider = _ROOT.Find("_OFFSET" + "/" + "LEFTBOTTOM" + "/" + "_OFFSET" + "/" + "Sprite_FG").GetComponent<BoxCollider>();
            }
            return touchColider;
        }
    }

    Transform _StatueTran
    {
        get
        {
            if (null == statueTran)
            {
                statueTran = _ROOT.Find("_OFFSET" + "/" + "BOTTOM" + "/" + "_OFFSET_STATUS");
            }
            return statueTran;
        }
    }

    /// <summary>
    /// Kill counter label, which InitStatusLabel shows only in offline play.
    /// </summary>
    UILabel _LabelKillInfo
    {
        get
        {
            if (null == labelKillInfo)
            {
                labelKillInfo = _ROOT.Find("_OFFSET" + "/" + "LEFTTOP" + "/" + "Label_KILLINFO").GetComponent<UILabel>();
            }
            return labelKillInfo;
        }
    }

    /// <summary>
    /// Pop-up message label that ShowMsg scales, fills and fades.
    /// </summary>
    protected UILabel _LabelMSGl
    {
        get
        {
            if (null == labelMsg)
            {
                labelMsg = _ROOT.Find("_Label_MSG").GetComponent<UILabel>();
            }
            return labelMsg;
        }
    }

    UILabel _LabelGP1
    {
        get
        {
            if (null == labelGP1)
            {
                labelGP1 = _ROOT.Find("_OFFSET" + "/" + "TOP" + "/" + "_OFFSET" + "/" + "Label_Group1").GetComponent<UILabel>();
            }
            return labelGP1;
        }
    }

    UILabel _LabelGP2
    {
        get
        {
            if (null == labelGP2)
            {
                labelGP2 = _ROOT.Find("_OFFSET" + "/" + "TOP" + "/" + "_OFFSET" + "/" + "Label_Group2").GetComponent<UILabel>();
            }
            return labelGP2;
        }
    }

    UILabel _LabelTimer
    {
        get
        {
            if (null == labelTimer)
            {
                labelTimer = _ROOT.Find("_OFFSET" + "/" + "RIGHTTOP" + "/" + "_OFFSET" + "/" + "Label_Timer").GetComponent<UILabel>();
            }
            return labelTimer;
        }
    }

    /// <summary>
    /// Caption that UpdateGameInfo fills with the localized mode name; shown only online.
    /// </summary>
    UILabel _LabelGameMOde
    {
        get
        {
            if (null == labelGameMode)
            {
                labelGameMode = _ROOT.Find("_OFFSET" + "/" + "TOP" + "/" + "Label_GameMode").GetComponent<UILabel>();
            }
            return labelGameMode;
        }
    }

    /// <summary>
    /// Static handle set in Init, so it refers to the most recently initialized instance.
    /// </summary>
    public static FPSNormalUI i = null;

    /// <summary>
    /// Fills the score and timer labels for the stored mode; the not-started and network modes
    /// leave the labels unchanged, TDM leaves the timer unchanged, and DM updates only the timer.
    /// </summary>
    public void UpdateGameInfo()
    {
        switch (mode)
        {
            case Protocol_Game.S2C_GAMEMODE_NOT_START:
                break;
            case Protocol_Game.S2C_GAMEMODE_TDM:
                _LabelGP1.text = kills1.ToString();
                _LabelGP2.text = kills2.ToString();
                _LabelGameMOde.text = DataMgr.lan.str("Team Death Match");
                break;
            case Protocol_Game.S2C_GAMEMODE_CTF:
                _LabelGP1.text = kills1.ToString();
                _LabelGP2.text = kills2.ToString();
                _LabelGameMOde.text = DataMgr.lan.str("Team Death Match");
                // Builds a DateTime from the tick count of timeLeft only to format it, so only the
                // minute and second parts reach the label.
                DateTime dt = new DateTime(TimeSpan.FromSeconds(timeLeft).Ticks);
                _LabelTimer.text = dt.ToString("mm:ss");
                break;
            case Protocol_Game.S2C_GAMEMODE_DM:
                DateTime dt2 = new DateTime(TimeSpan.FromSeconds(timeLeft).Ticks);
                _LabelTimer.text = dt2.ToString("mm:ss");
                break;
            case Protocol_Game.S2C_GAMEMODE_NETWORK_BROKEN:
                break;
            case Protocol_Game.S2C_GAMEMODE_NETWORK_ENDED:
                break;
        }
    }

    /// <summary>
    /// Builds NGUI colour markup with the kill count and slash in red and the bot limit in white; 7
    /// kills out of 20 gives "[FF0000]7/[-][FFFFFF]20[-]".
    /// </summary>
    public void UpdateKillInfo(KillInfo killInfo)
    {
        _LabelKillInfo.text = "[FF0000]" + killInfo.kills + "/[-]" + "[FFFFFF]" + FPSGamemaster.Instance.maxBotNumber + "[-]";
    }

    /// <summary>
    /// Formats timeLeft the same way as UpdateGameInfo, whatever the current mode is.
    /// </summary>
    public void UpdateTimer()
    {
        DateTime dt = new DateTime(TimeSpan.FromSeconds(this.timeLeft).Ticks);
        _LabelTimer.text = dt.ToString("mm:ss");
    }

    /// <summary>
    /// Stores the mode first, because ResetJUViewport in the ended branch reads it. hide then
    /// switches off all three groups so that exactly one group is re-enabled below.
    /// </summary>
    public void UpdateGameMode(int GM)
    {
        this.mode = GM;
        hide();
        if (this.mode == Protocol_Game.S2C_GAMEMODE_NOT_START)
        {
            _ROOT.Find("_OFFSET").gameObject.SetActive(true);
        }
        else if (this.mode == Protocol_Game.S2C_GAMEMODE_TDM)
        {
            _ROOT.Find("_OFFSET").gameObject.SetActive(true);
        }
        else if (this.mode == Protocol_Game.S2C_GAMEMODE_CTF)
        {
            _ROOT.Find("_OFFSET").gameObject.SetActive(true);
        }
        else if (this.mode == Protocol_Game.S2C_GAMEMODE_DM)
        {
            _ROOT.Find("_OFFSET").gameObject.SetActive(true);
            // enemyLayer is assigned only here, so the crosshair raycast in Update uses the
            // shootable layer mask only after DM mode has been entered.
            UpdateEnemyLayer();
        }
        else if (this.mode == Protocol_Game.S2C_GAMEMODE_NETWORK_BROKEN)
        {
            _ROOT.Find("CONNECT_LOST").gameObject.SetActive(true);
        }
        else if (this.mode == Protocol_Game.S2C_GAMEMODE_NETWORK_ENDED)
        {
            // Turns off the minimap camera found by tag; the call throws if no object has that
            // tag.
            GameObject.FindWithTag("MinimapCamera").SetActive(false);
            _ROOT.Find("GAMEEND").gameObject.SetActive(true);
            // Restores normal sensitivity and field of view; because mode is already ENDED, the
            // false argument also keeps the _OFFSET HUD hidden behind the result screen.
            ResetJUViewport(false);
            // Starts the coroutine by its name, so renaming UpdateGameResult would silently stop
            // the result animation.
            StartCoroutine("UpdateGameResult");
        }
    }

    /// <summary>
    /// Writes every result value first and then reveals the rows in stages: kill and coin rows
    /// after 0.3 s, score and exp rows next, and the level-up art and prize last. Each path pauses
    /// 0.4 s once, either before the score rows, or before the level-up art when the player both
    /// won and reached a new level.
    /// </summary>
    IEnumerator UpdateGameResult()
    {
        Transform ENDROOT = _ROOT.Find("GAMEEND/_OFFSET_2");
        AudioSource endAudio = _MainCamera.GetComponent<AudioSource>();
        // The camera's end sound follows the sound setting in the server config and plays only
        // when that setting is on.
        endAudio.enabled = GameServer.i.cfg.bOpenSound;
        if (endAudio.enabled)
        {
            endAudio.Play();
        }
        KillInfo ki = SingleMaster.i.mKillInfo;
        ENDROOT.Find("Label_Result").GetComponent<UILabel>().text = ki.bWin ? DataMgr.lan.str("WIN") : DataMgr.lan.str("LOST");
        // "f0" prints each value with no decimal places.
        ENDROOT.Find("_LABELS_/Label_KILL_Value").GetComponent<UILabel>().text = ki.kills.ToString("f0");
        ENDROOT.Find("_LABELS_/Label_Coin_Value").GetComponent<UILabel>().text = ki.coin.ToString("f0");
        ENDROOT.Find("_LABELS_/Label_SCORE_Value").GetComponent<UILabel>().text = ki.score.ToString("f0");
        ENDROOT.Find("_LABELS_/Label_EXP_Value").GetComponent<UILabel>().text = ki.exp.ToString("f0");
        ENDROOT.Find("_LABELS_/Label_Prize").GetComponent<UILabel>().text = DataMgr.lan.str("EXP") + "+" + ki.prizeExp.ToString("f0");
        yield return new WaitForSeconds(0.3f);
        Debug.LogError("UpdateGameResult______________" + Time.time);
        //kill
        TweenScale ts;
        ts = ENDROOT.Find("_LABELS_/Label_KILL").GetComponent<TweenScale>();
        // A row is revealed only by activating its GameObject; the TweenScale and TypewriterEffect
        // components are fetched just to reach those objects.
        ts.gameObject.SetActive(true);
        TypewriterEffect ty;
        ty = ENDROOT.Find("_LABELS_/Label_KILL_Value").GetComponent<TypewriterEffect>();
        ty.gameObject.SetActive(true);
        //coin
        ts = ENDROOT.Find("_LABELS_/Label_Coin").GetComponent<TweenScale>();
        ts.gameObject.SetActive(true);
        ty = ENDROOT.Find("_LABELS_/Label_Coin_Value").GetComponent<TypewriterEffect>();
        ty.gameObject.SetActive(true);
        // Both flags must hold to skip this pause, because the level-up branch below adds its own
        // 0.4 s wait.
        if (!ki.bNewLevel || !ki.bWin)
        {
            yield return new WaitForSeconds(0.4f);
        }
        //score
        ts = ENDROOT.Find("_LABELS_/Label_SCORE").GetComponent<TweenScale>();
        ts.gameObject.SetActive(true);
        ty = ENDROOT.Find("_LABELS_/Label_SCORE_Value").GetComponent<TypewriterEffect>();
        ty.gameObject.SetActive(true);
        //exp
        ts = ENDROOT.Find("_LABELS_/Label_EXP").GetComponent<TweenScale>();
        ts.gameObject.SetActive(true);
        ty = ENDROOT.Find("_LABELS_/Label_EXP_Value").GetComponent<TypewriterEffect>();
        ty.gameObject.SetActive(true);
        if (ki.bNewLevel && ki.bWin)
        {
            yield return new WaitForSeconds(0.4f);
            ts = ENDROOT.Find("_LABELS_/Sprite_CGS").GetComponent<TweenScale>();
            ts.gameObject.SetActive(true);
            ts = ENDROOT.Find("_LABELS_/Label_Prize").GetComponent<TweenScale>();
            ts.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Deactivates the HUD, connection-lost and game-end groups so that UpdateGameMode can enable
    /// just one.
    /// </summary>
    void hide()
    {
        _ROOT.Find("_OFFSET").gameObject.SetActive(false);
        _ROOT.Find("CONNECT_LOST").gameObject.SetActive(false);
        _ROOT.Find("GAMEEND").gameObject.SetActive(false);
    }

    /// <summary>
    /// 弹出消息显示
    /// </summary>
    public void ShowMsg(string msg, MSG_SIZE msgSize = MSG_SIZE.NORMAL, MSG_TYPE msgType = MSG_TYPE.NORMAL, COLOR cl = COLOR.WHITE)
    {
        // Logged before the empty check, so empty messages are logged as well.
        print("MSG:\t" + msg);
        if (msg.Length <= 0)
        {
            return;
        }
        if (msgSize == MSG_SIZE.NORMAL)
        {
            Vector3 s = Vector3.one * 18.0f;
            s.z = 1.0f;
            _LabelMSGl.transform.localScale = s;
        }
        else if (msgSize == MSG_SIZE.MIDDLE)
        {
            Vector3 s = Vector3.one * 22.0f;
            s.z = 1.0f;
            _LabelMSGl.transform.localScale = s;
        }
        else if (msgSize == MSG_SIZE.BIG)
        {
            Vector3 s = Vector3.one * 28.0f;
            s.z = 1.0f;
            _LabelMSGl.transform.localScale = s;
        }
        _LabelMSGl.text = DataMgr.lan.str(msg);
        if (msgType == MSG_TYPE.NORMAL)
        {
            TweenAlpha ta = TweenAlpha.Begin(_LabelMSGl.gameObject, 5.0f, 0.0f);
            ta.from = 1.0f;
            ta.to = 0.0f;
        }
    }

    /// <summary>
    /// Runs the base show logic, then activates the UI_NORMAL root.
    /// </summary>
    public override void Show()
    {
        base.Show();
        _ROOT.gameObject.SetActive(true);
    }

    /// <summary>
    /// Runs the base hide logic, then deactivates the UI_NORMAL root.
    /// </summary>
    public override void Hide()
    {
        base.Hide();
        _ROOT.gameObject.SetActive(false);
    }

    public override void Reset()
    {

    }

    /// <summary>
    /// Ping label; Init turns off its rendering unless the game server is online.
    /// </summary>
    UILabel _LabelPing
    {
        get
        {
            if (null == labelPing)
            {
                labelPing = _ROOT.Find("_OFFSET" + "/" + "RIGHTTOP" + "/" + "_OFFSET" + "/" + "Label_PING").GetComponent<UILabel>();
            }
            return labelPing;
        }
    }

    UISprite _SpritePing
    {
        get
        {
            if (null == spritePing)
            {
                spritePing = _ROOT.Find("_OFFSET" + "/" + "RIGHTTOP" + "/" + "_OFFSET" + "/" + "Sprite_PING").GetComponent<UISprite>();
            }
            return spritePing;
        }
    }

    Transform joystickFrameTr;
    /// <summary>
    /// Joystick frame that LateUpdate spins while the joystick is off centre.
    /// </summary>
    Transform _JoyStickFrameTr
    {
        get
        {
            if (null == joystickFrameTr)
            {
                joystickFrameTr = _ROOT.Find("_OFFSET" + "/" + "LEFTBOTTOM" + "/" + "_OFFSET" + "/" + "Sprite_Frame");
            }
            return joystickFrameTr;
        }
    }

    UISprite fireCDSprite;
    /// <summary>
    /// Cooldown overlay on the left fire button, filled and coloured by fireCD.
    /// </summary>
    UISprite _FireCDSPrite
    {
        get
        {
            if (null == fireCDSprite)
            {
                fireCDSprite = _ROOT.Find("_OFFSET" + "/" + "LEFT" + "/" + "BTN_FIRE" + "/" + "SPRITE_CULL").GetComponent<UISprite>();
            }
            return fireCDSprite;
        }
    }

    /// <summary>
    /// Maps an aura template id to the button slot bound to it. UpdateMyAuras creates it,
    /// ResetAuras clears it, and startCDByItem needs it to exist already.
    /// </summary>
    Dictionary<int, AuraInfo> mAuras;

    /// <summary>
    /// Sets up sensitivity, button listeners and visibility. Sensitivity is 10 divided by the
    /// screen size; at a width of 1280, normal X is 0.0078125 and scoped X is 0.3 times that,
    /// 0.00234375. The starting X and Y values are then doubled, to 0.015625 for that width, while
    /// the stored normal values used later by ResetJUViewport are not doubled.
    /// </summary>
    public override void Init()
    {
        base.Init();
        i = this;

        norSensityX = 10.0f / Screen.width;
        juSensityX = norSensityX * 0.3f;
        sensityX = norSensityX;
        norSensityY = 10.0f / Screen.height;
        juSensityY = norSensityY * 0.3f;
        sensityY = norSensityY;
        sensityX *= 2.0f;
        sensityY *= 2.0f;

        // All three aura buttons share one handler, which passes the clicked GameObject on so the
        // receiver can tell the slots apart.
        UIEventListener.Get(_ROOT.Find("_OFFSET" + "/" + "RIGHTBOTTOM" + "/" + "_OFFSET" + "/" + "AURA" + "/" + "BTN_AURA1").gameObject).onClick = ON_BTN_AURA_CLICKED_GAMEUI_HANDLER;
        UIEventListener.Get(_ROOT.Find("_OFFSET" + "/" + "RIGHTBOTTOM" + "/" + "_OFFSET" + "/" + "AURA" + "/" + "BTN_AURA2").gameObject).onClick = ON_BTN_AURA_CLICKED_GAMEUI_HANDLER;
        UIEventListener.Get(_ROOT.Find("_OFFSET" + "/" + "RIGHTBOTTOM" + "/" + "_OFFSET" + "/" + "AURA" + "/" + "BTN_AURA3").gameObject).onClick = ON_BTN_AURA_CLICKED_GAMEUI_HANDLER;
        // Fire buttons use onPress, so the handler receives true on press and false on release;
        // both buttons are deactivated a few lines below, after their listeners are set.
        UIEventListener.Get(_ROOT.Find("_OFFSET" + "/" + "LEFT" + "/" + "BTN_FIRE").gameObject).onPress = ON_BTN_FIRE_CLICKED_GAMEUI_HANDLER;
        UIEventListener.Get(_ROOT.Find("_OFFSET" + "/" + "RIGHT" + "/" + "BTN_FIRE").gameObject).onPress = ON_BTN_FIRE_CLICKED_GAMEUI_HANDLER;
        UIEventListener.Get(_ROOT.Find("_OFFSET" + "/" + "RIGHT" + "/" + "BTN_TELEVIEW").gameObject).onClick = ON_BTN_TELEVIEW_CLICKED_GAMEUI_HANDLER;
        UIEventListener.Get(_ROOT.Find("_OFFSET" + "/" + "RIGHT" + "/" + "BTN_SWITCHGUN").gameObject).onClick = ON_BTN_SWITCHGUN_CLICKED_GAMEUI_HANDLER;
        UIEventListener.Get(_ROOT.Find("_OFFSET" + "/" + "LEFT" + "/" + "BTN_SWITCHGUN").gameObject).onClick = ON_BTN_SWITCHGUN_CLICKED_GAMEUI_HANDLER;
        //切换镜头
        UIEventListener.Get(_ROOT.Find("_OFFSET" + "/" + "RIGHT" + "/" + "BTN_NORVIEW").gameObject).onClick = ON_BTN_NORVIEW_CLICKED_GAMEUI_HANDLER;
        UIEventListener.Get(_ROOT.Find("_OFFSET" + "/" + "RIGHT" + "/" + "BTN_TURRETVIEW").gameObject).onClick = ON_BTN_TURRETVIEW_CLICKED_GAMEUI_HANDLER;
        UIEventListener.Get(_ROOT.Find("_OFFSET/RIGHTBOTTOM/BTN_RELOAD").gameObject).onClick = ON_BTN_RELOAD_CLICKED_GAMEUI_HANDLER;

        // One scope button sits in the HUD and one in OFFSET_VIEWBUTOTN, which is shown while the
        // scope is open; both send the same message.
        UIEventListener.Get(_ROOT.Find("_OFFSET/RIGHT" + "/" + "BTN_JU").gameObject).onClick = ON_BTN_JU_CLICKED_GAMEUI_HANDLER;
        UIEventListener.Get(_ROOT.Find("OFFSET_VIEWBUTOTN" + "/" + "BTN_JU").gameObject).onClick = ON_BTN_JU_CLICKED_GAMEUI_HANDLER;
        _ROOT.Find("_OFFSET/RIGHT" + "/" + "BTN_FIRE").gameObject.SetActive(false);
        _ROOT.Find("_OFFSET/LEFT" + "/" + "BTN_FIRE").gameObject.SetActive(false);

        // Only the right switch-gun button is ever shown, and only when the player owns more than
        // one weapon.
        if (SingleMaster.i._PlayerInfo.mMyWeapons.Count > 1)
        {
            _ROOT.Find("_OFFSET" + "/" + "LEFT" + "/" + "BTN_SWITCHGUN").gameObject.SetActive(false);
            _ROOT.Find("_OFFSET" + "/" + "RIGHT" + "/" + "BTN_SWITCHGUN").gameObject.SetActive(true);
        }
        else
        {
            _ROOT.Find("_OFFSET" + "/" + "LEFT" + "/" + "BTN_SWITCHGUN").gameObject.SetActive(false);
            _ROOT.Find("_OFFSET" + "/" + "RIGHT" + "/" + "BTN_SWITCHGUN").gameObject.SetActive(false);
        }

        // The scope button appears only when the selected weapon is the sniper.
        ShowJUBtn(Protocol_Game.WEAPON_SNIPER == SingleMaster.i._SingleInfo.curSelectWeapon);
        /// 游戏结束返回
        UIEventListener.Get(_ROOT.Find("GAMEEND" + "/" + "_OFFSET_1" + "/" + "BTN_RETURN").gameObject).onClick = ON_BTN_RETURN_CLICKED_GAMEUI_HANDLER;
        /// 游戏结束查看排行榜
        UIEventListener.Get(_ROOT.Find("GAMEEND" + "/" + "_OFFSET_1" + "/" + "BTN_RANK").gameObject).onClick = ON_BTN_RANK_CLICKED_GAMEUI_HANDLER;

        /// 游戏结束关闭并返回
        UIEventListener.Get(_ROOT.Find("GAMEEND" + "/" + "_OFFSET_2" + "/" + "BTN_CLOSE").gameObject).onClick = ON_BTN_RETURN_CLICKED_GAMEUI_HANDLER;

        /// 游戏断线退出按钮监听
        UIEventListener.Get(_ROOT.Find("CONNECT_LOST" + "/" + "BTN_EXIT").gameObject).onClick = ON_BTN_EXIT_CLICKED_GAMEUI_HANDLER;

        tvSpritePoint = _ROOT.Find("_OFFSET" + "/" + "CENTER" + "/" + "VIEWPORT" + "/" + "Sprite_Point").GetComponent<UISprite>();

        UIEventListener.Get(_ROOT.Find("_OFFSET" + "/" + "RIGHTTOP" + "/" + "_OFFSET" + "/" + "BTN_MSG").gameObject).onClick = ON_BTN_MSG_CLICKED_GAMEUI_HANDLER;

        UIEventListener.Get(_ROOT.Find("_OFFSET" + "/" + "LEFTTOP" + "/" + "BTN_PAUSE").gameObject).onClick = ON_BTN_PAUSE_CLICKED_GAMEUI_HANDLER;

        /// 游戏模式关闭不必要按钮和文字
        _ROOT.Find("_OFFSET" + "/" + "RIGHTTOP" + "/" + "_OFFSET" + "/" + "BTN_MSG").GetComponent<UISprite>().enabled = null != _GameServer && _GameServer.online;
        _SpritePing.enabled = null != _GameServer && _GameServer.online;
        _LabelPing.enabled = null != _GameServer && _GameServer.online;

        InitStatusLabel();

        // View-switch buttons get listeners above but start hidden; the crosshair starts visible.
        _ROOT.Find("_OFFSET" + "/" + "RIGHT" + "/" + "BTN_NORVIEW").gameObject.SetActive(false);
        _ROOT.Find("_OFFSET" + "/" + "RIGHT" + "/" + "BTN_TURRETVIEW").gameObject.SetActive(false);
        tvSpritePoint.enabled = true;
    }

    /// <summary>
    /// Toggles only the HUD scope button, not the one inside OFFSET_VIEWBUTOTN.
    /// </summary>
    public void ShowJUBtn(bool bTrue)
    {
        _ROOT.Find("_OFFSET/RIGHT/BTN_JU").gameObject.SetActive(bTrue);
    }

    /// <summary>
    /// Online play shows team scores and the mode caption, while offline play shows only the kill
    /// counter; without a game server it logs an error and leaves every label as it is.
    /// </summary>
    void InitStatusLabel()
    {
        if (null == _GameServer)
        {
            Debug.LogError("GameServer Is NULL!!!");
            return;
        }
        bool bOnline = _GameServer.online;
        _LabelGP1.gameObject.SetActive(bOnline);
        _LabelGP2.gameObject.SetActive(bOnline);
        _LabelGameMOde.gameObject.SetActive(bOnline);
        _LabelKillInfo.gameObject.SetActive(!bOnline);
    }

    /// <summary>
    /// 玩家断线退出按钮回调
    /// </summary>
    void ON_BTN_EXIT_CLICKED_GAMEUI_HANDLER(GameObject _GO)
    {
        if (null == onBtnClicked)
        {
            Debug.LogError("onBtnClicked is mull");
            return;
        }
        onBtnClicked("MSG_NORMAL_EXIT");
    }

    void ON_BTN_RETURN_CLICKED_GAMEUI_HANDLER(GameObject _GO)
    {
        if (null == onBtnClicked)
        {
            Debug.LogError("onBtnClicked is mull");
            return;
        }
        onBtnClicked("MSG_NORMAL_RETURN");
    }

    void ON_BTN_RANK_CLICKED_GAMEUI_HANDLER(GameObject _GO)
    {
        if (null == onBtnClicked)
        {
            Debug.LogError("onBtnClicked is mull");
            return;
        }
        onBtnClicked("MSG_NORMAL_RANK");
    }

    void ON_BTN_MSG_CLICKED_GAMEUI_HANDLER(GameObject _GO)
    {
        if (null == onBtnClicked)
        {
            Debug.LogError("onBtnClicked is mull");
            return;
        }
        onBtnClicked("MSG_NORMAL_MSG");
    }

    void ON_BTN_PAUSE_CLICKED_GAMEUI_HANDLER(GameObject _GO)
    {
        if (null == onBtnClicked)
        {
            Debug.LogError("onBtnClicked is mull");
            return;
        }
        onBtnClicked("MSG_NORMAL_PAUSE");
    }

    void ON_BTN_AURA_CLICKED_GAMEUI_HANDLER(GameObject _GO)
    {
        if (null == onBtnClicked)
        {
            Debug.LogError("onBtnClicked is mull");
            return;
        }
        // Passes the clicked button so the receiver can read that slot's AuraInfo.
        onBtnClicked("MSG_NORMAL_AURA", _GO);
    }

    /// <summary>
    /// Empties slots 1 to 3: a tmpl of -1 marks a free slot, and the icon, cooldown overlay and
    /// collider are switched off so the slot cannot be clicked. The map is then cleared so template
    /// ids can be bound again.
    /// </summary>
    public void ResetAuras()
    {
        for (int i = 1; i <= 3; i++)
        {
            AuraInfo ai = _ROOT.Find("_OFFSET" + "/" + "RIGHTBOTTOM" + "/" + "_OFFSET" + "/" + "AURA" + "/" + "BTN_AURA" + i).GetComponent<AuraInfo>();
            ai.tmpl = -1;
            ai.num = 0;
            ai.transform.Find("Label_NUM").GetComponent<UILabel>().text = string.Empty;
            ai.transform.Find("ICON").GetComponent<UISprite>().spriteName = string.Empty;
            ai.transform.Find("ICON").GetComponent<UISprite>().enabled = false;
            ai.transform.Find("SpriteCull").GetComponent<UISprite>().enabled = false;
            ai.collider.enabled = false;
        }
        if (null != mAuras)
        {
            mAuras.Clear();
        }
    }

    /// <summary>
    /// Binds a template to slot index + 1 the first time that template appears, then always updates
    /// that same slot. For example, (0, 101, 3, icon) binds BTN_AURA1, and a later (2, 101, 2,
    /// icon) still updates BTN_AURA1 with count 2. Two templates given the same index share one
    /// button.
    /// </summary>
    public void UpdateMyAuras(int index, int tmpl, int num, string icon)
    {
        if (null == mAuras)
        {
            mAuras = new Dictionary<int, AuraInfo>();
        }
        if (!mAuras.ContainsKey(tmpl))
        {
            AuraInfo ai = _ROOT.transform.Find("_OFFSET" + "/" + "RIGHTBOTTOM" + "/" + "_OFFSET" + "/" + "AURA" + "/" + "BTN_AURA" + (index + 1)).GetComponent<AuraInfo>();
            mAuras.Add(tmpl, ai);
        }
        AuraInfo aura = null;
        // This lookup always succeeds, because the block above adds any missing key.
        if (mAuras.TryGetValue(tmpl, out aura))
        {
            aura.tmpl = tmpl;
            aura.num = num;
            aura.transform.Find("Label_NUM").GetComponent<UILabel>().text = aura.num.ToString();
            aura.transform.Find("ICON").GetComponent<UISprite>().spriteName = icon;
            aura.transform.Find("ICON").GetComponent<UISprite>().enabled = true;
            aura.transform.Find("SpriteCull").GetComponent<UISprite>().enabled = true;
            aura.collider.enabled = true;
        }
    }

    /// <summary>
    /// Starts a cooldown, 30 s by default, on every slot holding this template; the cding flag
    /// stops a second coroutine from starting on a slot that is already cooling. mAuras must have
    /// been created by UpdateMyAuras first.
    /// </summary>
    public void startCDByItem(int tmpl, int secs = 30)
    {
        foreach (AuraInfo ai in mAuras.Values)
        {
            if (tmpl == ai.tmpl)
            {
                if (ai.cding == false)
                {
                    ai.cding = true;
                    StartCoroutine(startCD(ai, secs));
                }
            }
        }
    }

    /// <summary>
    /// Fills the slot's overlay from 0 towards 1 over secs seconds, reaching about 0.5 after 15 of
    /// 30 s, then clears cding. With secs of 0 the loop is skipped and the flag clears at once.
    /// </summary>
    IEnumerator startCD(AuraInfo ai, int secs)
    {
        float timer = 0.0f;
        UISprite sp = ai.transform.Find("SpriteCull").GetComponent<UISprite>();
        while (timer < secs)
        {
            timer += Time.deltaTime;
            sp.fillAmount = timer / secs;
            yield return 0;
        }
        ai.cding = false;
        yield return 0;
    }

    /// <summary>
    /// Joystick offset; LateUpdate spins the frame only when it is non-zero.
    /// </summary>
    Vector3 localPos = Vector3.zero;
    /// <summary>
    /// 获取摇杆偏移量，x为左负右正，y为下负上正
    /// </summary>
    public Vector3 JoyPos
    {
        get
        {
            // Unit direction of the offset; a zero offset stays zero.
            return localPos.normalized;
        }
    }

    /// <summary>
    /// Sends the pressed state with the message so the receiver can start or stop firing.
    /// </summary>
    void ON_BTN_FIRE_CLICKED_GAMEUI_HANDLER(GameObject _GO, bool bTrue)
    {
        if (null == onBtnClicked)
        {
            Debug.LogError("onBtnClicked is mull");
            return;
        }
        onBtnClicked("MSG_NORMAL_FIRE", bTrue);
    }

    void ON_BTN_NORVIEW_CLICKED_GAMEUI_HANDLER(GameObject _GO)
    {
        if (null == onBtnClicked)
        {
            Debug.LogError("onBtnClicked is mull");
            return;
        }
        onBtnClicked("MSG_NORMAL_NORVIEW");
    }

    /// <summary>
    /// Click counter for the teleview button: odd counts send TELEVIEW and show the lit sprite,
    /// even counts send TURRETVIEW and show the normal sprite.
    /// </summary>
    int ViewMode = 0;

    /// <summary>
    /// Reads a child of the clicked button, so it needs a real GameObject, unlike the turret
    /// handler that ResetViewMode calls with null.
    /// </summary>
    void ON_BTN_TELEVIEW_CLICKED_GAMEUI_HANDLER(GameObject _GO)
    {
        if (null == onBtnClicked)
        {
            Debug.LogError("onBtnClicked is mull");
            return;
        }
        ViewMode++;
        if (ViewMode % 2 == 0)
        {
            //light off
            _GO.transform.Find("Background").GetComponent<UISprite>().spriteName = "telnor";
            onBtnClicked("MSG_NORMAL_TURRETVIEW");
        }
        else
        {
            //light on
            _GO.transform.Find("Background").GetComponent<UISprite>().spriteName = "telhover";
            onBtnClicked("MSG_NORMAL_TELEVIEW");
        }
    }

    void ON_BTN_SWITCHGUN_CLICKED_GAMEUI_HANDLER(GameObject _GO)
    {
        if (null == onBtnClicked)
        {
            Debug.LogError("onBtnClicked is mull");
            return;
        }
        onBtnClicked("MSG_NORMAL_SWITCHGUN");
    }

    void ON_BTN_RELOAD_CLICKED_GAMEUI_HANDLER(GameObject _GO)
    {
        if (null == onBtnClicked)
        {
            Debug.LogError("onBtnClicked is mull");
            return;
        }
        onBtnClicked("MSG_NORMAL_RELOAD");
    }

    void ON_BTN_JU_CLICKED_GAMEUI_HANDLER(GameObject _GO)
    {
        if (null == onBtnClicked)
        {
            Debug.LogError("onBtnClicked is mull");
            return;
        }
        onBtnClicked("MSG_NORMAL_JU");
    }

    void ON_BTN_TURRETVIEW_CLICKED_GAMEUI_HANDLER(GameObject _GO)
    {
        if (null == onBtnClicked)
        {
            Debug.LogError("onBtnClicked is mull");
            return;
        }
        onBtnClicked("MSG_NORMAL_TURRETVIEW");
    }

    /// <summary>
    /// Sends the turret-view message directly; ViewMode and the teleview sprite are unchanged, so
    /// the next teleview click still follows the old count.
    /// </summary>
    public void ResetViewMode()
    {
        ON_BTN_TURRETVIEW_CLICKED_GAMEUI_HANDLER(null);
    }

    /// <summary>
    /// Every call starts a separate fireCD coroutine, and overlapping calls write to the same
    /// sprite.
    /// </summary>
    public void StartFireCD(float cdTime)
    {
        StartCoroutine(fireCD(cdTime));
    }

    /// <summary>
    /// Turns the overlay red and fills it over cdTime seconds, then notifies onFireCDEnd and turns
    /// it green. A cdTime of 0 skips the fill and notifies immediately.
    /// </summary>
    IEnumerator fireCD(float cdTime)
    {
        float timer = 0.0f;
        _FireCDSPrite.color = Color.red;
        while (timer < cdTime)
        {
            timer += Time.deltaTime;
            _FireCDSPrite.fillAmount = timer / cdTime;
            yield return 0;
        }
        if (null != onFireCDEnd)
        {
            onFireCDEnd();
        }
        _FireCDSPrite.color = Color.green;
        yield return 0;
    }

    /// <summary>
    /// Shows the target's health as "current/max" with no decimals and sets the bar fill to their
    /// ratio; the target must carry an FPSGameData component.
    /// </summary>
    public void UpdateTargetStatue(Transform target)
    {
        PlayerTmpl tmpl = target.GetComponent<FPSGameData>().tmpl;
        _StatueTran.Find("Label_HP").GetComponent<UILabel>().text = tmpl.health.ToString("f0") + "/" + tmpl.maxHealth.ToString("f0");
        _StatueTran.Find("Sprite_HP").GetComponent<UISprite>().fillAmount = (tmpl.health / tmpl.maxHealth);
    }

    int enemyLayer;

    /// <summary>
    /// Stores the shootable layer used as the raycast mask in Update.
    /// </summary>
    private void UpdateEnemyLayer()
    {
        enemyLayer = LayerController.instance.shootableLayer;
    }

    RaycastHit hit;

    private Twinkle twinkle = null;
    /// <summary>
    /// Crosshair blinker whose colour Update sets each frame; it needs tvSpritePoint, so Init must
    /// run first.
    /// </summary>
    private Twinkle _TwinKle
    {
        get
        {
            if (null == twinkle)
            {
                twinkle = tvSpritePoint.GetComponent<Twinkle>();
            }
            return twinkle;
        }
    }

    GunAnimation gunAnimation = null;
    /// <summary>
    /// Stays null until the player and its gun body exist and retries on every access; Update does
    /// nothing until it is found.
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

    /// <summary>
    /// After the match ends, any of the four menu buttons sends OnClick to the close button, so it
    /// behaves like a tap on that button. During play it casts a ray through the centre of the
    /// view, up to 300 units, against enemyLayer. On a hit the crosshair turns red and jitters
    /// between scale 10 and 15 each frame; otherwise it is white at scale 17.
    /// </summary>
    void Update()
    {
        if (mode == Protocol_Game.S2C_GAMEMODE_NETWORK_ENDED)
        {
            if (Input.GetButtonDown("Menu1") || Input.GetButtonDown("Menu2") || Input.GetButtonDown("Menu3") || Input.GetButtonDown("Menu4"))
            {
                _ROOT.Find("GAMEEND/_OFFSET_2/BTN_CLOSE").gameObject.SendMessage("OnClick");
            }
        }

        // The menu check above runs before these exits, so the close shortcut still works once
        // play has stopped.
        if (null == _GameServer || null == _GunAnimation || !FPSGamemaster.Instance.bGamePlaying)
        {
            return;
        }
        if (null == _MainCamera || mode == Protocol_Game.S2C_GAMEMODE_NETWORK_ENDED)
        {
            return;
        }
        /// 射线检测
        Ray ray = _MainCamera.ScreenPointToRay(_MainCamera.ViewportToScreenPoint(new Vector3(0.5f, 0.5f)));//RAY用于屏幕中心射线;这里通过ViewportToScreenPoint把视角中心转换到屏幕中心;
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit, 300, enemyLayer))//设置射线，而且进行射线检测。屏幕中心在300米之内。
        {
            tvSpritePoint.transform.localScale = Vector3.one * UnityEngine.Random.Range(10f, 15f);
            _TwinKle.col = Color.red;
        }
        else
        {
            _TwinKle.col = Color.white;
            tvSpritePoint.transform.localScale = Vector3.one * 17;
        }
    }

    MouseLook _bodyLook = null;//camerRotate
    MouseLook _BodyLook { get { if (null == _bodyLook) { _bodyLook = _MainPlayerTr.GetComponent<MouseLook>(); } return _bodyLook; } }
    MouseLook _gunLook = null;//gunRotate
    MouseLook _GunLook { get { if (null == _gunLook) { _gunLook = _MainPlayerTr.Find("GunCamera").GetComponent<MouseLook>(); } return _gunLook; } }
    float sensityX = 1.0f, norSensityX = 1.0f, juSensityX = 1.0f;
    public float sensityY = 1.0f, norSensityY = 1.0f, juSensityY = 1.0f;
    int fingerId = -1;
    int finger2Id = -1;
    Vector2 pressPos = Vector2.zero;
    float pressTime;
    float lastMoveTime;
    public float timeScale = 1.0f;
    float radius = 35f;
    int fireMode = 0;// 0:single,1:auto
    bool bFire;

    /// <summary>
    /// Tracks only the first finger to touch down while none is tracked. Dragging it feeds
    /// MouseLook deltas to the body and the gun camera. Holding it still for more than 0.1 s after
    /// the last move starts automatic fire. A release within 0.1 s and 5 pixels of the press is a
    /// tap that fires once. Releasing the finger stops automatic fire and frees the slot for
    /// another finger.
    /// </summary>
    void LateUpdate()
    {
        if (Input.touchCount <= 0)
        {
            return;
        }
        // multitouch
        // The loop allows us to iterate through each of the touches;
        foreach (Touch touch in Input.touches)
        {
            // finger,touch action and deltaPosition
            switch (touch.phase)
            {
                case TouchPhase.Began:
                    {
                        if (fingerId == -1)
                        {
                            fingerId = touch.fingerId;
                            pressPos = touch.position;
                            pressTime = Time.time;
                            lastMoveTime = pressTime;
                        }
                        break;
                    }
                case TouchPhase.Moved:
                    {
                        if (fingerId == touch.fingerId)
                        {
                            MouseLook ml = _MainPlayerTr.GetComponent<MouseLook>();
                            MouseLook ml2 = _MainPlayerTr.Find("GunCamera").GetComponent<MouseLook>();

                            // The body look uses sensityX and the gun camera uses sensityY, so the
                            // scope's lower values slow both axes.
                            ml.deltaPos = touch.deltaPosition * sensityX;
                            ml2.deltaPos = touch.deltaPosition * sensityY;
                            Debug.Log("TEST TOUCHCOUNT: " + Input.touchCount);
                            Debug.Log("TEST ml.deltaPos: " + ml.deltaPos);
                            Debug.Log("TEST ml2.deltaPos: " + ml2.deltaPos);
                            // While automatic fire is on, dragging keeps shooting and does not
                            // refresh lastMoveTime.
                            if (fireMode == 1)
                            {
                                _GunAnimation.shoot(true, 1);
                            }
                            else
                            {
                                lastMoveTime = Time.time;
                            }
                        }
                        break;
                    }
                case TouchPhase.Stationary:
                    {
                        if (fingerId == touch.fingerId)
                        {
                            // Fires on every stationary frame after the delay. If the scope is
                            // open, the first such frame closes it and clears bUserJUViewport, so
                            // it does not toggle again on later frames.
                            if (Time.time - lastMoveTime > 0.1f)//0.1 second
                            {
                                fireMode = 1;
                                _GunAnimation.shoot(true, 1);

                                if (bUserJUViewport)
                                {
                                    SwitchJUViewPort();
                                }
                            }
                        }
                        break;
                    }
                case TouchPhase.Canceled:
                case TouchPhase.Ended:
                    {
                        if (fingerId == touch.fingerId)
                        {
                            if (fireMode == 1)
                            {
                                _GunAnimation.shoot(false, 0);
                            }
                            else if (TouchPhase.Ended == touch.phase && Vector2.Distance(pressPos, touch.position) < 5.0f && Time.time - pressTime < 0.1f)//0.1second
                            {
                                _GunAnimation.shoot(true, 0);

                                if (bUserJUViewport)
                                {
                                    SwitchJUViewPort();
                                }
                            }
                            // Resetting fingerId to -1 lets the next new touch become the tracked
                            // finger.
                            fireMode = 0;
                            pressPos = Vector2.zero;
                            fingerId = -1;
                        }
                        break;
                    }
            }
        }
        // When there are no touches, the early return at the top also skips this rotation.
        if (Vector3.zero == localPos)
        {
            return;
        }

        // Spins the frame at 15 degrees per second, positive about z when the offset points left
        // and negative otherwise.
        _JoyStickFrameTr.Rotate(Vector3.forward * 15 * Time.deltaTime * (localPos.x < 0 ? 1 : -1));
    }

    GameObject effectGO;
    GameObject _EffectGO
    {
        get
        {
            if (null == effectGO)
            {
                // Found under the parent of UI_NORMAL, not under the root itself.
                effectGO = _ROOT.parent.Find("BloodEffect/SpriteBlood").gameObject;
            }
            return effectGO;
        }
    }

    /// <summary>
    /// Flashes the blood overlay from opaque to clear over 0.8 s with a bounce curve; each call
    /// restarts the tween.
    /// </summary>
    public void PlayBloodEffect()
    {
        TweenAlpha ta = TweenAlpha.Begin(_EffectGO, 0.8f, 0.0f);
        ta.style = UITweener.Style.Once;
        ta.method = UITweener.Method.BounceOut;
        ta.from = 1.0f;
        ta.to = 0.0f;
    }

    Renderer jurender;
    /// <summary>
    /// Scope overlay renderer under the gun camera; its enabled flag is the scope state read by
    /// ResetJUViewport and ResetCameraFieldView.
    /// </summary>
    public Renderer _JURender
    {
        get
        {
            if (null == jurender)
            {
                jurender = _MainPlayerTr.Find("GunCamera/_OFFSET/JUViewport").renderer;
            }
            return jurender;
        }
    }

    /// <summary>
    /// Flips the remembered scope state and applies it.
    /// </summary>
    public void SwitchJUViewPort()
    {
        bUserJUViewport = !bUserJUViewport;
        ResetJUViewport(bUserJUViewport);
    }

    /// <summary>
    /// Swaps sensitivity, shows or hides the scope overlay, and shows the HUD only while the scope
    /// is off. After the match ends, the HUD instead follows bTrue, so false keeps it hidden.
    /// _JURender.enabled must be set before the later lines, which read it.
    /// </summary>
    void ResetJUViewport(bool bTrue)
    {
        if (bTrue)
        {
            sensityX = juSensityX;
            sensityY = juSensityY;
        }
        else
        {
            sensityX = norSensityX;
            sensityY = norSensityY;
        }
        _JURender.enabled = bTrue;
        if (mode == Protocol_Game.S2C_GAMEMODE_NETWORK_ENDED)
        {
            _ROOT.Find("_OFFSET").gameObject.SetActive(bTrue);
        }
        else
        {
            _ROOT.Find("_OFFSET").gameObject.SetActive(!_JURender.enabled);
        }
        // The exit-scope button is shown only while the scope overlay is visible.
        _ROOT.Find("OFFSET_VIEWBUTOTN/BTN_JU").gameObject.SetActive(_JURender.enabled);
        // Hides the gun model while scoped.
        _GunAnimation.ShowRender(!_JURender.enabled);
        ResetCameraFieldView();
    }

    void ResetCameraFieldView()
    {
        // Uses Camera.main rather than _MainCamera: 20 degrees while scoped, otherwise
        // norFieldView.
        Camera.main.fieldOfView = _JURender.enabled ? 20.0f : norFieldView;
    }

    float norFieldView = 41.0f;
    /// <summary>
    /// UpdateGameMode's call to ResetJUViewport(false) does not clear this flag.
    /// </summary>
    bool bUserJUViewport = false;
    UISprite spritejs;
    /// <summary>
    /// Sprite found directly under the root; EnableSPriteJS only switches its rendering on or off.
    /// </summary>
    public UISprite _SpriteJS
    {
        get
        {
            if (null == spritejs)
            {
                spritejs = _ROOT.Find("Sprite_JS").GetComponent<UISprite>();
            }
            return spritejs;
        }
    }

    void EnableSPriteJS(bool bTrue)
    {
        _SpriteJS.enabled = bTrue;
    }
}
