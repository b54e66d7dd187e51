/*
 * Keeps one persistent TCP session to the tank game server. It connects, sends one packet per
 * player request, and in Update drains received packets into onReadPacket. That method updates
 * shared state (myPlyData, rooms, slots, shop items, top lists) and either raises events for menus
 * or calls GameMaster.Instance for in-match actions. Every outgoing packet starts with a
 * NetCode.CMD_SEND code, and every incoming one starts with length, command and error fields, so
 * field order must match the server on both sides. connect() must run first because the request
 * methods write straight to mConn. A heartbeat each second feeds a separately registered reader
 * that estimates ping.
 */
using UnityEngine;
using System;
using System.Collections;

[AddComponentMenu("TankLogic/GameServer")]
public class GameServer : MonoBehaviour {
	public int GameMode;
	public int mode;
	
    /// <summary>
    /// Version string sent first in the authentication, registration and login packets.
    /// </summary>
    public string ver = "tank1.0.3";

    /// <summary>
    /// Both ip and port must be set before connect(), which returns at once if ip is empty or port
    /// is not positive.
    /// </summary>
    public string ip = string.Empty;
    public int port = 0;

    /// <summary>
    /// True only from the connect-success callback until a disconnect; Update, sentPacket and
    /// OnApplicationPause do nothing while it is false.
    /// </summary>
    public bool online;
	/// <summary>
	/// Set by onConnectOK and checked by checkOnline after its 10-second wait; checkOnline clears
	/// it before waiting.
	/// </summary>
	public bool hasConnected = false;
    public delegate void OnConnectedCallback(string msg);
    /// <summary>
    /// Local player's profile, filled from login, join-room, item and info replies; reset in Start
    /// and on every disconnect() call.
    /// </summary>
    public PlayerNetData myPlyData = new PlayerNetData();
    /// <summary>
    /// Room entries rebuilt or extended by USER_ROOM_LIST replies, with player counts patched in
    /// place by USER_SVR_DATA.
    /// </summary>
    public ArrayList rooms = new ArrayList();

	/// <summary>
	/// Owned item slots from the last USER_MY_ITEMS reply; updateSlotsTime counts their remaining
	/// life down each frame.
	/// </summary>
	public ArrayList slots = new ArrayList();
	public ArrayList items = new ArrayList();
	public ArrayList istores = new ArrayList();
	/// <summary>
	/// Two leaderboard lists of Top10Item, both replaced on every USER_TOP10 reply.
	/// </summary>
	public ArrayList topKills = new ArrayList();
	public ArrayList topRanks = new ArrayList();
	/// <summary>
	/// Smoothed delay in milliseconds, changed only by onReadPktMultiThread from heartbeat replies.
	/// </summary>
	public float ping = 0.0f;
	public string deviceID = string.Empty;
	
	/// <summary>
	/// Copied to GameMaster only when a scene loads while offline.
	/// </summary>
	public int singleGameHardLevel = 1;
	
	/// <summary>
	/// Supplies country flags, rank icons and fonts when the top-ten lists are built.
	/// </summary>
	public Languager lan = DataMgr.lan;

    /// <summary>
    /// Most events pass a status text: empty on success, the CMD_ERR name on a server error, or a
    /// fixed message such as a connection failure text.
    /// </summary>
    public event OnConnectedCallback onConnectedFailed;
    public event OnConnectedCallback onConnected;
    public event OnConnectedCallback onLoginOK;
    public event OnConnectedCallback onLoginFailed;
    public event OnConnectedCallback onJoinRoom;
    public event OnConnectedCallback onDisconnect;
    public event OnConnectedCallback onNetDataChanged;
    public event OnConnectedCallback onRoomListChanged;
    public event OnConnectedCallback onRoomPlayerChanged;
    public event OnConnectedCallback onMyItemsChanged;
    public event OnConnectedCallback onShopChanged;
    public event OnConnectedCallback onShopBuy;
	public event OnConnectedCallback onAbandonItems;
    public event OnConnectedCallback onIStoreChanged;
    public event OnConnectedCallback onIStoreBuy;
    public event OnConnectedCallback onTop10List;
    public event OnConnectedCallback onFindPassEnd;

    public delegate void SvrMsgHandler(int lvl, string msg);
    /// <summary>
    /// Raised for GAME_SYS_MSG with the server's level value and text, whether or not a match is
    /// running.
    /// </summary>
    public event SvrMsgHandler onSvrMsgRec;

    /// <summary>
    /// Created once by connect() and reused afterwards; it stays null until then, so the request
    /// methods need connect() to have run first.
    /// </summary>
    protected TCPConnecter mConn;
    void Awake()
    {
        // Publishes this component through the static i field as soon as it wakes.
        i = this;
    }
    void Start() {
        // Keeps the session object alive across scene loads; connection state and player data are
        // reset only here at startup.
        DontDestroyOnLoad(this);

        mConn = null;
        mTimer = 0.0f;

        myPlyData.reset();
        rooms.Clear();

	    // The device identifier is sent with registration and login.
	    deviceID = SystemInfo.deviceUniqueIdentifier;
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
    }

	/// <summary>
	/// Counts down each slot's life in days. Each frame, deltaTime in seconds divided by 86400
	/// seconds per day is added to timer, and life becomes maxLife minus timer, never below zero.
	/// For example, with maxLife 1.0, after 43200 seconds of frames timer is 0.5 and life is 0.5.
	/// Slots already at zero are skipped, so a refresh is requested only on the frame a slot runs
	/// out, and at most once per frame however many expire.
	/// </summary>
	void updateSlotsTime() {
		bool reqInfo = false;
		
		for(int i = 0; i < slots.Count; i++)
		{
			Slot t_slot = slots[i] as Slot;
			
			if(t_slot.life <= 0.0f) continue;
			
			t_slot.timer += Time.deltaTime / 86400.0f;
			
			t_slot.life = Math.Max(0.0f, t_slot.maxLife - t_slot.timer);
			if(t_slot.life <= 0.0f) reqInfo = true;
		}
		
		if(reqInfo) requestMyItems();
	}
	
    public NetTester tester;

	/// <summary>
	/// Seconds since the last heartbeat, advanced in Update.
	/// </summary>
	protected float mTimer = 0.0f;
    /// <summary>
    /// Runs only while online. It ticks slot lifetimes, then handles every packet the connector has
    /// queued before returning, so several server messages can be applied in one frame.
    /// </summary>
    void Update()
    {
        if (!online) return;

		updateSlotsTime();

        Packet pkt = mConn.handlePacket();
        while (pkt != null)
        {
            onReadPacket(pkt);
            pkt = mConn.handlePacket();
        }

        // Once a second or more has built up, a heartbeat goes out and the counter restarts at
        // zero. The frame that sends does not add its deltaTime, so the gap is slightly over one
        // second.
        if (mTimer >= (1.0f))
        {
            mTimer = 0.0f;
            heartbeat();
        }
        else
        {
            mTimer += Time.deltaTime;
        }
    }

	/// <summary>
	/// After each scene load, hands this server to the scene's GameMaster object if one exists and
	/// tells it whether the game is single-player. Offline it copies the difficulty level; online
	/// it subscribes the GameMaster to connection, item, data and server-message events.
	/// </summary>
	void OnLevelWasLoaded(int level)
	{
		GameObject o = GameObject.Find("GameMaster");
		
		if (o != null) {
			GameMaster gameMaster = o.GetComponent<GameMaster>();
			
			gameMaster.singleGame = !online;
	        gameMaster.gameServer = this;
			
			if(!online){
				gameMaster.singleGameHardLevel = singleGameHardLevel;
			}
			else
			{
				this.onConnectedFailed += gameMaster.onConnectedFailed;
		        this.onDisconnect += gameMaster.onDisconnect;
		        this.onMyItemsChanged += gameMaster.onMyItemsChanged;
		        this.onNetDataChanged += gameMaster.onNetDataChanged;
		        this.onSvrMsgRec += gameMaster.onSvrMsgRec;
			}
		}
	}

    public ConfigParser cfg;

    /// <summary>
    /// Acts only while online. It reports the pause state to the server, lets the screen sleep by
    /// the system setting while paused and keeps it awake on resume, then forwards the state to the
    /// running GameMaster if there is one.
    /// </summary>
    void OnApplicationPause(bool b)
    {
        Debug.Log("OnApplicationPause");
        if (online)
        {
            paused(b);
            if (b == true)
                Screen.sleepTimeout = SleepTimeout.SystemSetting;
            else
                Screen.sleepTimeout = SleepTimeout.NeverSleep;

            if (GameMaster.Instance)
            {
				GameMaster.Instance.networkPaused(b);
            }
        }
    }

    /// <summary>
    /// Sends the local clock as DateTime.ToBinary bytes. onReadPktMultiThread decodes a
    /// USER_HEART_BEAT reply with FromBinary and subtracts that value from the current time to get
    /// the delay.
    /// </summary>
    void heartbeat()
    {
        Packet pkt = new Packet();
        pkt.writeInt32((int)NetCode.CMD_SEND.USER_CHECK_DATA);

        long t = DateTime.Now.ToBinary();
        pkt.writeBinary(BitConverter.GetBytes(t));

        mConn.send(pkt);
    }
	
    /// <summary>
    /// The connector and its four handlers are created only on the first call, so later reconnects
    /// reuse them without subscribing twice. A false return from mConn.connect is reported at once;
    /// otherwise a 10-second watchdog waits for onConnectOK.
    /// </summary>
    public void connect()
    {
        if (ip.Length <= 0 || port <= 0) return;

        if (mConn == null)
        {
            mConn = new TCPConnecter();
            mConn.onReadPacket += this.onReadPktMultiThread;
            mConn.onDisconnected += this.onDisconnected;
            mConn.onConnectOK += this.onConnectOK;
            mConn.onConnectFailed += this.onConnectFailed;
        }

        if (!mConn.connect(ip, port))
        {
            if (onConnectedFailed != null)
                onConnectedFailed.Invoke("Can't Connect Server");
            return;
        }
		
		// Started by name so that onConnectFailed can stop it with StopCoroutine("checkOnline").
		StartCoroutine("checkOnline");
    }

	/// <summary>
	/// Watchdog coroutine. It clears hasConnected, waits 10 seconds, and if onConnectOK has not set
	/// the flag in the meantime, it closes the connection and reports failure. A successful connect
	/// does not stop the coroutine; the flag alone makes it end quietly.
	/// </summary>
	IEnumerator checkOnline()
	{
		hasConnected = false;
		
		yield return new WaitForSeconds(10.0f);
		
	    if(!hasConnected)
		{
			mConn.disconnect();
	        
	        if (onConnectedFailed != null)
                onConnectedFailed.Invoke("Can't Connect Server");
		}
	}

    /// <summary>
    /// onConnected listeners run before online is set, so sentPacket calls made from inside them
    /// are dropped. Methods that write to mConn directly, such as Authentica, still send.
    /// </summary>
    public void onConnectOK()
    {
        if (onConnected != null)
            onConnected.Invoke(string.Empty);
        online = true;
		hasConnected = true;
    }

    /// <summary>
    /// Stops the watchdog so the same failure is not reported again after 10 seconds, then marks
    /// the session offline and closes the connector if it exists.
    /// </summary>
    public void onConnectFailed()
    {
        StopCoroutine("checkOnline");
        if (onConnectedFailed != null)
            onConnectedFailed.Invoke("Can't Connect Server");
        online = false;

        if(mConn != null) mConn.disconnect();
    }

    /// <summary>
    /// Player data is reset and the connector closed on every call, but onDisconnect fires only if
    /// the session was online, so repeated calls raise it once.
    /// </summary>
    public void disconnect()
    {
        myPlyData.reset();
        
		if(mConn != null) mConn.disconnect();
		
        if (!online) return;
        online = false;

        if (onDisconnect != null)
            onDisconnect.Invoke(string.Empty);
    }

    /// <summary>
    /// Drops the packet while offline; most request methods below skip this check and call
    /// mConn.send directly.
    /// </summary>
    public void sentPacket(Packet pkt)
    {
        if (!online) return;
        mConn.send(pkt);
    }

    /// <summary>
    /// First packet of a session: the client version, followed by an empty string written through
    /// writeDESString.
    /// </summary>
    public void Authentica() {
		
        Packet pkt = new Packet();
        pkt.writeInt32((int)NetCode.CMD_SEND.USER_VERSION_AUTHENTICA);
        pkt.writeString(ver);
		pkt.writeDESString(string.Empty);
        mConn.send(pkt);	
    }

    /// <summary>
    /// Fields go out as version, UTF-8 user name, password, mail and device ID, and the server must
    /// read them in this order.
    /// </summary>
    public void registerAccount(string userName, string password, string mail) {
        Packet pkt = new Packet();
        pkt.writeInt32((int)NetCode.CMD_SEND.USER_MASTER_REGISTER);
        pkt.writeString(ver);
		
		pkt.writeUTF8String(userName);
		
        pkt.writeString(password);
        pkt.writeString(mail);
        pkt.writeString(deviceID);
        mConn.send(pkt);        
    }

    

    /// <summary>
    /// Stores the typed name now so it is known before the reply; a successful USER_MASTER_LOGIN
    /// reply overwrites it with the server's copy.
    /// </summary>
    public void loginAccount(string userName, string password) {
        myPlyData.name = userName;
		
        Packet pkt = new Packet();
        pkt.writeInt32((int)NetCode.CMD_SEND.USER_MASTER_LOGIN);
        pkt.writeString(ver);
		pkt.writeUTF8String(userName);
        pkt.writeString(password);
        pkt.writeString(deviceID);
        mConn.send(pkt);        
    }

	public void loginWithFB()
	{
	}
	
	public void loginWithQQWB()
	{
		
	}	

    /// <summary>
    /// The player id must already come from a login reply, as with every request below that writes
    /// myPlyData.id.
    /// </summary>
    public void paused(bool b) {
        Packet pkt = new Packet(8);
        pkt.writeInt32((int)NetCode.CMD_SEND.USER_PAUSED);
        pkt.writeInt32(myPlyData.id);
        pkt.writeBool(b);
        mConn.send(pkt);
    }

    /// <summary>
    /// Sends the scene id with the local mesh and skin IDs. The USER_ENTER_SCENE message for this
    /// same player later skips those two values, so the local ones stay in use.
    /// </summary>
    public void enterScene(int id) {
        Packet pkt = new Packet(16);
        pkt.writeInt32((int)NetCode.CMD_SEND.USER_ENTER_SCENE);
        pkt.writeInt32(id);
        pkt.writeInt32(myPlyData.tmpl.meshID);
        pkt.writeInt32(myPlyData.tmpl.skinID);
        mConn.send(pkt);
    }

    /// <summary>
    /// This overload takes the player id and name explicitly; the one below takes both from
    /// myPlyData.
    /// </summary>
    public void joinRoom(int id, int roomId, string name) {
        Packet pkt = new Packet(12);
        pkt.writeInt32((int)NetCode.CMD_SEND.USER_JOIN_ROOM);
        pkt.writeInt32(id);
        pkt.writeInt32(roomId);
        pkt.writeUTF8String(name);
        mConn.send(pkt);
    }

    public void joinRoom(int roomId) {
        Packet pkt = new Packet(12);
        pkt.writeInt32((int)NetCode.CMD_SEND.USER_JOIN_ROOM);
        pkt.writeInt32(myPlyData.id);
        pkt.writeInt32(roomId);
        pkt.writeUTF8String(myPlyData.name);
        mConn.send(pkt);
    }

    /// <summary>
    /// Sends only the player's id and name; no room id is chosen on this side.
    /// </summary>
    public void joinRandomRoom(int id, string name) {
        Packet pkt = new Packet(8);
        pkt.writeInt32((int)NetCode.CMD_SEND.USER_JOIN_RANDOM_ROOM);
        pkt.writeInt32(id);
        pkt.writeUTF8String(name);
        mConn.send(pkt);
    }

    public void exitRoom() {
        Packet pkt = new Packet(8);
        pkt.writeInt32((int)NetCode.CMD_SEND.USER_EXIT_ROOM);
        pkt.writeInt32(myPlyData.id);
        mConn.send(pkt);
    }
    /// <summary>
    /// Uses sendAndBlock instead of send, the only request in this class that does.
    /// </summary>
    public void logout() {
        Packet pkt = new Packet(8);
        pkt.writeInt32((int)NetCode.CMD_SEND.USER_MASTER_LOGOUT);
        pkt.writeInt32(myPlyData.id);
        mConn.sendAndBlock(pkt);
    }

    /// <summary>
    /// Writes the player id, then the start and end indices of the wanted room range.
    /// </summary>
    public void requestRoomList(int start, int end) {
        Packet pkt = new Packet(16);
        pkt.writeInt32((int)NetCode.CMD_SEND.USER_ROOM_LIST);
        pkt.writeInt32(myPlyData.id);        
        pkt.writeInt32(start);
        pkt.writeInt32(end);
        mConn.send(pkt);
    }

    public void requestMyItems() {
        Packet pkt = new Packet(8);
        pkt.writeInt32((int)NetCode.CMD_SEND.USER_MY_ITEMS);
        pkt.writeInt32(myPlyData.id);        
        mConn.send(pkt);
    }

    public void requestShop() {
        Packet pkt = new Packet(16);
        pkt.writeInt32((int)NetCode.CMD_SEND.USER_SHOP);
        pkt.writeInt32(myPlyData.id);
        mConn.send(pkt);
    }

    public void requestShopBuy(int id, bool money, int num = 1) {
        Packet pkt = new Packet(16);
        pkt.writeInt32((int)NetCode.CMD_SEND.USER_SHOP_BUY);
        pkt.writeInt32(myPlyData.id);
        pkt.writeInt32(id);
        pkt.writeBool(money);
        mConn.send(pkt);
    }
	
	/// <summary>
	/// The on and off item values follow the player id in that order.
	/// </summary>
	public void equipItem(int on, int off)
	{
		Packet pkt = new Packet(16);
        pkt.writeInt32((int)NetCode.CMD_SEND.USER_EQUIP_ITEM);
        pkt.writeInt32(myPlyData.id);
		pkt.writeInt32(on);
		pkt.writeInt32(off);
        mConn.send(pkt);
	}
	
	public void changeAvatar(int mesh, int skin)
	{
		Packet pkt = new Packet(16);
        pkt.writeInt32((int)NetCode.CMD_SEND.USER_CHANGE_AVATAR);
        pkt.writeInt32(myPlyData.id);
		pkt.writeInt32(mesh);
		pkt.writeInt32(skin);
        mConn.send(pkt);
	}
	
	/// <summary>
	/// Sends one item template id; the USER_ABANDON_ITEMS handler reports the outcome through
	/// onAbandonItems.
	/// </summary>
	public void abandonItems(int itemTmpl) {
		Packet pkt = new Packet(12);
        pkt.writeInt32((int)NetCode.CMD_SEND.USER_ABANDON_ITEMS);
        pkt.writeInt32(myPlyData.id);
		pkt.writeInt32(itemTmpl);
        mConn.send(pkt);
	}

    public void requestServerInfo() {
        Packet pkt = new Packet(8);
        pkt.writeInt32((int)NetCode.CMD_SEND.USER_SVR_DATA);
        pkt.writeInt32(myPlyData.id);
        mConn.send(pkt);
    }
    
	public void requestIphoneStore() {
        Packet pkt = new Packet(8);
        pkt.writeInt32((int)NetCode.CMD_SEND.USER_ISTORE);
        pkt.writeInt32(myPlyData.id);
        mConn.send(pkt);
    }
	
	/// <summary>
	/// Carries no player id, so it does not depend on a login; both fields are written as UTF-8.
	/// </summary>
	public void requestFindPassword(string name, string mail)
	{
		Packet pkt = new Packet();
        pkt.writeInt32((int)NetCode.CMD_SEND.USER_FINDPASS);
        pkt.writeUTF8String(name);
		pkt.writeUTF8String(mail);
        mConn.send(pkt);
	}
	
	public void requestTop10() {
        Packet pkt = new Packet(8);
        pkt.writeInt32((int)NetCode.CMD_SEND.USER_REQUEST_TOP10);
        pkt.writeInt32(myPlyData.id);
        mConn.send(pkt);
    }

    public void promotionRank()
    {
        Packet pkt = new Packet(8);
        pkt.writeInt32((int)NetCode.CMD_SEND.USER_PROMOTION_RANK);
        pkt.writeInt32(myPlyData.id);
        mConn.send(pkt);
    }

    /// <summary>
    /// Unlike the other requests, this one goes through GameMaster.Instance.gameServer.sentPacket,
    /// so it needs a running GameMaster and is dropped while offline.
    /// </summary>
    public void moneyRelive(int money) {
        Packet pkt = new Packet(36);
        pkt.writeInt32((int)NetCode.CMD_SEND.USER_BUY_RELIVE);
        pkt.writeInt32(myPlyData.id);
        pkt.writeInt32(money);
        GameMaster.Instance.gameServer.sentPacket(pkt);
    }

    /// <summary>
    /// Connector callback for a lost link, reported through onConnectedFailed rather than
    /// onDisconnect. Because online is cleared here, a later disconnect() call does not raise
    /// onDisconnect either.
    /// </summary>
    void onDisconnected()
    {
        online = false;

        if (onConnectedFailed != null)
            onConnectedFailed.Invoke("You have been disconnected");
    }

    /// <summary>
    /// Stopping coroutines first keeps the watchdog from acting on a connector that disconnect() is
    /// about to close.
    /// </summary>
    void OnDestroy()
    {
        StopAllCoroutines();
        disconnect();
    }

	/// <summary>
	/// Scene loading is handed to LoadSceneMgr.
	/// </summary>
	public void loadScene(string name) {
        LoadSceneMgr.LoadScene(name);
        
    }
	
	IEnumerator loadSceneImpl(string name)
	{
		AsyncOperation async = Application.LoadLevelAsync(name);
		
		yield return async;
		
	}

    /// <summary>
    /// Second reader on the connector, registered in connect next to the queue that Update drains;
    /// it looks only at heartbeat replies. The delay since the sent timestamp, minus a fixed 33, is
    /// averaged with the previous ping. For example, ping 40 and a 100 ms delay give (40 + 67) *
    /// 0.5 = 53.5.
    /// </summary>
    void onReadPktMultiThread(Packet pkt) {
        pkt.readInt32();//length
        if (pkt.readInt32() != (int)NetCode.CMD_RECV.USER_HEART_BEAT) return;//cmd: only heartbeat replies carry the time
        pkt.readInt32();//err
        TimeSpan t = (DateTime.Now - DateTime.FromBinary(BitConverter.ToInt64(pkt.bytes(), pkt.pos())));
        ping = (ping + (float)(t.TotalMilliseconds - 33.0f))* 0.5f;
        
    }

    public static GameServer i = null;

    /// <summary>
    /// Dispatcher for one received packet, called from Update. It reads the three header fields,
    /// then reads the body in exactly the order the server wrote it, so adding or moving a read
    /// shifts every later field. Cases that need a match return without reading when
    /// GameMaster.Instance is null.
    /// </summary>
    void onReadPacket(Packet pkt) {
        if (pkt == null) return;

        // A packet whose read position already equals its size has nothing left to read; this is
        // only logged and handling goes on.
        if (pkt.size() == pkt.pos())
        {
            Debug.Log("onReadPacket size<" + pkt.size() + ">pos<" + pkt.pos() + ">");
        }

        pkt.readInt32();//length
        NetCode.CMD_RECV cmd = (NetCode.CMD_RECV)pkt.readInt32();//command
        NetCode.CMD_ERR err = (NetCode.CMD_ERR)pkt.readInt32();//err

        // Error replies go to the matching event with the CMD_ERR name; commands not listed here
        // are dropped after logging.
        if (err != NetCode.CMD_ERR.NONE) {
			
            Debug.Log("[GameServer] I have received a packet! length is " + pkt.size() + " cmd is " + cmd.ToString() + " err is " + err.ToString());
			
            switch (cmd) {
                case NetCode.CMD_RECV.USER_MASTER_LOGIN:
                    if(onLoginFailed != null) onLoginFailed.Invoke(err.ToString());
                    break;
                case NetCode.CMD_RECV.USER_SHOP_BUY:
                    if (onShopBuy != null) onShopBuy.Invoke(err.ToString());
                    break;
				case NetCode.CMD_RECV.USER_ABANDON_ITEMS:
					if (onAbandonItems != null) onAbandonItems.Invoke(err.ToString());
					break;
				case NetCode.CMD_RECV.USER_MASTER_JOIN_ROOM:
					if (onJoinRoom != null) onJoinRoom.Invoke(err.ToString());
					break;
				case NetCode.CMD_RECV.USER_FINDPASS:
					if(onFindPassEnd != null) onFindPassEnd.Invoke(err.ToString());
					break;
				// A failed in-store purchase still carries the current money and ad flag, which
				// are stored and saved before the listener is told.
				case NetCode.CMD_RECV.USER_ISTORE_BUY_RESULT:
					myPlyData.money = pkt.readInt32();
					cfg.adShow = pkt.readBool();
					cfg.write();
					if(onIStoreBuy != null) onIStoreBuy.Invoke("Purchase Failed");
					break;
            }
            return;
        }

        switch (cmd) {
            // Login reply fields must be read in this order. Country is lower-cased, and the name
            // and ad flag are saved into cfg, so cfg must be assigned before a login succeeds.
            case NetCode.CMD_RECV.USER_MASTER_LOGIN:
                myPlyData.id = pkt.readInt32();
                myPlyData.name = pkt.readUTF8String();
                myPlyData.country = pkt.readString().ToLower();
                myPlyData.roomNum = pkt.readInt32();
                myPlyData.playerNum = pkt.readInt32();
                myPlyData.registed = pkt.readBool();
                myPlyData.money = pkt.readInt32();
                myPlyData.kills = pkt.readInt32();
				myPlyData.level = pkt.readInt8();
				myPlyData.exp = pkt.readInt32();
				myPlyData.maxExp = pkt.readInt32();
                cfg.userName = myPlyData.name;
                cfg.adShow = pkt.readBool();
                cfg.write();

                if (onLoginOK != null)
                    onLoginOK.Invoke(string.Empty);

                break;
            // Room-join messages carry the joiner's room, team, name, country, mode and map.
            // Template stats follow only when the joiner is the local player, and only then is
            // onJoinRoom raised.
            case NetCode.CMD_RECV.USER_MASTER_JOIN_ROOM:
                int tmpPlyId = pkt.readInt32();
                int tmproomId = pkt.readInt32();
                int tmpTeam = pkt.readInt8();
                string tmpName = pkt.readUTF8String();
                string tmpCountry = pkt.readString();
                int roomMode = pkt.readInt8();
                int roomMap = pkt.readInt8();
                if (myPlyData.id == tmpPlyId) {
                    myPlyData.roomid = tmproomId;
                    myPlyData.team = tmpTeam; 
                    myPlyData.name = tmpName; 
                    myPlyData.map = roomMap;
                    myPlyData.country = tmpCountry;
                    myPlyData.roomMode = roomMode;
                    myPlyData.tmpl.tmpl = pkt.readInt8();
                    myPlyData.tmpl.health = pkt.readFloat();
                    myPlyData.tmpl.maxHealth = pkt.readFloat();
                    myPlyData.tmpl.armor = pkt.readFloat();
                    myPlyData.tmpl.damage = pkt.readFloat();
                    myPlyData.tmpl.speed = pkt.readFloat();
					if (onJoinRoom != null)
						onJoinRoom.Invoke(string.Empty);
                }
                break;
            case NetCode.CMD_RECV.USER_EXIT_ROOM:
                // Removes other players who left; the local player's own exit is not passed to
                // GameMaster.
                if(GameMaster.Instance==null) return;
                int exitPlyId = pkt.readInt32();
                if (myPlyData.id != exitPlyId) {
                    GameMaster.Instance.destroyPlayer(exitPlyId);
                }
                break;
            // Spawns a player in the current match; players from a different room are ignored once
            // the shared fields are read.
            case NetCode.CMD_RECV.USER_ENTER_SCENE:
                if (GameMaster.Instance == null) return;
                int pid = pkt.readInt32();
                int proomid = pkt.readInt8();
                int pteam = pkt.readInt8();
                string pname = pkt.readUTF8String();
                string pcountry = pkt.readString(); 
                Vector3 ppos = new Vector3(pkt.readFloat(), pkt.readFloat(), pkt.readFloat());
                Quaternion rot = new Quaternion(pkt.readFloat(), pkt.readFloat(), pkt.readFloat(), pkt.readFloat());
                int playerRank = pkt.readInt32();
                int playerKills = pkt.readInt32();
                int sex = pkt.readInt8();
                if(proomid!=myPlyData.roomid)
                    return;

				GameMaster.Instance.winMode = myPlyData.roomMode;
                // Other players get a fresh template that includes mesh and skin. For the local
                // player, the two ID values are read and discarded, keeping the mesh and skin
                // already in myPlyData.tmpl.
                if (myPlyData.id != pid) {
                    PlayerTmpl tmpl = new PlayerTmpl();
                    tmpl.tmpl = pkt.readInt8();
                    tmpl.health = pkt.readFloat();
                    tmpl.maxHealth = pkt.readFloat();
                    tmpl.armor = pkt.readFloat();
                    tmpl.damage = pkt.readFloat();
                    tmpl.speed = pkt.readFloat();
					tmpl.meshID = pkt.readInt32();
					tmpl.skinID = pkt.readInt32();
                    GameMaster.Instance.createPlayer(pid, pteam, pname, ppos, rot, tmpl, playerRank, 
                        playerKills,
                         pcountry, sex);
                } else {
                    myPlyData.tmpl.tmpl = pkt.readInt8();
                    myPlyData.tmpl.health = pkt.readFloat();
                    myPlyData.tmpl.maxHealth = pkt.readFloat();
                    myPlyData.tmpl.armor = pkt.readFloat();
                    myPlyData.tmpl.damage = pkt.readFloat();
                    myPlyData.tmpl.speed = pkt.readFloat();
                    pkt.readInt32();
                    pkt.readInt32();
                    GameMaster.Instance.createMainPlayer(pid, pteam, pname, ppos, rot, myPlyData.tmpl, playerRank, playerKills, pcountry, sex);
                }
                break;

            // Avatar changes update the given player's template; for the local player, the new
            // mesh and skin replace those in myPlyData.tmpl.
            case NetCode.CMD_RECV.USER_CHANGE_AVATAR:
                if(GameMaster.Instance==null) return;

                int playerID = pkt.readInt32();

                if (myPlyData.id != playerID) {
                    PlayerTmpl tmpl = new PlayerTmpl();
                    tmpl.tmpl = pkt.readInt8();
                    tmpl.health = pkt.readFloat();
                    tmpl.maxHealth = pkt.readFloat();
                    tmpl.armor = pkt.readFloat();
                    tmpl.damage = pkt.readFloat();
                    tmpl.speed = pkt.readFloat();
					tmpl.meshID = pkt.readInt32();
					tmpl.skinID = pkt.readInt32();

                    GameMaster.Instance.changeAvatar(playerID, tmpl);
                } else {
                    myPlyData.tmpl.tmpl = pkt.readInt8();
                    myPlyData.tmpl.health = pkt.readFloat();
                    myPlyData.tmpl.maxHealth = pkt.readFloat();
                    myPlyData.tmpl.armor = pkt.readFloat();
                    myPlyData.tmpl.damage = pkt.readFloat();
                    myPlyData.tmpl.speed = pkt.readFloat();
					myPlyData.tmpl.meshID = pkt.readInt32();
					myPlyData.tmpl.skinID = pkt.readInt32();
					GameMaster.Instance.changeAvatar(playerID, myPlyData.tmpl);
                }

                break;
            // All movement fields are read first. The move is applied only to other players, so
            // the server's copy of the local player's own move is ignored.
            case NetCode.CMD_RECV.USER_MOVE_START:
                if(GameMaster.Instance==null) return;
                int pid3 = pkt.readInt32();
                float dx3 = pkt.readFloat();
                Vector3 pos3 = new Vector3(pkt.readFloat(), pkt.readFloat(), pkt.readFloat());
                Vector3 lv;
                Quaternion face3 = new Quaternion(pkt.readFloat(), 
                    pkt.readFloat(), 
                    pkt.readFloat(), 
                    pkt.readFloat()
                    );
                Vector3 aim3 = new Vector3(pkt.readFloat(), 
                    pkt.readFloat(), 
                    pkt.readFloat()
                    );
                lv.x = pkt.readFloat();
                lv.y = pkt.readFloat();
                lv.z = pkt.readFloat();
                float speed3 = pkt.readFloat();
                if (myPlyData.id != pid3) {
                    GameMaster.Instance.movePlayer(pid3, pos3, face3, aim3, dx3, lv, speed3);
                }
                break;
            case NetCode.CMD_RECV.USER_MOVE_END:
                if(GameMaster.Instance==null) return;
                int pid4 = pkt.readInt32();
                Vector3 pos4 = new Vector3(pkt.readFloat(), pkt.readFloat(), pkt.readFloat());
                Quaternion aim4 = new Quaternion(pkt.readFloat(), pkt.readFloat(), pkt.readFloat(), pkt.readFloat());

                // As with movement start, only remote players are stopped; the aim case below
                // follows the same rule.
                if (myPlyData.id != pid4) {
                    GameMaster.Instance.stopPlayer(pid4, pos4, aim4);
                }
                break;
            case NetCode.CMD_RECV.USER_AIM_ROT:
                if(GameMaster.Instance==null) return;
                int pid5 = pkt.readInt32();
                Quaternion aim5 = new Quaternion(pkt.readFloat(), pkt.readFloat(), pkt.readFloat(), pkt.readFloat());
                if (myPlyData.id != pid5) {
                    GameMaster.Instance.rotateAim(pid5, aim5);
                }
                break;
            // Shots are applied for every player, including the local one.
            case NetCode.CMD_RECV.USER_ONE_SHOOT:
                if(GameMaster.Instance==null) return;
                int pid6 = pkt.readInt32();
                Vector3 pos6 = new Vector3(pkt.readFloat(), pkt.readFloat(), pkt.readFloat());
                Quaternion aim6 = new Quaternion(pkt.readFloat(), pkt.readFloat(), pkt.readFloat(), pkt.readFloat());
                Vector3 point = new Vector3(pkt.readFloat(), pkt.readFloat(), pkt.readFloat());
                Quaternion normal = new Quaternion(pkt.readFloat(), pkt.readFloat(), pkt.readFloat(), pkt.readFloat());
                GameMaster.Instance.shoot(pid6, point, normal, pos6, aim6);
                break;
            // Unlike the join and spawn cases, the template id here is read as a 32-bit value.
            case NetCode.CMD_RECV.USER_PLY_DATA:
                if(GameMaster.Instance==null) return;
                int pid7 = pkt.readInt32();
                PlayerTmpl tmpl7 = new PlayerTmpl();
                tmpl7.tmpl = pkt.readInt32();
                tmpl7.health = pkt.readFloat();
                tmpl7.maxHealth = pkt.readFloat();
                tmpl7.armor = pkt.readFloat();
                tmpl7.damage = pkt.readFloat();
                tmpl7.speed = pkt.readFloat();
                int playerRank7 = pkt.readInt32();
                int playerKills7 = pkt.readInt32();
                GameMaster.Instance.updatePlayerData(pid7, tmpl7, playerRank7, playerKills7);
                break;
            // After the victim and bonus come num ids. onPlayerDead runs once per id with the same
            // victim and head flag, then a single kill summary is shown with the count.
            case NetCode.CMD_RECV.USER_PLY_DEATH:
                if(GameMaster.Instance==null) return;
                bool head = pkt.readBool();
                int victimId = pkt.readInt32();
                int bonus = pkt.readInt32();
                int num = pkt.readInt32();
                for (int i = 0; i < num; i++) {
                    GameMaster.Instance.onPlayerDead(victimId, pkt.readInt32(), head);
                }
                GameMaster.Instance.onShowKillInfo(victimId, num, bonus);
                break;
            case NetCode.CMD_RECV.USER_PLY_RESPAWN:
                if(GameMaster.Instance==null) return;
                int pid8 = pkt.readInt32();
                PlayerTmpl tmpl8 = new PlayerTmpl();
                tmpl8.tmpl = pkt.readInt32();
                tmpl8.health = pkt.readFloat();
                tmpl8.maxHealth = pkt.readFloat();
                tmpl8.armor = pkt.readFloat();
                tmpl8.damage = pkt.readFloat();
                tmpl8.speed = pkt.readFloat();
                Vector3 pos8 = new Vector3(pkt.readFloat(), pkt.readFloat(), pkt.readFloat());
                Quaternion rot8 = new Quaternion(pkt.readFloat(), pkt.readFloat(), pkt.readFloat(), pkt.readFloat());
                GameMaster.Instance.onPlayerRespawn(pid8, tmpl8, pos8, rot8);
                break;
            // The first value is skipped. Scores, kill target, elapsed time and two timers start
            // the round, then count-prefixed lists of bonus boxes and land mines are created.
            case NetCode.CMD_RECV.USER_ROUND_START:
                if(GameMaster.Instance==null) return;
                pkt.readInt32();
                int scoreTeam1 = pkt.readInt32();
                int scoreTeam2 = pkt.readInt32();
                int killTarget = pkt.readInt32();
                int timeSpend = pkt.readInt32();
                float revEffectTime = pkt.readFloat();
                float speedupTime = pkt.readFloat();
                GameMaster.Instance.gameStarted(scoreTeam1, scoreTeam2, killTarget, timeSpend, revEffectTime, speedupTime);

                int numBoxes = pkt.readInt32();
                for (int i = 0; i < numBoxes; i++) {
                    int tag = pkt.readInt32();
                    int group = pkt.readInt32();
                    int type = pkt.readInt32();
                    float time = pkt.readFloat();
                    Vector3 boxPos = new Vector3(pkt.readFloat(), pkt.readFloat(),
                        pkt.readFloat());
                    GameMaster.Instance.createBonusBox(tag, group, type, boxPos, time);
                }

                int numMines = pkt.readInt32();
                for (int i = 0; i < numMines; i++) {
                    int tag = pkt.readInt32();
                    int group = pkt.readInt32();
                    int ownerId = pkt.readInt32();
                    int type = pkt.readInt32();
                    Vector3 minePos = new Vector3(pkt.readFloat(), pkt.readFloat(),
                        pkt.readFloat());
                    GameMaster.Instance.createLandMine(tag, group, ownerId, minePos, type);
                }
                break;
            case NetCode.CMD_RECV.USER_ROUND_OVER:
                if(GameMaster.Instance==null) return;
                int t1 = pkt.readInt32();
                int t2 = pkt.readInt32();
                int winner = pkt.readInt32();

                GameMaster.Instance.onGameOver(t1, t2, winner);
                Debug.Log("Game is over, winner is " + winner);
                break;
            // Full profile refresh; onNetDataChanged is raised after the fields are stored.
            case NetCode.CMD_RECV.USER_SVR_INFO:
                myPlyData.name = pkt.readUTF8String();
                myPlyData.roomNum = pkt.readInt32();
                myPlyData.playerNum = pkt.readInt32();
                myPlyData.registed = pkt.readBool();
                myPlyData.country = pkt.readString();
                myPlyData.money = pkt.readInt32();
                myPlyData.kills = pkt.readInt32();
                if(onNetDataChanged!=null)
                    onNetDataChanged.Invoke(string.Empty);
                break;
			// Player and room totals come first and are always announced. Then one Int8 player
			// count per room follows, capped at roomNum and at the unread byte count, never
			// negative. Room ids are 1-based, so plyNum[r.id - 1] applies to room r. With roomNum
			// 5 but 3 bytes left, only rooms 1 to 3 change, and room 4 keeps its old count.
			case NetCode.CMD_RECV.USER_SVR_DATA:
                myPlyData.playerNum = pkt.readInt32();
                myPlyData.roomNum = pkt.readInt32();
                if(onNetDataChanged!=null)
                    onNetDataChanged.Invoke(string.Empty);
                if (myPlyData.roomNum > 0) {
                    int[] plyNum = new int[Math.Min(myPlyData.roomNum, Math.Max(0, pkt.size() - pkt.pos()))];
                    for (int i = 0; i < plyNum.Length; i++) {
                        plyNum[i] = pkt.readInt8();
                    }
                    if (rooms.Count > 0) {
                        foreach (Room r in this.rooms) {
                            if (r.id >= 1 && r.id <= plyNum.Length)
                                r.plyNum = plyNum[r.id - 1];

                        }
                    }
                    if (onRoomPlayerChanged != null)
                        onRoomPlayerChanged.Invoke(string.Empty);
                }
                break;
            // A type 0 batch clears rooms before appending, while other types just append.
            // Listeners are told only when type is 1, so type 0 batches alone raise nothing.
            case NetCode.CMD_RECV.USER_ROOM_LIST: {
                    int size = pkt.readInt32();
                    int type = pkt.readInt32();
                    
					Debug.Log("CMD_RECV.USER_ROOM_LIST : " + type);
					
                    if (type == 0) {
                        rooms.Clear();
                    }
                    for (int i = 0; i < size; i++) {
                        Room r = new Room();
                        r.id = pkt.readInt8();
                        r.plyNum = pkt.readInt8();
                        r.maxNum = pkt.readInt8();
                        r.mode = pkt.readInt8();
                        r.map = pkt.readInt8();
                        rooms.Add(r);
                    }
                    if (onRoomListChanged != null && type == 1)
                    {
                        onRoomListChanged.Invoke(string.Empty);
                    }
                    break;
                }
			// Rebuilds slots from an Int8 count. Each slot's received life becomes its maxLife
			// with timer zero, so updateSlotsTime counts down from the moment of receipt. The stat
			// totals follow the slots.
			case NetCode.CMD_RECV.USER_MY_ITEMS: {
					myPlyData.exp = pkt.readInt32();
					
					slots.Clear();
					
					for(int i = pkt.readInt8(); i > 0; i--)
					{
						Slot t_slot = new Slot();
						t_slot.tmpl = pkt.readInt32();
						t_slot.num = pkt.readInt32();
						t_slot.life = pkt.readFloat();
						t_slot.used = pkt.readBool();
						t_slot.maxLife = t_slot.life;
						t_slot.timer = 0.0f;
						slots.Add(t_slot);
					}
					
					myPlyData.tmpl.maxHealth = pkt.readFloat();
					myPlyData.tmpl.damage = pkt.readFloat();
					myPlyData.tmpl.armor = pkt.readFloat();
					myPlyData.tmpl.speed = pkt.readFloat();
					
					if(onMyItemsChanged != null) onMyItemsChanged(string.Empty);
                    break;  
				}
			// Money and experience are updated without raising any event.
			case NetCode.CMD_RECV.USER_REWARD: {
					myPlyData.money = pkt.readInt32();
					myPlyData.exp = pkt.readInt32();
                    break;  
				}
            // Money is read only when the buyer is the local player; GameMaster is told for any
            // player.
            case NetCode.CMD_RECV.USER_BUY_RELIVE: {
					int id = pkt.readInt32();
                    if (myPlyData.id == id) { myPlyData.money = pkt.readInt32(); }
                    GameMaster.Instance.onPlayerBuyRelive(id);
                    break;
				}
			// The shop list is replaced from an Int32 count before onShopChanged is raised.
			case NetCode.CMD_RECV.USER_SHOP: {
					items.Clear();
					
					for(int i = pkt.readInt32(); i > 0; i--)
					{
						Item t_item = new Item();
						t_item.id = pkt.readInt32();
						t_item.tmpl = pkt.readInt32();
						t_item.num = pkt.readInt32();
						t_item.day = pkt.readFloat();
						t_item.money = pkt.readInt32();
						items.Add(t_item);
					}
					
					if(onShopChanged != null) onShopChanged(string.Empty);
                    break;  
				}
			case NetCode.CMD_RECV.USER_SHOP_BUY: {
					myPlyData.money = pkt.readInt32();
					myPlyData.gold = pkt.readInt32();
					if(onShopBuy != null) onShopBuy("BUY_SUCCESSED");
					break;
				}
			case NetCode.CMD_RECV.USER_ABANDON_ITEMS: {
					if(onAbandonItems != null) onAbandonItems("ABANDON_SUCCESSED");
					break;
				}
			// Success also reports err.ToString(), which here is the NONE name.
			case NetCode.CMD_RECV.USER_FINDPASS:
				if(onFindPassEnd != null) onFindPassEnd.Invoke(err.ToString());
				break;
			case NetCode.CMD_RECV.USER_ISTORE_BUY_RESULT: {
					myPlyData.money = pkt.readInt32();
					cfg.adShow = pkt.readBool();
					cfg.write();
					if(onIStoreBuy != null) onIStoreBuy.Invoke("BUY_SUCCESSED");
					break;
				}
			// Two lists in the same format, each with its own Int32 count, first into topKills and
			// then into topRanks. Rank icons use the key "level" plus the number, so level 3 looks
			// up "level3". The font is chosen to suit the name's text.
			case NetCode.CMD_RECV.USER_TOP10: {
				
					int totalK = pkt.readInt32();

					topKills.Clear();
					for(int i = 0; i < totalK; i++){
						Top10Item t_rItem = new Top10Item();

						t_rItem.name = pkt.readUTF8String();
						t_rItem.ctryName = pkt.readString();
						
						t_rItem.tex = lan.ctryFlag(t_rItem.ctryName);

						t_rItem.kills = pkt.readInt32();
						
						int t_rLvl = pkt.readInt32();
					
						t_rItem.rank = lan.rankIcon("level"+t_rLvl);	
						t_rItem.rankName = "level"+t_rLvl;

						t_rItem.style.font = lan.strFont(t_rItem.name);
						t_rItem.style.alignment = TextAnchor.MiddleLeft;
						t_rItem.style.normal.textColor = Color.white;
						
						topKills.Add(t_rItem);
						
					}

					int totalR = pkt.readInt32();

					topRanks.Clear();
					for(int i = 0; i < totalR; i++){
						Top10Item t_rItem = new Top10Item();

						t_rItem.name = pkt.readUTF8String();
						t_rItem.ctryName = pkt.readString();
						
						t_rItem.tex = lan.ctryFlag(t_rItem.ctryName);
						
						t_rItem.kills = pkt.readInt32();
						
						int t_rLvl = pkt.readInt32();
						
						t_rItem.rank = lan.rankIcon("level"+t_rLvl);						
						t_rItem.rankName = "level"+t_rLvl;
						
						t_rItem.style.font = lan.strFont(t_rItem.name);
						t_rItem.style.alignment = TextAnchor.MiddleLeft;
						t_rItem.style.normal.textColor = Color.white;
						
						topRanks.Add(t_rItem);
					}
					
					if(onTop10List != null) onTop10List(string.Empty);
					break;
				}
			case NetCode.CMD_RECV.USER_CHAT_MSG: {
					if(GameMaster.Instance==null) return;
					int plyID = pkt.readInt32();
					int plyTeam = pkt.readInt32();
					string str = pkt.readUTF8String();
					GameMaster.Instance.onRecChatMsg(plyID, plyTeam, str);
					break;
				}
			
			// Creates one box with the same field order as the round-start box entries.
			case NetCode.CMD_RECV.GAME_CREATE_BBOX: {
					if(GameMaster.Instance==null) return;
					int tag = pkt.readInt32();
					int group = pkt.readInt32();
					int type = pkt.readInt32();
					float time = pkt.readFloat();
					Vector3 pos = new Vector3(pkt.readFloat(), pkt.readFloat(),
					                          pkt.readFloat());
					GameMaster.Instance.createBonusBox(tag, group, type, pos, time);
					break;
				}
			// Any positive value sets the flag passed to removeBonusBox.
			case NetCode.CMD_RECV.GAME_REMOVE_BBOX: {
					if(GameMaster.Instance==null) return;
					int tag = pkt.readInt32();
					bool r = pkt.readInt32() > 0 ? true : false;
					GameMaster.Instance.removeBonusBox(tag, r);
					break;
				}
			
			case NetCode.CMD_RECV.GAME_ADD_AURA: {
					if(GameMaster.Instance==null) return;
					int fromId = pkt.readInt32();
					int toId = pkt.readInt32();
					int type = pkt.readInt32();
					
					GameMaster.Instance.addAura(fromId, toId, type);
					break;
				}
			
			case NetCode.CMD_RECV.GAME_DEL_AURA: {
					Debug.Log("CMD_RECV.GAME_DEL_AURA");
					if(GameMaster.Instance==null) return;
					int fromId = pkt.readInt32();
					int toId = pkt.readInt32();
					int type = pkt.readInt32();
					
					GameMaster.Instance.delAura(fromId, toId, type);
					break;
				}
			
			// Creates one mine with the same field order as the round-start mine entries.
			case NetCode.CMD_RECV.GAME_CREATE_LMINE: {
					if(GameMaster.Instance==null) return;
					int tag = pkt.readInt32();
					int group = pkt.readInt32();
					int ownerId = pkt.readInt32();
					int type = pkt.readInt32();
					Vector3 pos = new Vector3(pkt.readFloat(), pkt.readFloat(),
					                          pkt.readFloat());
					GameMaster.Instance.createLandMine(tag, group, ownerId, pos, type);
					
					break;
				}
			
			case NetCode.CMD_RECV.GAME_REMOVE_LMINE: {
					if(GameMaster.Instance==null) return;
					int tag = pkt.readInt32();
					GameMaster.Instance.removeLandMine(tag);
					
					break;
				}
			
			case NetCode.CMD_RECV.GAME_DROP: {
					if(GameMaster.Instance==null) return;
					
					Debug.Log("GAME_DROP");
					GameMaster.Instance.gameDrop();
					
					break;
				}
			
			case NetCode.CMD_RECV.GAME_NEED_BALANCE: {
					if(GameMaster.Instance==null) return;
					
					float delay = pkt.readFloat();
					
					GameMaster.Instance.needTeamBalance(delay);
					
					Debug.Log("GAME_NEED_BALANCE " + delay);
					
					break;
				}
			
			// When the moved player is the local one, its stored team is updated before GameMaster
			// regroups it.
			case NetCode.CMD_RECV.GAME_BALANCE: {
					if(GameMaster.Instance==null) return;
					
					int balanceId = pkt.readInt32();
					int group = pkt.readInt32();
					
					if(balanceId == myPlyData.id) myPlyData.team = group;
					
					GameMaster.Instance.changeGroup(balanceId, group);
					
					break;
				}
			
			case NetCode.CMD_RECV.GAME_BOOM_EXPLODE: {
					if(GameMaster.Instance==null) return;
					
					
					int ownerId = pkt.readInt32();
					int group = pkt.readInt32();
					Vector3 pos = new Vector3(pkt.readFloat(), pkt.readFloat(), pkt.readFloat()); 
					
					GameMaster.Instance.misileExplode(ownerId, group, pos);
					
					break;
				}
			
				case NetCode.CMD_RECV.GAME_USED_ACTBAR: {
						if(GameMaster.Instance==null) return;
				
						GameMaster.Instance.usedActBar(pkt.readInt32());
						
						break;
					}
			
			// Server messages need no match and are forwarded with their level.
			case NetCode.CMD_RECV.GAME_SYS_MSG: {
						int level = pkt.readInt32();
						string str = pkt.readUTF8String();
				
						if(onSvrMsgRec != null) onSvrMsgRec.Invoke(level, str);
				
						break;
				}
				
			// A rank promotion updates level and experience without raising an event.
			case NetCode.CMD_RECV.USER_PROMO_RANK:
				myPlyData.level = pkt.readInt8();
				myPlyData.exp = pkt.readInt32();
				myPlyData.maxExp = pkt.readInt32();
				break;
        }

    }
	
    private void testFunc() {
    }
	
	public void moneySmsRelive(int money, string id)
    {
    }
	
}
