using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// The online tank battle (BrickWalls): joined through GameServer as the lobby does (its prefab, connect, register,
// join room 1), then the battle scene loaded. Another player is a plain connection of the test (Peer) speaking the
// game's protocol (Packet, TCPConnecter).
public class BattleTests : PlayerTest
{
    StandIn.Server server;
    GameServer gs;
    const string P = "UI Root/Camera/Anchor/Panel/";
    const string HUD = P + "UI_NORMAL/";

    public BattleTests() { }

    /// <summary>
    /// Steps run in the lobby's order: tables preconfigured before the prefab, port before connect,
    /// register before joining, and the battle scene only after the room accepts.
    /// </summary>
    GameServer Join(bool http = false, Action<StandIn.Server> rules = null)
    {
        server = StartServer(http);
        // Rules change the test server before any client connects, so the room settings are in
        // place when the room is joined.
        if (rules != null) rules(server);
        DataMgr.preConfig();
        GameObject go = UnityEngine.Object.Instantiate(Resources.Load("Prefabs/GameServer")) as GameObject;
        go.name = "GameServer";
        DataMgr.loadAllData();
        gs = go.GetComponent<GameServer>();
        // This must be set before connect below, or the client dials the prefab's own port.
        gs.port = server.Port;
        bool joined = false, logged = false;
        gs.onLoginOK += m => logged = true;
        // An empty message is taken as success; any text is a refusal and leaves joined false.
        gs.onJoinRoom += m => joined = m.Length == 0;
        // One frame lets the new GameServer start before it is asked to connect.
        Engine.Frame();
        gs.connect();
        Assert.True(FramesUntil(() => gs.online));
        gs.registerAccount("tanker", "secret12", "tanker@mail.de");
        Assert.True(FramesUntil(() => logged));
        gs.joinRoom(1);
        Assert.True(FramesUntil(() => joined));
        Application.LoadLevel("BrickWalls");
        // All three are needed: the master exists, my tank is known, and the round has started.
        Assert.True(FramesUntil(() => GameMaster.Instance != null && Me != null && GameMaster.Instance.isGameStarted()));
        return gs;
    }

    static Transform Me { get { return GameMaster.Instance.getMainPlayer(); } }
    static string Label(string path) { return Obj(path).GetComponent<UILabel>().text; }
    static bool Active(string path) { GameObject g = GameObject.Find(path); return g != null && g.activeInHierarchy; }
    static void Click(string path) { UICamera.Click(Obj(path)); Engine.Frame(); }
    static List<string> ChatLines()
    {
        return Obj(P + "UI_CHATSYS/_OFFSET/ListView/Grid").GetComponentsInChildren<UILabel>().Select(l => l.text).ToList();
    }
    static Transform Tank(int id)
    {
        return GameObject.FindWithTag("PLAYERSROOT").GetComponentsInChildren<GameData>().First(g => g.playerID == id).transform;
    }

    // another player: its own connection, registered, in room 1 and in the battle scene
    class Peer
    {
        public TCPConnecter conn = new TCPConnecter();
        public int id;
        public List<Packet> got = new List<Packet>();
        public Peer(StandIn.Server s, string name)
        {
            bool ok = false;
            conn.onConnectOK += () => ok = true;
            conn.connect("127.0.0.1", s.Port);
            Packet r = new Packet();
            // Unlike Send, the register packet carries no player id, because the id only comes
            // back in the login reply.
            r.writeInt32((int)NetCode.CMD_SEND.USER_MASTER_REGISTER);
            r.writeString("tank1.0.3"); r.writeUTF8String(name); r.writeString("secret12"); r.writeString(name + "@mail.fr"); r.writeString("dev");
            // The packet is built while the connection opens, but it is only sent once connect
            // reports success.
            Assert.True(FramesUntil(() => ok));
            conn.send(r);
            Assert.True(FramesUntil(() => Has(NetCode.CMD_RECV.USER_MASTER_LOGIN)));
            Packet l = Last(NetCode.CMD_RECV.USER_MASTER_LOGIN);
            // The login payload starts with the player id, which every later Send writes after its
            // command.
            id = l.readInt32();
            Send(NetCode.CMD_SEND.USER_JOIN_ROOM, p => { p.writeInt32(1); p.writeUTF8String(name); });
            Assert.True(FramesUntil(() => Has(NetCode.CMD_RECV.USER_MASTER_JOIN_ROOM)));
            // This is the same tank pair that DataMgr.tank(1000, 2000) reads.
            Send(NetCode.CMD_SEND.USER_ENTER_SCENE, p => { p.writeInt32(1000); p.writeInt32(2000); });
            // The peer counts as in the battle only once my client has spawned its tank under
            // Players.
            Assert.True(FramesUntil(() => GameObject.Find("Players/" + name) != null));
        }
        /// <summary>
        /// This reads every packet queued so far; handlePacket gives null once none is left.
        /// </summary>
        void Drain() { for (Packet p = conn.handlePacket(); p != null; p = conn.handlePacket()) got.Add(p); }
        /// <summary>
        /// Has drains first, so packets that arrived during earlier frames are counted.
        /// </summary>
        public bool Has(NetCode.CMD_RECV cmd) { Drain(); return got.Any(p => Cmd(p) == cmd); }
        // the payload of the last packet of that command, read past its header
        public Packet Last(NetCode.CMD_RECV cmd)
        {
            Drain();
            Packet p = got.Last(x => Cmd(x) == cmd);
            // This copies only the first size() bytes, so reads on the copy neither go past the
            // packet nor move the stored one.
            Packet r = new Packet(p.bytes().Take(p.size()).ToArray());
            // The received header is three ints; Cmd takes the second of them.
            r.readInt32(); r.readInt32(); r.readInt32();
            return r;
        }
        /// <summary>
        /// The command is the int at byte 4, i.e. the header's second int.
        /// </summary>
        static NetCode.CMD_RECV Cmd(Packet p) { return (NetCode.CMD_RECV)BitConverter.ToInt32(p.bytes(), 4); }
        public void Send(NetCode.CMD_SEND cmd, Action<Packet> payload)
        {
            Packet p = new Packet();
            // A sent packet's header is the command and then the sender's id.
            p.writeInt32((int)cmd); p.writeInt32(id);
            payload(p);
            conn.send(p);
        }
        /// <summary>
        /// The 0, 0, 0, 1 is the identity rotation.
        /// </summary>
        public void MoveTo(Vector3 v) { Send(NetCode.CMD_SEND.USER_MOVE_END, p => { p.writeVector3(v.x, v.y, v.z); p.writeVector4(0, 0, 0, 1); }); }
    }

    [Fact]
    public void EnteringSpawnsMyTankAtARespawnPointAndTheHudShowsTheRound()
    {
        Join();
        Engine.Frames(60);
        Assert.Equal("tanker", Me.name);
        Assert.Equal("tanker", Me.GetComponent<GameData>().charName.text);
        // Only x is compared, to within 0.1, against every point of both teams.
        Assert.Contains(GameMaster.Instance.Respawn1.Concat(GameMaster.Instance.Respawn2), r => Mathf.Abs(r.position.x - Me.position.x) < 0.1f);
        Assert.Equal("Team Death Match", Label(HUD + "_OFFSET/TOP/Label_GameMode"));
        Assert.Equal("0", Label(HUD + "_OFFSET/TOP/_OFFSET/Label_Group1"));
        Assert.Equal("0", Label(HUD + "_OFFSET/TOP/_OFFSET/Label_Group2"));
        // After 60 frames the round clock has dropped just below 10:00.
        Assert.StartsWith("09:5", Label(HUD + "_OFFSET/TOP/_OFFSET/Label_Timer"));
        Assert.Equal("[ff0000]100[-]/[00ff00]100[-]", Label(HUD + "_OFFSET/LEFTTOP/_OFFSET_STATUS/Label_HP"));
        Assert.Equal("100%", Label(HUD + "_OFFSET/LEFTTOP/_OFFSET_STATUS/Label_DM"));
        Assert.Equal("100%", Label(HUD + "_OFFSET/LEFTTOP/_OFFSET_STATUS/Label_AM"));
        Assert.NotEqual("", Label(HUD + "_OFFSET/RIGHTTOP/_OFFSET/Label_PING"));
        Assert.Equal(gs.myPlyData.money + "$", Label(HUD + "_OFFSET/RIGHTBOTTOM/_OFFSET/Label_MONEY"));
    }

    [Fact]
    public void TheJoystickDrivesMyTankAndTheOtherPlayerSeesTheMove()
    {
        Join();
        Peer other = new Peer(server, "rival");
        Vector3 start = Me.position;
        // Moving from y 100 to 140 pushes the knob up the screen, which drives the tank toward +z.
        Input.SetTouch(0, new Vector2(100, 100), TouchPhase.Began);   // the joystick's knob (Sprite_FG)
        Engine.Frame();
        for (int i = 0; i < 60; i++) { Input.SetTouch(0, new Vector2(100, 140), TouchPhase.Moved); Engine.Frame(); }
        Assert.True(Me.position.z > start.z + 1f, "moved " + (Me.position - start));
        Assert.True(FramesUntil(() => other.Has(NetCode.CMD_RECV.USER_MOVE_START)));
        Packet mv = other.Last(NetCode.CMD_RECV.USER_MOVE_START);
        Assert.Equal(gs.myPlyData.id, mv.readInt32());
        // The first float after the id must be positive.
        Assert.True(mv.readFloat() > 0f);
        Input.SetTouch(0, new Vector2(100, 140), TouchPhase.Ended);
        Assert.True(FramesUntil(() => other.Has(NetCode.CMD_RECV.USER_MOVE_END)));
    }

    [Fact]
    public void FireHitsTheOtherTankAndAKillScoresAndItRespawns()
    {
        Join(true);
        Peer other = new Peer(server, "rival");
        Transform enemy = Tank(other.id);
        // The enemy is placed 12 units ahead of me in +z, the direction the tank faces when the
        // aim is unchanged.
        other.MoveTo(Me.position + new Vector3(0, 0, 12));
        Assert.True(FramesUntil(() => (enemy.position - Me.position - new Vector3(0, 0, 12)).magnitude < 0.5f));
        // a touch on the right of the screen aims: the other player is told
        Input.SetTouch(1, new Vector2(800, 300), TouchPhase.Began); Engine.Frame();
        // The touch jiggles by ±5 px so each frame counts as a move without really turning the
        // aim.
        for (int i = 0; i < 10; i++) { Input.SetTouch(1, new Vector2(800 + (i % 2 == 0 ? 5 : -5), 300), TouchPhase.Moved); Engine.Frame(); }
        Input.SetTouch(1, new Vector2(800, 300), TouchPhase.Ended); Engine.Frame();
        Assert.True(FramesUntil(() => other.Has(NetCode.CMD_RECV.USER_AIM_ROT)));
        UISlider bar = Obj(P + "BLOODS/BLOOD" + other.id).GetComponent<UISlider>();
        UISprite cd = Obj(HUD + "_OFFSET/RIGHT/BTN_FIRE/SPRITE_CULL").GetComponent<UISprite>();
        Click(HUD + "_OFFSET/RIGHT/BTN_FIRE");
        // The fire button's cull sprite turns red on a shot and green once the cooldown is over.
        Assert.Equal(Color.red, cd.color);
        Assert.True(FramesUntil(() => bar.sliderValue < 1f));
        Assert.True(FramesUntil(() => cd.color == Color.green));
        // At most ten shots are fired, stopping as soon as the enemy dies.
        for (int shot = 0; shot < 10 && !enemy.GetComponent<GameData>().dead; shot++)
        {
            Click(HUD + "_OFFSET/RIGHT/BTN_FIRE");
            // The result is ignored; the shot loop waits for the kill or for the cooldown to end,
            // up to 200 frames each.
            FramesUntil(() => enemy.GetComponent<GameData>().dead || !Me.GetComponent<FireCtrl>().cding(), 200);
        }
        Assert.True(enemy.GetComponent<GameData>().dead);
        Assert.Equal("1", Label(HUD + "_OFFSET/TOP/_OFFSET/Label_Group1"));
        Assert.Contains(ChatLines(), l => l.Contains("rival"));
        Assert.True(FramesUntil(() => !enemy.GetComponent<GameData>().dead, 5000));   // the server's respawn time
        // the rank list numbers its rows from the most kills down
        Click(HUD + "_OFFSET/LEFTTOP/BTN_PAUSE");
        Click(P + "UI_PAUSE/_OFFSET/BTN_RANK");
        Transform grid = Obj(P + "UI_RANKLIST/_OFFSET/ListView/Grid").transform;
        Assert.True(FramesUntil(() => grid.childCount == 2));
        Assert.Equal("tanker", grid.GetChild(0).Find("Label_NAME").GetComponent<UILabel>().text);
        // The killer, with one kill, is row 1 and the victim row 2.
        Assert.Equal("1", grid.GetChild(0).Find("Label_NUM").GetComponent<UILabel>().text);
        Assert.Equal("2", grid.GetChild(1).Find("Label_NUM").GetComponent<UILabel>().text);
    }

    [Fact]
    public void AThreeShotVolleyWaitsWhileAllItsShellsFly()
    {
        Join();
        Engine.Frames(10);
        FireCtrl fc = Me.GetComponent<FireCtrl>();
        fc.setMissileType(Missile.Type.Shoot3);   // as the three-shot aura sets it
        for (Missile m = fc.getFreeMissile(); m != null; m = fc.getFreeMissile()) m.busy = true;   // shots relayed close together
        fc.shootContinued();                       // the volley's next shot, from its repeating invoke
        // With every shell in flight, the volley's shot finds no free missile and so fires
        // nothing; all stay busy.
        Assert.True(fc.missileAllBusy());
    }

    [Fact]
    public void NetTesterLogsItsBotsInAndTheyFightAsBotTanks()
    {
        Join();
        gs.tester.port = server.Port;   // the prefab's NetTester, pointed at the test's server as GameServer is
        GUI.Click("startCon");
        Func<BotAI[]> bots = () => GameObject.FindWithTag("PLAYERSROOT").GetComponentsInChildren<BotAI>().Where(b => b.isNetTester).ToArray();
        // The test expects 18 bots in all; the message also gives the count found and every tank
        // under PLAYERSROOT.
        Assert.True(FramesUntil(() => bots().Length == 18, 3000), "bots " + bots().Length + " of " + GameObject.FindWithTag("PLAYERSROOT").transform.childCount);
        Dictionary<BotAI, Vector3> at = bots().ToDictionary(b => b, b => b.transform.position);
        // b.Key != null uses Unity's check, so a bot destroyed meanwhile is skipped.
        Assert.True(FramesUntil(() => at.Any(b => b.Key != null && (b.Key.transform.position - b.Value).magnitude > 1f), 1000));
        Func<bool> hurt = () => GameObject.FindWithTag("PLAYERSROOT").GetComponentsInChildren<GameData>().Any(g => g.template.health < g.template.maxHealth);
        Assert.True(FramesUntil(hurt, 3000));   // they fight: shells hit tanks
        // a bot that sees me turns to me the short way round: heading 350°, my bearing 10°
        Me.position = new Vector3(30, Me.position.y, 0);
        BotAI bot = null;
        // Only an alive bot with a finished path, no pending re-search and a road index past 0 is
        // taken, so it is in its normal driving state.
        Assert.True(FramesUntil(() => (bot = bots().FirstOrDefault(b => b != null && b.bFinishFindPath && !b.bRefindPath && b.nIndex > 0 && !b.GetComponent<GameData>().dead)) != null, 1000));
        bot.transform.position = Me.position + Quaternion.Euler(0, 190, 0) * Vector3.forward * 15;
        bot.transform.rotation = Quaternion.Euler(0, 350, 0);
        Engine.Frame();
        // One frame turns it from 350 up toward 360/10 by 0.5 to 2 degrees; turning the long way
        // would lower the angle.
        Assert.InRange(bot.transform.eulerAngles.y, 350.5f, 352f);
    }

    [Fact]
    public void ABonusBoxGivesItsAuraAndALandMineHurts()
    {
        Join();
        Transform box = null;
        // FindObjectOfType is called twice: once to test for null and once to take the box.
        Assert.True(FramesUntil(() => (box = UnityEngine.Object.FindObjectOfType<BonusBox>() == null ? null : UnityEngine.Object.FindObjectOfType<BonusBox>().transform) != null));
        int tmpl = box.GetComponent<BonusBox>().propTmpl;
        PlayerTmpl before = Me.GetComponent<GameData>().template;
        float dmg = before.damage, arm = before.armor, spd = before.speed;
        // The tank is 4 units west of the box and faces +x (yaw 90), so the pushed joystick drives
        // it onto the box.
        Me.position = box.position + new Vector3(-4, -0.5f, 0);
        Me.rotation = Quaternion.Euler(0, 90, 0);
        Input.SetTouch(0, new Vector2(100, 100), TouchPhase.Began); Engine.Frame();
        // The push is renewed each frame until the box is gone (picked up), for up to 600 frames.
        Assert.True(FramesUntil(() => { Input.SetTouch(0, new Vector2(100, 140), TouchPhase.Moved); return box == null; }, 600));
        Input.SetTouch(0, new Vector2(100, 140), TouchPhase.Ended); Engine.Frame();
        GameData gd = Me.GetComponent<GameData>();
        // Only the box's own template is checked: damage and armor rise by 100, speed doubles, 11
        // gives three shots, 12 gives stealth.
        if (tmpl == 2) Assert.True(FramesUntil(() => gd.template.damage == dmg + 100f));
        if (tmpl == 3) Assert.True(FramesUntil(() => gd.template.armor == arm + 100f));
        if (tmpl == 8) Assert.True(FramesUntil(() => gd.template.speed == spd * 2f));
        if (tmpl == 11) Assert.True(FramesUntil(() => Me.GetComponent<FireCtrl>().numOneShoot == 3));
        if (tmpl == 12) Assert.True(FramesUntil(() => gd.gameAuras.Contains(GameAura.Type.Stealth)));

        // the other player plants a mine and goes; my tank drives onto it
        Peer other = new Peer(server, "miner");
        // The server's world is changed under its lock; this gives the miner one item of template
        // 6 to plant.
        lock (server.World) server.World.Accounts["miner"].Slots.Add(new StandIn.ItemSlot { Tmpl = 6, Num = 1 });
        Vector3 spot = new Vector3(-20, 0, 20);
        other.MoveTo(spot);
        Engine.Frames(10);
        other.Send(NetCode.CMD_SEND.USER_USE_ACTBAR, p => { p.writeInt32(6); p.writeInt32(1); });
        LandMine mine = null;
        Assert.True(FramesUntil(() => (mine = UnityEngine.Object.FindObjectOfType<LandMine>()) != null));
        // The miner drives off so that only my tank can touch the mine.
        other.MoveTo(new Vector3(20, 0, 20));
        Engine.Frames(10);
        float hp = gd.template.health;
        Me.position = mine.transform.position + new Vector3(-4, 0, 0);   // the server learns where I am from my moves
        Me.rotation = Quaternion.Euler(0, 90, 0);
        Input.SetTouch(0, new Vector2(100, 100), TouchPhase.Began); Engine.Frame();
        Assert.True(FramesUntil(() => { Input.SetTouch(0, new Vector2(100, 140), TouchPhase.Moved); return gd.template.health < hp; }, 600));
        // A mine that has gone off is removed.
        Assert.True(FramesUntil(() => UnityEngine.Object.FindObjectOfType<LandMine>() == null));
    }

    [Fact]
    public void MyLandMineIgnoresMyTankAndAnEnemySetsItOff()
    {
        Join();
        // The item goes straight into my server account, held under the world's lock.
        lock (server.World)
        {
            StandIn.Account me = server.World.Accounts["tanker"];
            // The slot is marked Used = true.
            me.Slots.Add(new StandIn.ItemSlot { Tmpl = 6, Num = 1, Used = true });
            server.World.myItems(me);
        }
        const string Btn = HUD + "_OFFSET/RIGHTBOTTOM/_OFFSET/AURA/BTN_AURA1";
        // Aura button 1 only becomes clickable once it holds template 6.
        Assert.True(FramesUntil(() => Obj(Btn).GetComponent<AuraInfo>().tmpl == 6));
        Click(Btn);
        LandMine mine = null;
        Assert.True(FramesUntil(() => (mine = UnityEngine.Object.FindObjectOfType<LandMine>()) != null));
        Engine.Frames(30);   // planted under my tank, which the game reports as colliding
        Assert.NotNull(UnityEngine.Object.FindObjectOfType<LandMine>());
        Peer other = new Peer(server, "rover");
        // Another player reporting a collision with the mine's id sets it off, unlike my own tank.
        other.Send(NetCode.CMD_SEND.USER_COLLIDE_LANDMINE, p => p.writeInt32(mine.id));
        Assert.True(FramesUntil(() => UnityEngine.Object.FindObjectOfType<LandMine>() == null));
    }

    [Fact]
    public void AChatMessageReachesTheOtherPlayersList()
    {
        Join();
        Peer other = new Peer(server, "talker");
        Click(HUD + "_OFFSET/RIGHTTOP/_OFFSET/BTN_MSG");
        GameMaster.Instance.sendChatMessage(new ChatTarget(), "hello all");   // the chat box's Send
        Assert.True(FramesUntil(() => other.Has(NetCode.CMD_RECV.USER_CHAT_MSG)));
        Packet m = other.Last(NetCode.CMD_RECV.USER_CHAT_MSG);
        // The chat payload is the sender id, one int not checked, and then the text.
        Assert.Equal(gs.myPlyData.id, m.readInt32());
        m.readInt32();
        Assert.Equal("hello all", m.readUTF8String());
        other.Send(NetCode.CMD_SEND.USER_CHAT_MSG, p => { p.writeInt32(0); p.writeUTF8String("hi tanker"); });
        Assert.True(FramesUntil(() => ChatLines().Any(l => l.Contains("talker") && l.Contains("hi tanker"))), string.Join(" | ", ChatLines()));
    }

    [Fact]
    public void PauseShowsSettingRankResumeAndExit()
    {
        Join(true);
        Peer other = new Peer(server, "rival");
        Click(HUD + "_OFFSET/LEFTTOP/BTN_PAUSE");
        // On failure the message shows the first five logged errors.
        Assert.True(Active(P + "UI_PAUSE"), string.Join("\n", log.Where(l => l.Contains("xception") || l.Contains("rror")).Take(5)));
        Assert.False(Active(P + "UI_NORMAL"));
        Click(P + "UI_PAUSE/_OFFSET/BTN_SETTING");
        Assert.True(Active(P + "UI_SETTING"));
        Click(P + "UI_SETTING/_OFFSET/BTN_CLOSE");
        Assert.True(Active(P + "UI_PAUSE"));
        Click(P + "UI_PAUSE/_OFFSET/BTN_RANK");
        Assert.True(Active(P + "UI_RANKLIST"));
        Transform grid = Obj(P + "UI_RANKLIST/_OFFSET/ListView/Grid").transform;
        Assert.True(FramesUntil(() => grid.childCount == 2));
        // Both players have no kills, so the row order is not fixed and the names are compared
        // sorted.
        Assert.Equal(new[] { "tanker", "rival" }.OrderBy(x => x), Enumerable.Range(0, 2).Select(i => grid.GetChild(i).Find("Label_NAME").GetComponent<UILabel>().text).OrderBy(x => x));
        Click(P + "UI_RANKLIST/_OFFSET/BTN_CLOSE");
        Click(P + "UI_PAUSE/_OFFSET/BTN_RESUME");
        Assert.True(Active(P + "UI_NORMAL"));
        Click(HUD + "_OFFSET/LEFTTOP/BTN_PAUSE");
        Click(P + "UI_PAUSE/_OFFSET/BTN_EXIT");
        Assert.True(FramesUntil(() => Application.loadedLevelName == "Garage_Muti", 1000));
    }

    [Fact]
    public void DeathShowsTheDeadPanelAndMoneyBuysAReliving()
    {
        Join();
        Peer other = new Peer(server, "killer");
        GameData gd = Me.GetComponent<GameData>();
        for (int i = 0; i < 20 && !Active(P + "UI_DEAD"); i++)
        {
            Vector3 at = Me.position;
            // Each explosion is set at my current position; up to 20 tries of 20 frames each are
            // made until the dead panel shows.
            other.Send(NetCode.CMD_SEND.USER_BOMB_EXPLODE, p => { p.writeInt32(0); p.writeVector3(at.x, at.y, at.z); });
            FramesUntil(() => Active(P + "UI_DEAD"), 20);
        }
        Assert.True(Active(P + "UI_DEAD"));
        Assert.True(gd.dead);
        // The relive price shown contains 2, the amount the purchase below takes.
        Assert.Contains("2", Label(P + "UI_DEAD/_OFFSET/RIGHT/_OFFSET/Label_RELIVELMONEY"));
        Assert.True(Obj(P + "UI_DEAD/_OFFSET/RIGHT/_OFFSET/BTN_RELIVE").GetComponent<BoxCollider>().enabled);
        int money = gs.myPlyData.money;
        Click(P + "UI_DEAD/_OFFSET/RIGHT/_OFFSET/BTN_RELIVE");
        Assert.True(FramesUntil(() => !gd.dead && Active(P + "UI_NORMAL")));
        Assert.Equal(money - 2, gs.myPlyData.money);
        Assert.True(FramesUntil(() => Label(HUD + "_OFFSET/RIGHTBOTTOM/_OFFSET/Label_MONEY") == (money - 2) + "$"));
    }

    [Fact]
    public void TheRoundEndsByTimeWithTheResultPanelAndReturnGoesToTheLobby()
    {
        // A 3 s time limit on the first room ends the round within the 3000-frame wait.
        Join(false, s => s.World.Rooms[0].TimeLimit = 3f);
        Assert.True(FramesUntil(() => Active(HUD + "GAMEEND"), 3000));
        Assert.True(GameMaster.Instance.isGameEnded());
        Click(HUD + "GAMEEND/_OFFSET_1/BTN_RETURN");
        Assert.True(FramesUntil(() => Application.loadedLevelName == "Garage_Muti", 1000));
    }

    [Fact]
    public void AMessageAfterAFadedOneShowsAndALeavingPlayersBarGoes()
    {
        Join();
        UILabel msg = Obj(HUD + "_Label_MSG").GetComponent<UILabel>();
        Engine.Frames(300);   // "Game Start" faded out
        Assert.Equal(0f, msg.alpha);
        NormalUIController.i.ShowMsg("You get a new tank!", MSG_SIZE.NORMAL, MSG_TYPE.NOALPHA, COLOR.RED);
        Engine.Frames(2);
        // A NOALPHA message shows at full alpha even though the previous one had faded to 0.
        Assert.Equal(1f, msg.alpha);
        Peer other = new Peer(server, "leaver");
        Assert.NotNull(GameObject.Find(P + "BLOODS/BLOOD" + other.id));
        other.Send(NetCode.CMD_SEND.USER_EXIT_ROOM, p => { });
        Assert.True(FramesUntil(() => GameObject.Find("Players/leaver") == null));
        // The bar goes one frame after the player object.
        Engine.Frame();
        Assert.Null(GameObject.Find(P + "BLOODS/BLOOD" + other.id));
    }

    // what BotAI is to AIPath: the component its road search tells CompleteFindPath
    public class PathAsker : MonoBehaviour
    {
        public int completed;
        /// <summary>
        /// It counts how many searches reported completion to this component.
        /// </summary>
        void CompleteFindPath() { completed++; }
    }

    static Transform RoadPoint(GameObject roads, string name, float x, float z)
    {
        // Road points are RespawnInfo objects under the AIPath root, at height 1.
        Transform t = new GameObject(name, typeof(RespawnInfo)).transform;
        t.parent = roads.transform;
        t.position = new Vector3(x, 1, z);
        return t;
    }

    [Fact]
    public void TheBotsRoadSearchGoesTheShortWayRoundAWallAndANewSearchReplacesTheLast()
    {
        // the road points (AIPath): a wall on MAP between S and E; A goes round it the short way, B starts nearer S
        // but goes round the long way
        GameObject roads = new GameObject("RoadPoints", typeof(AIPath));
        // The wall spans x 9.5–10.5 and z −3..3. S–A–E is 2 × √125 ≈ 22.4, while S–B–E is 8 + √464
        // ≈ 29.5, although B is nearer S (8 against 11.2).
        Transform S = RoadPoint(roads, "S", 0, 0), E = RoadPoint(roads, "E", 20, 0);
        RoadPoint(roads, "A", 10, 5);
        RoadPoint(roads, "B", 0, -8);
        GameObject wall = new GameObject("Wall", typeof(BoxCollider));
        wall.layer = LayerMask.NameToLayer("MAP");
        wall.transform.position = new Vector3(10, 1, 0);
        wall.GetComponent<BoxCollider>().size = new Vector3(1, 4, 6);
        PathAsker first = new GameObject("first", typeof(PathAsker)).GetComponent<PathAsker>();
        PathAsker second = new GameObject("second", typeof(PathAsker)).GetComponent<PathAsker>();
        List<Transform> open1 = new List<Transform>(), closed1 = new List<Transform>();
        List<Transform> open2 = new List<Transform>(), closed2 = new List<Transform>();
        for (int search = 1; search <= 4; search++)   // the points keep their costs from one search to the next
        {
            AIPath.StartFindPath(first, S, E, ref open1, ref closed1);
            // The second request in the same frame replaces the first, which never completes.
            AIPath.StartFindPath(second, S, E, ref open2, ref closed2);   // another bot asks in the same frame
            Engine.Frames(10);
            // The search stores its result in the closed list passed by ref.
            Assert.Equal("S A E", string.Join(" ", closed2.Select(t => t.name)));
            Assert.Equal(search, second.completed);
        }
        Assert.Equal(0, first.completed);
    }
}
