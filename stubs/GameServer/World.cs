// Stands in for the game's TCP server: accounts, sessions, rooms, items, shop and scores, kept in memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using CMD_SEND = NetCode.CMD_SEND;
using CMD_RECV = NetCode.CMD_RECV;
using CMD_ERR = NetCode.CMD_ERR;

namespace StandIn
{
    public class ItemSlot
    {
        public int Tmpl;
        public int Num;
        public bool Used;
        public DateTime Expires = DateTime.MaxValue;   // MaxValue: never

        public float LifeDays(DateTime now)
        {
            return Expires == DateTime.MaxValue ? -1f : (float)Math.Max(0.0, (Expires - now).TotalDays);
        }
    }

    public class Account
    {
        public int Id;
        public string Name, Password, Mail, Device;
        public string Country = "zz";
        public bool Registered;
        public int Money = 1000, Gold, Kills, Deaths, Level = 1, Exp;
        public bool AdShow = true;
        public List<ItemSlot> Slots = new List<ItemSlot>();
        public Session Session;
        public Arena Room;
        public bool Paused;

        public int MaxExp { get { return 100 * Level; } }
    }

    public class ShopEntry
    {
        public int Id, Tmpl, Num, Money;
        public float Days;
        public string Type;
    }

    public partial class World
    {
        public const string Version = "tank1.0.3";
        public const int RoomCount = 10, RoomMax = 20, MapCount = 1;

        public bool Stopped;
        public Dictionary<string, Account> Accounts = new Dictionary<string, Account>(StringComparer.OrdinalIgnoreCase);
        public List<Session> Sessions = new List<Session>();
        public List<ShopEntry> Shop = new List<ShopEntry>();
        public Dictionary<int, string> PropTypes = new Dictionary<int, string>();
        public List<Arena> Rooms = new List<Arena>();
        int mNextId = 10000;
        Random mRnd = new Random();

        public World()
        {
            for (int i = 1; i <= RoomCount; i++)
            {
                Arena a = new Arena(this, i, RoomMax, (i - 1) % 3, (i - 1) % MapCount);
                Rooms.Add(a);
            }
        }

        // The shop sells every tmpl Props.xml names (attributes: tmpl, icon, btn, type); prices by type.
        public void LoadShop(string propsXml)
        {
            List<KeyValuePair<int, string>> props = new List<KeyValuePair<int, string>>();
            if (File.Exists(propsXml))
            {
                foreach (XElement e in XDocument.Load(propsXml).Root.Elements())
                {
                    XAttribute[] a = e.Attributes().ToArray();
                    int tmpl;
                    if (a.Length > 0 && int.TryParse(a[0].Value, out tmpl))
                        props.Add(new KeyValuePair<int, string>(tmpl, a.Length > 3 ? a[3].Value : typeOf(tmpl)));
                }
            }
            else
            {
                Console.WriteLine("[GameServer] no " + propsXml + ": the shop sells the items the game's code names");
                foreach (int t in new int[] { 1, 2, 3, 6, 8, 11, 12, 1000, 1001, 1002, 1003, 1004, 2000, 2001, 2002, 2003, 2004 })
                    props.Add(new KeyValuePair<int, string>(t, typeOf(t)));
            }
            foreach (KeyValuePair<int, string> p in props)
            {
                PropTypes[p.Key] = p.Value;
                if (p.Key <= 0 || p.Key == 1000 || p.Key == 2000) continue;   // nothing, and the free default tank
                ShopEntry s = new ShopEntry();
                s.Id = p.Key;   // the game buys by id (ShopController) or by tmpl (SDKContro): both are the tmpl
                s.Tmpl = p.Key;
                s.Type = p.Value;
                if (p.Value == "mesh") { s.Num = 1; s.Days = 30f; s.Money = 500 + 100 * (p.Key % 1000); }
                else if (p.Value == "skin") { s.Num = 1; s.Days = 30f; s.Money = 300 + 100 * (p.Key % 1000); }
                else { s.Num = 5; s.Days = -1f; s.Money = 150; }
                Shop.Add(s);
            }
        }

        static string typeOf(int tmpl)
        {
            if (tmpl >= 1000 && tmpl < 2000) return "mesh";
            if (tmpl >= 2000 && tmpl < 3000) return "skin";
            return "aura";
        }

        public string PropType(int tmpl)
        {
            string t;
            return PropTypes.TryGetValue(tmpl, out t) ? t : typeOf(tmpl);
        }

        public void Connected(Session s)
        {
            Sessions.Add(s);
        }

        public void Disconnected(Session s)
        {
            s.Open = false;
            logout(s);
            Sessions.Remove(s);
        }

        static bool isCmd(int cmd, CMD_SEND c) { return cmd == (int)c; }

        public void Handle(Session s, int cmd, Packet p)
        {
            if (isCmd(cmd, CMD_SEND.USER_CHECK_DATA)) { heartbeat(s, p); return; }
            if (isCmd(cmd, CMD_SEND.USER_VERSION_AUTHENTICA)) { authentica(s, p); return; }
            if (isCmd(cmd, CMD_SEND.USER_MASTER_REGISTER)) { register(s, p); return; }
            if (isCmd(cmd, CMD_SEND.USER_MASTER_LOGIN) || isCmd(cmd, CMD_SEND.CMD_USER)) { login(s, p); return; }
            if (isCmd(cmd, CMD_SEND.USER_FINDPASS)) { findPassword(s, p); return; }
            if (s.Account == null)
            {
                Console.WriteLine("[GameServer] command 0x" + cmd.ToString("x") + " before login: ignored");
                return;
            }
            Account a = s.Account;
            if (isCmd(cmd, CMD_SEND.USER_MASTER_LOGOUT) || isCmd(cmd, CMD_SEND.USER_LOGOUT)) logout(s);
            else if (isCmd(cmd, CMD_SEND.USER_PAUSED)) { p.readInt32(); a.Paused = p.readBool(); }
            else if (isCmd(cmd, CMD_SEND.USER_SVR_DATA)) serverInfo(s);
            else if (isCmd(cmd, CMD_SEND.USER_ROOM_LIST)) { p.readInt32(); roomList(s, p.readInt32(), p.readInt32()); }
            else if (isCmd(cmd, CMD_SEND.USER_JOIN_ROOM)) { p.readInt32(); joinRoom(s, roomById(p.readInt32())); }
            else if (isCmd(cmd, CMD_SEND.USER_JOIN_RANDOM_ROOM)) joinRoom(s, randomRoom());
            else if (isCmd(cmd, CMD_SEND.USER_EXIT_ROOM)) exitRoom(a);
            else if (isCmd(cmd, CMD_SEND.USER_MY_ITEMS)) myItems(a);
            else if (isCmd(cmd, CMD_SEND.USER_SHOP)) shopList(s);
            else if (isCmd(cmd, CMD_SEND.USER_SHOP_BUY)) { p.readInt32(); int id = p.readInt32(); shopBuy(a, id, p.readBool()); }
            else if (isCmd(cmd, CMD_SEND.USER_EQUIP_ITEM)) { p.readInt32(); int on = p.readInt32(); equip(a, on, p.readInt32()); }
            else if (isCmd(cmd, CMD_SEND.USER_CHANGE_AVATAR)) { p.readInt32(); int mesh = p.readInt32(); changeAvatar(a, mesh, p.readInt32()); }
            else if (isCmd(cmd, CMD_SEND.USER_ABANDON_ITEMS)) { p.readInt32(); abandon(a, p.readInt32()); }
            else if (isCmd(cmd, CMD_SEND.USER_ISTORE)) iphoneStore(a);
            else if (isCmd(cmd, CMD_SEND.USER_REQUEST_TOP10)) top10(s);
            else if (isCmd(cmd, CMD_SEND.USER_PROMOTION_RANK)) promote(a);
            else if (a.Room != null) a.Room.Handle(a, cmd, p);
            else Console.WriteLine("[GameServer] command 0x" + cmd.ToString("x") + " outside a room: ignored");
        }

        // ---- connection, accounts -------------------------------------------------------------

        // The answer carries the client's 8 time bytes back, right after the header (GameServer computes ping from them).
        void heartbeat(Session s, Packet p)
        {
            Packet r = Session.Begin(CMD_RECV.USER_HEART_BEAT, CMD_ERR.OK);
            r.writeBinary(p.readBinary(8));
            s.Send(r);
        }

        void authentica(Session s, Packet p)
        {
            string ver = p.readString();
            if (ver != Version) { s.Send(Session.Begin(CMD_RECV.USER_MASTER_LOGIN, CMD_ERR.VERSION_WRONG)); return; }
            serverData(s);
        }

        void register(Session s, Packet p)
        {
            string ver = p.readString();
            string name = p.readUTF8String();
            string pass = p.readString();
            string mail = p.readString();
            string device = p.readString();
            if (ver != Version) { s.Send(Session.Begin(CMD_RECV.USER_MASTER_LOGIN, CMD_ERR.VERSION_WRONG)); return; }
            bool guest = name.Length == 0;
            if (guest) name = "Guest" + (mNextId + 1);
            if (Accounts.ContainsKey(name)) { s.Send(Session.Begin(CMD_RECV.USER_MASTER_LOGIN, CMD_ERR.ACCT_NAME_USED)); return; }
            if (mail.Length > 0 && Accounts.Values.Any(x => mail.Equals(x.Mail, StringComparison.OrdinalIgnoreCase)))
            {
                s.Send(Session.Begin(CMD_RECV.USER_MASTER_LOGIN, CMD_ERR.ACCT_EMAIL_USED));
                return;
            }
            Account a = createAccount(name, pass, mail, device);
            a.Registered = !guest;
            enter(s, a);
        }

        Account createAccount(string name, string pass, string mail, string device)
        {
            Account a = new Account();
            a.Id = ++mNextId;
            a.Name = name;
            a.Password = pass;
            a.Mail = mail;
            a.Device = device;
            // the country is the mail's country domain when it has one ("zz", the game's unknown flag, otherwise)
            string tld = mail.Contains('.') ? mail.Substring(mail.LastIndexOf('.') + 1).ToLower() : string.Empty;
            a.Country = tld.Length == 2 ? tld : "zz";
            a.Slots.Add(new ItemSlot { Tmpl = 1000, Num = 1, Used = true });
            a.Slots.Add(new ItemSlot { Tmpl = 2000, Num = 1, Used = true });
            Accounts[name] = a;
            Console.WriteLine("[GameServer] account " + a.Id + " <" + name + "> created");
            return a;
        }

        // NetTester's testers ("nettester<N>", a name MenuUI refuses to players) have no account: their first login makes one.
        public const string TesterName = "nettester";

        void login(Session s, Packet p)
        {
            string ver = p.readString();
            string name = p.readUTF8String();
            string pass = p.readString();
            if (ver != Version) { s.Send(Session.Begin(CMD_RECV.USER_MASTER_LOGIN, CMD_ERR.VERSION_WRONG)); return; }
            Account a;
            if (!Accounts.TryGetValue(name, out a))
            {
                if (!name.StartsWith(TesterName)) { s.Send(Session.Begin(CMD_RECV.USER_MASTER_LOGIN, CMD_ERR.ACCT_NO_REGIST)); return; }
                a = createAccount(name, pass, string.Empty, string.Empty);
            }
            if (a.Password != pass) { s.Send(Session.Begin(CMD_RECV.USER_MASTER_LOGIN, CMD_ERR.WRONG_PASSWORD)); return; }
            if (a.Session != null && a.Session != s && a.Session.Open)
            {
                s.Send(Session.Begin(CMD_RECV.USER_MASTER_LOGIN, CMD_ERR.ACCT_LOGINED));
                return;
            }
            enter(s, a);
        }

        int onlineCount() { return Accounts.Values.Count(x => x.Session != null); }

        void enter(Session s, Account a)
        {
            if (s.Account != null && s.Account != a) logout(s);
            s.Account = a;
            a.Session = s;
            a.Paused = false;
            Packet r = Session.Begin(CMD_RECV.USER_MASTER_LOGIN, CMD_ERR.OK);
            r.writeInt32(a.Id);
            r.writeUTF8String(a.Name);
            r.writeString(a.Country);
            r.writeInt32(Rooms.Count);
            r.writeInt32(onlineCount());
            r.writeBool(a.Registered);
            r.writeInt32(a.Money);
            r.writeInt32(a.Kills);
            r.writeInt8(a.Level);
            r.writeInt32(a.Exp);
            r.writeInt32(a.MaxExp);
            r.writeBool(a.AdShow);
            s.Send(r);
            Console.WriteLine("[GameServer] " + a.Name + " logged in");
        }

        void logout(Session s)
        {
            Account a = s.Account;
            if (a == null) return;
            exitRoom(a);
            if (a.Session == s) a.Session = null;
            s.Account = null;
            Console.WriteLine("[GameServer] " + a.Name + " logged out");
        }

        // name or mail ("null" when not given); the stand-in "mails" the password to its console.
        void findPassword(Session s, Packet p)
        {
            string name = p.readUTF8String();
            string mail = p.readUTF8String();
            Account a = Accounts.Values.FirstOrDefault(x => x.Name.Equals(name, StringComparison.OrdinalIgnoreCase)
                || (x.Mail.Length > 0 && x.Mail.Equals(mail, StringComparison.OrdinalIgnoreCase)));
            if (a == null || a.Mail.Length == 0)
            {
                s.Send(Session.Begin(CMD_RECV.USER_FINDPASS, CMD_ERR.DATA_NO_FOUND));
                return;
            }
            Console.WriteLine("[GameServer] mail to " + a.Mail + ": the password of " + a.Name + " is " + a.Password);
            s.Send(Session.Begin(CMD_RECV.USER_FINDPASS, CMD_ERR.OK));
        }

        // ---- server info, rooms ----------------------------------------------------------------

        public void serverInfo(Session s)
        {
            Account a = s.Account;
            Packet r = Session.Begin(CMD_RECV.USER_SVR_INFO, CMD_ERR.OK);
            r.writeUTF8String(a.Name);
            r.writeInt32(Rooms.Count);
            r.writeInt32(onlineCount());
            r.writeBool(a.Registered);
            r.writeString(a.Country);
            r.writeInt32(a.Money);
            r.writeInt32(a.Kills);
            s.Send(r);
            serverData(s);
        }

        // players online, rooms, then each room's player count (room id 1..n in order)
        void serverData(Session s)
        {
            Packet r = Session.Begin(CMD_RECV.USER_SVR_DATA, CMD_ERR.OK);
            r.writeInt32(onlineCount());
            r.writeInt32(Rooms.Count);
            foreach (Arena room in Rooms) r.writeInt8(room.Members.Count);
            s.Send(r);
        }

        // rooms [start, end) (the whole list when end <= start), then an empty closing packet (type 1) that shows the list.
        void roomList(Session s, int start, int end)
        {
            if (end <= start || end > Rooms.Count) end = Rooms.Count;
            List<Arena> list = Rooms.Skip(Math.Max(0, start)).Take(end - Math.Max(0, start)).ToList();
            Packet r = Session.Begin(CMD_RECV.USER_ROOM_LIST, CMD_ERR.OK);
            r.writeInt32(list.Count);
            r.writeInt32(start <= 0 ? 0 : 2);
            foreach (Arena room in list)
            {
                r.writeInt8(room.Id);
                r.writeInt8(room.Members.Count);
                r.writeInt8(room.MaxNum);
                r.writeInt8(room.Mode);
                r.writeInt8(room.Map);
            }
            s.Send(r);
            Packet end1 = Session.Begin(CMD_RECV.USER_ROOM_LIST, CMD_ERR.OK);
            end1.writeInt32(0);
            end1.writeInt32(1);
            s.Send(end1);
        }

        Arena roomById(int id)
        {
            return Rooms.FirstOrDefault(r => r.Id == id);
        }

        // the fullest room that still has a place
        Arena randomRoom()
        {
            return Rooms.Where(r => r.Members.Count < r.MaxNum).OrderByDescending(r => r.Members.Count).FirstOrDefault();
        }

        void joinRoom(Session s, Arena room)
        {
            Account a = s.Account;
            if (room == null) { s.Send(Session.Begin(CMD_RECV.USER_MASTER_JOIN_ROOM, CMD_ERR.NO_FIND_ROOM)); return; }
            if (a.Room == room) { room.SendJoin(a); return; }
            if (room.Members.Count >= room.MaxNum) { s.Send(Session.Begin(CMD_RECV.USER_MASTER_JOIN_ROOM, CMD_ERR.ROOM_FULL)); return; }
            exitRoom(a);
            room.Join(a);
        }

        void exitRoom(Account a)
        {
            if (a.Room != null) a.Room.Leave(a);
        }

        // ---- items, shop --------------------------------------------------------------------------

        void dropExpired(Account a)
        {
            DateTime now = DateTime.UtcNow;
            a.Slots.RemoveAll(x => x.Expires <= now || x.Num <= 0);
        }

        // the tank's stats with what is equipped: a better mesh holds more health, a better skin more armor
        public PlayerTmpl Stats(Account a)
        {
            PlayerTmpl t = new PlayerTmpl();
            ItemSlot mesh = a.Slots.FirstOrDefault(x => x.Used && PropType(x.Tmpl) == "mesh");
            ItemSlot skin = a.Slots.FirstOrDefault(x => x.Used && PropType(x.Tmpl) == "skin");
            t.meshID = mesh != null ? mesh.Tmpl : 1000;
            t.skinID = skin != null ? skin.Tmpl : 2000;
            t.maxHealth = 100f + 20f * (t.meshID % 1000);
            t.health = t.maxHealth;
            t.armor = 5f + 2f * (t.skinID % 1000);
            t.damage = 45f;
            t.speed = 4f;
            t.level = a.Level;
            return t;
        }

        public void myItems(Account a)
        {
            dropExpired(a);
            DateTime now = DateTime.UtcNow;
            PlayerTmpl t = Stats(a);
            Packet r = Session.Begin(CMD_RECV.USER_MY_ITEMS, CMD_ERR.OK);
            r.writeInt32(a.Exp);
            r.writeInt8(a.Slots.Count);
            foreach (ItemSlot sl in a.Slots)
            {
                r.writeInt32(sl.Tmpl);
                r.writeInt32(sl.Num);
                r.writeFloat(sl.LifeDays(now));
                r.writeBool(sl.Used);
            }
            r.writeFloat(t.maxHealth);
            r.writeFloat(t.damage);
            r.writeFloat(t.armor);
            r.writeFloat(t.speed);
            a.Session.Send(r);
        }

        void shopList(Session s)
        {
            Packet r = Session.Begin(CMD_RECV.USER_SHOP, CMD_ERR.OK);
            r.writeInt32(Shop.Count);
            foreach (ShopEntry e in Shop)
            {
                r.writeInt32(e.Id);
                r.writeInt32(e.Tmpl);
                r.writeInt32(e.Num);
                r.writeFloat(e.Days);
                r.writeInt32(e.Money);
            }
            s.Send(r);
        }

        // money: pay with money (else with gold); the item goes into the slots (a timed one gets its days added)
        void shopBuy(Account a, int id, bool money)
        {
            ShopEntry e = Shop.FirstOrDefault(x => x.Id == id);
            if (e == null) { a.Session.Send(Session.Begin(CMD_RECV.USER_SHOP_BUY, CMD_ERR.ACCT_SHOPITEM_TMPL)); return; }
            if (money ? a.Money < e.Money : a.Gold < e.Money)
            {
                a.Session.Send(Session.Begin(CMD_RECV.USER_SHOP_BUY, money ? CMD_ERR.MONEY_LEAK : CMD_ERR.GOLD_LEAK));
                return;
            }
            if (money) a.Money -= e.Money; else a.Gold -= e.Money;
            dropExpired(a);
            ItemSlot sl = a.Slots.FirstOrDefault(x => x.Tmpl == e.Tmpl);
            if (sl == null)
            {
                sl = new ItemSlot { Tmpl = e.Tmpl, Num = 0 };
                if (e.Days > 0) sl.Expires = DateTime.UtcNow;
                a.Slots.Add(sl);
            }
            sl.Num += e.Num;
            if (e.Days > 0 && sl.Expires != DateTime.MaxValue) sl.Expires = (sl.Expires > DateTime.UtcNow ? sl.Expires : DateTime.UtcNow).AddDays(e.Days);
            Packet r = Session.Begin(CMD_RECV.USER_SHOP_BUY, CMD_ERR.OK);
            r.writeInt32(a.Money);
            r.writeInt32(a.Gold);
            a.Session.Send(r);
            myItems(a);
        }

        // on: the tmpl to use, off: the tmpl to put away (-1 none); a mesh or skin replaces the one in use
        void equip(Account a, int on, int off)
        {
            ItemSlot sOn = a.Slots.FirstOrDefault(x => x.Tmpl == on);
            if (sOn != null)
            {
                string type = PropType(on);
                if (type == "mesh" || type == "skin")
                    foreach (ItemSlot x in a.Slots) if (PropType(x.Tmpl) == type) x.Used = false;
                sOn.Used = true;
            }
            ItemSlot sOff = a.Slots.FirstOrDefault(x => x.Tmpl == off);
            if (sOff != null && sOff != sOn) sOff.Used = false;
            myItems(a);
        }

        void changeAvatar(Account a, int mesh, int skin)
        {
            foreach (ItemSlot x in a.Slots)
            {
                string type = PropType(x.Tmpl);
                if (type == "mesh") x.Used = x.Tmpl == mesh;
                else if (type == "skin") x.Used = x.Tmpl == skin;
            }
            if (a.Room != null) a.Room.AvatarChanged(a);
            else SendAvatar(a, a);
        }

        public void SendAvatar(Account to, Account who)
        {
            PlayerTmpl t = who.Room != null ? who.Room.Fighter(who).Tmpl : Stats(who);
            Packet r = Session.Begin(CMD_RECV.USER_CHANGE_AVATAR, CMD_ERR.OK);
            r.writeInt32(who.Id);
            WriteTmpl(r, t, true);
            to.Session.Send(r);
        }

        // tmpl int8, health, maxHealth, armor, damage, speed (floats) [, meshID, skinID]
        public static void WriteTmpl(Packet r, PlayerTmpl t, bool withAvatar)
        {
            r.writeInt8(t.tmpl);
            r.writeFloat(t.health);
            r.writeFloat(t.maxHealth);
            r.writeFloat(t.armor);
            r.writeFloat(t.damage);
            r.writeFloat(t.speed);
            if (withAvatar)
            {
                r.writeInt32(t.meshID);
                r.writeInt32(t.skinID);
            }
        }

        // the game sends a tmpl (GameServer.abandonItems(itemTmpl)); the default tank cannot go
        void abandon(Account a, int tmpl)
        {
            ItemSlot sl = a.Slots.FirstOrDefault(x => x.Tmpl == tmpl);
            if (sl == null || tmpl == 1000 || tmpl == 2000)
            {
                a.Session.Send(Session.Begin(CMD_RECV.USER_ABANDON_ITEMS, CMD_ERR.DATA_NO_FOUND));
                return;
            }
            a.Slots.Remove(sl);
            if (sl.Used && PropType(tmpl) == "mesh") a.Slots.First(x => x.Tmpl == 1000).Used = true;
            if (sl.Used && PropType(tmpl) == "skin") a.Slots.First(x => x.Tmpl == 2000).Used = true;
            a.Session.Send(Session.Begin(CMD_RECV.USER_ABANDON_ITEMS, CMD_ERR.OK));
            myItems(a);
        }

        // there is no store here: nothing is paid, the money stays
        void iphoneStore(Account a)
        {
            Packet r = Session.Begin(CMD_RECV.USER_ISTORE_BUY_RESULT, CMD_ERR.DATA_NO_FOUND);
            r.writeInt32(a.Money);
            r.writeBool(a.AdShow);
            a.Session.Send(r);
        }

        // ---- scores ---------------------------------------------------------------------------------

        void top10(Session s)
        {
            List<Account> byKills = Accounts.Values.OrderByDescending(x => x.Kills).ThenBy(x => x.Id).Take(10).ToList();
            List<Account> byRank = Accounts.Values.OrderByDescending(x => x.Level).ThenByDescending(x => x.Exp).ThenBy(x => x.Id).Take(10).ToList();
            Packet r = Session.Begin(CMD_RECV.USER_TOP10, CMD_ERR.OK);
            foreach (List<Account> list in new List<Account>[] { byKills, byRank })
            {
                r.writeInt32(list.Count);
                foreach (Account x in list)
                {
                    r.writeUTF8String(x.Name);
                    r.writeString(x.Country);
                    r.writeInt32(x.Kills);
                    r.writeInt32(x.Level);   // the game shows rank icon "level<N>"
                }
            }
            s.Send(r);
        }

        // one level up when exp reached maxExp (the rest of the exp is kept); otherwise the unchanged rank
        void promote(Account a)
        {
            if (a.Exp >= a.MaxExp)
            {
                a.Exp -= a.MaxExp;
                a.Level++;
            }
            Packet r = Session.Begin(CMD_RECV.USER_PROMO_RANK, CMD_ERR.OK);
            r.writeInt8(a.Level);
            r.writeInt32(a.Exp);
            r.writeInt32(a.MaxExp);
            a.Session.Send(r);
        }

        public int Rnd(int min, int max) { return mRnd.Next(min, max); }
        public double RndD() { return mRnd.NextDouble(); }

        public void Tick(DateTime now)
        {
            foreach (Arena r in Rooms) r.Tick(now);
        }
    }
}
