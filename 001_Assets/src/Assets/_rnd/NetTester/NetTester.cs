/*
 * Load-test client that opens maxConn TCP connections to one server and drives each through login,
 * room join and scene entry under test account names. Connections open one per half second. Once
 * every one reports connected, all of them log in, and Update then drains each connection's
 * packets into onReadPacketNetTester, which answers each reply with the next request. A
 * connection's slot index is shared by mConns and mTesterIDs and is passed to GameMaster for each
 * bot.
 */
using UnityEngine;

using garvoTia.PreDefine;

[AddComponentMenu("NetTester/NetTester")]
public class NetTester : MonoBehaviour
{
	public const string testName = "nettester";

	public int port;
	public string ip = string.Empty;

	bool online;

	public GameServer gs;

	public int maxConn = 18;

	protected TCPConnecter[] mConns;
	protected int[] mTesterIDs;

	protected int mCounter;
	protected int mConnectedCounter;

	protected PlayerTmpl template = new PlayerTmpl();

	void Start()
	{
		mConns = new TCPConnecter[maxConn];
		mTesterIDs = new int[maxConn];
		mCounter = 0;
		mConnectedCounter = 0;

		template.tmpl = 0;
		template.maxHealth = 100;
		template.health = 100;
		template.armor = 10;
		template.damage = 30;
		template.speed = 4;
	}

	void Update()
	{
		if (!online)
		{
			return;
		}

		// online turns true only after all maxConn connections report in, so every slot is filled
		// when this loop runs.
		for (int i=0; i<mConns.Length; i++)
		{
			Packet _pkt = mConns[i].handlePacket();
			while (_pkt != null)
			{
				onReadPacketNetTester(_pkt, i);
				_pkt = mConns[i].handlePacket();
			}
		}
	}

	void OnGUI()
	{
		if (GUI.Button(new Rect(5, 5, 100, 30), "startCon"))
		{
			InvokeRepeating("startCon", 0, 0.5f);
		}
	}

	void OnDestroy()
	{
		disconnect();
	}

	public void startBot()
	{
		InvokeRepeating("startCon", 0, 0.5f);
	}
	
	void startCon()
	{
		// With maxConn 18 and a 0.5 second period, the last connection opens about 8.5 seconds
		// after the first, and then the repeat cancels itself.
		if (mCounter >= maxConn)
		{
			CancelInvoke("startCon");
			return;
		}

		mConns[mCounter] = new TCPConnecter();
		mConns[mCounter].connect(ip, port);
		mConns[mCounter].onConnectOK += onConnectOK;
		
		mCounter++;
	}

	void onConnectOK()
	{
		mConnectedCounter++;
		// The equality check means logins go out once, on exactly the maxConn-th connection, with
		// account names nettester0, nettester1 and so on in slot order.
		if (mConnectedCounter == maxConn)
		{
			online = true;

			int cid = 0;
			foreach (TCPConnecter c in mConns)
			{
				loginAccount(testName + cid.ToString(), string.Empty, c);
				cid++;
			}
		}
	}

	public void sentPacket(Packet pkt, int index)
	{
		// The packet is silently dropped if the slot has no connection yet.
		if (mConns == null || mConns[index] == null)
		{
			return;
		}
		
		mConns[index].send(pkt);
	}

	void loginAccount(string userName, string password, TCPConnecter con)
	{
		Packet _pkt = new Packet();
		// Field order is command, client version, user name, password and device id, and the
		// tester always sends an empty password.
		_pkt.writeInt32((int)NetCode.CMD_SEND.CMD_USER);
		_pkt.writeString(gs.ver);
		_pkt.writeString(userName);
		_pkt.writeString(password);
		_pkt.writeString(gs.deviceID);
		con.send(_pkt);
	}

	public void enterScene(int id, int index)
	{
		int[] meshID = { 1000, 1001, 1002, 1003, 1004 };
		int[] skinID = { 2000, 2001, 2002, 2003, 2004 };

		Packet _pkt = new Packet();
		_pkt.writeInt32((int)NetCode.CMD_SEND.USER_ENTER_SCENE);
		_pkt.writeInt32(id);
		// Random.Range with int bounds excludes the upper bound, so any of the five mesh ids and
		// any of the five skin ids can be picked.
		_pkt.writeInt32(meshID[Random.Range(0, meshID.Length)]);
		_pkt.writeInt32(skinID[Random.Range(0, skinID.Length)]);
		mConns[index].send(_pkt);
	}
	
	public void joinRndmRoom(int id, int index)
	{
		Packet _pkt = new Packet(8);
		_pkt.writeInt32((int)NetCode.CMD_SEND.USER_MASTER_JOIN_RNDM_ROOM);
		_pkt.writeInt32(id);
		_pkt.writeString(testName + index.ToString());
		mConns[index].send(_pkt);
	}

	public void joinRoom(int id, int index)
	{
		Packet _pkt = new Packet(12);
		_pkt.writeInt32((int)NetCode.CMD_SEND.USER_MASTER_JOIN_ROOM);
		_pkt.writeInt32(id);
		// Every bot asks for the room id held in the GameServer's own player data, so all bots
		// target that one room.
		_pkt.writeInt32(gs.myPlyData.roomid);
		_pkt.writeString(testName + index.ToString());
		mConns[index].send(_pkt);
	}

	public void exitRoom()
	{
		for (int i=0; i<mConns.Length; ++i)
		{
			if (mConns[i] == null)
			{
				continue;
			}
			
			Packet _pkt = new Packet(8);
			_pkt.writeInt32((int)NetCode.CMD_SEND.USER_EXIT_ROOM);
			// mTesterIDs[i] is set only when that slot's login reply arrives; until then it is 0.
			_pkt.writeInt32(mTesterIDs[i]);
			mConns[i].send(_pkt);
		}
	}

	public void logout()
	{		
		for (int i=0; i<mConns.Length; ++i)
		{
			if (mConns[i] == null)
			{
				continue;
			}
			
			Packet _pkt = new Packet(8);
			_pkt.writeInt32((int)NetCode.CMD_SEND.USER_LOGOUT);
			_pkt.writeInt32(mTesterIDs[i]);
			mConns[i].sendAndBlock(_pkt);
		}
	}

	public void disconnect()
	{
		if (mConns == null)
		{
			return;
		}
		
		for (int i=0; i<mConns.Length; ++i)
		{
			if (mConns[i] == null)
			{
				continue;
			}
			
			// The handler is removed before each connection disconnects; OnDestroy calls this, and
			// slots never opened are skipped.
			mConns[i].onConnectOK -= onConnectOK;
			mConns[i].disconnect();
		}
	}

	void onReadPacketNetTester(Packet pkt, int index)
	{
		if (pkt == null)
		{
			return;
		}

		if (pkt.size() == pkt.pos())
		{
			Debug.Log("onReadPacket size<" + pkt.size() + ">" + "pos<" + pkt.pos() + ">");
		}

		// Every reply starts with length, command and error code, and replies with any error other
		// than ERR_OK are ignored.
		int length = pkt.readInt32();
		NetCode.CMD_RECV recv = (NetCode.CMD_RECV)pkt.readInt32();
		NetCode.CMD_ERR err = (NetCode.CMD_ERR)pkt.readInt32();
		if (err != NetCode.CMD_ERR.ERR_OK)
		{
			return;
		}
		
		switch (recv)
		{
		case NetCode.CMD_RECV.USER_MASTER_LOGIN:
		{
			int userid = pkt.readInt32();
			int readIndex = pkt.readInt32();
			pkt.readInt32();

			mTesterIDs[index] = userid;

			joinRoom(userid, index);
		}
		break;
		case NetCode.CMD_RECV.USER_MASTER_JOIN_ROOM:
		{
			int userid = pkt.readInt32();
			int scid = pkt.readInt32();
			// Fields are read in wire order, and only names containing nettester lead on to
			// enterScene for this slot.
			NetCode.CMD_PLAYER_STATE masterState = (NetCode.CMD_PLAYER_STATE)pkt.readInt8();
			string name = pkt.readString();
			int level = pkt.readInt8();
			int group = pkt.readInt8();

			PlayerTmpl tmpl = new PlayerTmpl();
			tmpl.tmpl = pkt.readInt8();
			tmpl.health = pkt.readFloat();
			tmpl.maxHealth = pkt.readFloat();
			tmpl.armor = pkt.readFloat();
			tmpl.damage = pkt.readFloat();
			tmpl.speed = pkt.readFloat();
			
			if (name.Contains(testName))
			{
				enterScene(userid, index);
			}
		}
		break;
		case NetCode.CMD_RECV.USER_ENTER_SCENE:
		{
			// Without a GameMaster the packet is dropped before parsing, since createTester needs
			// one.
			if (GameMaster.Instance == null)
			{
				return;
			}

			int id = pkt.readInt32();
			int ownerIndex = pkt.readInt8();
			int camp = pkt.readInt8();
			string name = pkt.readUTF8String();
			string guild = pkt.readString();
			
			Vector3 _pos = Vector3.zero;
			_pos.x = pkt.readFloat();
			_pos.y = pkt.readFloat();
			_pos.z = pkt.readFloat();
			Quaternion _rot = Quaternion.identity;
			_rot.x = pkt.readFloat();
			_rot.y = pkt.readFloat();
			_rot.z = pkt.readFloat();
			_rot.w = pkt.readFloat();

			int userID = pkt.readInt32();
			int meshTmpl = pkt.readInt32();
			int state = pkt.readInt8();

			PlayerTmpl tmpl = new PlayerTmpl();
			tmpl.tmpl = pkt.readInt8();
			tmpl.health = pkt.readFloat();
			tmpl.maxHealth = pkt.readFloat();
			tmpl.armor = pkt.readFloat();
			tmpl.damage = pkt.readFloat();
			tmpl.speed = pkt.readFloat();
			tmpl.meshID = pkt.readInt32();
			tmpl.skinID = pkt.readInt32();

			// StartsWith is stricter than the Contains check in the join case: only names
			// beginning with nettester spawn a tester, and the slot index is passed along.
			if (name.StartsWith(testName))
			{	
				GameMaster.Instance.createTester(id, camp, name, _pos, _rot, tmpl, index, userID, meshTmpl, guild, state);
			}
		}
		break;
		}
	}
}
