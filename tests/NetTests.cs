using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// The online protocol end to end: GameServer's own calls and events (as MenuUI and GameMaster use them)
// against the game server stand-in on a free loopback port.
public class NetTests : PlayerTest
{
    /// <summary>
    /// Made in the constructor, which xUnit runs anew for every test.
    /// </summary>
    StandIn.Server server;
    readonly List<string> events = new List<string>();
    /// <summary>
    /// Keeps DataMgr.loadAllData to one call per test, made after the first GameServer component
    /// exists.
    /// </summary>
    bool tablesLoaded;

    public NetTests()
    {
        server = StartServer();
    }

    // a client as the menu makes it: GameServer with its ConfigParser, connected; its events noted as "event:msg"
    GameServer Client(int port = 0)
    {
        GameObject go = new GameObject("GameServer");
        GameServer gs = go.AddComponent<GameServer>();
        gs.cfg = go.AddComponent<ConfigParser>();
        gs.ip = "127.0.0.1";
        gs.port = port > 0 ? port : server.Port;
        if (!tablesLoaded) tablesLoaded = DataMgr.loadAllData();   // as the menu: the tables after the GameServer
        gs.onConnected += m => events.Add("connected:" + m);
        gs.onConnectedFailed += m => events.Add("failed:" + m);
        gs.onLoginOK += m => events.Add("loginOK:" + m);
        gs.onLoginFailed += m => events.Add("loginFailed:" + m);
        gs.onJoinRoom += m => events.Add("join:" + m);
        gs.onNetDataChanged += m => events.Add("netData:" + m);
        gs.onRoomListChanged += m => events.Add("roomList:" + m);
        gs.onRoomPlayerChanged += m => events.Add("roomPlayers:" + m);
        gs.onMyItemsChanged += m => events.Add("myItems:" + m);
        gs.onShopChanged += m => events.Add("shop:" + m);
        gs.onShopBuy += m => events.Add("buy:" + m);
        gs.onAbandonItems += m => events.Add("abandon:" + m);
        gs.onTop10List += m => events.Add("top10:" + m);
        gs.onFindPassEnd += m => events.Add("findPass:" + m);
        Engine.Frame();
        gs.connect();
        return gs;
    }

    bool Got(string e) { return events.Contains(e); }

    // waits for the event, then forgets the events seen so far
    void Await(string e)
    {
        // The failure message lists every event seen so far, so a wrong answer shows what arrived
        // instead.
        Assert.True(FramesUntil(() => Got(e)), "no " + e + " in " + string.Join(", ", events));
        events.Clear();
    }

    GameServer Registered(string name, string pass = "secret12", string mail = "")
    {
        GameServer gs = Client();
        Await("connected:");
        gs.registerAccount(name, pass, mail.Length > 0 ? mail : name + "@mail.cn");
        Await("loginOK:");
        return gs;
    }

    void LoggedOut(string name)
    {
        // Polls frames until the server-side account for name has no Session, reading it under a
        // lock on World.
        Assert.True(FramesUntil(() => { lock (server.World) return server.World.Accounts[name].Session == null; }));
    }

    [Fact]
    public void ConnectGoesOnlineAndAuthenticaGetsTheServerData()
    {
        GameServer gs = Client();
        Await("connected:");
        Assert.True(gs.online);
        gs.Authentica();
        Await("netData:");
        Assert.Equal(10, gs.myPlyData.roomNum);

        // Port 1 has no listener, so the failure comes through onConnectedFailed with that
        // message.
        Client(1);   // nothing listens there
        Await("failed:Can't Connect Server");
    }

    [Fact]
    public void RegisterLogsInAndATakenNameIsRefused()
    {
        GameServer gs = Registered("alice", "secret12", "alice@mail.cn");
        Assert.True(gs.myPlyData.id > 0);
        Assert.Equal("alice", gs.myPlyData.name);
        Assert.Equal("cn", gs.myPlyData.country);
        Assert.True(gs.myPlyData.registed);
        Assert.Equal("alice", gs.cfg.userName);

        GameServer other = Client();
        Await("connected:");
        // "Alice" differs from the taken "alice" only in letter case and is still refused, so name
        // checks ignore case.
        other.registerAccount("Alice", "x", "other@mail.us");
        Await("loginFailed:ACCT_NAME_USED");

        // MenuUI's first start: a guest account with no name
        other.registerAccount(string.Empty, "12345678", string.Empty);
        Await("loginOK:");
        // A registration with an empty name gets a generated name that begins with Guest and is
        // not marked as registered.
        Assert.StartsWith("Guest", other.myPlyData.name);
        Assert.False(other.myPlyData.registed);
    }

    [Fact]
    public void LoginFindsTheAccountAndAWrongPasswordIsRefused()
    {
        GameServer first = Registered("bob");
        int id = first.myPlyData.id;
        // Waiting for the server to drop bob's session before the new client logs in as bob.
        first.disconnect();
        LoggedOut("bob");

        GameServer gs = Client();
        Await("connected:");
        gs.loginAccount("bob", "wrong");
        // A wrong password and an unknown name each fail with their own code, and the same
        // connection then accepts the right login.
        Await("loginFailed:WRONG_PASSWORD");
        gs.loginAccount("nobody", "secret12");
        Await("loginFailed:ACCT_NO_REGIST");
        gs.loginAccount("bob", "secret12");
        Await("loginOK:");
        Assert.Equal(id, gs.myPlyData.id);
        // A new account starts with 1000 money.
        Assert.Equal(1000, gs.myPlyData.money);
    }

    [Fact]
    public void RoomListShowsEveryRoomWithItsPlayers()
    {
        GameServer other = Registered("carl");
        // This overload picks the room by id and passes the player's id and name; the one-argument
        // overload used below takes only the room id.
        other.joinRoom(other.myPlyData.id, 3, "carl");
        Await("join:");

        GameServer gs = Registered("dora");
        // Asks for as many rooms as the list holds; the answer covers rooms 1 to 10, each with its
        // player count.
        gs.requestRoomList(0, gs.rooms.Count);
        Await("roomList:");
        Assert.Equal(Enumerable.Range(1, 10), gs.rooms.Cast<Room>().Select(r => r.id));
        Assert.Equal(1, gs.rooms.Cast<Room>().Single(r => r.id == 3).plyNum);
        Assert.Equal(0, gs.rooms.Cast<Room>().Single(r => r.id == 4).plyNum);

        // the per-room counts follow as players come
        gs.joinRoom(4);
        Await("join:");
        // requestServerInfo refreshes the per-room counts, and its answer raises
        // onRoomPlayerChanged.
        gs.requestServerInfo();
        Await("roomPlayers:");
        Assert.Equal(1, gs.rooms.Cast<Room>().Single(r => r.id == 4).plyNum);
    }

    [Fact]
    public void JoinPutsPlayersInTheRoomOnBothTeams()
    {
        GameServer a = Registered("erin");
        a.joinRoom(a.myPlyData.id, 5, "erin");
        Await("join:");
        GameServer b = Registered("fred");
        b.joinRoom(5);
        Await("join:");

        Assert.Equal(5, a.myPlyData.roomid);
        Assert.Equal(5, b.myPlyData.roomid);
        // The two players in room 5 land on teams 1 and 2, in either order.
        Assert.Equal(new[] { 1, 2 }, new[] { a.myPlyData.team, b.myPlyData.team }.OrderBy(t => t));
        Assert.True(b.myPlyData.tmpl.maxHealth > 0);
        // The joining player's template arrives at full health.
        Assert.Equal(b.myPlyData.tmpl.maxHealth, b.myPlyData.tmpl.health);

        b.joinRoom(99);
        Await("join:NO_FIND_ROOM");
    }

    [Fact]
    public void QuickJoinTakesTheFullestRoomWithAPlace()
    {
        GameServer a = Registered("gina");
        a.joinRoom(a.myPlyData.id, 7, "gina");
        Await("join:");

        GameServer b = Registered("hank");
        b.joinRandomRoom(b.myPlyData.id, "hank");
        Await("join:");
        // Room 7 is the only room with a player in it, so quick join chooses it over the empty
        // rooms.
        Assert.Equal(7, b.myPlyData.roomid);
    }

    [Fact]
    public void ShopListsPropsAndBuyingCostsMoneyUntilItRunsOut()
    {
        GameServer gs = Registered("ivan");
        gs.requestShop();
        Await("shop:");
        List<Item> items = gs.items.Cast<Item>().ToList();
        Assert.Contains(items, i => i.tmpl == 1001);
        // The shop lists 1001 but none of the starting item 1000 or tmpl 0.
        Assert.DoesNotContain(items, i => i.tmpl == 1000 || i.tmpl == 0);
        // Every listed tmpl resolves to its own prop entry, not the one returned for tmpl 0.
        Assert.All(items, i => Assert.NotSame(DataMgr.prop(0), DataMgr.prop(i.tmpl)));

        Item aura = items.First(i => DataMgr.prop(i.tmpl).type == "aura");
        int money = gs.myPlyData.money;
        gs.requestShopBuy(aura.id, true, 1);
        Await("buy:BUY_SUCCESSED");
        // The price comes off exactly; the matching slot, with the item's tmpl and count, may show
        // up a few frames after the buy result.
        Assert.Equal(money - aura.money, gs.myPlyData.money);
        Assert.True(FramesUntil(() => gs.slots.Cast<Slot>().Any(s => s.tmpl == aura.tmpl && s.num == aura.num)));

        // The dearest item costs more than the money left, so buying it answers MONEY_LEAK and
        // leaves money as it was after the aura.
        Item dear = items.OrderByDescending(i => i.money).First();
        Assert.True(dear.money > gs.myPlyData.money);
        gs.requestShopBuy(dear.id, true, 1);
        Await("buy:MONEY_LEAK");
        Assert.Equal(money - aura.money, gs.myPlyData.money);
    }

    [Fact]
    public void MyItemsEquipAndAbandon()
    {
        GameServer gs = Registered("jill");
        gs.requestMyItems();
        Await("myItems:");
        // A fresh account owns and uses 1000 and 2000.
        Assert.Equal(new[] { 1000, 2000 }, gs.slots.Cast<Slot>().Where(s => s.used).Select(s => s.tmpl));
        float health = gs.myPlyData.tmpl.maxHealth;

        gs.requestShopBuy(1001, true, 1);
        Await("myItems:");
        Slot mesh = gs.slots.Cast<Slot>().Single(s => s.tmpl == 1001);
        Assert.False(mesh.used);
        // The bought mesh is not equipped, and its life lies above 29 and at most 30.
        Assert.True(mesh.life > 29f && mesh.life <= 30f);

        // Equipping 1001 in place of 1000 swaps the pair in use and raises maxHealth above the
        // starting value.
        gs.equipItem(1001, 1000);
        Await("myItems:");
        Assert.Equal(new[] { 1001, 2000 }, gs.slots.Cast<Slot>().Where(s => s.used).Select(s => s.tmpl).OrderBy(t => t));
        Assert.True(gs.myPlyData.tmpl.maxHealth > health);

        gs.abandonItems(1001);
        // Abandoning raises both its own result and a myItems update, so both are awaited together
        // whatever order they come in.
        Assert.True(FramesUntil(() => Got("abandon:ABANDON_SUCCESSED") && Got("myItems:")));
        events.Clear();
        Assert.DoesNotContain(gs.slots.Cast<Slot>(), s => s.tmpl == 1001);
        Assert.Equal(new[] { 1000, 2000 }, gs.slots.Cast<Slot>().Where(s => s.used).Select(s => s.tmpl).OrderBy(t => t));
        // maxHealth returns to the value it had with the starting pair.
        Assert.Equal(health, gs.myPlyData.tmpl.maxHealth);

        gs.abandonItems(1001);
        // The item is already gone, so a second abandon answers DATA_NO_FOUND.
        Await("abandon:DATA_NO_FOUND");
    }

    [Fact]
    public void Top10ListsKillsAndRanksWithFlagsAndRankIcons()
    {
        Registered("kate", "secret12", "kate@mail.us");
        server.World.Accounts["kate"].Kills = 7;   // kills and exp come from battles
        server.World.Accounts["kate"].Exp = 100;
        GameServer gs = Registered("liam", "secret12", "liam@mail.cn");
        gs.requestTop10();
        Await("top10:");

        Top10Item top = gs.topKills[0] as Top10Item;
        Assert.Equal("kate", top.name);
        Assert.Equal(7, top.kills);
        Assert.Equal("us", top.tex.name);
        // With 100 exp, kate ranks as level1, and the rank icon carries the same name.
        Assert.Equal("level1", top.rankName);
        Assert.Equal("level1", top.rank.name);
        // topRanks puts kate, who has exp, before liam.
        Assert.Equal(new[] { "kate", "liam" }, gs.topRanks.Cast<Top10Item>().Select(t => t.name));
        Assert.Equal("cn", (gs.topRanks[1] as Top10Item).tex.name);
    }

    [Fact]
    public void FindPasswordByNameOrMail()
    {
        Registered("mona", "secret12", "mona@mail.cn");
        GameServer gs = Client();
        Await("connected:");
        // "null" fills the field that is not searched; the second request finds mona by mail
        // although MONA differs in letter case.
        gs.requestFindPassword("mona", "null");
        Await("findPass:" + NetCode.CMD_ERR.OK);
        gs.requestFindPassword("null", "MONA@mail.cn");
        Await("findPass:" + NetCode.CMD_ERR.OK);
        gs.requestFindPassword("nobody", "null");
        Await("findPass:DATA_NO_FOUND");
    }

    [Fact]
    public void PromotionRaisesTheRankWhenExpReachesMaxExp()
    {
        Registered("nina").disconnect();
        LoggedOut("nina");
        // Exp is set while nina is logged out, so the next login sends it to the client.
        server.World.Accounts["nina"].Exp = 130;   // as battles reward it
        GameServer gs = Client();
        Await("connected:");
        gs.loginAccount("nina", "secret12");
        Await("loginOK:");
        Assert.Equal(130, gs.myPlyData.exp);
        // With 130 exp against a maxExp of 100, nina can be promoted.
        Assert.Equal(100, gs.myPlyData.maxExp);

        gs.promotionRank();
        Assert.True(FramesUntil(() => gs.myPlyData.level == 2));
        // Promotion to level 2 keeps the 30 above the old maximum (130 - 100) and raises maxExp to
        // 200.
        Assert.Equal(30, gs.myPlyData.exp);
        Assert.Equal(200, gs.myPlyData.maxExp);

        gs.promotionRank();   // 30 of 200: stays
        // The myItems round trip sent after the second promotion gives its answer time to arrive
        // before the level is checked.
        gs.requestMyItems();
        Await("myItems:");
        Assert.Equal(2, gs.myPlyData.level);
    }

    [Fact]
    public void PingComesFromTheHeartbeatsOnly()
    {
        GameServer gs = Registered("otto");
        gs.requestShop();
        gs.requestRoomList(0, 0);
        gs.requestMyItems();
        // Runs 160 frames with no early stop.
        FramesUntil(() => false, 160);   // three heartbeats (one a second) among the other answers
        // A ping other than zero shows a heartbeat answer was measured, and no other answer was
        // logged as an onReadPacket line.
        Assert.NotEqual(0f, gs.ping);
        Assert.InRange(gs.ping, -33f, 500f);
        Assert.DoesNotContain(log, l => l.Contains("onReadPacket"));
    }

    [Fact]
    public void NetTesterLogsItsTestersInAndJoinsThemToThePlayersRoom()
    {
        GameServer gs = Registered("pete");
        gs.joinRoom(6);
        Await("join:");
        gs.requestRoomList(0, 0);
        Await("roomList:");

        NetTester tester = new GameObject("NetTester").AddComponent<NetTester>();
        tester.gs = gs;
        tester.ip = "127.0.0.1";
        tester.port = server.Port;
        // Three testers, which log in as nettester0 to nettester2.
        tester.maxConn = 3;
        Engine.Frame();
        tester.startBot();
        Room room = gs.rooms.Cast<Room>().Single(r => r.id == 6);
        int frame = 0;
        // Every 20 frames asks for server info again so room 6's plyNum refreshes, and waits up to
        // 1000 frames for pete plus the three testers.
        Assert.True(FramesUntil(() =>
        {
            if (++frame % 20 == 0) gs.requestServerInfo();
            return room.plyNum == 4;
        }, 1000));
        Assert.Equal(new[] { "nettester0", "nettester1", "nettester2", "pete" },
            server.World.Rooms[5].Members.Select(m => m.Name).OrderBy(n => n));
        FramesUntil(() => false, 20);   // the testers read each other's joins and enter the scene
        // An empty join means no log line mentions Exception.
        Assert.Equal(string.Empty, string.Join("\n", log.Where(l => l.Contains("Exception"))));
    }
}
