/*
 * Drives the in-match HUD under the UI_NORMAL root. It finds its labels and sprites on first use,
 * shows scores and a timer for each game mode, plays the end-of-game result reveal, keeps the
 * three aura item buttons with their cooldown fills, and runs the fire cooldown, view toggle and
 * ping indicator. Button clicks are never acted on here; each is forwarded as a string message
 * through onBtnClicked. Init must run first, since it sets the static instance and wires every
 * listener; UpdateGameMode then picks which top-level panel is visible. Each frame Update reads
 * touches into the joystick offset localPos, which LateUpdate and JoyPos then use.
 */
using UnityEngine;
 using System.Collections;
 using System.Collections.Generic;
 public class NormalUIController : Controller {
     
     /// <summary>
     /// Called with no arguments when fireCD has filled the fire sprite, just before the sprite
     /// turns green.
     /// </summary>
     public delegate void OnFireCDEnd();
     public OnFireCDEnd onFireCDEnd;
     
     /// <summary>
     /// Largest distance, in the joystick's local units, that the knob may sit from its center;
     /// Update clamps the knob to this.
     /// </summary>
     private float radius = 35.0f;
     private Collider touchColider = null;
     private Transform statueTran = null;
     
     /// <summary>
     /// Each of these caches is filled the first time its property getter runs; null means it has
     /// not been looked up yet.
     /// </summary>
     private UILabel labelKillInfo = null;
     private UILabel labelMsg = null;
     private UILabel labelGP1 = null;
     private UILabel labelGP2 = null;
     private UILabel labelTimer = null;
     private UILabel labelGameMode = null;
 
     public int kills1;
     public int kills2;
     public int maxKill;
     /// <summary>
     /// GameMode value stored as an int; set by UpdateGameMode and read by UpdateGameInfo to choose
     /// what to show.
     /// </summary>
     private int mode;
     /// <summary>
     /// Seconds remaining, shown as mm:ss by UpdateTimer and UpdateGameInfo; it must not be
     /// negative, because DateTime rejects negative ticks.
     /// </summary>
     public float timeLeft = 0;
     
     protected UISprite tvSprite = null;
     protected UISprite tvSpritePoint = null;
 
     /// <summary>
     /// Maps an aura template id to the button showing it; created by UpdateMyAuras and emptied by
     /// ResetAuras.
     /// </summary>
     private Dictionary<int, AuraInfo> mAuras = null;
     /// <summary>
     /// Knob offset from the joystick center; it is zero whenever no joystick finger is down, which
     /// also stops LateUpdate's frame rotation.
     /// </summary>
     private Vector3 localPos;
     private RaycastHit hit;
     /// <summary>
     /// Touch ids owning the joystick (fingerId) and turret aiming (finger2Id); -1 means the role
     /// is free.
     /// </summary>
     private int fingerId = -1;
     private int finger2Id = -1;
 
     /// <summary>
     /// Layer mask for the crosshair raycast with one bit set; UpdateEnemyLayer moves the bit to
     /// the team opposite the main player.
     /// </summary>
     private int enemyLayer = 1 << (int)GameLayer.BLUE_PLAYER;
     /// <summary>
     /// Set by Init, so it refers to the most recently initialized instance.
     /// </summary>
     public static NormalUIController i = null;
 
     /// <summary>
     /// Searched once through the UI camera and cached in root; if the path is not found root stays
     /// null and the search repeats on the next access.
     /// </summary>
     protected override Transform _ROOT
     {
         get
         {
             if (null == root)
             {
                 root = _UICamera.transform.Find("Anchor/Panel/UI_NORMAL");
             }
             return root;
         }
     }
 
     private Collider _TouchColider
     {
         get
         {
             if (null == touchColider)
             {
                 // The collider sits on the joystick knob sprite, and Update moves this collider's
                 // transform as the knob.
                 touchColider = _ROOT.Find("_OFFSET/LEFTBOTTOM/_OFFSET/Sprite_FG").GetComponent<BoxCollider>();
             }
             return touchColider;
         }
     }
 
     private Transform _StatueTran
     {
         get
         {
             if (null == statueTran)
             {
                 statueTran = _ROOT.Find("_OFFSET/LEFTTOP/_OFFSET_STATUS");
             }
             return statueTran;
         }
     }
 
     private UILabel _LabelKillInfo
     {
         get {
             if (null == labelKillInfo)
             {
                 labelKillInfo = _StatueTran.Find("Label_KILLINFO").GetComponent<UILabel>();
             }
             return labelKillInfo;
         }
     }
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
     
     private UILabel _LabelGP1
     {
         get
         {
             if (null == labelGP1)
             {
                 labelGP1 = _ROOT.Find("_OFFSET/TOP/_OFFSET/Label_Group1").GetComponent<UILabel>();
             }
             return labelGP1;
         }
     }
     private UILabel _LabelGP2
     {
         get {
             if (null == labelGP2)
             {
                 labelGP2 = _ROOT.Find("_OFFSET/TOP/_OFFSET/Label_Group2").GetComponent<UILabel>();
             }
             return labelGP2;
         }
     }
     private UILabel _LabelTimer
     {
         get {
             if (null == labelTimer)
             {
                 labelTimer = _ROOT.Find("_OFFSET/TOP/_OFFSET/Label_Timer").GetComponent<UILabel>();
             }
             return labelTimer;
         }
     }
     private UILabel _LabelGameMOde
     {
         get {
             if (labelGameMode == null)
             {
                 labelGameMode = _ROOT.Find("_OFFSET/TOP/Label_GameMode").GetComponent<UILabel>();
             }
             return labelGameMode;
         }
     }
     
     /// <summary>
     /// Only MP_TDM, BT_TDM and CLASSIC_SINGLE write anything; MP_TDM shows scores but leaves the
     /// timer alone, and the other listed modes do nothing.
     /// </summary>
     public void UpdateGameInfo()
     {
         switch (mode)
         {
             case (int)GameMode.RACE_SINGLE:
                 break;
             case (int)GameMode.MP_TDM:
                 _LabelGP1.text = kills1.ToString();
                 _LabelGP2.text = kills2.ToString();
                 _LabelGameMOde.text = DataMgr.lan.str("Team Death Match");
                 break;
             case (int)GameMode.BT_TDM:
                 _LabelGP1.text = kills1.ToString();
                 _LabelGP2.text = kills2.ToString();
                 _LabelGameMOde.text = DataMgr.lan.str("Team Death Match");
                 // The seconds become DateTime ticks so "mm:ss" can format them; for example 125.4
                 // s shows "02:05". Hours are dropped, so 3700 s shows "01:40".
                 System.DateTime theTime = new System.DateTime(System.TimeSpan.FromSeconds(timeLeft).Ticks);
                 _LabelTimer.text = theTime.ToString("mm:ss");
                 break;
             case (int)GameMode.CLASSIC_SINGLE:
                 _LabelGameMOde.text = DataMgr.lan.str("Free For All");
                 // Shows kills against GameMaster's maxBotNumber, each wrapped in NGUI color
                 // markup that the [-] tags close.
                 _LabelKillInfo.text = "[ff0000]"+kills1+"[-]/[00ff00]"+GameMaster.Instance.maxBotNumber+"[-]";
                 System.DateTime theTime2 = new System.DateTime(System.TimeSpan.FromSeconds(timeLeft).Ticks);
                 _LabelTimer.text = theTime2.ToString("mm:ss");
                 break;
 
             case (int)GameMode.BT_FFA:
                 break;
 
             case (int)GameMode.MP_SD:
                 break;
 
         }
     }
     /// <summary>
     /// Refreshes only the timer label, whatever the current mode.
     /// </summary>
     public void UpdateTimer()
     {
         System.DateTime theTime = new System.DateTime(System.TimeSpan.FromSeconds(timeLeft).Ticks);
         _LabelTimer.text = theTime.ToString("mm:ss");
     }
     /// <summary>
     /// All three panels are hidden first, so exactly one shows afterwards; a mode not listed below
     /// leaves all three hidden.
     /// </summary>
     public void UpdateGameMode(int GM)
     {
         mode = GM;
         hide();
 
         if (mode == (int)GameMode.RACE_SINGLE)
         {
             _ROOT.Find("_OFFSET").gameObject.SetActive(true);
         }
         else if (mode == (int)GameMode.MP_TDM)
         {
             _ROOT.Find("_OFFSET").gameObject.SetActive(true);
         }
         else if (mode == (int)GameMode.BT_TDM)
         {
             _ROOT.Find("_OFFSET").gameObject.SetActive(true);
         }
         else if (mode == (int)GameMode.CLASSIC_SINGLE)
         {
             _ROOT.Find("_OFFSET").gameObject.SetActive(true);
         }
         else if (mode == (int)GameMode.CONNECT_LOST)
         {
             _ROOT.Find("CONNECT_LOST").gameObject.SetActive(true);
         }
         else if (mode == (int)GameMode.GAMEEND)
         {
             _ROOT.Find("GAMEEND").gameObject.SetActive(true);
             // Started by name, so StopCoroutine("UpdateGameResult") can stop it; another GAMEEND
             // call starts a second run beside the first.
             StartCoroutine("UpdateGameResult");
         }
     }
     /// <summary>
     /// All values are written at once from SingleMaster.i.mKillInfo. The rows are then revealed in
     /// order: KILL, Coin, SCORE, EXP. For each row, activating the title's object shows it with a
     /// sound, the coroutine waits out its tween duration, the value's typewriter object is
     /// activated, and a 0.2 s pause follows. The objects must start inactive for this reveal to
     /// show.
     /// </summary>
     private IEnumerator UpdateGameResult()
     {
         Debug.LogError("UpdateGameResult_________________");
         Transform ENDROOT = _ROOT.Find("GAMEEND/_OFFSET_2");
         AudioSource endAudio = _MainCamera.GetComponent< GameUI>().endSound;
         endAudio.Play();
         KillInfo ki = SingleMaster.i.mKillInfo;
         ENDROOT.Find("Label_Result").GetComponent<UILabel>().text = ki.bWin ? DataMgr.lan.str("WIN") :DataMgr.lan.str("LOST");
         // "f0" prints no decimal places; a fractional value is rounded, so 12.6 shows as "13".
         ENDROOT.Find("_LABELS_/Label_KILL_Value").GetComponent<UILabel>().text = ki.kills.ToString("f0");
         ENDROOT.Find("_LABELS_/Label_Coin_Value").GetComponent<UILabel>().text = ki.coin.ToString("f0");
         ENDROOT.Find("_LABELS_/Label_SCORE_Value").GetComponent<UILabel>().text = ki.score.ToString("f0");
         ENDROOT.Find("_LABELS_/Label_EXP_Value").GetComponent<UILabel>().text = ki.exp.ToString("f0");
         ENDROOT.Find("_LABELS_/Label_Prize").GetComponent<UILabel>().text = DataMgr.lan.str("EXP")+"+"+ki.prizeExp.ToString("f0");
         float delay = 0.2f;
 
         // Initial pause before the first row, played after the opening sound.
         yield return new WaitForSeconds(0.7f);
 
         TweenScale ts = ENDROOT.Find("_LABELS_/Label_KILL").GetComponent<TweenScale>();
         ts.gameObject.SetActive(true);
         endAudio.Play();
         yield return new WaitForSeconds(ts.duration);
         TypewriterEffect ty = ENDROOT.Find("_LABELS_/Label_KILL_Value").GetComponent<TypewriterEffect>();
         ty.gameObject.SetActive(true);
         yield return new WaitForSeconds(delay);
 
         ts = ENDROOT.Find("_LABELS_/Label_Coin").GetComponent<TweenScale>();
         ts.gameObject.SetActive(true);
         endAudio.Play();
         yield return new WaitForSeconds(ts.duration);
         ty = ENDROOT.Find("_LABELS_/Label_Coin_Value").GetComponent<TypewriterEffect>();
         ty.gameObject.SetActive(true);
         yield return new WaitForSeconds(delay);
 
         ts = ENDROOT.Find("_LABELS_/Label_SCORE").GetComponent<TweenScale>();
         ts.gameObject.SetActive(true);
         endAudio.Play();
         yield return new WaitForSeconds(ts.duration);
         ty = ENDROOT.Find("_LABELS_/Label_SCORE_Value").GetComponent<TypewriterEffect>();
         ty.gameObject.SetActive(true);
         yield return new WaitForSeconds(delay);
 
         ts = ENDROOT.Find("_LABELS_/Label_EXP").GetComponent<TweenScale>();
         ts.gameObject.SetActive(true);
         endAudio.Play();
         yield return new WaitForSeconds(ts.duration);
         ty = ENDROOT.Find("_LABELS_/Label_EXP_Value").GetComponent<TypewriterEffect>();
         ty.gameObject.SetActive(true);
         yield return new WaitForSeconds(delay);
 
         // The celebration sprite and prize line appear only when the player both won and reached
         // a new level, although the prize text was written above in every case.
         if (ki.bNewLevel && ki.bWin)
         {
             ts = ENDROOT.Find("_LABELS_/Sprite_CGS").GetComponent<TweenScale>();
             endAudio.Play();
             ts.gameObject.SetActive(true);
             yield return new WaitForSeconds(ts.duration);
         
             ts = ENDROOT.Find("_LABELS_/Label_Prize").GetComponent<TweenScale>();
             ts.gameObject.SetActive(true);
             yield return new WaitForSeconds(ts.duration);
         }
 
     }
     /// <summary>
     /// Deactivates the three top-level panels that UpdateGameMode chooses among; the root itself
     /// stays active.
     /// </summary>
     private void hide()
     {
         _ROOT.Find("_OFFSET").gameObject.SetActive(false);
         _ROOT.Find("CONNECT_LOST").gameObject.SetActive(false);
         _ROOT.Find("GAMEEND").gameObject.SetActive(false);
     }
     /// <summary>
     /// msg is a language key passed through DataMgr.lan.str and must not be null, because its
     /// Length is read. An empty message is logged and then ignored.
     /// </summary>
     public void ShowMsg(string msg, MSG_SIZE msgSize = MSG_SIZE.NORMAL, MSG_TYPE msgType = MSG_TYPE.NORMAL, COLOR cl = COLOR.WHITE)
     {
         Debug.Log("MSG:\t" + msg);
 
         if (msg.Length <= 0) { return; }
         if (msgSize == MSG_SIZE.NORMAL) {
             // Size is set through the label's scale rather than its font: 18, 22 or 28 on x and
             // y, with z kept at 1.
             Vector3 theScale = Vector3.one * 18.0f; theScale.z = 1.0f;
             _LabelMSGl.transform.localScale = theScale;
         } else if (msgSize == MSG_SIZE.MIDDLE) {
             Vector3 theScale = Vector3.one * 22.0f; theScale.z = 1.0f;
             _LabelMSGl.transform.localScale = theScale;
         } else if (msgSize == MSG_SIZE.BIG) {
             Vector3 theScale = Vector3.one * 28.0f; theScale.z = 1.0f;
             _LabelMSGl.transform.localScale = theScale;
         }
 		
 	_LabelMSGl.text = DataMgr.lan.str(msg);
 
         if (msgType == MSG_TYPE.NORMAL)
         {
             // Begin fades to 0 over 5 s. Setting from and to again restarts the fade from full
             // opacity, even if an earlier message was still fading.
             TweenAlpha ta = TweenAlpha.Begin(_LabelMSGl.gameObject, 5f, 0f);
             ta.from = 1f;
             ta.to =  0f;
         }
         else TweenAlpha.Begin(_LabelMSGl.gameObject, 0f, 1f);
     }
     
     /// <summary>
     /// Show and Hide toggle the whole root, independent of which sub-panel UpdateGameMode chose.
     /// </summary>
     public override void Show()
     {
         _ROOT.gameObject.SetActive(true);
     }
     
     public override void Hide()
     {
         _ROOT.gameObject.SetActive(false);
     }
     
     public override void Reset()
     {
     
     }
     
     
     
     
 
     private UILabel labelPing = null;
     private UISprite spritePing = null;
     private UILabel _LabelPing
     {
         get {
             if (null == labelPing)
             {
                 labelPing = _ROOT.Find("_OFFSET/RIGHTTOP/_OFFSET/Label_PING").GetComponent<UILabel>();
             }
             return labelPing;
         }
     }
     private UISprite _SpritePing
     {
         get {
             if (null == spritePing)
             {
                 spritePing = _ROOT.Find("_OFFSET/RIGHTTOP/_OFFSET/Sprite_PING").GetComponent<UISprite>();
             }
             return spritePing;
         }
     }
     private Transform joystickFrameTr = null;
     private Transform _JoyStickFrameTr
     {
         get {
             if (null == joystickFrameTr)
             {
                 joystickFrameTr = _ROOT.Find("_OFFSET/LEFTBOTTOM/_OFFSET/Sprite_Frame");
             }
             return joystickFrameTr;
         }
     }
     private UISprite fireCDSprite = null;
     private UISprite _FireCDSPrite
     {
         get {
             if (null == fireCDSprite)
             {
                 fireCDSprite = _ROOT.Find("_OFFSET/RIGHT/BTN_FIRE/SPRITE_CULL").GetComponent<UISprite>();
             }
             return fireCDSprite;
         }
     }
 
     /// <summary>
     /// Wires every button to a handler that forwards a message string. The money label, message
     /// button and ping display are shown only when a game server exists and is online. The normal
     /// and turret view buttons start hidden, and both TV sprites start enabled.
     /// </summary>
     public override void Init()
     {
         i = this;
 
         UIEventListener.Get(_ROOT.Find("_OFFSET/RIGHTBOTTOM/_OFFSET/AURA/BTN_AURA1").gameObject).onClick = ON_BTN_AURA_CLICKED_GAMEUI_HANDLER;
         UIEventListener.Get(_ROOT.Find("_OFFSET/RIGHTBOTTOM/_OFFSET/AURA/BTN_AURA2").gameObject).onClick = ON_BTN_AURA_CLICKED_GAMEUI_HANDLER;
         UIEventListener.Get(_ROOT.Find("_OFFSET/RIGHTBOTTOM/_OFFSET/AURA/BTN_AURA3").gameObject).onClick = ON_BTN_AURA_CLICKED_GAMEUI_HANDLER;
         // A null _GameServer counts as offline here.
         _ROOT.Find("_OFFSET/RIGHTBOTTOM/_OFFSET/Label_MONEY").gameObject.SetActive(_GameServer != null && _GameServer.online);
 
         UIEventListener.Get(_ROOT.Find("_OFFSET/RIGHT/BTN_FIRE").gameObject).onClick = ON_BTN_FIRE_CLICKED_GAMEUI_HANDLER;
         UIEventListener.Get(_ROOT.Find("_OFFSET/RIGHT/BTN_TELEVIEW").gameObject).onClick = ON_BTN_TELEVIEW_CLICKED_GAMEUI_HANDLER;
         UIEventListener.Get(_ROOT.Find("_OFFSET/RIGHT/BTN_NORVIEW").gameObject).onClick = ON_BTN_NORVIEW_CLICKED_GAMEUI_HANDLER;
         UIEventListener.Get(_ROOT.Find("_OFFSET/RIGHT/BTN_TURRETVIEW").gameObject).onClick = ON_BTN_TURRETVIEW_CLICKED_GAMEUI_HANDLER;
 
         UIEventListener.Get(_ROOT.Find("GAMEEND/_OFFSET_1/BTN_RETURN").gameObject).onClick = ON_BTN_RETURN_CLICKED_GAMEUI_HANDLER;
         UIEventListener.Get(_ROOT.Find("GAMEEND/_OFFSET_1/BTN_RANK").gameObject).onClick = ON_BTN_RANK_CLICKED_GAMEUI_HANDLER;
         UIEventListener.Get(_ROOT.Find("GAMEEND/_OFFSET_2/BTN_CLOSE").gameObject).onClick = ON_BTN_RETURN_CLICKED_GAMEUI_HANDLER;
         UIEventListener.Get(_ROOT.Find("CONNECT_LOST/BTN_EXIT").gameObject).onClick = ON_BTN_EXIT_CLICKED_GAMEUI_HANDLER;
 
         tvSprite = _ROOT.Find("_OFFSET/CENTER/VIEWPORT/Sprite_TV").GetComponent<UISprite>();
         tvSpritePoint = _ROOT.Find("_OFFSET/CENTER/VIEWPORT/Sprite_Point").GetComponent<UISprite>();
         UIEventListener.Get(_ROOT.Find("_OFFSET/RIGHTTOP/_OFFSET/BTN_MSG").gameObject).onClick = ON_BTN_MSG_CLICKED_GAMEUI_HANDLER;
         UIEventListener.Get(_ROOT.Find("_OFFSET/LEFTTOP/BTN_PAUSE").gameObject).onClick = ON_BTN_PAUSE_CLICKED_GAMEUI_HANDLER;
 
         _ROOT.Find("_OFFSET/RIGHTTOP/_OFFSET/BTN_MSG").GetComponent<UISprite>().enabled = _GameServer != null && _GameServer.online;
         _SpritePing.enabled = _GameServer != null && _GameServer.online;
         _LabelPing.enabled = _GameServer != null && _GameServer.online;
         InitStatusLabel();
         _ROOT.Find("_OFFSET/RIGHT/BTN_NORVIEW").gameObject.SetActive(false);
         _ROOT.Find("_OFFSET/RIGHT/BTN_TURRETVIEW").gameObject.SetActive(false);
         tvSprite.enabled = true;
         tvSpritePoint.enabled = true;
     }
     /// <summary>
     /// Online shows the team scores and mode label; offline shows the single-player kill info
     /// instead. With no server it logs and leaves every label unchanged.
     /// </summary>
     private void InitStatusLabel()
     {
         if (_GameServer == null)
         {
             Debug.LogError("GameServer Is NULL!!!");
             return;
         }
         bool _isonline = _GameServer.online;
         _LabelGP1.gameObject.SetActive(_isonline);
         _LabelGP2.gameObject.SetActive(_isonline);
         _LabelGameMOde.gameObject.SetActive(_isonline);
         _LabelKillInfo.gameObject.SetActive(!_isonline);
     }
     /// <summary>
     /// Every click handler below returns without sending anything while onBtnClicked is unset; the
     /// message string tells the receiver which button was pressed.
     /// </summary>
     private void ON_BTN_EXIT_CLICKED_GAMEUI_HANDLER(GameObject _GO)
     {
         if (null == onBtnClicked)
         {
             Debug.LogError("onBtnClicked is mull");
             return;
         }
         onBtnClicked("MSG_NORMAL_EXIT", null);
     }
     private void ON_BTN_RETURN_CLICKED_GAMEUI_HANDLER(GameObject _GO)
     {
         if (null == onBtnClicked)
         {
             Debug.LogError("onBtnClicked is mull");
             return;
         }
         onBtnClicked("MSG_NORMAL_RETURN", null);
     }
     private void ON_BTN_RANK_CLICKED_GAMEUI_HANDLER(GameObject _GO)
     {
         if (null == onBtnClicked)
         {
             Debug.LogError("onBtnClicked is mull");
             return;
         }
         onBtnClicked("MSG_NORMAL_RANK", null);
     }
     public void UpdateMyMoney()
     {
         // Needs a non-null _GameServer with player data; shows the money followed by "$".
         _ROOT.Find("_OFFSET/RIGHTBOTTOM/_OFFSET/Label_MONEY").GetComponent<UILabel>().text = _GameServer.myPlyData.money.ToString() + "$";
     }
     private void ON_BTN_MSG_CLICKED_GAMEUI_HANDLER(GameObject _GO)
     {
         if (null == onBtnClicked)
         {
             Debug.LogError("onBtnClicked is mull");
             return;
         }
         onBtnClicked("MSG_NORMAL_MSG", null);
     }
     private void ON_BTN_PAUSE_CLICKED_GAMEUI_HANDLER(GameObject _GO)
     {
         if (null == onBtnClicked)
         {
             Debug.LogError("onBtnClicked is mull");
             return;
         }
         onBtnClicked("MSG_NORMAL_PAUSE", null);
     }
 
     private void ON_BTN_AURA_CLICKED_GAMEUI_HANDLER(GameObject _GO)
     {
         if (null == onBtnClicked)
         {
             Debug.LogError("onBtnClicked is mull");
             return;
         }
         // Passes the clicked button itself, so the receiver can tell which of the three aura
         // slots was used; the other handlers pass null.
         onBtnClicked("MSG_NORMAL_AURA", _GO);
     }
 
     /// <summary>
     /// Slots are named BTN_AURA1 to BTN_AURA3. Each is cleared to template -1 and count 0, with
     /// its icon and overlay hidden and its collider disabled so it cannot be clicked. Clearing the
     /// map lets the next UpdateMyAuras bind templates to slots again.
     /// </summary>
     public void ResetAuras()
     {
         for (int i = 1; i <= 3; ++i)
         {
             AuraInfo ai = _ROOT.Find("_OFFSET/RIGHTBOTTOM/_OFFSET/AURA/BTN_AURA" + i).GetComponent<AuraInfo>();
             ai.tmpl = -1;
             ai.num = 0;
             ai.transform.Find("Label_NUM").GetComponent<UILabel>().text = string.Empty;
             ai.transform.Find("ICON").GetComponent<UISprite>().spriteName = string.Empty;
             ai.transform.Find("ICON").GetComponent<UISprite>().enabled = false;
             ai.transform.Find("SpriteCull").GetComponent<UISprite>().enabled = false;
             ai.collider.enabled = false;
         }
         if (null != mAuras) { mAuras.Clear(); }
     }
 
     /// <summary>
     /// index is zero-based: index 0 updates BTN_AURA1. A template is bound to a slot only the
     /// first time it is seen; later calls with the same tmpl update that same button and ignore
     /// index.
     /// </summary>
     public void UpdateMyAuras(int index, int tmpl, int num, string icon)
     {
         if (null == mAuras) { mAuras = new Dictionary<int, AuraInfo>(); }
         if (false == mAuras.ContainsKey(tmpl))
         {
             AuraInfo ai = _ROOT.transform.Find("_OFFSET/RIGHTBOTTOM/_OFFSET/AURA/BTN_AURA" + (index+1)).GetComponent<AuraInfo>();
             mAuras.Add(tmpl, ai);
         }
 
         AuraInfo aura = null;
         // This lookup succeeds on every call, since the template was added above if it was
         // missing.
         if (true == mAuras.TryGetValue(tmpl, out aura))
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
     /// Starts a cooldown on each button bound to tmpl that is not already cooling; the cding flag
     /// keeps a second coroutine off the same button. mAuras must already exist, so UpdateMyAuras
     /// has to run first.
     /// </summary>
     public void startCDByItem(int tmpl, int secs = 30)
     {
         foreach (var item in mAuras.Values)
         {
             if (tmpl == item.tmpl)
             {
                 if (!item.cding)
                 {
                     item.cding = true;
                     StartCoroutine(startCD(item, secs));
                 }
             }
         }
     }
 
     /// <summary>
     /// The overlay fill rises from near 0 to timer/secs each frame. For secs 30 it reaches 0.5 at
     /// 15 s, and the last frame can go just above 1. With secs 0 the loop is skipped and the flag
     /// clears at once.
     /// </summary>
     private IEnumerator startCD(AuraInfo ai, int secs)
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
     /// Unit direction of the knob offset with its distance discarded; a zero offset stays zero.
     /// </summary>
     public Vector3 JoyPos { get { return localPos.normalized; } }
 
     private void ON_BTN_FIRE_CLICKED_GAMEUI_HANDLER(GameObject _GO)
     {
         if (null == onBtnClicked)
         {
             Debug.LogError("onBtnClicked is mull");
             return;
         }
 
         onBtnClicked("MSG_NORMAL_FIRE", null);
     }
 
     /// <summary>
     /// Hides the TV overlay before forwarding; TURRETVIEW enables it again.
     /// </summary>
     private void ON_BTN_NORVIEW_CLICKED_GAMEUI_HANDLER(GameObject _GO)
     {
         if (null == onBtnClicked)
         {
             Debug.LogError("onBtnClicked is mull");
             return;
         }
         tvSprite.enabled = false;
         onBtnClicked("MSG_NORMAL_NORVIEW", null);
     }
     /// <summary>
     /// Counts TELEVIEW clicks; whether the count is odd or even picks the view.
     /// </summary>
     private int ViewMode = 0;
 
     private void ON_BTN_TELEVIEW_CLICKED_GAMEUI_HANDLER(GameObject _GO) //第一视角－炮台视角
     {
         if (null == onBtnClicked)
         {
             Debug.LogError("onBtnClicked is mull");
             return;
         }
         // From 0, the first click makes 1 (odd) and selects the helmet view with the "telhover"
         // sprite; the second makes 2 and returns to the turret view.
         ViewMode++;
         if (ViewMode % 2 == 0)//炮台视角
         {
             _GO.transform.Find("Background").GetComponent<UISprite>().spriteName = "telnor";
             onBtnClicked("MSG_NORMAL_TURRETVIEW", null);
         }
         else//头盔视角
         {
             _GO.transform.Find("Background").GetComponent<UISprite>().spriteName = "telhover";
             onBtnClicked("MSG_NORMAL_TELEVIEW", null);
         }
     }
 
     private void ON_BTN_TURRETVIEW_CLICKED_GAMEUI_HANDLER(GameObject _GO)
     {
         if (null == onBtnClicked)
         {
             Debug.LogError("onBtnClicked is mull");
             return;
         }
         tvSprite.enabled = true;
         onBtnClicked("MSG_NORMAL_TURRETVIEW", null);
     }
 
     /// <summary>
     /// Zeroes the click count so the next TELEVIEW click selects the helmet view again. It then
     /// calls the turret handler with null, which that handler never reads, to re-enable the TV
     /// overlay and send the turret message.
     /// </summary>
     public void ResetViewMode()
     {
         ViewMode = 0;
         _ROOT.Find("_OFFSET/RIGHT/BTN_TELEVIEW/Background").GetComponent<UISprite>().spriteName = "telnor";
         ON_BTN_TURRETVIEW_CLICKED_GAMEUI_HANDLER(null);
     }
 
     /// <summary>
     /// Each call starts its own coroutine, so overlapping calls both write the fill and both raise
     /// onFireCDEnd.
     /// </summary>
     public void StartFireCD(float cdTime)
     {
         StartCoroutine(fireCD(cdTime));
     }
 
     /// <summary>
     /// The sprite is red while filling and green afterwards. With cdTime 0 the loop is skipped and
     /// onFireCDEnd runs immediately, inside the StartCoroutine call.
     /// </summary>
     private IEnumerator fireCD(float cdTime)
     {
         float timer = 0.0f;
         _FireCDSPrite.color = Color.red;
         while (timer < cdTime)
         {
             timer += Time.deltaTime;
             _FireCDSPrite.fillAmount = timer / cdTime;
             yield return 0;
         }
         //fire complete here
         if (null != onFireCDEnd)
         { onFireCDEnd(); }
         //fire complete here
         _FireCDSPrite.color = Color.green;
         yield return 0;
     }
 
     /// <summary>
     /// Reads the target's template through its GameData component; the HP line shows health over
     /// maxHealth without decimals.
     /// </summary>
     public void UpdateTargetStatue(Transform target)
     {
         GameData gd = target.GetComponent<GameData>();
         PlayerTmpl pt = gd.template;
         _StatueTran.Find("Label_DM").GetComponent<UILabel>().text = (pt.damage / pt.damage * 100.0f).ToString() + "%";
         _StatueTran.Find("Label_AM").GetComponent<UILabel>().text = (pt.armor / pt.armor * 100.0f).ToString() + "%";
         _StatueTran.Find("Label_HP").GetComponent<UILabel>().text = "[ff0000]" + pt.health.ToString("f0") + "[-]/[00ff00]" + pt.maxHealth.ToString("f0") + "[-]";
         // The bar fill is the health ratio; for example 75 of 150 gives 0.5.
         _StatueTran.Find("Sprite_HP").GetComponent<UISprite>().fillAmount = (pt.health / pt.maxHealth);
     }
 
     /// <summary>
     /// A main player on RED_PLAYER gets BLUE_PLAYER as the enemy layer; a player on any other
     /// layer gets RED_PLAYER.
     /// </summary>
     public void UpdateEnemyLayer()
     {
         int l = GameMaster.Instance.getMainPlayer().gameObject.layer == (int)GameLayer.RED_PLAYER ? (int)GameLayer.BLUE_PLAYER : (int)GameLayer.RED_PLAYER;
         enemyLayer = 1 << l;
     }
 
     /// <summary>
     /// Does nothing at all without a game server. Otherwise it updates ping when online, the
     /// crosshair state, and then touch input.
     /// </summary>
     void Update()
     {
         if (null == _GameServer) { return; }
         if (_GameServer.online)
         {
             _LabelPing.text = _GameServer.ping.ToString("f1");
 
             // Below 100 is green, 100 up to 400 is yellow, and 400 up to 2000 is red; for example
             // 250 gives yellow. At 2000 or more the sprite keeps its last name.
             if (_GameServer.ping >= 400f && _GameServer.ping < 2000f)
             {
                 _SpritePing.spriteName = "PingRed";
             }
             else
             {
                 if (_GameServer.ping >= 100f  && _GameServer.ping < 400f)
                 {
                     _SpritePing.spriteName = "PingYellow";
                 }
                 else
                 {
                     if (_GameServer.ping < 100f)
                     {
                         _SpritePing.spriteName = "PingGreen";
                     }
                 }
             }
         }
 
         // A ray through the exact screen center, up to 300 units, on the enemy mask only; a hit
         // switches the crosshair sprite.
         Ray ray = _MainCamera.ScreenPointToRay(_MainCamera.ViewportToScreenPoint(new Vector3(0.5f, 0.5f, 0)));
         RaycastHit thHit;
         if (Physics.Raycast(ray, out thHit, 300, enemyLayer))
         {
             tvSpritePoint.spriteName = "point_fire";
         }
         else
         {
             tvSpritePoint.spriteName = "pont_nor";
         }
 
         if (Input.touchCount <= 0)
         {
             return;
         }
         foreach (Touch _touch in Input.touches)
         {
             int _fingerId = _touch.fingerId;
             if (TouchPhase.Began == _touch.phase)
             {
                 // A new touch claims the joystick if it is free and the touch lands on the knob
                 // collider within 100 units. Otherwise it claims turret aiming if that is free
                 // and the touch is right of 30% of the screen width, which is x above 384 on a
                 // 1280-wide screen. Further touches get no role.
                 if (-1 == fingerId && true == _TouchColider.Raycast(_UICamera.ScreenPointToRay(_touch.position), out hit, 100.0f)) //拖动的手指
                 {
                     fingerId = _fingerId;
                 }
                 else if (-1 == finger2Id && fingerId != _fingerId) //控制炮台的方向的手指
                 {
                     if (_touch.position.x > Screen.width * 0.3f)
                     {
                         finger2Id = _fingerId;
                     }
                 }
             }
             else if (TouchPhase.Moved == _touch.phase)
             {
                 if (_fingerId == fingerId)
                 {
                     // The knob jumps to the finger's world point and is read back in local space.
                     // If it is past the radius it is scaled back; for example a local offset of
                     // (30,40,0) has length 50 and becomes (21,28,0).
                     Vector3 _pos = _UICamera.ScreenToWorldPoint(_touch.position);
                     _TouchColider.transform.position = _pos;
                     _pos = _TouchColider.transform.localPosition;
                     float _dis = _pos.magnitude;
                     if (_dis > radius)
                     {
                         _TouchColider.transform.localPosition = _pos / _pos.magnitude * radius;
                     }
                     localPos = _TouchColider.transform.localPosition;
                 }
                 else if (_fingerId == finger2Id)
                 {
                     // The turret finger's per-frame screen movement goes to the main player's
                     // FireCtrl.
                     GameMaster.Instance.getMainPlayer().GetComponent<FireCtrl>().adjustRoatation(_touch.deltaPosition);
                 }
             }
             else if (TouchPhase.Ended == _touch.phase || TouchPhase.Canceled == _touch.phase)
             {
                 // Releasing the joystick finger recenters the knob and zeroes localPos, so JoyPos
                 // and LateUpdate stop at once; releasing the turret finger just frees that role.
                 bool bJoystickFinger = fingerId == _fingerId;
                 if (bJoystickFinger)
                 {
                     _TouchColider.transform.localPosition = Vector3.zero;
                     localPos = Vector3.zero;
                     fingerId = -1;
                 }
                 else if (finger2Id == _fingerId)
                 {
                     finger2Id = -1;
                 }
                 // Any lift that is not the joystick finger and ends normally (not Canceled)
                 // counts as a tap. It raycasts up to 3000 units on the LOD1 layer, and a hit
                 // whose tag starts with "Landmine" is passed to GameMaster.
                 if (!bJoystickFinger && TouchPhase.Ended == _touch.phase)
                 {
                     Ray pressRay = _MainCamera.ScreenPointToRay(_touch.position);
                     RaycastHit hitt;
                     if (true == Physics.Raycast(pressRay.origin, pressRay.direction, out hitt, 3000f, 1 << LayerMask.NameToLayer("LOD1")))
                     {
                         if (hitt.transform.tag.StartsWith("Landmine"))
                         {
                             GameMaster.Instance.onClickLandmine(hitt.transform);
                         }
                     }
                 }
             }
         }
     }
     /// <summary>
     /// While the knob is off center, the frame spins 15 degrees per second around its z axis: a
     /// positive angle when the knob is left of center, and a negative angle otherwise, including
     /// when x is exactly 0.
     /// </summary>
     private void LateUpdate()
     {
         if (Vector3.zero == localPos) { return; }
         _JoyStickFrameTr.Rotate(Vector3.forward * 15.0f * Time.deltaTime * (localPos.x < 0 ? 1 : -1));
     }
 
 }
