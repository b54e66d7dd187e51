// Stands in for the game's TCP server: a room, its battle relay and rules (rounds, damage, deaths, boxes, mines, auras).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using CMD_SEND = NetCode.CMD_SEND;
using CMD_RECV = NetCode.CMD_RECV;
using CMD_ERR = NetCode.CMD_ERR;

namespace StandIn
{
    public class Aura
    {
        public int Id, Tmpl;
        public DateTime Until;
    }

    public class Fighter
    {
        public Account Account;
        public int Team;
        public bool InScene, Dead;
        public PlayerTmpl Tmpl;
        public int Kills, Deaths, DCount;
        public DateTime RespawnAt, EnteredAt;
        public Vector3 Pos;
        public float[] Rot = { 0f, 0f, 0f, 1f };
        public bool Moving;
        public Vector3 MoveDir;
        public float MoveSpd;
        public DateTime MoveStart;
        public List<Aura> Auras = new List<Aura>();

        public Vector3 PosAt(DateTime now)
        {
            if (!Moving) return Pos;
            return Pos + MoveDir * MoveSpd * (float)Math.Min(10.0, (now - MoveStart).TotalSeconds);
        }
    }

    public class Thing
    {
        public int Tag, Tmpl, Owner, Layer;
        public Vector3 Pos;
        public DateTime Until;
    }

    public class Arena
    {
        public int KillLimit = 30;
        public float TimeLimit = 600f;
        public const float RespawnDelay = 5f, AuraTime = 20f, BoxLife = 20f, NextRoundDelay = 10f;
        static readonly int[] BoxAuras = { 1, 2, 3, 8, 11, 12 };

        public World World;
        public int Id, MaxNum, Mode, Map;
        public List<Account> Members = new List<Account>();
        Dictionary<int, Fighter> mFighters = new Dictionary<int, Fighter>();
        public bool Playing;
        public int Kills1, Kills2;
        DateTime mEndsAt, mNextRoundAt = DateTime.MaxValue;
        List<Thing> mBoxes = new List<Thing>();
        List<Thing> mMines = new List<Thing>();
        List<Fighter> mNewcomers = new List<Fighter>();
        int mTags = 0;

        public Arena(World w, int id, int maxNum, int mode, int map)
        {
            World = w;
            Id = id;
            MaxNum = maxNum;
            Mode = mode;
            Map = map;
        }

        public Fighter Fighter(Account a)
        {
            Fighter f;
            return mFighters.TryGetValue(a.Id, out f) ? f : null;
        }

        IEnumerable<Fighter> inScene() { return mFighters.Values.Where(f => f.InScene).ToList(); }

        void toScene(Packet p, Fighter except = null)
        {
            foreach (Fighter f in inScene()) if (f != except && f.Account.Session != null) f.Account.Session.Send(p);
        }

        // ---- join, leave ------------------------------------------------------------------------------

        public void Join(Account a)
        {
            Fighter f = new Fighter();
            f.Account = a;
            int t1 = mFighters.Values.Count(x => x.Team == 1), t2 = mFighters.Values.Count(x => x.Team == 2);
            f.Team = t2 < t1 ? 2 : 1;
            f.Tmpl = World.Stats(a);
            mFighters[a.Id] = f;
            Members.Add(a);
            a.Room = this;
            Console.WriteLine("[GameServer] " + a.Name + " joins room " + Id + " (team " + f.Team + ")");
            foreach (Account m in Members) SendJoin(a, m);
        }

        public void SendJoin(Account who, Account to = null)
        {
            Fighter f = Fighter(who);
            Packet r = Session.Begin(CMD_RECV.USER_MASTER_JOIN_ROOM, CMD_ERR.OK);
            r.writeInt32(who.Id);
            r.writeInt32(Id);
            r.writeInt8(f.Team);
            r.writeUTF8String(who.Name);
            r.writeString(who.Country);
            r.writeInt8(Mode);
            r.writeInt8(Map);
            World.WriteTmpl(r, f.Tmpl, false);
            (to ?? who).Session.Send(r);
        }

        public void Leave(Account a)
        {
            Fighter f = Fighter(a);
            Packet r = Session.Begin(CMD_RECV.USER_EXIT_ROOM, CMD_ERR.OK);
            r.writeInt32(a.Id);
            foreach (Account m in Members) if (m.Session != null) m.Session.Send(r);
            Members.Remove(a);
            mFighters.Remove(a.Id);
            a.Room = null;
            Console.WriteLine("[GameServer] " + a.Name + " leaves room " + Id);
            if (!inScene().Any())
            {
                Playing = false;
                mNextRoundAt = DateTime.MaxValue;
                mBoxes.Clear();
                mMines.Clear();
            }
        }

        // ---- battle commands --------------------------------------------------------------------------

        static Vector3 readV3(Packet p) { return new Vector3(p.readFloat(), p.readFloat(), p.readFloat()); }
        static float[] readV4(Packet p) { return new float[] { p.readFloat(), p.readFloat(), p.readFloat(), p.readFloat() }; }
        static void writeV3(Packet r, Vector3 v) { r.writeVector3(v.X, v.Y, v.Z); }
        static void writeV4(Packet r, float[] q) { r.writeVector4(q[0], q[1], q[2], q[3]); }

        public void Handle(Account a, int cmd, Packet p)
        {
            Fighter f = Fighter(a);
            DateTime now = DateTime.UtcNow;
            int pid = p.readInt32();   // the player id: the connection's own, or one of NetTester's bots it drives
            switch ((CMD_SEND)cmd)
            {
                case CMD_SEND.USER_ENTER_SCENE:
                    enterScene(f, p.readInt32(), p.readInt32(), now);
                    return;
                case CMD_SEND.USER_CHAT_MSG:
                {
                    int to = p.readInt32();
                    string msg = p.readUTF8String();
                    Packet r = Session.Begin(CMD_RECV.USER_CHAT_MSG, CMD_ERR.OK);
                    r.writeInt32(a.Id);
                    r.writeInt32(to);
                    r.writeUTF8String(msg);
                    foreach (Account m in Members)
                        if ((to == 0 || m.Id == to || m == a) && m.Session != null) m.Session.Send(r);
                    return;
                }
            }
            Fighter bot;
            if (pid != a.Id && mFighters.TryGetValue(pid, out bot) && bot.Account.Name.StartsWith(World.TesterName)) { f = bot; a = bot.Account; }
            if (!f.InScene) return;
            switch ((CMD_SEND)cmd)
            {
                case CMD_SEND.USER_MOVE_START:
                {
                    float spd = p.readFloat();
                    Vector3 from = readV3(p);
                    float[] rot = readV4(p);
                    Vector3 dir = readV3(p);
                    Vector3 to = readV3(p);
                    float turn = p.readFloat();
                    f.Pos = from; f.Rot = rot; f.MoveDir = dir; f.MoveSpd = spd; f.MoveStart = now; f.Moving = true;
                    Packet r = Session.Begin(CMD_RECV.USER_MOVE_START, CMD_ERR.OK);
                    r.writeInt32(a.Id);
                    r.writeFloat(spd);
                    writeV3(r, from);
                    writeV4(r, rot);
                    writeV3(r, dir);
                    writeV3(r, to);
                    r.writeFloat(turn);
                    toScene(r, f);
                    break;
                }
                case CMD_SEND.USER_MOVE_END:
                {
                    f.Pos = readV3(p); f.Rot = readV4(p); f.Moving = false;
                    Packet r = Session.Begin(CMD_RECV.USER_MOVE_END, CMD_ERR.OK);
                    r.writeInt32(a.Id);
                    writeV3(r, f.Pos);
                    writeV4(r, f.Rot);
                    toScene(r, f);
                    break;
                }
                case CMD_SEND.USER_AIM_ROT:
                {
                    Packet r = Session.Begin(CMD_RECV.USER_AIM_ROT, CMD_ERR.OK);
                    r.writeInt32(a.Id);
                    writeV4(r, readV4(p));
                    toScene(r, f);
                    break;
                }
                case CMD_SEND.USER_ONE_SHOOT:
                {
                    if (f.Dead) return;
                    Packet r = Session.Begin(CMD_RECV.USER_ONE_SHOOT, CMD_ERR.OK);
                    r.writeInt32(a.Id);
                    writeV3(r, readV3(p));
                    writeV4(r, readV4(p));
                    writeV3(r, readV3(p));
                    writeV4(r, readV4(p));
                    toScene(r);   // the shooter too: its client fires the shell it drives (GameServer: no own-id check)
                    break;
                }
                case CMD_SEND.USER_BOMB_EXPLODE:
                {
                    int missile = p.readInt32();
                    Vector3 pos = readV3(p);
                    Packet r = Session.Begin(CMD_RECV.GAME_BOOM_EXPLODE, CMD_ERR.OK);
                    r.writeInt32(a.Id);
                    r.writeInt32(missile);
                    writeV3(r, pos);
                    toScene(r, f);
                    // as the single game: enemies within 5 take the shooter's damage
                    explode(f, pos, 5f, d => f.Tmpl.damage, x => x != f && isEnemy(f, x), false, now);
                    break;
                }
                case CMD_SEND.USER_USE_BONUSBOX:
                {
                    int tag = p.readInt32();
                    Thing box = mBoxes.FirstOrDefault(b => b.Tag == tag);
                    if (box == null || f.Dead) return;
                    removeBox(box, true);
                    addAura(f, box.Tmpl, now);
                    break;
                }
                case CMD_SEND.USER_COLLIDE_LANDMINE:
                case CMD_SEND.USER_USE_LANDMINE:
                {
                    int tag = p.readInt32();
                    Thing mine = mMines.FirstOrDefault(m => m.Tag == tag);
                    if (mine == null) return;
                    // a collide is reported for every tank on the mine, its owner's too: our own mines are ignored
                    if ((CMD_SEND)cmd == CMD_SEND.USER_USE_LANDMINE ? mine.Owner != a.Id : mine.Owner == a.Id) return;
                    detonate(mine, now);
                    break;
                }
                case CMD_SEND.USER_USE_ACTBAR:
                {
                    int tmpl = p.readInt32();
                    ItemSlot sl = a.Slots.FirstOrDefault(x => x.Tmpl == tmpl && x.Num > 0);
                    if (sl == null || f.Dead || World.PropType(tmpl) != "aura") return;
                    sl.Num--;
                    World.myItems(a);
                    Packet r = Session.Begin(CMD_RECV.GAME_USED_ACTBAR, CMD_ERR.OK);
                    r.writeInt32(tmpl);
                    a.Session.Send(r);
                    if (tmpl == 6) createMine(f, now);
                    else addAura(f, tmpl, now);
                    break;
                }
                case CMD_SEND.USER_BUY_RELIVE:
                {
                    int cost = f.DCount * f.DCount * 2;
                    if (!f.Dead) return;
                    if (a.Money < cost)
                    {
                        a.Session.Send(Session.Begin(CMD_RECV.USER_BUY_RELIVE, CMD_ERR.MONEY_LEAK));
                        return;
                    }
                    a.Money -= cost;
                    Packet r = Session.Begin(CMD_RECV.USER_BUY_RELIVE, CMD_ERR.OK);
                    r.writeInt32(a.Id);
                    r.writeInt32(a.Money);
                    toScene(r);
                    if (a.Session != null) World.serverInfo(a.Session);   // his new money, which the HUD shows
                    respawn(f, now);
                    break;
                }
                default:
                    Console.WriteLine("[GameServer] room " + Id + ": command 0x" + cmd.ToString("x") + " not handled");
                    break;
            }
        }

        bool isEnemy(Fighter a, Fighter b) { return Mode == 2 || a.Team != b.Team; }

        Vector3 spawnPoint(Fighter f)
        {
            int side = Mode == 2 ? World.Rnd(1, 3) : f.Team;
            return new Vector3(side == 1 ? -30f : 30f, 1f, World.Rnd(-10, 11));
        }

        // ---- scene ------------------------------------------------------------------------------------

        void enterScene(Fighter f, int mesh, int skin, DateTime now)
        {
            if (f.InScene) return;
            Account a = f.Account;
            if (a.Slots.Any(x => x.Tmpl == mesh) && a.Slots.Any(x => x.Tmpl == skin))
            {
                foreach (ItemSlot x in a.Slots)
                {
                    string type = World.PropType(x.Tmpl);
                    if (type == "mesh") x.Used = x.Tmpl == mesh;
                    else if (type == "skin") x.Used = x.Tmpl == skin;
                }
            }
            f.InScene = true;
            f.Dead = false;
            f.Tmpl = World.Stats(a);
            f.Pos = spawnPoint(f);
            f.Rot = new float[] { 0f, 0f, 0f, 1f };
            f.Moving = false;
            f.EnteredAt = now;
            a.Session.Send(enterPacket(f, now));
            World.serverInfo(a.Session);   // his money and the counts, which the HUD shows
            foreach (Fighter o in inScene()) if (o != f) a.Session.Send(enterPacket(o, now));
            mNewcomers.Add(f);   // the others hear of it on a later tick (Tick)
            foreach (Fighter o in inScene())
                foreach (Aura au in o.Auras) a.Session.Send(auraPacket(CMD_RECV.GAME_ADD_AURA, o, au));
            if (!Playing && mNextRoundAt == DateTime.MaxValue) startRound(now);
            else if (Playing) a.Session.Send(roundPacket(now));
        }

        // id, room (int8), team (int8), name, country, position, rotation, kills, deaths, rank (int8), template with avatar
        Packet enterPacket(Fighter f, DateTime now)
        {
            Packet r = Session.Begin(CMD_RECV.USER_ENTER_SCENE, CMD_ERR.OK);
            r.writeInt32(f.Account.Id);
            r.writeInt8(Id);
            r.writeInt8(f.Team);
            r.writeUTF8String(f.Account.Name);
            r.writeString(f.Account.Country);
            writeV3(r, f.PosAt(now));
            writeV4(r, f.Rot);
            r.writeInt32(f.Kills);
            r.writeInt32(f.Deaths);
            r.writeInt8(f.Account.Level);
            World.WriteTmpl(r, f.Tmpl, true);
            return r;
        }

        public void AvatarChanged(Account a)
        {
            Fighter f = Fighter(a);
            PlayerTmpl t = World.Stats(a);
            t.health = Math.Min(f.Tmpl.health, t.maxHealth);
            f.Tmpl = t;
            applyAuras(f);
            if (!f.InScene) { World.SendAvatar(a, a); return; }
            foreach (Fighter o in inScene()) World.SendAvatar(o.Account, a);
        }

        // id, tmpl (int32), health, maxHealth, armor, damage, speed, kills, deaths
        void sendData(Fighter f)
        {
            Packet r = Session.Begin(CMD_RECV.USER_PLY_DATA, CMD_ERR.OK);
            writeStats(r, f);
            r.writeInt32(f.Kills);
            r.writeInt32(f.Deaths);
            toScene(r);
        }

        // id, tmpl (int32), health, maxHealth, armor, damage, speed
        static void writeStats(Packet r, Fighter f)
        {
            r.writeInt32(f.Account.Id);
            r.writeInt32(f.Tmpl.tmpl);
            r.writeFloat(f.Tmpl.health);
            r.writeFloat(f.Tmpl.maxHealth);
            r.writeFloat(f.Tmpl.armor);
            r.writeFloat(f.Tmpl.damage);
            r.writeFloat(f.Tmpl.speed);
        }

        // ---- damage, death, respawn -------------------------------------------------------------------

        void explode(Fighter attacker, Vector3 pos, float radius, Func<float, float> damageAt, Func<Fighter, bool> hits, bool landmine, DateTime now)
        {
            List<Fighter> victims = new List<Fighter>();
            foreach (Fighter v in inScene())
            {
                if (v.Dead || !hits(v)) continue;
                float d = Vector3.Distance(v.PosAt(now), pos);
                if (d > radius) continue;
                float dmg = damageAt(d) - v.Tmpl.armor;
                if (dmg <= 0f) continue;
                v.Tmpl.health -= dmg;
                if (v.Tmpl.health <= 0f)
                {
                    v.Tmpl.health = 0f;
                    victims.Add(v);
                }
                else sendData(v);
            }
            if (victims.Count > 0) kill(attacker, victims, landmine, now);
        }

        // bool landmine, killer id, bonus money, victims (count, ids)
        void kill(Fighter killer, List<Fighter> victims, bool landmine, DateTime now)
        {
            int bonus = 0;
            foreach (Fighter v in victims)
            {
                v.Dead = true;
                v.Deaths++;
                v.DCount++;
                v.Account.Deaths++;
                v.RespawnAt = now.AddSeconds(RespawnDelay);
                v.Moving = false;
                foreach (Aura au in v.Auras.ToList()) delAura(v, au);
                if (killer == null || killer == v || !isEnemy(killer, v)) continue;
                killer.Kills++;
                killer.Account.Kills++;
                if (killer.Team == 2) Kills2++; else Kills1++;
                bonus += 10;
                if (World.RndD() < 0.5) createBox(v.PosAt(now), now);
            }
            Fighter k = killer ?? victims[0];
            if (bonus > 0) k.Account.Money += bonus;
            if (bonus > 0 && k.Account.Session != null) World.serverInfo(k.Account.Session);
            Packet r = Session.Begin(CMD_RECV.USER_PLY_DEATH, CMD_ERR.OK);
            r.writeBool(landmine);
            r.writeInt32(k.Account.Id);
            r.writeInt32(bonus);
            r.writeInt32(victims.Count);
            foreach (Fighter v in victims) r.writeInt32(v.Account.Id);
            toScene(r);
            foreach (Fighter v in victims) sendData(v);
            if (killer != null && !victims.Contains(killer)) sendData(killer);
            checkRoundOver(now);
        }

        // id, tmpl (int32), health, maxHealth, armor, damage, speed, position, rotation
        void respawn(Fighter f, DateTime now)
        {
            f.Dead = false;
            f.RespawnAt = DateTime.MaxValue;
            f.Tmpl = World.Stats(f.Account);
            f.Pos = spawnPoint(f);
            f.Rot = new float[] { 0f, 0f, 0f, 1f };
            f.Moving = false;
            Packet r = Session.Begin(CMD_RECV.USER_PLY_RESPAWN, CMD_ERR.OK);
            writeStats(r, f);
            writeV3(r, f.Pos);
            writeV4(r, f.Rot);
            toScene(r);
        }

        // ---- bonus boxes, land mines, auras -----------------------------------------------------------

        void createBox(Vector3 pos, DateTime now)
        {
            Thing b = new Thing();
            b.Tag = ++mTags;
            b.Tmpl = BoxAuras[World.Rnd(0, BoxAuras.Length)];
            b.Pos = pos;
            b.Until = now.AddSeconds(BoxLife);
            mBoxes.Add(b);
            Packet r = Session.Begin(CMD_RECV.GAME_CREATE_BBOX, CMD_ERR.OK);
            writeBox(r, b, now);
            toScene(r);
        }

        // tag, aura tmpl (the game makes the box's aura from it), aura tmpl, seconds left, position
        static void writeBox(Packet r, Thing b, DateTime now)
        {
            r.writeInt32(b.Tag);
            r.writeInt32(b.Tmpl);
            r.writeInt32(b.Tmpl);
            r.writeFloat((float)(b.Until - now).TotalSeconds);
            writeV3(r, b.Pos);
        }

        void removeBox(Thing b, bool used)
        {
            mBoxes.Remove(b);
            Packet r = Session.Begin(CMD_RECV.GAME_REMOVE_BBOX, CMD_ERR.OK);
            r.writeInt32(b.Tag);
            r.writeInt32(used ? 1 : 0);
            toScene(r);
        }

        void createMine(Fighter f, DateTime now)
        {
            Thing m = new Thing();
            m.Tag = ++mTags;
            m.Tmpl = 6;
            m.Owner = f.Account.Id;
            m.Layer = f.Team;
            m.Pos = f.PosAt(now);
            mMines.Add(m);
            Packet r = Session.Begin(CMD_RECV.GAME_CREATE_LMINE, CMD_ERR.OK);
            writeMine(r, m);
            toScene(r);
        }

        // tag, tmpl, owner, layer (the owner's team), position
        static void writeMine(Packet r, Thing m)
        {
            r.writeInt32(m.Tag);
            r.writeInt32(m.Tmpl);
            r.writeInt32(m.Owner);
            r.writeInt32(m.Layer);
            writeV3(r, m.Pos);
        }

        // as the single game: 120*(20-d)/15 within 15 to everyone but the owner
        void detonate(Thing m, DateTime now)
        {
            mMines.Remove(m);
            Packet r = Session.Begin(CMD_RECV.GAME_BOOM_EXPLODE, CMD_ERR.OK);
            r.writeInt32(m.Tag);
            r.writeInt32(6);   // 6: a land mine (GameMaster.misileExplode)
            writeV3(r, m.Pos);
            toScene(r);
            Packet rm = Session.Begin(CMD_RECV.GAME_REMOVE_LMINE, CMD_ERR.OK);
            rm.writeInt32(m.Tag);
            toScene(rm);
            Fighter owner = mFighters.Values.FirstOrDefault(x => x.Account.Id == m.Owner);
            explode(owner, m.Pos, 15f, d => 120f * (20f - d) / 15f, x => x.Account.Id != m.Owner, true, now);
        }

        // 1 restores health at once; 2 (+100 damage), 3 (+100 armor), 8 (double speed), 11, 12 last 20 seconds
        void addAura(Fighter f, int tmpl, DateTime now)
        {
            if (tmpl == 1)
            {
                f.Tmpl.health = f.Tmpl.maxHealth;
                sendData(f);
                return;
            }
            Aura au = f.Auras.FirstOrDefault(x => x.Tmpl == tmpl);
            if (au == null)
            {
                au = new Aura();
                au.Id = ++mTags;
                au.Tmpl = tmpl;
                f.Auras.Add(au);
                toScene(auraPacket(CMD_RECV.GAME_ADD_AURA, f, au));
            }
            au.Until = now.AddSeconds(AuraTime);
            applyAuras(f);
            sendData(f);
        }

        void delAura(Fighter f, Aura au)
        {
            f.Auras.Remove(au);
            toScene(auraPacket(CMD_RECV.GAME_DEL_AURA, f, au));
            applyAuras(f);
        }

        // player id, aura id, aura tmpl
        static Packet auraPacket(CMD_RECV cmd, Fighter f, Aura au)
        {
            Packet r = Session.Begin(cmd, CMD_ERR.OK);
            r.writeInt32(f.Account.Id);
            r.writeInt32(au.Id);
            r.writeInt32(au.Tmpl);
            return r;
        }

        void applyAuras(Fighter f)
        {
            PlayerTmpl b = World.Stats(f.Account);
            f.Tmpl.damage = b.damage + (f.Auras.Any(x => x.Tmpl == 2) ? 100f : 0f);
            f.Tmpl.armor = b.armor + (f.Auras.Any(x => x.Tmpl == 3) ? 100f : 0f);
            f.Tmpl.speed = b.speed * (f.Auras.Any(x => x.Tmpl == 8) ? 2f : 1f);
        }

        // ---- rounds -----------------------------------------------------------------------------------

        void startRound(DateTime now)
        {
            Playing = true;
            Kills1 = Kills2 = 0;
            mEndsAt = now.AddSeconds(TimeLimit);
            mNextRoundAt = DateTime.MaxValue;
            foreach (Fighter f in inScene())
            {
                f.Kills = f.Deaths = f.DCount = 0;
                if (f.Dead) respawn(f, now);
            }
            toScene(roundPacket(now));
            foreach (Fighter f in inScene()) sendData(f);
            createBox(new Vector3(0f, 1f, 0f), now);   // a bonus box waits in the middle of the map
            Console.WriteLine("[GameServer] room " + Id + ": round starts");
        }

        // (read by GameMaster.gameStarted(rm, k1, k2, mk, tl, lt)): room id, mode, kills of team 1 and 2, kill limit,
        // round time, time left, then the bonus boxes and the land mines
        Packet roundPacket(DateTime now)
        {
            Packet r = Session.Begin(CMD_RECV.USER_ROUND_START, CMD_ERR.OK);
            r.writeInt32(Id);
            r.writeInt32(Mode);
            r.writeInt32(Kills1);
            r.writeInt32(Kills2);
            r.writeInt32(KillLimit);
            r.writeFloat(TimeLimit);
            r.writeFloat((float)Math.Max(0.0, (mEndsAt - now).TotalSeconds));
            r.writeInt32(mBoxes.Count);
            foreach (Thing b in mBoxes) writeBox(r, b, now);
            r.writeInt32(mMines.Count);
            foreach (Thing m in mMines) writeMine(r, m);
            return r;
        }

        void checkRoundOver(DateTime now)
        {
            if (!Playing) return;
            bool byKills = Mode == 2 ? mFighters.Values.Any(f => f.Kills >= KillLimit) : Math.Max(Kills1, Kills2) >= KillLimit;
            if (byKills) endRound(false, now);
            else if (now >= mEndsAt) endRound(true, now);
        }

        // (read by GameMaster.onGameOver(roomId, roomMode, winner)): room id, 2 when the time ran out (else 0), the
        // winning team (0 draw); then each player's reward: money and exp
        void endRound(bool timeOut, DateTime now)
        {
            Playing = false;
            int winner;
            if (Mode == 2)
            {
                Fighter best = mFighters.Values.OrderByDescending(f => f.Kills).FirstOrDefault();
                winner = best == null || mFighters.Values.Count(f => f.Kills == best.Kills) > 1 ? 0 : best.Team;
            }
            else winner = Kills1 > Kills2 ? 1 : Kills2 > Kills1 ? 2 : 0;
            Packet r = Session.Begin(CMD_RECV.USER_ROUND_OVER, CMD_ERR.OK);
            r.writeInt32(Id);
            r.writeInt32(timeOut ? 2 : 0);
            r.writeInt32(winner);
            toScene(r);
            foreach (Fighter f in inScene())
            {
                bool won = winner != 0 && f.Team == winner;
                Account a = f.Account;
                a.Money += 10 * f.Kills + (won ? 100 : 30);
                a.Exp += 20 * f.Kills + (won ? 50 : 20);
                Packet w = Session.Begin(CMD_RECV.USER_REWARD, CMD_ERR.OK);
                w.writeInt32(a.Money);
                w.writeInt32(a.Exp);
                a.Session.Send(w);
            }
            mBoxes.Clear();
            mNextRoundAt = now.AddSeconds(NextRoundDelay);
            Console.WriteLine("[GameServer] room " + Id + ": round over, winner " + winner);
        }

        public void Tick(DateTime now)
        {
            // a newcomer reaches the others a tick after its own reply, never within the frame it entered, as over a
            // network: NetTester reads its bot's entering on the bot's own connection before GameServer reads the room's
            foreach (Fighter f in mNewcomers.Where(x => now >= x.EnteredAt.AddSeconds(0.1)).ToList())
            {
                mNewcomers.Remove(f);
                if (f.InScene && Fighter(f.Account) == f) toScene(enterPacket(f, now), f);
            }
            if (!inScene().Any()) return;
            if (!Playing)
            {
                if (now >= mNextRoundAt) startRound(now);
                return;
            }
            foreach (Fighter f in inScene())
            {
                if (f.Dead && now >= f.RespawnAt) respawn(f, now);
                foreach (Aura au in f.Auras.Where(x => now >= x.Until).ToList())
                {
                    delAura(f, au);
                    sendData(f);
                }
            }
            foreach (Thing b in mBoxes.Where(x => now >= x.Until).ToList()) removeBox(b, false);
            checkRoundOver(now);
        }
    }
}
