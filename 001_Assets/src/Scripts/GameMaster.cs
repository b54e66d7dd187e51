using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using garvoTia.PreDefine;

[AddComponentMenu("TankLogic/GameMaster")]
public class GameMaster : BaseMono
{
	public class Player
	{
		public int id;
		public int teamid;
		public string name	= string.Empty;
		public Transform ts	= null;
		public int kills	= 0;
		public int death	= 0;
		public int dCount   = 0;
		public string ctry	= "zz";
		public int meshID	= 1000;
		public int skinID	= 2000;
		public int rank     = 1;
	}
	
	public static GameMaster Instance = null;
	
	public bool singleGame	= true;

	public int maxBotNumber = 1;
	public int maxEnemyKill = 60;
	private float maxGameTime = 600.0f;

	public int winMode		= 1;

	private GameUI gameUI;
    private GameUI _GameUI
    {
        get
        {
            if (null == gameUI)
            {
                gameUI = _MainCamera.GetComponent<GameUI>();
            }
            return gameUI;
        }
    }

    public GameServer gameServer;
	public int singleGameHardLevel = 0;
		
	public Transform RoadPoint, Character;
	public Transform [] Respawn1, Respawn2;
	public Transform BonusBox, LandMine;
	public Transform BulletHole, BoomEfxs, LMineEfxs;
	
	protected Transform mMainPlayer = null;
	protected Dictionary<int, Player> mPlayers = null;
	protected ArrayList mTransforms = null;
	protected Dictionary<int, Transform> mBBoxes = null;
	protected Dictionary<int, Transform> mLMines = null;
	
	protected float mGameLeftTimer	= 0f;
	protected int mGameKills1	= 0;
	protected int mGameKills2	= 0;
	
	protected bool mGamePlaying	= false;
	protected bool mGameInited	= false;
	protected bool mGamePaused	= false;
	protected bool mGameEnded   = false;

	protected bool mRanksListShow = false;
	
	private void Awake()
	{
		if (null == Instance)
		{
			Instance	= this;
		}
	}
	
	private void Start ()
	{

		mMainPlayer		= null;
		mGamePlaying	= false;
		mGameInited     = false;
		mGamePaused     = false;
		mGameEnded      = false;
		mPlayers		= new Dictionary<int, Player>();
		mBBoxes			= new Dictionary<int, Transform>();
		mLMines			= new Dictionary<int, Transform>();
		mTransforms		= new ArrayList();
		BotAI.players   = mPlayers; //botAI 通过钱 GameMaster.Player 得到Player

		if (singleGame)
			preLoad();//暂无
	}
	
	private void Update()
	{
		if (!mGameInited)
        {
			if (singleGame)
            {
				_GameUI.onGameInited();
				mGameInited = true;
				onInitSingleGame();
			}
            else
            {
				gameServer.enterScene(gameServer.myPlyData.id);// 进入场景
				_GameUI.onGameInited();
				_GameUI.onMyItemsChanged();
				mGameInited = true;
			}
			return;
		}
		if (mGamePaused || !mGamePlaying)
			return;

        if (singleGame)
        {
            if (winMode == 1 || winMode == 2)
            {
                checkGameEnd();
            }
        }


		mGameLeftTimer	-= Time.deltaTime;
        _GameUI.onGameInfoUpdate(mGameLeftTimer);
	}
	
	private void OnLevelWasLoaded(int level)
	{
	}
	
	private void onInitSingleGame()
	{
        initGame_New();
    }

    #region BUILD IN LEVEL

    private IEnumerator startCreateEnemy()
    {
        Level level = SingleMaster.i.selectLevel;
        maxBotNumber = level.enemys;

        int nCount = 0;

        int teamid = mPlayers.Count % 2 == 0 || winMode == 2 ?  2 : 1;
        teamid = 2;
        Transform levelRoot = GameObject.Find("_LEVELS").transform;
        
        Debug.LogError("startCreateEnemy Enemys: " + level.mEnemys.Count);
        while (nCount < maxBotNumber)
        {
            Enemy e = level.mEnemys[nCount++];
            PlayerTmpl pt = new PlayerTmpl();
            pt.meshID = e.mesh;
            pt.maxHealth = e.maxHealth;
            pt.health = e.health;
            pt.damage = e.damage;
            pt.armor = e.armor;
            pt.speed = e.speed;
            pt.level = e.aiLevel;

            Debug.Log(e.pos + "\t\t\t" + (null == levelRoot));
            Transform ts = levelRoot.Find(e.pos);
            createBOT2(e.id, teamid, e.name, ts.position, ts.rotation, pt, 0, 0);

            yield return new WaitForEndOfFrame();

            if (mPlayers.Count >= 2 && !mGamePlaying)
            {
                mGamePlaying = true;
                mGameEnded = false;
                mGameLeftTimer = maxGameTime;
                mGameKills1 = 0;
                mGameKills2 = 0;
                _GameUI.onGameStarted(winMode, 0, 0, maxEnemyKill, maxGameTime);
            }

            yield return new WaitForEndOfFrame();
        }

        Physics.IgnoreLayerCollision(9, 11, true);
    }

    private void InitSlots()
    {
        gameServer.slots.Clear();
        List<Aura> mAuras = SingleMaster.i._PlayerInfo.mMyAuras;
        foreach (Aura a in mAuras)
        {
            if (a.bUsed)
            {
                Slot s = new Slot();
                s.tmpl = a.tmpl;
                s.num = a.num;
                s.used = true;
                gameServer.slots.Add(s);
            }
        }
        _GameUI.onMyItemsChanged();
    }

    #endregion

    #region NEW TEST


    private void initGame_New()
    {
        PlayerTmpl ct = SingleMaster.getCurSelectMesh();
        PlayerTmpl my = gameServer.myPlyData.tmpl; ;
        Debug.LogError(ct.health + "/__initGame_New__/"+ct.armor);

        singleGameHardLevel = gameServer.singleGameHardLevel;
        winMode = 2;
        Transform ts = randomRespawnPoint((int)GameLayer.RED_PLAYER, winMode);

        Transform levelRoot = GameObject.Find("_LEVELS").transform;
        Level level = SingleMaster.i.selectLevel;
        ts = levelRoot.Find("SINGLE_LEVEL"+level.level+"/RESPAWN");

        SingleMaster.i.mKillInfo.Reset();
        createMainPlayer(0, 1, "Player", ts.position, ts.rotation, my, 0, 0, "zz", 1);
        
        StartCoroutine(startCreateEnemy());

        InitSlots();
    }

    #endregion


    private void InitGame_OLD()
    {
        Debug.LogError("onInitSingleGame 1\t\t" + name + "\t\t" + (null == SingleMaster.i));

        Debug.LogError(SingleMaster.i.selectMap.map + "//" + SingleMaster.i.selectLevel.level);

        PlayerTmpl ct = new PlayerTmpl();
        ct.armor = 5f;
        ct.damage = 45f;
        ct.health = 100f;
        ct.maxHealth = 100f;
        ct.speed = 5f;
        ct.tmpl = 0;
        ct.tmpl = ct.meshID = 1000;

        winMode = singleGameHardLevel == 0 ? 2 : 1;
        Transform ts = randomRespawnPoint((int)GameLayer.RED_PLAYER, winMode);
        createMainPlayer(0, 1, "Player", ts.position, ts.rotation, ct, 0, 0, "zz", 1);

        Debug.LogError(ct.tmpl + "\t\t" + ct.health);

        InvokeRepeating("startCreateBOT", 0f, 1.0f);

        gameServer.slots.Clear();
        List<Aura> mAuras = SingleMaster.i._PlayerInfo.mMyAuras;
        foreach (Aura a in mAuras)
        {
            if (a.bUsed)
            {                
                Slot s = new Slot();
                s.tmpl = a.tmpl;
                s.num = a.num;
                s.used = true;
                gameServer.slots.Add(s);
            }
        }

        _GameUI.onMyItemsChanged();
    }
	
	private void startCreateBOT()
	{
		if (mPlayers.Count == 2 && !mGamePlaying)
        {
			mGamePlaying = true;
			mGameEnded = false;
			mGameLeftTimer = maxGameTime;
			mGameKills1 = 0;
			mGameKills2 = 0;

            if (winMode == 2)
            {
                foreach (KeyValuePair<int, Player> kvp in mPlayers)
                {
                    if (kvp.Key != gameServer.myPlyData.id)
                    {
                        kvp.Value.ts.gameObject.layer = (int)GameLayer.BLUE_PLAYER;
                    }
                }

                Physics.IgnoreLayerCollision(9, 11, false);
            }
            else
            {
                Physics.IgnoreLayerCollision(9, 11, true);
            }

			_GameUI.onGameStarted(winMode, 0, 0, maxEnemyKill, maxGameTime);
			_GameUI.addNotify(gameServer.lan.str("Destroy All Bots"));
		}
		
        if (mPlayers.Count >= (maxBotNumber + 1))
        {
			CancelInvoke("startCreateBOT");
			return;
		}
		
		string name= "BOT"+mPlayers.Count;
		PlayerTmpl ct = new PlayerTmpl();

        ct.meshID = 1000; ; 

        ct.armor = 5f;
        ct.damage = 45f;
        ct.health = 100f;
        ct.maxHealth = 100f;
        ct.speed = 5f;
        ct.tmpl = 0;

		int teamid = mPlayers.Count % 2 == 0 || winMode == 2 ?  2 : 1;
        teamid = 2;
        Transform point = randomRespawnPoint(teamid+7, winMode);
        createBOT(mPlayers.Count, teamid, name, point.position, point.rotation, ct, 0, 0);
	}

	private void clear()
	{
		gameServer.onConnectedFailed	-= onConnectedFailed;
		gameServer.onDisconnect			-= onDisconnect;
		gameServer.onMyItemsChanged		-= onMyItemsChanged;
		gameServer.onNetDataChanged		-= onNetDataChanged;
		gameServer.onSvrMsgRec			-= onSvrMsgRec;
		StopAllCoroutines();
	}
	
	//////////////////////////////////////////////////////////////////////////
	// 游戏逻辑业务, singleGame only
	//////////////////////////////////////////////////////////////////////////
	
	public bool checkGameEnd()
	{
		bool ended		= false;
		switch (winMode)
        {
		case 0:
			ended		= mGameKills1 >= maxEnemyKill || mGameKills2 >= maxEnemyKill;
			break;
			
		case 1:
			ended		= mGameLeftTimer <= 0f;
			break;

        case 2:
            if (singleGame)
                ended = (mGameLeftTimer <= 0f || mGameKills1 >= maxBotNumber);
            else
                ended = (mGameLeftTimer <= 0f);
            break;
		case 3:
			ended		= true;
			break;
		
		case 4:
			ended		= mGameLeftTimer >= maxGameTime;
			break;
		}
				
		if (ended)
		{
			onGameOver();
		}
		return ended;
	}
	
	public Transform getMainPlayer()
	{
		return mMainPlayer;
	}
	
	public float GetGameTimer()
    {
		return mGameLeftTimer;
	}
	
	public bool isGameStarted()
    {
		return mGamePlaying;
	}
	
	public bool isGameInited()
    {
		return mGameInited;
	}
	
	public bool isPaused()
	{
		return mGamePaused;
	}

    public bool isGameEnded()
    {
        return mGameEnded;
    }
	
	public bool pauseGame()
	{
		if (!singleGame)
		{
			return false;
		}
		
		mGamePaused = !mGamePaused;
		foreach (KeyValuePair<int, Player> kvp in mPlayers) {
				kvp.Value.ts.GetComponent<BotAI>().onPaused(mGamePaused);
		}

		return mGamePaused;
	}
	
	public void networkPaused(bool b)
	{
		if (b)
        {
			if (!mMainPlayer)
				return;
			
			//  main tank rotate back to 0
			if (mMainPlayer.transform.up != Vector3.up) {
				mMainPlayer.transform.rotation = Quaternion.identity;
			}
		}
	}
	
	//////////////////////////////////////////////////////////////////////////
	// 错误处理
	//////////////////////////////////////////////////////////////////////////
	
	public void onDisconnect(string str)
	{
	}
	
	//////////////////////////////////////////////////////////////////////////
	// 退出管理
	//////////////////////////////////////////////////////////////////////////
	
	public void onEscapePressed()
    {
		_GameUI.onPauseBtnClicked();
	}
	
	public void quitRoom()
    {
		mGameEnded	= true;
		gameServer	.exitRoom();
		_GameUI		.onQuitRoom();
	}
	
	public void returnMainMenu()
    {
		if (!singleGame)
            gameServer.disconnect();
		
		clear();
		gameServer.myPlyData.reset();
		LoadSceneMgr.LoadScene("Garage_Muti");
	}
	
	public void returnRoomList()
	{
		if (singleGame)
        {
			clear();
            gameServer.mode = 1;
            gameServer.myPlyData.reset();
            LoadSceneMgr.LoadScene("Garage_Single");
		}
		else
        {
			clear	();
			gameServer.exitRoom();
			gameServer.requestServerInfo();
			gameServer.mode		= 1;
			gameServer.myPlyData.reset();
			gameServer.requestMyItems();
			LoadSceneMgr.LoadScene("Garage_Muti");
		}
	}
	
	public void reqMoneyRelive()
	{
		if (singleGame)
		{
		}
        else
        {
			Player p	= mPlayers[gameServer.myPlyData.id];
			gameServer.moneyRelive(p.dCount * p.dCount * 2);
		}
	}
	
	public void gameStarted(int rm, int k1, int k2, int mk, float tl, float lt)
	{
		mGamePlaying	= true;
		mGameEnded	    = false;
        maxGameTime     = tl;
        mGameLeftTimer	= lt;
		winMode			= rm;
		mGameKills1		= k1;
		mGameKills2		= k2;
		maxEnemyKill	= mk;

        if (winMode == 2)
        {
            foreach (KeyValuePair<int, Player> kvp in mPlayers)
            {
                if (kvp.Key != gameServer.myPlyData.id)
                {
                    kvp.Value.ts.gameObject.layer = (int)GameLayer.BLUE_PLAYER;
                }
            }

            Physics.IgnoreLayerCollision(9, 11, false);
        }
        else
        {
            Physics.IgnoreLayerCollision(9, 11, true);
        }

		_GameUI.onGameStarted(rm, k1, k2, mk, lt);
	}
	
	public void onGameOver()
	{
		mGamePlaying	= false;
		mGameEnded	    = true;

        string result = "Game Draw!";
        if (mGameKills1 > mGameKills2)
            result = "Team1 Win!";
        else if (mGameKills1 < mGameKills2)
            result = "Team2 Win!";

        if (singleGame)
        {
            SaveGameRecord();
        }

        _GameUI.onGameOver(result);

		unload();
		StopAllCoroutines();
	}

    void SaveGameRecord()
    {
       SingleMaster.UpdateGameRecord(mGameKills1 >= maxBotNumber);
    }
	
	public void onGameOver(int roomId, int roomMode, int winner)
	{
		mGamePlaying	= false;
		mGameEnded	    = true;
		string str		= "Game Draw!";
		if (winner == 1)
			str			= "Team1 Win!";
		else if (winner == 2)
			str			= "Team2 Win!";
		
		if (roomMode == 2)
			str			= "Time Out!";
		
		
		_GameUI.onGameOver(str);

        unload();
		StopAllCoroutines();
	}
	
	//////////////////////////////////////////////////////////////////////////
	// 射击系统
	//////////////////////////////////////////////////////////////////////////
	
	/*
	 * RPC!
	 */
	public void onFire(Vector3 p, Transform ts, Quaternion r)
	{
		if (singleGame) {
			ts.GetComponent<GameData>().delAura(GameAura.Type.Stealth);
			ts.GetComponent<FireCtrl>().simulateFire(r);
		} else {
			if (!needNetWork(ts))
				return;
			
			Packet p1	= new Packet(64);
			p1.writeInt32(4109);
			p1.writeInt32(ts.GetComponent<GameData>().playerID);
			p1.writeVector3(ts.position.x, ts.position.y, ts.position.z);
			p1.writeVector4(ts.rotation.x, ts.rotation.y, ts.rotation.z, ts.rotation.w);
			p1.writeVector3(p.x, p.y, p.z);
			p1.writeVector4(r.x, r.y, r.z, r.w);
			Instance.gameServer.sentPacket(p1);
		}
	}
	
	/*
	 * RPC!
	 */
	public void onMissileBoom(Missile missile)
	{
		Vector3 pos	= missile.transform.position;
		
		if (singleGame)
        {
			playBoomEffect(pos);
			
			foreach (KeyValuePair<int, Player> kvp in mPlayers)
            {
				GameData gd	= kvp.Value.ts.GetComponent<GameData>();
				
				if (gd.dead)
					continue;
				
				PlayerTeam pt = checkPlayerTeam(missile.creater, kvp.Value.ts);
				if (pt != PlayerTeam.Enemy)
                {
					continue;
				}
				
				if ((kvp.Value.ts.position-pos).sqrMagnitude <= 25f)
                {
					GameData cgd= missile.creater.GetComponent<GameData>();
					gd.onDamaged(missile.creater, cgd.template.damage);
				}
			}
		}
        else
        {
			if (!needNetWork(missile.creater))
				return;
			
			Packet p1	= new Packet(24);
			p1.writeInt32(4110);
			p1.writeInt32(missile.creater.GetComponent<GameData>().playerID);
			p1.writeInt32(missile.index);
			p1.writeVector3(pos.x, pos.y, pos.z);
			playBoomEffect(pos);
			gameServer.sentPacket(p1);
		}
	}
	
	public void onActionBarClicked(int tmpl)
	{
		if (singleGame)
        {
			GameData gd	= mMainPlayer.GetComponent<GameData>();
			if (tmpl == 1)
			{
				GameAura ga		= new GameAura();
				ga.type			= GameAura.Type.Restore;
				ga.caster		= this.transform;
				ga.remain		= 0f;
				gd.onAura(ga);
			}
			else if (tmpl == 2)
			{
				GameAura ga		= new GameAura();
				ga.type			= GameAura.Type.Powerful;
				ga.caster		= this.transform;
				ga.remain		= 20f;
				gd.onAura(ga);
			}
			else if (tmpl == 3)
			{
				GameAura ga		= new GameAura();
				ga.type			= GameAura.Type.Invincible;
				ga.caster		= this.transform;
				ga.remain		= 20f;
				gd.onAura(ga);
			}
			else if (tmpl == 6)
			{
				System.DateTime nt		= System.DateTime.Now;
				long ticks		= nt.Ticks; 
				int id			= ticks.ToString().GetHashCode();
				createLandMine(id, 0, 0, mMainPlayer.transform.position, 1);
			}
			else if (tmpl == 8)
			{
				GameAura ga		= new GameAura();
				ga.type			= GameAura.Type.SpeedUp;
				ga.caster		= this.transform;
				ga.remain		= 20f;
				gd.onAura(ga);
			}
			else if (tmpl == 11)
			{
				GameAura ga		= new GameAura();
				ga.type			= GameAura.Type.Shotx3;
				ga.caster		= this.transform;
				ga.remain		= 20f;
				gd.onAura(ga);
			}
			else if (tmpl == 12)
			{
				GameAura ga		= new GameAura();
				ga.type			= GameAura.Type.Stealth;
				ga.caster		= this.transform;
				ga.remain		= 20f;
				gd.onAura(ga);
			}
			
			Slot sl			= null;
			foreach (Slot s in gameServer.slots)
            {
				if (s.tmpl != tmpl)
					continue;
				sl			= s;
				break;
			}
            //singleGame  -------用完之后要更新
			--sl.num;
			SingleMaster.UpdateMyAuras(sl.tmpl, sl.num);
			if (sl.num <= 0)
            {
				gameServer.slots.Remove(sl);
			}
			
			_GameUI.onMyItemsChanged();
			_GameUI.actionBarCD(tmpl);
		}
        else
        {
			Packet p1	= new Packet(16);
			p1.writeInt32(4116);
			p1.writeInt32(gameServer.myPlyData.id);
			p1.writeInt32(tmpl);
			p1.writeInt32(1);
			gameServer.sentPacket(p1);
		}
	}
	
	public void onPlayerStatsChanged(Transform ts)
	{
		if (ts == BaseMono._MainCameraTr.GetComponent<SmoothFollow>().getFollowTarget()) {
			_GameUI.onUpdateStatue(ts);
		}
	}
	
	/*
	 * RPC!
	 */
	public void onBonusBoxUsed(Transform user, Transform box, GameAura aura)
	{
		if (singleGame)
        {
			if (user.GetComponent<GameData>().dead)
				return;
			
			user.GetComponent<GameData>().onAura(aura);
			
			box.GetComponent<BonusBox>().makeDying();
		}
        else
        {
			if (user.GetComponent<GameData>().dead)
				return;
			
			if (needNetWork(user))
            {
				Packet p1	= new Packet(12);
				p1.writeInt32(4112);
				p1.writeInt32(user.GetComponent<GameData>().playerID);
				p1.writeInt32(box.GetComponent<BonusBox>().id);
				gameServer.sentPacket(p1);
			}
		}
	}
	
	/*
	 * RPC!
	 */
	public void onLandMineUsed(Transform user, Transform box, int owner, int layer)
	{
		if (singleGame)
        {
			if (user.GetComponent<GameData>().dead)
				return;
			
			playLandmineEffect(box.transform.position);
			
			mLMines.Remove(box.GetComponent<LandMine>().id);
			Destroy(box.gameObject);
			
			foreach (KeyValuePair<int, Player> kvp in mPlayers)
            {
				GameData gd	= kvp.Value.ts.GetComponent<GameData>();
				// the owner will be not hurted.
				if (gd.playerID != owner && !gd.dead)
                {
					Vector3 p	= kvp.Value.ts.position - box.transform.position;
					if (p.sqrMagnitude <= 225f)
                    {
						gd.onDamaged(this.mPlayers[owner].ts, 120f * (20f - p.magnitude) / 15f);
					}
				}
			}
		}
        else
        {
			if (user.GetComponent<GameData>().dead)
				return;
			
			if (needNetWork(user))
            {
				Packet p1	= new Packet(12);
				p1.writeInt32(4113);
				p1.writeInt32(user.GetComponent<GameData>().playerID);
				p1.writeInt32(box.GetComponent<LandMine>().id);
				gameServer.sentPacket(p1);
			}
		}
	}
	
	public void onPlayerDead(Transform att, Transform ts)
	{
		if (singleGame)
        {
			if (att.gameObject.layer == (int)GameLayer.RED_PLAYER)
            {
				mGameKills1++;
			}
            else
            {
				mGameKills2++;
			}
            
			GameData gdA		= att.GetComponent<GameData>();
			GameData gdD		= ts.GetComponent<GameData>();
			int attTeam			= att.gameObject.layer - 7;
			int deadTeam		= ts.gameObject.layer - 7;
									
			_GameUI.onPlayerKillDeath(gdA.playerID, gdD.playerID, att.name, ts.name, attTeam, deadTeam,"zz","zz");

			
			ts.GetComponent<BotAI>().onDead(att);
			if (ts == mMainPlayer) {
				SmoothFollow.i.enabled = false;
				if (!singleGame)
                    _GameUI.showCtrlPanel(true);
			}
            else
            {
				createRndBounsBox(att, ts);
			}
			
			checkGameEnd();
		}
        else
        {
			ts.GetComponent<BotAI>().onDead(att);
			ts.rigidbody.constraints	= RigidbodyConstraints.None;
			ts.rigidbody.AddForceAtPosition(Vector3.up*Random.Range(3,4), Vector3.zero, ForceMode.VelocityChange);
			if (ts == mMainPlayer) {
				_GameUI.showCtrlPanel(true);
			}
		}
	}
	
	public Transform randomRespawnPoint(Transform ts)
	{
		if (ts == mMainPlayer) {
			return Respawn1[0];
		}
		return randomRespawnPoint(ts.gameObject.layer);
	}
	
	public Transform randomRespawnPoint(int layer, int mode)
	{
		Transform ts;
		
        if (mode == 2)
        {
            int d = Random.Range(0, 100);

            if (d >= 70)
            {
                ts = Respawn1[Random.Range(0, Respawn1.Length)];
            }
            else if (d >= 40)
            {
                ts = Respawn2[Random.Range(0, Respawn2.Length)];
            }
            else
            {
                ts = RoadPoint.GetChild(Random.Range(0, RoadPoint.childCount));
            }
		}
        else
        {
			int d	= Random.Range(0, 5);
			ts		= layer == (int)GameLayer.RED_PLAYER ? Respawn1[d] : Respawn2[d];
		}
		
		return ts;
	}
	
	public Transform randomRespawnPoint(int layer)
	{
		return randomRespawnPoint(layer, winMode);
	}

	public void onPlayerGhost(Transform ts, Transform att)
	{
		if (att == null)
			return;
		
		SmoothFollow sf = BaseMono._MainCameraTr.GetComponent<SmoothFollow>();
		if (ts == sf.getFollowTarget()) {
			GameData gd = att.GetComponent<GameData>();
			_GameUI.onUpdateStatue(sf.getFollowTarget());
		}
	}
	
	public void onPlayerRespawn(Transform ts)
	{
		if (singleGame)
        {
			changeCharModel(ts);
			Transform point = randomRespawnPoint(ts.gameObject.layer, winMode);
			ts.position = point.position;
			ts.rotation = point.rotation;
			GameData gd	= ts.GetComponent<GameData>();
			gd.template.health = 100f;
			gd.template.maxHealth = gd.template.health;
			gd.template.armor = 5f;
			gd.template.damage = 45f;
			gd.template.speed = 4f;
			

			ts.GetComponent<BotAI>().onRespawn();
			ts.rigidbody.velocity	= Vector3.zero;
			ts.rigidbody.angularVelocity = Vector3.zero;
			
			refreshCharName(ts);
			
			if (ts == mMainPlayer) {
				BaseMono._MainCameraTr.GetComponent<SmoothFollow>().setFollowTarget(mMainPlayer);
				_GameUI.onUpdateStatue(mMainPlayer);
				_GameUI.showCtrlPanel(false);
			}

		}
        else
        {
		}
	}
	
	public void sendChatMessage(ChatTarget ct, string cm)
	{
		if (ct.id != 0 && !mPlayers.ContainsKey(ct.id)) {
			_GameUI.onChatTarMiss(ct);
			return;
		}
		
		if (singleGame) {
            _GameUI.receChatMsg(string.Empty, ct.name, cm);
		} else {
			Packet p1	= new Packet();
			p1.writeInt32(4129);
			p1.writeInt32(gameServer.myPlyData.id);
			p1.writeInt32(ct.id);
			p1.writeUTF8String(cm);
			gameServer.sentPacket(p1);
		}
	}
	
	public void onRecChatMsg(int sender, int to, string msg)
	{
		Player p	= null;
		if (!mPlayers.TryGetValue(sender, out p))
			return;
		
		string fp	= p.name;
		string tp	= string.Empty;
		if (mPlayers.TryGetValue(to, out p)) {
			tp		= p.name;
		}
		
		if (sender == gameServer.myPlyData.id) {
			fp		= string.Empty;
		}
		
		_GameUI.receChatMsg(fp, tp, msg);
	}
	
	public void nextChatTarget(ref ChatTarget ct)
	{
		if (mTransforms.Count <= 0)
			return;
		
		int i			= 0;
		Transform t		= null;
		if (ct.id == 0) {
			for (i = 0; i < mTransforms.Count; i++) {
				t		= mTransforms[i] as Transform;
				if (t != mMainPlayer) {
					ct.id	= t.GetComponent<GameData>().playerID;
					ct.name	= mPlayers[ct.id].name;
					ct.font = gameServer.lan.strFont(ct.name);
					return;
				}
			}
		} else {
			for (i = 0; i < mTransforms.Count; i++) {
				t		= mTransforms[i] as Transform;
				if (t.GetComponent<GameData>().playerID == ct.id)
					break;
			}
			
			i++;
			if (i >= mTransforms.Count)
				i	= 0;
			
			t		= mTransforms[i] as Transform;
			if (t == mMainPlayer) {
				i++;
				if (i >= mTransforms.Count)
					i	= 0;
				
				t		= mTransforms[i] as Transform;
			}
			
			if (ct.id == t.GetComponent<GameData>().playerID) {
				ct.id	= 0;
				ct.name	= string.Empty;
			} else {
				ct.id	= t.GetComponent<GameData>().playerID;
				ct.name = mPlayers[ct.id].name;
				ct.font = gameServer.lan.strFont(ct.name);
			}
		}
		
	}
	
	public void toggleWatchedPlayer(bool next)
	{
		if (mTransforms.Count <= 0)
			return;
		
		SmoothFollow sf	= BaseMono._MainCameraTr.GetComponent<SmoothFollow>();
		Transform cur	= sf.getFollowTarget();
		
		int i			= 0;
		for (i = 0; i < mTransforms.Count; i++) {
			if (mTransforms[i] == cur)
				break;
		}
		
		int d = next ? 1 : -1;
		
		for (int c = 0; c < mTransforms.Count; c++) {
			i += d;
			if (i >= mTransforms.Count)
				i = 0;
			else if (i < 0)
				i = mTransforms.Count - 1;
			
			cur		= mTransforms[i] as Transform;
			GameData gd	= cur.GetComponent<GameData>();
			if (gd.dead)
				continue;
			
			if (gd.hasAura(GameAura.Type.Stealth))
				continue;
			
			sf.setFollowTarget(cur);
			_GameUI.onUpdateStatue(cur);
			
			break;
		}
	}
	
	protected void changeCharModel(Transform ply)
	{
		Transform mesh	= ply.FindChild("body");
		if (mesh != null) {
			mesh.parent	= null;
			Destroy(mesh.gameObject);
			mesh		= null;
		}

		int[] meshIDs = {1000, 1001, 1002, 1003, 1004};
		int[] skinIDs = {2000, 2001, 2002, 2003, 2004};

        int meshID		= meshIDs[Random.Range(0, meshIDs.Length)];
        int skinID		= skinIDs[Random.Range(0, skinIDs.Length)];
        meshID = 1000;
		TankSkin t		= DataMgr.tank(meshID, skinID);
		mesh			= Instantiate(t.mesh.transform, Vector3.zero, Quaternion.identity) as Transform;
		mesh.name		= "body";
		mesh.parent		= ply;
		mesh.localPosition	= Vector3.zero;
		mesh.localEulerAngles	= Vector3.zero;
		
		MeshRenderer[] mrs	= mesh.GetComponentsInChildren<MeshRenderer>();
		foreach (MeshRenderer mr in mrs) {
			if (mr.gameObject.transform.parent.name.Equals("Tank_wheels"))
				continue;
			
			foreach (Material m in mr.materials) {
				if (m.name.Contains("_track"))
					continue;
				
				m.SetTexture("_MainTex", t.skin);
			}
		}
		
		ply.GetComponent<FireCtrl>().refreshTransform();
		ply.GetComponent<GameData>().onBodyChanged();
	}

	protected void changeCharModel(Player ply)
	{
		Transform mesh	= ply.ts.FindChild("body");
		if (mesh != null) {
			mesh.parent	= null;
			Destroy(mesh.gameObject);
			mesh		= null;
		}
		
		TankSkin t		= DataMgr.tank(ply.meshID, ply.skinID);
		mesh			= Instantiate(t.mesh.transform, Vector3.zero, Quaternion.identity) as Transform;
		mesh.name		= "body";
		mesh.parent		= ply.ts;
		mesh.localPosition	= Vector3.zero;
		mesh.localEulerAngles	= Vector3.zero;
		
		MeshRenderer[] mrs	= mesh.GetComponentsInChildren<MeshRenderer>();
		foreach (MeshRenderer mr in mrs) {
			if (mr.gameObject.transform.parent.name.Equals("Tank_wheels"))
				continue;
			
			foreach (Material m in mr.materials) {
				if (m.name.Contains("_track"))
					continue;
				
				m.SetTexture("_MainTex", t.skin);
			}
		}

		ply.ts.GetComponent<FireCtrl>().refreshTransform();
		ply.ts.GetComponent<GameData>().onBodyChanged();
	}
	
	public void changeAvatar(int plyid, PlayerTmpl t)
	{
		changeCharModel(mPlayers[plyid], t);
	}
	
	protected void changeCharModel(Player ply, PlayerTmpl t)
	{
		Transform mesh	= ply.ts.FindChild("body");
		if (mesh != null) {
			mesh.parent	= null;
			Destroy(mesh.gameObject);
			mesh		= null;
		}
		
		TankSkin skin	= DataMgr.tank(t.meshID, t.skinID);
		Debug.LogError(t.meshID.ToString());
		mesh			= Instantiate(skin.mesh.transform, Vector3.zero, Quaternion.identity) as Transform;
		mesh.name		= "body";
		mesh.parent		= ply.ts;
		mesh.localPosition	= Vector3.zero;
		mesh.localEulerAngles	= Vector3.zero;
		
		MeshRenderer[] mrs	= mesh.GetComponentsInChildren<MeshRenderer>();
		foreach (MeshRenderer mr in mrs) {
			if (mr.gameObject.transform.parent.name.Equals("Tank_wheels"))
				continue;
			
			foreach (Material m in mr.materials) {
				if (m.name.Contains("_track"))
					continue;
				
				m.SetTexture("_MainTex", skin.skin);
			}
		}
		
		ply.meshID      = t.meshID;
		ply.skinID      = t.skinID;
		ply.ts.GetComponent<FireCtrl>().refreshTransform();
		ply.ts.GetComponent<GameData>().onBodyChanged();
	}
	
	public void createMainPlayer(int id, int teamid, string name, Vector3 p, Quaternion q, PlayerTmpl t, int k, int d, string cty, int rank)
	{
		if (mMainPlayer != null)
			return;
		
		mMainPlayer								= Instantiate(Character, p, q) as Transform;
		mMainPlayer.parent						= BaseMono._PlayersRoot;
		mMainPlayer.gameObject.name				= name;
		
 		GameData gd								= mMainPlayer.GetComponent<GameData>();
 		BotAI ai								= mMainPlayer.GetComponent<BotAI>();
		MoveCtrl mc								= mMainPlayer.GetComponent<MoveCtrl>();
		        
		mMainPlayer.gameObject.layer			= teamid + 7;
		mMainPlayer.rigidbody.useGravity		= true;
		mMainPlayer.rigidbody.useConeFriction	= false;
		gd.isMainPlayer							= true;
		gd.playerID								= id;
		gd.template								= t;
		gd.showCharName(name, teamid, winMode, rank);
		
		mc.enabled								= true;
		ai.enabled								= true;
		ai.isMainPlayer							= true;
		ai.isPlayerCtrled						= true;
		ai.isSingleGame							= singleGame;
		ai.isNetTester							= false;
		_GameUI.setMainPlayer(mMainPlayer);

		_GameUI.onPlayerJoined(id, name, k, d, teamid, cty);
		_GameUI.onUpdateStatue(mMainPlayer);

		Player ply								= new Player();
		
		ply.id							        = id;
		ply.teamid						        = teamid;
		ply.name						        = name;
		ply.ts							        = mMainPlayer;
		ply.kills							    = k;
		ply.death							    = d;
		ply.ctry                                = cty;
		mPlayers.Add(id, ply);
		mTransforms.Add(mMainPlayer);
		changeCharModel(ply, t);
		refreshCharNames();
		
		BotAI.mainPlayer							= ply.ts;
		BotAI.winMode								= winMode;
		
        mMainPlayer.SendMessage("EnableAudio", gameServer.cfg.bOpenSound, SendMessageOptions.DontRequireReceiver);

        resetBodyCollider(mMainPlayer);
		BaseMono._MainCameraTr.GetComponent<SmoothFollow>().setFollowTarget(mMainPlayer);
		
	}

    void resetBodyCollider(Transform target)
    {
        BoxCollider body = target.Find("body/Body").GetComponent<BoxCollider>();
        if (null == body)
        {
            return;
        }

        BoxCollider bc = target.GetComponent<BoxCollider>();
        
        bc.center = Vector3.zero;
        bc.center = Vector3.zero + Vector3.up * body.size.y * 0.5f;
        bc.size = body.size;

        Destroy(body);
    }
	
	public void createPlayer(int id, int teamid, string name, Vector3 p, Quaternion q, PlayerTmpl t, int k, int d, string cty, int rank)
	{
		if (mPlayers.ContainsKey(id))
        {
			Debug.Log("player "+id+" already created.");
			return;
		}
		
		Transform _p							= Instantiate(Character, p, q) as Transform;
		_p.parent								= BaseMono._PlayersRoot;
		_p.gameObject.name						= name;
		_p.gameObject.layer						= winMode == 2 ? (int)GameLayer.BLUE_PLAYER : (teamid+7);
		_p.GetComponent<GameData>().playerID    = id;
		_p.GetComponent<GameData>().template    = t;
		_p.GetComponent<GameData>().showCharName(name, teamid, winMode, rank);
		_p.GetComponent<MoveSimulator>().enabled		= true;
		_p.GetComponent<BotAI>().enabled                = true;
		_p.GetComponent<BotAI>().isMainPlayer           = false;
		_p.GetComponent<BotAI>().isPlayerCtrled         = true;
		_p.GetComponent<BotAI>().isNetTester            = false;
		_p.GetComponent<BotAI>().isSingleGame           = singleGame;
		_p.rigidbody.useGravity							= true;
		_p.rigidbody.useConeFriction					= false;
		
		Player ply								= new Player();
		ply.id							        = id;
		ply.teamid						        = teamid;
		ply.name						        = name;
		ply.ts							        = _p;
		ply.kills							    = k;
		ply.death							    = d;
		ply.ctry                                = cty;
		mPlayers.Add(id, ply);
		mTransforms.Add(_p);
		
		changeCharModel(ply, t);

		_GameUI.onPlayerJoined(id, name, k, d, teamid, cty);
		
		if (t.health <= 0f)
        {
			_p.GetComponent<GameData>().hideTankBody();
		}

        _p.SendMessage("EnableAudio", gameServer.cfg.bOpenSound, SendMessageOptions.DontRequireReceiver);
        resetBodyCollider(_p);
	}
	
	public void createTester(int id, int teamid, string name, Vector3 p, Quaternion q, PlayerTmpl t, int ti, int k, int d, string ct, int rank)
	{
		if (mPlayers.ContainsKey(id))
			return;
		
		Transform _p							= Instantiate(Character, p, q) as Transform;
		_p.parent								= BaseMono._PlayersRoot;
		_p.gameObject.name						= name;
		_p.gameObject.layer						= winMode == 2 ? (int)GameLayer.BLUE_PLAYER : (teamid+7);
		_p.GetComponent<GameData>().playerID	= id;
		_p.GetComponent<GameData>().template	= t;
		_p.GetComponent<GameData>().showCharName(name, teamid, winMode, rank);
		_p.GetComponent<MoveSimulator>().enabled		= true;
		_p.GetComponent<BotAI>().enabled				= true;
		_p.GetComponent<BotAI>().isMainPlayer			= false;
		_p.GetComponent<BotAI>().isPlayerCtrled			= false;
		_p.GetComponent<BotAI>().isSingleGame			= false;
		_p.GetComponent<BotAI>().isNetTester			= true;
		_p.GetComponent<BotAI>().testerIndex			= ti;
		_p.GetComponent<BotAI>().aiLevel				= 2;
		_p.GetComponent<BotAI>().playerID               = id;
		_p.rigidbody.useGravity							= true;
		_p.rigidbody.useConeFriction					= false;
		
		Player ply								= new Player();
		ply.id							        = id;
		ply.teamid						        = teamid;
		ply.name						        = name;
		ply.ts							        = _p;
		ply.kills							    = k;
		ply.death							    = d;
		ply.ctry                                = ct;
		mPlayers.Add(id, ply);
		mTransforms.Add(_p);
		
		changeCharModel(ply, t);

		_GameUI.onPlayerJoined(id, name, k, d, teamid, ct);

        _p.SendMessage("EnableAudio", gameServer.cfg.bOpenSound, SendMessageOptions.DontRequireReceiver);
        resetBodyCollider(_p);
	}
	
	public void createBOT(int id, int teamid, string name, Vector3 p, Quaternion q, PlayerTmpl t, int k, int d)
	{
		if (mPlayers.ContainsKey(id))
        {
			Debug.Log("tester " + id + " already created.");
			return;
		}

		Debug.Log("[createBOT] " + name + " team is "+teamid);
		Transform _p						= Instantiate(Character, p, q) as Transform;
		_p.parent							= BaseMono._PlayersRoot;
		_p.gameObject.name					= name;
		_p.gameObject.layer					= winMode == 2 ? (int)GameLayer.BLUE_PLAYER : (teamid+7);
		_p.GetComponent<GameData>().playerID	= id;
		_p.GetComponent<GameData>().template	= t;
		_p.GetComponent<GameData>().showCharName(name, teamid, winMode, Random.Range(1,11));
		_p.GetComponent<BotAI>().enabled				= true;
		_p.GetComponent<BotAI>().isMainPlayer			= false;
		_p.GetComponent<BotAI>().isPlayerCtrled			= false;
		_p.GetComponent<BotAI>().isSingleGame			= true;
		_p.GetComponent<BotAI>().isNetTester			= false;
		_p.GetComponent<BotAI>().aiLevel				= singleGameHardLevel+1;
		_p.GetComponent<BotAI>().playerID       = id;
		_p.rigidbody.useGravity							= true;
		_p.rigidbody.useConeFriction					= false;
		
		Player ply								= new Player();
		ply.id							        = id;
		ply.teamid						        = teamid;
		ply.name						        = name;
		ply.ts							        = _p;
		ply.kills							    = k;
		ply.death							    = d;
		mPlayers.Add(id, ply);
		mTransforms.Add(_p);

		changeCharModel(ply, t);
		
		_GameUI.onPlayerJoined(id, name, k, d, teamid, ply.ctry);

        _p.SendMessage("EnableAudio", gameServer.cfg.bOpenSound, SendMessageOptions.DontRequireReceiver);
        resetBodyCollider(_p);
	}

    public void createBOT2(int id, int teamid, string name, Vector3 p, Quaternion q, PlayerTmpl t, int k, int d)
    {
        if (mPlayers.ContainsKey(id))
        {
            Debug.Log("tester " + id + " already created.");
            return;
        }

        Debug.Log("[createBOT] " + name + " team is " + teamid);
        Transform _p = Instantiate(Character, p, q) as Transform;
        _p.parent = BaseMono._PlayersRoot;
        _p.gameObject.name = name;
        _p.gameObject.layer = winMode == 2 ? (int)GameLayer.BLUE_PLAYER : (teamid + 7);
        _p.GetComponent<GameData>().playerID = id;
        _p.GetComponent<GameData>().template = t;
        _p.GetComponent<GameData>().showCharName(name, teamid, winMode, Random.Range(1, 11));
        _p.GetComponent<BotAI>().enabled = true;
        _p.GetComponent<BotAI>().isMainPlayer = false;
        _p.GetComponent<BotAI>().isPlayerCtrled = false;
        _p.GetComponent<BotAI>().isSingleGame = true;
        _p.GetComponent<BotAI>().isNetTester = false;
        _p.GetComponent<BotAI>().aiLevel = singleGameHardLevel + 1;
        _p.GetComponent<BotAI>().playerID = id;
        _p.rigidbody.useGravity = true;
        _p.rigidbody.useConeFriction = false;

        Player ply = new Player();
        ply.id = id;
        ply.teamid = teamid;
        ply.name = name;
        ply.ts = _p;
        ply.kills = k;
        ply.death = d;
        mPlayers.Add(id, ply);
        mTransforms.Add(_p);

        changeCharModel(ply, t);

        _GameUI.onPlayerJoined(id, name, k, d, teamid, ply.ctry);

        _p.SendMessage("EnableAudio", gameServer.cfg.bOpenSound, SendMessageOptions.DontRequireReceiver);
        resetBodyCollider(_p);
    }
	
	public void destroyPlayer(int id)
	{
		Player p;
		if (mPlayers.TryGetValue(id, out p))
        {
			if (BaseMono._MainCameraTr.GetComponent<SmoothFollow>().getFollowTarget() == p.ts) {
				toggleWatchedPlayer(true);
			}
			
			p.ts.GetComponent<GameData>().onPlayerDestroy();
			mTransforms.Remove(p.ts);
			mPlayers.Remove(id);
            Destroy(p.ts.gameObject);
			BloodUIMgr.i.Remove(id);
			_GameUI.onPlayerExited(id, p.name,p.ctry);
		}
	}
	
	public void movePlayer(int id, Vector3 fp, Quaternion fr, Vector3 dir, float spd, Vector3 tp, float rotspd)
	{
		Player p;
		if (mPlayers.TryGetValue(id, out p))
        {
			p.ts.GetComponent<MoveSimulator>().runStart(fp, fr, dir, spd, tp, rotspd);
		}
	}
	
	public void stopPlayer(int id, Vector3 p, Quaternion r)
	{
		Player ply;
		if (mPlayers.TryGetValue(id, out ply))
        {
			ply.ts.GetComponent<MoveSimulator>().runStop(p, r);
		}
	}
	
	public void rotateAim(int id, Quaternion r)
	{
		Player ply;
		if (mPlayers.TryGetValue(id, out ply))
        {
			ply.ts.GetComponent<FireCtrl>().setAimRotation(r);
		}
	}
	
	public void shoot(int id, Vector3 p, Quaternion r, Vector3 tp, Quaternion tr)
	{
		Player ply;
		if (mPlayers.TryGetValue(id, out ply))
        {
			ply.ts.GetComponent<FireCtrl>().simulateFire(r);
		}
	}
	
	public void updatePlayerData(int id, PlayerTmpl t, int kills, int death)
	{
		Player p;
		if (mPlayers.TryGetValue(id, out p))
        {
			p.kills			= kills;
			p.death			= death;
			p.ts.GetComponent<GameData>().onDataChanged(t);
		}
	}

    public void onShowKillInfo(int killer, int number, int rewardMoney)
    {
        Player ply;
        if (!mPlayers.TryGetValue(killer, out ply))
            return;

        _GameUI.onShowKillInfo(ply, number, rewardMoney);
    }
	
	public void onPlayerDead(int killer, int death, bool landmineKilled)
	{
		Player killerPly;
		bool hasKiller	= mPlayers.TryGetValue(killer, out killerPly);
		Player deadPly;
		bool hasDead	= mPlayers.TryGetValue(death, out deadPly);
		
		if (!hasDead)
			return;
		
		if (deadPly.ts == mMainPlayer) {
			deadPly.dCount++;
			_GameUI.onSelfDCountChanged(deadPly.dCount);
		}
		
		onPlayerDead(hasKiller ? killerPly.ts : null, deadPly.ts);
		if (landmineKilled) {
			_GameUI.onPlyKillDeathByLM(hasKiller ? killerPly : null, deadPly);
		} else if (hasKiller) {
			_GameUI.onPlayerKillDeath(killer, death, killerPly.name, deadPly.name, killerPly.teamid, deadPly.teamid, killerPly.ctry, deadPly.ctry);
		}
	}
	
	public void onPlayerRespawn(int id, PlayerTmpl t, Vector3 pos, Quaternion rot)
	{
		Player ply;
		if (mPlayers.TryGetValue(id, out ply))
        {
			changeCharModel(ply);
			ply.ts.position						= pos;
			ply.ts.rotation						= rot;
			ply.ts.rigidbody.velocity			= Vector3.zero;
			ply.ts.rigidbody.angularVelocity	= Vector3.zero;
			ply.ts.GetComponent<GameData>().onDataChanged(t);
			ply.ts.GetComponent<BotAI>().onRespawn();
			
			refreshCharName(ply.ts);
			
			if (ply.ts == mMainPlayer) {
				BaseMono._MainCameraTr.GetComponent<SmoothFollow>().setFollowTarget(mMainPlayer);
				_GameUI.onUpdateStatue(mMainPlayer);
				_GameUI.showCtrlPanel(false);
			}
		}
	}
	
	public void onPlayerBuyRelive(int id)
	{
		Player ply;
		if (mPlayers.TryGetValue(id, out ply))
        {
			_GameUI.addMessage("["+ply.name+"]"+gameServer.lan.str("buyanewtank"), Color.blue);
		}
	}
	
	public void createBonusBox(int id, int tmpl, int aura, Vector3 pos, float life)
	{
		if (mBBoxes.ContainsKey(id))
        {
			Debug.Log("[createBonusBox] has been created : "+id);
			return;
		}
		Transform bbTs						= Instantiate(BonusBox, pos, Quaternion.identity) as Transform;
		BonusBox bb							= bbTs.GetComponent<BonusBox>();
		bb.id								= id;
		bb.lifeTime							= life;
		bb.propTmpl							= tmpl;
		bb.auraType							= (GameAura.Type) tmpl;
		bb.callback							+= onBonusBoxUsed;
		bb.createAura(false);
		mBBoxes.Add(id, bbTs);
	}
	
	public void createLandMine(int id, int tmpl, int owner, Vector3 pos, int layer)
	{
		if (mLMines.ContainsKey(id))
        {
			Debug.Log("[createLandMine] has been created : "+id);
			return;
		}
		Transform lmTs						= Instantiate(LandMine, pos, Quaternion.identity) as Transform;
		LandMine  lm						= lmTs.GetComponent<LandMine>();
		lm.id								= id;
		lm.tmpl								= tmpl;
		lm.owner							= owner;
		lm.layer							= layer;
		
		lm.isMine							= owner == gameServer.myPlyData.id;
		
		lm.callback							+= onLandMineUsed;
		mLMines.Add(id, lmTs);
		
		bool sameTeam						= layer == gameServer.myPlyData.team && winMode != 2;
		lm.setVisible(lm.isMine || sameTeam);
		
		Player p = null;
		if (mPlayers.TryGetValue(owner, out p)) {
			_GameUI.onSetLandmine(p);
		}
	}
	
	public void removeLandMine(int lmid)
	{
		Transform lm;
		if (mLMines.TryGetValue(lmid, out lm))
        {
			Destroy(lm.gameObject);
			mLMines.Remove(lmid);
		}
	}

	public void removeBonusBox(int id, bool animate)
	{
		Transform bb;
		if (mBBoxes.TryGetValue(id, out bb))
        {
			bb.GetComponent<BonusBox>().biggerWhenDestroy	= animate;
			bb.GetComponent<BonusBox>().makeDying();
			mBBoxes.Remove(id);
		}
	}
	
	public void removeAllBonusBoxes()
	{
		foreach (KeyValuePair<int, Transform> kvp in mBBoxes)
        {
			Destroy(kvp.Value.gameObject);
		}
		mBBoxes.Clear();
	}
	
	public void addAura(int plyid, int auraid, int tmpl)
	{
		Player p						= null;
		if (mPlayers.TryGetValue(plyid, out p))
        {
			if (tmpl == 1)
            {
				p.ts.localScale			= Vector3.one*1.2f;
			}
            else if (tmpl == 2)
            {
				p.ts.GetComponent<GameData>().showAuraEffect(GameAura.Type.Invincible);
			}
            else if (tmpl == 10)
            {
				p.ts.GetComponent<FireCtrl>().setMissileType(Missile.Type.Cross);
			}
            else if (tmpl == 11)
            {
				p.ts.GetComponent<FireCtrl>().setMissileType(Missile.Type.Shoot3);
			}
            else if (tmpl == 12)
            {
                p.ts.GetComponent<GameData>().stealthAuraEffect(true);
            }
			
			SmoothFollow sf				= BaseMono._MainCameraTr.GetComponent<SmoothFollow>();
			if (tmpl == 12 && p.ts == sf.getFollowTarget() && p.ts != mMainPlayer) {
				toggleWatchedPlayer(true);
				if (p.ts == sf.getFollowTarget()) {
					sf.setFollowTarget(null);
				}
			}
		}
	}
	
	public void delAura(int plyid, int auraid, int tmpl)
	{
		Player p						= null;
		if (mPlayers.TryGetValue(plyid, out p))
        {
			if (tmpl == 1)
            {
				p.ts.localScale			= Vector3.one;
			} 
            else if (tmpl == 2)
            {
				p.ts.GetComponent<GameData>().hideAuraEffect();
			}
            else if (tmpl == 3)
            {
				p.ts.GetComponent<GameData>().hideAuraEffect();
			}
            else if (tmpl == 10)
            {
				p.ts.GetComponent<FireCtrl>().setMissileType(Missile.Type.Normal);
			}
            else if (tmpl == 11)
            {
				p.ts.GetComponent<FireCtrl>().setMissileType(Missile.Type.Normal);
			}
            else if (tmpl == 12)
            {
                p.ts.GetComponent<GameData>().stealthAuraEffect(false);
            }
		}
	}
	
	public void gameDrop()
	{
		mGamePlaying		= false;
		_GameUI.onGameDrop();
		removeAllBonusBoxes();
		mMainPlayer.GetComponent<GameData>().resetAuraEffect();
	}
	
	public void misileExplode(int plyid, int missileId, Vector3 p)
	{
		if (missileId == 6)
        {
			Transform mine	= null;
			if (mLMines.TryGetValue(plyid, out mine))
            {
				Destroy(mine.gameObject);
				mLMines.Remove(plyid);
				playLandmineEffect(p);
			}
			
			return;
		}
		
		if (plyid == gameServer.myPlyData.id)
		{
			return;
		}

		Player ply;
		if (mPlayers.TryGetValue(plyid, out ply))
        {
			playBoomEffect(p);
		}
	}
	
	public void usedActBar(int itemID)
	{
		_GameUI.actionBarCD(itemID);
	}
	
	public void needTeamBalance(float sec)
	{
		_GameUI.onNeedTeamBalance(sec);
	}
	
	public void refreshCharNames()
	{
		foreach (KeyValuePair<int, Player> kvp in mPlayers) {
			refreshCharName(kvp.Value.ts);
		}
	}
	
	public void refreshCharName(Transform ts)
	{
		GameData gd		= ts.GetComponent<GameData>();

		PlayerTeam t	= checkPlayerTeam(ts);

		bool a_tm_dp = t == PlayerTeam.Friend;
		bool a_my_dp = t != PlayerTeam.Self;
		bool a_life = !gd.dead;
		bool t_nm_dp = a_tm_dp ? gameServer.cfg.teamName : true;
		gd.showCharName(a_my_dp && a_life && t_nm_dp, a_tm_dp ? Color.green : Color.red);
		
	}
	
	public void refreshStealthView()
	{
		foreach (KeyValuePair<int, Player> kvp in mPlayers) {
			GameData g	= kvp.Value.ts.GetComponent<GameData>();
			if (!g.hasAura(GameAura.Type.Stealth))
				continue;
			
			PlayerTeam pt = checkPlayerTeam(kvp.Value.ts);
			if (pt == PlayerTeam.Enemy) {
				g.stealthAtOnce();
			} else {
				g.setBodyAlpha(0.4f);
			}
		}
	}
	
	public void changeGroup(int plyid, int team)
	{
		Player p;
		if (mPlayers.TryGetValue(plyid, out p))
        {
			_GameUI.onTeamBalanced(plyid, p.name);
			p.teamid						= team;
			p.ts.gameObject.layer			= team+7;
			
			if (winMode == 2)
				return;
			
			refreshStealthView();
			if (plyid == gameServer.myPlyData.id) {
				refreshCharNames();
				
				foreach (KeyValuePair<int, Transform> lm in mLMines)
                {
					LandMine l				= lm.Value.GetComponent<LandMine> ();
					bool a_tm_dp			= l.layer == gameServer.myPlyData.team && winMode != 2;
					l.setVisible(l.owner == gameServer.myPlyData.id || a_tm_dp);
				}
			}
            else
            {
				refreshCharName(p.ts);
			}
		}
	}
	
	protected void createRndBounsBox(Transform att, Transform ts)
	{
		Random.seed			= System.DateTime.Now.GetHashCode();
		
		if (Random.Range(0,100) > 50)
        {
            int[] tmpls = { 1, 2, 3, 8, 11, 12 };
            int tmpl = tmpls[Random.Range(0, tmpls.Length)];
            Transform bbtr = Instantiate(BonusBox, ts.position, Quaternion.identity) as Transform;
            bbtr.GetComponent<BonusBox>().auraType = (GameAura.Type)tmpl;
            bbtr.GetComponent<BonusBox>().propTmpl = tmpl;
            bbtr.GetComponent<BonusBox>().callback += onBonusBoxUsed;
            bbtr.GetComponent<BonusBox>().createAura(true);

        }
	}


    //预加载动态资源
    public void preLoad()
    {
        if (winMode == 6)   //wot模式
        {
            preloadWot();
        }
        else //match模式
        {
            preloadMatch();
        }
    }

    //关闭游戏
    public void unload()
    {
        foreach (KeyValuePair<int, Player> kvp in mPlayers)
        {
            kvp.Value.ts.GetComponent<MoveCtrl>().enabled = false;
            kvp.Value.ts.GetComponent<MoveSimulator>().enabled = false;
            kvp.Value.ts.GetComponent<FireCtrl>().enabled = false;
            kvp.Value.ts.GetComponent<BotAI>().enabled = false;
        }
    }
	
	/*
	 * GameEffect
	 */
	
	public void playBoomEffect(Vector3 pos)
	{
		if (!BoomEfxs)
			return;
		
		if (BoomEfxs.childCount <= 0)
			return;

        if ((pos - BaseMono._MainCameraTr.position).sqrMagnitude > Mathf.Pow(400, 2))
        {
            return;
        }

		ParticleEmitter pe				= null;
		for (int i = 0; i < BoomEfxs.childCount; i++) {
			pe							= BoomEfxs.GetChild(i).particleEmitter;
			if (!pe.audio.isPlaying) {
				pe.transform.position	= pos;
				pe.transform.forward	= BaseMono._MainCameraTr.forward;
				pe.Emit();
				if (pe.audio.enabled)
					pe.audio.Play();
				return;
			}
		}
		
		pe							= BoomEfxs.GetChild(0).particleEmitter;
		pe.transform.position		= pos;
		pe.Emit();
		if (pe.audio.enabled)
			pe.audio.Play();
	}
	
	public void playLandmineEffect(Vector3 pos)
	{
		if (!LMineEfxs)
			return;
		
		if (LMineEfxs.childCount <= 0)
			return;

        if ((pos - BaseMono._MainCameraTr.position).sqrMagnitude > Mathf.Pow(100, 2))
		{
			return;
		}
		
		ParticleEmitter pe				= null;
		for (int i = 0; i < LMineEfxs.childCount; i++) {
			pe							= LMineEfxs.GetChild(i).particleEmitter;
			if (!pe.audio.isPlaying) {
				pe.transform.position	= pos;
				pe.Emit();
				if (pe.audio.enabled)
					pe.audio.Play();
#if UNITY_IPHONE || UNITY_ANDROID
				Handheld.Vibrate();
#endif
				BaseMono._MainCameraTr.GetComponent<SmoothFollow>().shake();
				return;
			}
		}
		
		pe							= LMineEfxs.GetChild(0).particleEmitter;
		pe.transform.position		= pos;
		pe.Emit();
		if (pe.audio.enabled)
			pe.audio.Play();
#if UNITY_IPHONE || UNITY_ANDROID
		Handheld.Vibrate();
#endif
		BaseMono._MainCameraTr.GetComponent<SmoothFollow>().shake();
	}
	
	public void playBulletHole(Vector3 pos, Vector3 nor)
	{
		if (!BulletHole)
			return;
		
		BulletHole.forward		= nor;
		BulletHole.transform.position	= pos + nor*0.01f;
		BulletHole.renderer.enabled		= true;
	}
	
	// 提前加载WOT资源
	protected void preloadWot()
	{
	}
	
	// 加载match资源
	protected void preloadMatch()
	{
	}

	//////////////////////////////////////////////////////////////////////////
	// buy select queue listener
	public void onMyItemsChanged(string str)
	{
		_GameUI.onMyItemsChanged();
	}
	
	public void onNetDataChanged(string str)
	{
		_GameUI.onNetDataChanged();
	}
	
	public void onConnectedFailed(string str)
	{
		foreach (KeyValuePair<int, Player> kvp in mPlayers) {
			kvp.Value.ts.gameObject.SetActive(false);
		}
		
		clear();
		gameServer.mode		= 0;
		gameServer.myPlyData.reset();
		_GameUI.onConnectionLost();
	}
	
	public void onSvrMsgRec(int lvl, string str)
	{
		if (lvl == 1) {
			_GameUI.addMessage(str);
		} else if (lvl == 2) {
			_GameUI.addNotify(str);
		} else {
			_GameUI.addMessage(str);
			_GameUI.addNotify(str);
		}
	}
	
	public void onClickLandmine(Transform lm)
	{
		LandMine l			= lm.GetComponent<LandMine>();
		if (!l.isVisible())
			return;

		Player p			= null;
		if (!mPlayers.TryGetValue(l.owner, out p))
			return;
		
		if (l.owner != gameServer.myPlyData.id)
			return;
		
		if (!mLMines.TryGetValue(l.id, out lm)) {
			Destroy(l.gameObject);
			return;
		}
		
		if (singleGame)
        {
			onLandMineUsed(p.ts, lm, l.owner, l.layer);
		}
        else
        {
			Packet p1	= new Packet(12);
			p1.writeInt32(4117);
			p1.writeInt32(p.id);
			p1.writeInt32(l.id);
			Instance.gameServer.sentPacket(p1);
		}
	}
	
	//////////////////////////////////////////////////////////////////////////
	// RPC
	
	public void rpcAimRotation(Transform ts, Quaternion r)
	{
		if (!needNetWork(ts))
			return;
		
		Packet p1			= new Packet();
		p1.writeInt32(4108);
		p1.writeInt32(ts.GetComponent<GameData>().playerID);
		p1.writeVector4(r.x,r.y,r.z,r.w);
		gameServer.sentPacket(p1);
	}
	
	public bool needNetWork(Transform ts)
	{
		if (singleGame)
			return false;
		
		if (ts == null)
			return false;
		
		if (ts == mMainPlayer)
			return true;
		
		BotAI ai		= ts.GetComponent<BotAI>();
		if (ai == null)
			return false;
		
		return ai.isNetTester;
	}
	
	public List<Transform> checkSphere(Vector3 p, float d, int mask)
	{
		List<Transform> lt	= new List<Transform>();
		foreach (KeyValuePair<int, Player> kvp in mPlayers) {
			if (((1 << kvp.Value.ts.gameObject.layer) & mask) == 0)
				continue;
			
			Vector3 v		= kvp.Value.ts.position - p;
			v.y				= 0f;
			Debug.Log(kvp.Value.ts.name+" checkSphere distance is "+v.sqrMagnitude);
			if (v.sqrMagnitude <= d*d) {
				lt.Add(kvp.Value.ts);
			}
		}
		
		return lt;
	}
	
	public PlayerTeam checkPlayerTeam(Transform t)
	{
		if (t == mMainPlayer)
			return PlayerTeam.Self;

		if (winMode == 2)
			return PlayerTeam.Enemy;

		if (mMainPlayer == null)
			return PlayerTeam.Enemy;
		
		if (t.gameObject.layer != mMainPlayer.gameObject.layer)
			return PlayerTeam.Enemy;
		
		return PlayerTeam.Friend;
	}
	
	public PlayerTeam checkPlayerTeam(Transform t1, Transform t2)
	{
		if (t1 == t2)
			return PlayerTeam.Self;
		
		if (winMode == 2)
			return PlayerTeam.Enemy;

		if (t1.gameObject.layer != t2.gameObject.layer)
			return PlayerTeam.Enemy;
		
		return PlayerTeam.Friend;
	}

	public void allPlayersInfo()
	{
		bool clk = GUI.Button(new Rect(190,10,100,30),new GUIContent("Player:"+mPlayers.Count));
		if(clk)
		{
			if(mRanksListShow)
			{
				_GameUI.onBtnClicked("OptionMenu_Resume",null);
			}
			else
			{
				_GameUI.onBtnClicked("OptionMenu_ShowRank",null);
			}
			mRanksListShow = !mRanksListShow;
		}
	}

    public void EnablePlayersSound(bool bTrue)
    {
        if (null != mTransforms && mTransforms.Count > 0)
        {
            foreach (Transform tmp in mTransforms)
            {
                tmp.SendMessage("EnableAudio", bTrue, SendMessageOptions.DontRequireReceiver);
            }
        }

        _MainCamera.SendMessage("EnableAudio", bTrue, SendMessageOptions.DontRequireReceiver);

        for (int i = 0; i < BoomEfxs.childCount; i++)
        {
            AudioSource _audio = BoomEfxs.GetChild(i).audio;
            if (null != _audio.audio)
            {
                _audio.enabled = bTrue;
            }
            else
            {
                Debug.LogError(name + "'s BoomEfxs's audio is null");
            }
        }

        for (int j = 0; j < LMineEfxs.childCount; j++)
        {
            AudioSource _audio = LMineEfxs.GetChild(j).audio;
            if (null != _audio.audio)
            {
                _audio.enabled = bTrue;
            }
            else
            {
                Debug.LogError(name + "'s LMineEfxs's audio is null");
            }
        }
    }
}
