/*
 * Routes in-game events and UI button presses for a match to the HUD controllers, chat windows and
 * rank list. Start points every controller's button delegate at onBtnClicked, which maps string
 * names to panel changes or GameMaster calls. ShowUI hides all panels before showing one. Game
 * events such as joins, kills, chat and timers each post a line to both the rich message frame and
 * the chat system, and update scores. Settings are read into the option panel at start and written
 * back when the settings panel closes.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Panels ShowUI can switch to; only NORMAL, OPTION, PAUSE, RANKLIST and DEAD show anything, and
/// any other value leaves every panel hidden.
/// </summary>
public enum G_UI
{
	IDLE,
	NORMAL,
	OPTION,
	RANKLIST,
	PAUSE,
	SHOP,
	TEAM,
	END,
	QUIT,
	CONNECT,
	DEAD,
};

public class GameUI : BaseMono
{
	// sounds
	public AudioSource cdOverSound;
	public AudioSource reliveSound;
	public AudioSource endSound;

	public GameServer gameServer;

	// 富文本框
	protected RichMsgFrame mRichMsgFrame;

	protected Transform mMainPlayer;
	/// <summary>
	/// Copied from GameMaster in onGameInited; turns on local kill counting and kill rewards in
	/// onPlayerKillDeath and turns off the avatar checks in onMyItemsChanged.
	/// </summary>
	protected bool singleGame;

	/// <summary>
	/// Holds the last value passed to ShowUI, even one that shows no panel.
	/// </summary>
	public G_UI curSelectUI;

	void Start()
	{
		// All panels send their button names to one handler, so a name acts the same whichever
		// panel raised it.
		ChatSysController.i.onBtnClicked = new Controller.OnBtnClickd(onBtnClicked);
		NormalUIController.i.onBtnClicked = new Controller.OnBtnClickd(onBtnClicked);
		PauseUIController.i.onBtnClicked = new Controller.OnBtnClickd(onBtnClicked);
		OptionController.i.onBtnClicked = new Controller.OnBtnClickd(onBtnClicked);
		RankListUIController.i.onBtnClicked = new Controller.OnBtnClickd(onBtnClicked);
		DeadUIController.i.onBtnClicked = new Controller.OnBtnClickd(onBtnClicked);
		NormalUIController.i.onFireCDEnd = new NormalUIController.OnFireCDEnd(onFireCDEnd);

		// Message handlers write to this frame, so they need Start to have run first.
		mRichMsgFrame = new RichMsgFrame();
		mRichMsgFrame.visible = true;
		mRichMsgFrame.onBtnClicked += delegate(string btnName) { onBtnClicked(btnName); };

		mMainPlayer = null;

		InitMusic();
	}

	void InitMusic()
	{
		// Reads the stored settings, copies them into the option panel and starts music and sound
		// with them; SaveCFG runs the same mapping in the other direction.
		ConfigParser cfg = GameServer.i.cfg;
		cfg.read();

		///声音图标显示加载
		OptionController.i.bOpenMusic = cfg.bOpenMusic;
		OptionController.i.bOpenSound = cfg.bOpenSound;

		OptionController.i.bshowPlayerName = cfg.teamName;
		OptionController.i.musicvolumn = cfg.musicVolume;
		OptionController.i.soundvolumn = cfg.soundVolume;
		OptionController.i.lodfactor = cfg.lodfactor;

		///声音开关
		AudioListener.volume = cfg.musicVolume;

		SMusicController.PlayMusic(cfg.bOpenMusic, cfg.musicVolume, 0, true, 0, false);
		SMusicController.PlaySound(cfg.bOpenSound, cfg.soundVolume, 0, false, 0, false);
	}

	void SaveCFG()
	{
		// Called when the settings panel closes: copies the panel's values into the config, writes
		// it, then restarts music and sound so the new switches and volumes apply at once.
		ConfigParser cfg = gameServer.cfg;

		cfg.bOpenMusic = OptionController.i.bOpenMusic;
		cfg.bOpenSound = OptionController.i.bOpenSound;
		cfg.teamName = OptionController.i.bshowPlayerName;
		cfg.musicVolume = OptionController.i.musicvolumn;
		cfg.soundVolume = OptionController.i.soundvolumn;
		cfg.lodfactor = OptionController.i.lodfactor;
		cfg.write();

		SMusicController.PlayMusic(cfg.bOpenMusic, cfg.musicVolume, 0, true, 0, false);
		SMusicController.PlaySound(cfg.bOpenSound, cfg.soundVolume, 0, false, 0, false);
	}

	void Update()
	{
		if (gameServer == null)
			return;
	}

	public void onNetDataChanged()
	{
		NormalUIController.i.UpdateMyMoney();
	}

	public void onMyItemsChanged()
	{
		// Rebuilds the aura bar from scratch on every change, then, outside single games, makes
		// sure a mesh and a skin are equipped and the avatar matches them.
		NormalUIController.i.ResetAuras();
		int auraC = 0;
		int mesh = -1;
		int skin = -1;
		for (int i = 0; i < gameServer.slots.Count; ++i)
		{
			Slot s = gameServer.slots[i] as Slot;
			PropData pd = DataMgr.prop(s.tmpl);
			// At most three auras are shown, in slot order at indices 0, 1 and 2; a fourth used
			// aura is not displayed.
			if (s.used && (pd.type.Equals("aura")) && (auraC < 3))
				NormalUIController.i.UpdateMyAuras(auraC++, s.tmpl, s.num, pd.icon);
			// With several used mesh or skin slots, the last one in slot order wins.
			if (s.used)
			{
				if (pd.type.Equals("mesh"))
					mesh = s.tmpl;
				else if (pd.type.Equals("skin"))
					skin = s.tmpl;
			}
		}
		if (!singleGame)
		{
			// When no used slot is a mesh or a skin, equipItem is called with the fixed template
			// 1000 or 2000 and -1.
			if (mesh == -1)
				gameServer.equipItem(1000, -1);
			if (skin == -1)
				gameServer.equipItem(2000, -1);
			bool avatarChanged = (mesh != gameServer.myPlyData.tmpl.meshID || skin != gameServer.myPlyData.tmpl.skinID);
			// changeAvatar is sent only when both parts were found and at least one differs from
			// the player's current template, so an unchanged avatar is not resent.
			if (mesh != -1 && skin != -1 && avatarChanged)
			{
				gameServer.changeAvatar(mesh, skin);

				return;
			}
		}
	}

	public void setMainPlayer(Transform p)
	{
		mMainPlayer = p;
	}

	// UI based operation
	public void onPlayerJoined(int id, string name, int k, int d, int team, string ctry)
	{
		RankListUIController.i.UpdatePlayerInfo(id, name, k, d, team, ctry);

		// Each event is posted twice: a segmented string for the rich frame and a plain string for
		// the chat system.
		mRichMsgFrame.addFormatedStr(string.Format("1:{0}|0:[|0:{1}|0:{2}", ctry, name, gameServer.lan.str("] Joined Game.")));
		ChatSysController.i.addMessage(
			string.Format("{0}[{1}]{2}", ctry, name, DataMgr.lan.str("] Joined Game.")),
			CHATMSG_TYPE.MSG_WHITE);
	}

	public void onPlayerExited(int id, string name, string ctry)
	{
		RankListUIController.i.removeScoreItem(id);

		mRichMsgFrame.addFormatedStr(string.Format("1:{0}|0:[|0:{1}|0:{2}", ctry, name, gameServer.lan.str("] Left Game.")));
		ChatSysController.i.addMessage(
			string.Format("{0}[{1}]{2}", ctry, name, DataMgr.lan.str("] Left Game.")),
			CHATMSG_TYPE.MSG_WHITE);

		// If the leaving player was the private chat target, the target id is reset to 0.
		if (mRichMsgFrame.chatTarget.id == id)
			mRichMsgFrame.chatTarget.id = 0;
	}

	public void onChatTarMiss(ChatTarget ct)
	{
		mRichMsgFrame.addMessage("[", ct.name, gameServer.lan.str("] can't be found."), Color.white);
		ChatSysController.i.addMessage(
			string.Format("[{0}]{1}", ct.name, DataMgr.lan.str("] can't be found.")),
			CHATMSG_TYPE.MSG_WHITE);
	}

	public void receChatMsg(string send, string tar, string msg)
	{
		// An empty sender marks the local player's own message, shown as "You said"; an empty
		// target marks a message to everyone.
		if (send.Length <= 0)
		{
			if (tar.Length <= 0) // to: all | from: system
			{
				mRichMsgFrame.addMessage(gameServer.lan.str("You said:"), msg, Color.white);
				ChatSysController.i.addMessage(string.Format("{0}{1}", DataMgr.lan.str("You said:"), msg), CHATMSG_TYPE.MSG_WHITE);
			}
			else // to: target | from: system
			{
				mRichMsgFrame.addMessage(gameServer.lan.str("You said to ["), tar, "]:", msg, Color.white);
				ChatSysController.i.addMessage(string.Format("{0}{1}]:{2}", DataMgr.lan.str("You said to ["), tar, msg), CHATMSG_TYPE.MSG_WHITE);
			}
		}
		else
		{
			// A message from another player to someone other than the local player matches neither
			// branch and is dropped.
			if (tar.Length <= 0) //  to: all | from: other
			{
				mRichMsgFrame.addMessage("[", send, gameServer.lan.str("] said:"), msg, Color.white);
				ChatSysController.i.addMessage(string.Format("[{0}{1}", send, DataMgr.lan.str("] said:") + msg), CHATMSG_TYPE.MSG_WHITE);
			}
			else if (tar == gameServer.myPlyData.name) // to: self | from: other
			{
				mRichMsgFrame.addMessage("[", send, gameServer.lan.str("] said to you:"), msg, Color.white);
				ChatSysController.i.addMessage(string.Format("[{0}{1}", send, DataMgr.lan.str("] said to you:") + msg), CHATMSG_TYPE.MSG_WHITE);
			}
		}
	}

	public void onNeedTeamBalance(float sec)
	{
		// Any value of one second or more is announced as a countdown rounded by the f0 format, so
		// 4.6 shows as 5; anything below 1 is reported as a cancel.
		if (sec >= 1)
		{
			mRichMsgFrame.addMessage(gameServer.lan.str("Team Balance will start in ") + sec.ToString("f0") + "s", Color.yellow);
			ChatSysController.i.addMessage(DataMgr.lan.str("Team Balance will start in ") + sec.ToString("f0"), CHATMSG_TYPE.NSG_YELLOW);
		}
		else
		{
			mRichMsgFrame.addMessage(gameServer.lan.str("Team Balance canceled"), Color.yellow);
			ChatSysController.i.addMessage(DataMgr.lan.str("Team Balance canceled"), CHATMSG_TYPE.NSG_YELLOW);
		}
	}

	public void onTeamBalanced(int id, string name)
	{
		mRichMsgFrame.addMessage(gameServer.lan.str("Team Balanced") + ":[", name, "]", Color.yellow);
		ChatSysController.i.addMessage(DataMgr.lan.str("Team Balanced") + ":[" + name + "]", CHATMSG_TYPE.NSG_YELLOW);
	}

	public void onSetLandmine(GameMaster.Player p)
	{
		if (p.id == gameServer.myPlyData.id)
		{
			mRichMsgFrame.addMessage(gameServer.lan.str("Your have plant a landmine."), Color.blue);
			ChatSysController.i.addMessage(DataMgr.lan.str("Your have plant a landmine."), CHATMSG_TYPE.MSG_BLUE);
		}
		else
		{
			mRichMsgFrame.addMessage("[", p.name, gameServer.lan.str("] has plant a landmine."), Color.white);
			ChatSysController.i.addMessage(string.Format("[{0}{1}", p.name, DataMgr.lan.str("] has plant a landmine.")), CHATMSG_TYPE.MSG_WHITE);
		}
	}

	public void onPlyKillDeathByLM(GameMaster.Player k, GameMaster.Player d)
	{
		// The killer gets a kill only when known and not the victim, so a death by one's own mine
		// counts just a death; the victim always gets a death.
		if (k != null && k.id != d.id)
			RankListUIController.i.UpdatePlayerInfo(k.id, k.name, 1, 0, k.teamid, k.ctry);
		RankListUIController.i.UpdatePlayerInfo(d.id, d.name, 0, 1, d.teamid, d.ctry);

		// A null killer means a mine with no known owner; only the victim's side is reported.
		if (k == null)
		{
			if (d.id == gameServer.myPlyData.id)
			{
				mRichMsgFrame.addMessage(gameServer.lan.str("Your tank is destroyed by a landmine."), Color.red);
				ChatSysController.i.addMessage(DataMgr.lan.str("Your tank is destroyed by a landmine."), CHATMSG_TYPE.MSG_RED);
			}
			else
			{
				mRichMsgFrame.addMessage("[", d.name, gameServer.lan.str("] is destroyed by a landmine."), Color.white);
				ChatSysController.i.addMessage(string.Format("[{0}{1}", d.name, DataMgr.lan.str("] is destroyed by a landmine.")), CHATMSG_TYPE.MSG_WHITE);
			}
			return;
		}

		if (k.id == gameServer.myPlyData.id)
		{
			if (k.id == d.id)
			{
				mRichMsgFrame.addMessage(gameServer.lan.str("Your tank is destroyed by your landmine."), Color.red);
				ChatSysController.i.addMessage(DataMgr.lan.str("Your tank is destroyed by your landmine."), CHATMSG_TYPE.MSG_RED);
			}
			else
			{
				mRichMsgFrame.addMessage("[", d.name, gameServer.lan.str("] is destroyed by your landmine."), Color.green);
				ChatSysController.i.addMessage(string.Format("[{0}{1}", d.name, DataMgr.lan.str("] is destroyed by your landmine.")), CHATMSG_TYPE.MSG_GREEN);
			}
		}
		else if (d.id == gameServer.myPlyData.id)
		{
			mRichMsgFrame.addMessage("[", k.name, gameServer.lan.str("]'s landmine destroyed your tank."), Color.red);
			ChatSysController.i.addMessage(string.Format("[{0}{1}", k.name, DataMgr.lan.str("]'s landmine destroyed your tank.")), CHATMSG_TYPE.MSG_RED);
		}
		else
		{
			mRichMsgFrame.addMessage("[", d.name, gameServer.lan.str("] is destroyed by ["), k.name, gameServer.lan.str("]'s landmine."), Color.white);
			ChatSysController.i.addMessage(string.Format("[{0}{1}{2}{3}", d.name, DataMgr.lan.str("] is destroyed by ["), k.name, DataMgr.lan.str("]'s landmine.")), CHATMSG_TYPE.MSG_WHITE);
		}
	}

	public void onShowKillInfo(GameMaster.Player k, int num, int mny)
	{
		// Single kills by other players are not reported; a single kill by the local player only
		// shows the money award, and only when online.
		if (k.id != gameServer.myPlyData.id && num <= 1)
		{
			return;
		}

		if (num <= 1)
		{
			if (gameServer.online)
			{
				mRichMsgFrame.addMessage(gameServer.lan.str("You got $1").Replace("$1", "$" + mny));
				ChatSysController.i.addMessage(DataMgr.lan.str("You got $1").Replace("$1", "$" + mny), CHATMSG_TYPE.MSG_WHITE);
				NormalUIController.i.ShowMsg("+" + mny.ToString() + "$", MSG_SIZE.NORMAL, MSG_TYPE.NOALPHA, COLOR.GREEN);
			}

			return;
		}

		// Multi-kills are announced for anyone, green for the local player and blue for others;
		// for num 3 and mny 150 the line carries 3 and, online, 150.
		Color c = (k.id != gameServer.myPlyData.id) ? Color.blue : Color.green;

		if (gameServer.online)
		{
			mRichMsgFrame.addFormatedStr(
				"1:" + k.ctry +
				"|0:[|0:" + k.name +
				"|0:" + gameServer.lan.str("] destroyed1shot ") +
				num +
				gameServer.lan.str("tanksinoneshot,got$") +
				mny,
				c);
		}
		else
		{
			mRichMsgFrame.addFormatedStr(
				"1:" + k.ctry +
				"|0:[|0:" + k.name +
				"|0:" + gameServer.lan.str("] destroyed1shot ") +
				num +
				gameServer.lan.str("tanksinoneshot"),
				c);
		}
	}

	public void onPlayerKillDeath(int killerId, int deadId, string killerName, string deadName, int killerTeam, int deadTeam, string killerCtry, string deadCtry)
	{
		// Outside win mode 2 a team kill is only announced and returns early, so neither rank list
		// nor team counters change; other kills add one to team 1 or team 2.
		if (GameMaster.Instance.winMode != 2)
		{
			if (killerTeam == deadTeam)
			{
				mRichMsgFrame.addMessage("[", killerName, gameServer.lan.str("] kill a teammate."), Color.white);
				ChatSysController.i.addMessage("[" + killerName + DataMgr.lan.str("] kill a teammate."), CHATMSG_TYPE.MSG_WHITE);
				return;
			}
			if (killerTeam == 1)
				NormalUIController.i.kills1++;
			else if (killerTeam == 2)
				NormalUIController.i.kills2++;
			NormalUIController.i.UpdateGameInfo();
		}

		// In single games the first counter tracks the local player's kills on a positive team and
		// the second counter takes every other kill.
		if (singleGame)
		{
			if (killerId == gameServer.myPlyData.id && (killerTeam > 0))
				NormalUIController.i.kills1++;
			else
				NormalUIController.i.kills2++;
			NormalUIController.i.UpdateGameInfo();
		}

		RankListUIController.i.UpdatePlayerInfo(killerId, killerName, 1, 0, killerTeam, killerCtry);
		RankListUIController.i.UpdatePlayerInfo(deadId, deadName, 0, 1, deadTeam, deadCtry);
		if (killerId == gameServer.myPlyData.id)
		{
			// Kill rewards are added only in single games, and only for the local player on a
			// positive team.
			if (singleGame && killerTeam > 0)
				UpdateMyKillInfo(deadId);
			mRichMsgFrame.addMessage(gameServer.lan.str("You destroyed ["), deadName, "]", Color.green);
			ChatSysController.i.addMessage(DataMgr.lan.str("You destroyed [") + deadName + "]", CHATMSG_TYPE.MSG_GREEN);
		}
		else
		{
			mRichMsgFrame.addMessage("[", killerName, gameServer.lan.str("] destroyed ["), deadName, "]", Color.white);
			ChatSysController.i.addMessage("[" + killerName + DataMgr.lan.str("] destroyed [") + deadName + "]", CHATMSG_TYPE.MSG_WHITE);
		}
	}

	private void UpdateMyKillInfo(int eId)
	{
		// Adds one kill plus the enemy's coin and score to the shared kill record, and its health
		// as experience; an enemy with coin 10, score 50 and health 200 adds those three amounts.
		// An unknown id is logged and ignored.
		garvoTia.PreDefine.Enemy enemy = SingleMaster.GetEnemyInfo(eId);
		if (enemy == null)
		{
			Debug.Log("ENEMY id = " + eId + "\tNO EXISTS!");
			return;
		}

		KillInfo info = SingleMaster.i.mKillInfo;

		info.kills++;
		info.coin += enemy.coin;
		info.score += enemy.score;
		info.exp += enemy.health;
	}

	public void actionBarCD(int tmpl)
	{
		NormalUIController.i.startCDByItem(tmpl, 30);
	}

	public void showCtrlPanel(bool b)
	{
		// True switches to the death panel after resetting the view mode; false returns to the
		// normal HUD and plays the relive sound if that source is enabled.
		if (b)
		{
			NormalUIController.i.ResetViewMode();
			ShowUI(G_UI.DEAD);
			NormalUIController.i.ShowMsg(DataMgr.lan.str("Your tank has been destroyed!"), MSG_SIZE.NORMAL, MSG_TYPE.NOALPHA, COLOR.RED);
		}
		else
		{
			ShowUI(G_UI.NORMAL);
			NormalUIController.i.ShowMsg(DataMgr.lan.str("You get a new tank!"), MSG_SIZE.NORMAL, MSG_TYPE.NOALPHA, COLOR.RED);
			if (reliveSound.enabled)
			{
				reliveSound.Play();
			}
		}
	}

	public void addMessage(string t)
	{
		// Nothing is posted while the rich frame is hidden or the text is empty.
		if (mRichMsgFrame.visible && t.Length > 0)
		{
			mRichMsgFrame.addMessage(t);
			ChatSysController.i.addMessage(t, CHATMSG_TYPE.MSG_WHITE);
		}
	}

	public void addMessage(string t, Color col)
	{
		if (mRichMsgFrame.visible && t.Length > 0)
		{
			mRichMsgFrame.addMessage(t, col);
			// The colour only reaches the rich frame; the chat system always gets white.
			ChatSysController.i.addMessage(t, CHATMSG_TYPE.MSG_WHITE);
		}
	}

	public void addNotify(string t)
	{
		if (t.Length > 0)
		{
			NormalUIController.i.ShowMsg(t, MSG_SIZE.NORMAL, MSG_TYPE.NORMAL, COLOR.RED);
		}
	}

	public void onMMapBtnClicked()
	{
		mRichMsgFrame.chatShow = !mRichMsgFrame.chatShow;
	}

	public void onPauseBtnClicked()
	{
		OptionController.i.Show();
	}

	public void onShopBtnClicked()
	{
	}

	public void onGameInited()
	{
		// Sets gameServer, the frame's language table and singleGame from GameMaster; handlers
		// that read these rely on this having run.
		setMainPlayer(GameMaster.Instance.getMainPlayer());
		gameServer = GameMaster.Instance.gameServer;
		mRichMsgFrame.lan = gameServer.lan;
		NormalUIController.i.ShowMsg(DataMgr.lan.str("Waiting..."), MSG_SIZE.MIDDLE, MSG_TYPE.NOALPHA, COLOR.WHITE);
		singleGame = GameMaster.Instance.singleGame;

		GameMaster.Instance.refreshCharNames();
	}

	public void onGameStarted(int mode, int k1, int k2, int mk, float tl)
	{
		if (mMainPlayer != null)
		{
			GameData gameData = mMainPlayer.GetComponent<GameData>();
		}
		NormalUIController.i.UpdateGameMode(mode);

		// Scores and the kill limit are set before UpdateGameInfo so the HUD redraws with them.
		NormalUIController.i.kills1 = k1;
		NormalUIController.i.kills2 = k2;
		NormalUIController.i.maxKill = mk;
		NormalUIController.i.UpdateGameInfo();

		NormalUIController.i.timeLeft = tl;

		NormalUIController.i.ShowMsg(DataMgr.lan.str("Game Start"), MSG_SIZE.BIG, MSG_TYPE.NORMAL, COLOR.WHITE);
	}

	public void onGameDrop()
	{
		NormalUIController.i.UpdateGameMode(100);
	}

	public void onGameInfoUpdate(float tl)
	{
		// Negative time left is clamped to 0 before the timer redraws.
		NormalUIController.i.timeLeft = (tl <= 0) ? 0 : tl;
		NormalUIController.i.UpdateTimer();
	}

	public void onQuitRoom()
	{
		NormalUIController.i.UpdateGameMode(4);
		NormalUIController.i.timeLeft = 0;
		NormalUIController.i.ShowMsg(DataMgr.lan.str("Disconnected from room"), MSG_SIZE.MIDDLE, MSG_TYPE.NOALPHA, COLOR.WHITE);
	}

	public void onGameOver(string str)
	{
		// ShowUI turns the HUD, chat and minimap camera on, and the next lines turn chat and the
		// camera back off, so this order must stay.
		ShowUI(G_UI.NORMAL);
		ChatSysController.i.Hide();
		NormalUIController.i.UpdateGameMode(4);
		NormalUIController.i.timeLeft = 0;
		NormalUIController.i.ShowMsg(DataMgr.lan.str("Round Over"), MSG_SIZE.MIDDLE, MSG_TYPE.NOALPHA, COLOR.WHITE);
		_MiniCamera.enabled = false;
	}

	public void onConnectionLost()
	{
		NormalUIController.i.UpdateGameMode(3);
		NormalUIController.i.ShowMsg(DataMgr.lan.str("Connection Lost"), MSG_SIZE.MIDDLE, MSG_TYPE.NOALPHA, COLOR.WHITE);
	}

	public void onUpdateStatue(Transform ts)
	{
		GameData gd = ts.GetComponent<GameData>();
		NormalUIController.i.UpdateTargetStatue(ts);
	}

	public void onActionBtn(int tmpl)
	{
		// Action bar use is refused with a message until GameMaster reports the game started.
		if (!GameMaster.Instance.isGameStarted())
		{
			NormalUIController.i.ShowMsg(DataMgr.lan.str("Game Not Started Yet"), MSG_SIZE.MIDDLE, MSG_TYPE.NORMAL, COLOR.WHITE);
			return;
		}
		GameMaster.Instance.onActionBarClicked(tmpl);
	}

	public void onSelfDCountChanged(int d)
	{
		DeadUIController.i._DCount = d;
	}

	public void onCDEnd(TimerBar tb)
	{
		Debug.Log("onCDEnd");
		// The sound plays only while its AudioSource is enabled, which EnableAudio controls.
		if (cdOverSound.enabled)
		{
			cdOverSound.Play();
		}
	}
	public void onFireCDEnd()
	{
		Debug.Log("onCDEnd");
		if (cdOverSound.enabled)
		{
			cdOverSound.Play();
		}
	}

	void ShowUI(G_UI ui)
	{
		// Every panel, chat included, is hidden first, so each call leaves only the chosen panel
		// visible, plus chat for NORMAL; the minimap camera runs only on the normal HUD.
		curSelectUI = ui;
		HideAllUI();
		if (ui == G_UI.NORMAL)
			_MiniCamera.enabled = true;
		else
			_MiniCamera.enabled = false;

		if (ui == G_UI.NORMAL)
		{
			NormalUIController.i.Show();
			ChatSysController.i.Show();
		}
		else if (ui == G_UI.OPTION)
		{
			OptionController.i.Show();
			ChatSysController.i.Hide();
		}
		else if (ui == G_UI.PAUSE)
		{
			PauseUIController.i.Show();
			ChatSysController.i.Hide();
		}
		else if (ui == G_UI.RANKLIST)
		{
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
		NormalUIController.i.Hide();
		OptionController.i.Hide();
		PauseUIController.i.Hide();
		RankListUIController.i.Hide();
		DeadUIController.i.Hide();
		ChatSysController.i.Hide();
	}

	public void onBtnClicked(string message, object obj = null)
	{
		// The text before the last underscore picks the case, so MSG_NORMAL_PAUSE gives MSG_NORMAL
		// and MSG_RANKLIST_CLOSE gives MSG_RANKLIST; a name with no underscore is used whole.
		// Names such as ScoreFrame_Closed fall to default and are handled by the chain below,
		// which runs for every message.
		int separator = message.LastIndexOf("_");
		string headerName = separator >= 0 ? message.Substring(0, separator) : message;
		switch (headerName)
		{
			case "MSG_NORMAL":
				if ("MSG_NORMAL_MSG" == message)
				{

				}
				else if ("MSG_NORMAL_PAUSE" == message)
				{
					ShowUI(G_UI.PAUSE);
				}
				else if ("MSG_NORMAL_AURA" == message)
				{
					// An aura button must pass its GameObject as obj; an aura still cooling down
					// ignores the press.
					AuraInfo ai = (obj as GameObject).GetComponent<AuraInfo>();
					if (!ai.cding)
						onActionBtn(ai.tmpl);
				}
				else if ("MSG_NORMAL_FIRE" == message)
				{
					// Firing is skipped while the weapon cools down; otherwise it fires and the
					// HUD starts its fire cooldown with the weapon's time.
					FireCtrl fc = mMainPlayer.GetComponent<FireCtrl>();
					if (fc.cding())
						return;

					fc.autoFire(Vector3.zero);
					NormalUIController.i.StartFireCD(fc.fireCDTime);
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
					GameMaster.Instance.returnRoomList();
				}
				else if ("MSG_NORMAL_RANK" == message)
				{
					ShowUI(G_UI.RANKLIST);
				}
				break;
			case "MSG_PAUSE":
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
					GameMaster.Instance.returnRoomList();
				}
				else if ("MSG_PAUSE_RESUME" == message)
				{
					ShowUI(G_UI.NORMAL);
				}
				break;
			case "MSG_DEAD":
				if ("MSG_DEAD_ARROWLEFT" == message)
					GameMaster.Instance.toggleWatchedPlayer(false);
				else if ("MSG_DEAD_ARROWRIGHT" == message)
					GameMaster.Instance.toggleWatchedPlayer(true);
				else if ("MSG_DEAD_RELIVE" == message)
				{
					GameMaster.Instance.reqMoneyRelive();
				}
				break;
			case "MSG_RANKLIST":
				if ("MSG_RANKLIST_CLOSE" == message)
				{
					// Closing the rank list goes back to the HUD after the game has ended and to
					// the pause menu during play.
					if (GameMaster.Instance.isGameEnded())
						ShowUI(G_UI.NORMAL);
					else
						ShowUI(G_UI.PAUSE);
				}
				break;
			case "MSG_SETTING":
				if ("MSG_SETTING_CLOSE" == message)
				{
					// Settings are saved before the pause menu reappears.
					SaveCFG();
					ShowUI(G_UI.PAUSE);
				}
				break;
			default:
				break;
		}


		if (message == "ScoreFrame_Closed")
		{
			if (GameMaster.Instance.isGameEnded())
				GameMaster.Instance.returnRoomList();
		}
		else if (message == "OptionMenu_ExitGame")
		{
			GameMaster.Instance.returnRoomList();
		}
		else if(message == "CtrlPanel_Prev")
		{
			GameMaster.Instance.toggleWatchedPlayer(false);
		}
		else if(message == "CtrlPanel_Next")
		{
			GameMaster.Instance.toggleWatchedPlayer(true);
		}
		else if (message == "OptionMenu_ShowRank")
		{
		}
		else if (message == "OptionMenu_Resume")
		{
			if (mMainPlayer != null)
			{
				GameData gameData = mMainPlayer.GetComponent<GameData>();
			}
			GameMaster.Instance.refreshCharNames();
		}
		else if (message == "OptionMenu_Option")
		{
			// Option applies the stored volume and LOD factor to the engine; Back copies the
			// engine's current values into the config and writes it.
			AudioListener.volume = gameServer.cfg.soundVolume;
			LodChecker.factor = gameServer.cfg.lodfactor;
		}
		else if (message == "OptionMenu_Back")
		{
			gameServer.cfg.soundVolume = AudioListener.volume;
			gameServer.cfg.lodfactor = LodChecker.factor;
			gameServer.cfg.write();
		}
		else if (message == "ConnectionLost")
		{
			Application.LoadLevel("Garage_Muti");
		}

		else if (message == "RoundOver_ShowRank")
		{
		}
		else if (message == "RoundOver")
		{
			GameMaster.Instance.returnRoomList();
		}
		else if (message == "ChatBox_Send")
		{
			// Empty chat text is not sent.
			if (mRichMsgFrame.chatMsg.Length <= 0)
				return;
			GameMaster.Instance.sendChatMessage(mRichMsgFrame.chatTarget, mRichMsgFrame.chatMsg);
		}
		else if (message == "ChatBox_Next")
		{
			// The target is passed by reference so GameMaster can replace it inside the frame.
			GameMaster.Instance.nextChatTarget(ref mRichMsgFrame.chatTarget);
		}
		else if (message == "money_relive")
		{
			GameMaster.Instance.reqMoneyRelive();
		}
	}

	void EnableAudio(bool bTrue)
	{
		// Switches both sound sources on or off, logging an error for each one that is unassigned
		// instead of throwing.
		if (null == cdOverSound)
		{
			Debug.LogError(this.name + "'s cdOverSound is null");
		}
		else
		{
			cdOverSound.enabled = bTrue;
		}
		if (null == reliveSound)
		{
			Debug.LogError(this.name + "'s reliveSound is null");
		}
		else
		{
			reliveSound.enabled = bTrue;
		}
	}
}
