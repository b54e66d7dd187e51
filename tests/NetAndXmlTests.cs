/*
 * Checks three low-level pieces without a running engine: Packet serialisation of each field kind,
 * TCPConnecter framing over a real loopback socket, and XmlParser's node tree. Written packets
 * become read packets through Received, the way a socket would deliver them. Server frames come
 * from Frame, which patches their total length in after the payload is written. The TCP test works
 * in both directions: a TcpListener plays the server, feeds frames split byte by byte and joined
 * in one write, polls handlePacket for them, then reads back what the client sends.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using Xunit;

// Packet, TCPConnecter and XmlParser rules (no engine needed).
public class NetAndXmlTests
{
    /// <summary>
    /// Copies only the first size() bytes of the written buffer into a new Packet, so the reader
    /// starts at position 0 and sees exactly the written length.
    /// </summary>
    static Packet Received(Packet p)
    {
        byte[] b = new byte[p.size()];
        Array.Copy(p.bytes(), b, p.size());
        return new Packet(b);
    }

    // a server -> client frame: [length of the whole frame][command][error][payload]
    static byte[] Frame(int cmd, Action<Packet> payload)
    {
        Packet p = new Packet();
        // The first int is a zero placeholder for the frame length, which is known only once the
        // payload is written; the last zero fills the error field.
        p.writeInt32(0); p.writeInt32(cmd); p.writeInt32(0);
        payload(p);
        byte[] b = new byte[p.size()];
        Array.Copy(p.bytes(), b, p.size());
        // Overwrites the placeholder with the total size: an empty payload gives 12 and one int
        // gives 16, the lengths the TCP test expects for f2 and f3.
        BitConverter.GetBytes(p.size()).CopyTo(b, 0);
        return b;
    }

    [Fact]
    public void PacketRoundTripsEveryFieldKindLittleEndian()
    {
        // The small constructor argument does not stop the many fields written after it, so it
        // does not cap the packet's size.
        Packet p = new Packet(2);
        p.writeInt32(-123456789); p.writeInt8(-5); p.writeFloat(3.25f); p.writeBool(true); p.writeBool(false);
        p.writeVector3(1, 2, 3); p.writeVector4(4, 5, 6, 7);
        p.writeString("tank1.0.3"); p.writeUTF8String("坦克 ü"); p.writeDESString("secret 密"); p.writeBinary(new byte[] { 9, 8, 7 });

        Packet r = Received(p);
        Assert.Equal(-123456789, r.readInt32());
        Assert.Equal(-5, r.readInt8());
        Assert.Equal(3.25f, r.readFloat());
        Assert.True(r.readBool());
        Assert.False(r.readBool());
        Assert.Equal(new Vector3(1, 2, 3), r.readVector3());
        Vector4 q = r.readVector4();
        Assert.Equal(new float[] { 4, 5, 6, 7 }, new float[] { q.x, q.y, q.z, q.w });
        Assert.Equal("tank1.0.3", r.readString());
        Assert.Equal("坦克 ü", r.readUTF8String());
        Assert.Equal("secret 密", r.readDESString());
        Assert.Equal(new byte[] { 9, 8, 7 }, r.readBinary(3));
        // After every field is read, the position sits at the end of the written data, and one
        // more read past it throws.
        Assert.Equal(r.size(), r.pos());
        Assert.Throws<IndexOutOfRangeException>(() => r.readInt8());

        Packet le = new Packet();
        le.writeInt32(0x01020304); le.writeString("ab");
        // Ints are little-endian, and writeString puts a four-byte length before the characters
        // with nothing after them: 0x01020304 becomes 4,3,2,1 and "ab" becomes 2,0,0,0,'a','b',
        // ten bytes in all.
        Assert.Equal(new byte[] { 4, 3, 2, 1, 2, 0, 0, 0, (byte)'a', (byte)'b' }, Received(le).readBinary(10));
    }

    [Fact]
    public void TcpConnecterFramesSplitAndJoinedPacketsAndSendsLengthFirst()
    {
        // Port 0 lets the system pick a free port, which is read back from LocalEndpoint for
        // connect.
        TcpListener l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        TCPConnecter c = new TCPConnecter();
        ManualResetEvent ok = new ManualResetEvent(false), lost = new ManualResetEvent(false);
        int handled = 0;
        c.onConnectOK += () => ok.Set();
        c.onDisconnected += () => lost.Set();
        // The handler reads the three header ints and counts its calls, so the test can show it
        // ran once per frame while each returned packet keeps its own read position.
        c.onReadPacket += pk => { pk.readInt32(); pk.readInt32(); pk.readInt32(); Interlocked.Increment(ref handled); };
        Assert.True(c.connect("127.0.0.1", ((IPEndPoint)l.LocalEndpoint).Port));
        using (TcpClient server = l.AcceptTcpClient())
        {
            NetworkStream s = server.GetStream();
            Assert.True(ok.WaitOne(2000));

            byte[] f1 = Frame(0x1202, x => { x.writeInt32(42); x.writeUTF8String("name"); });
            byte[] f2 = Frame(0x1227, x => { });
            byte[] f3 = Frame(0x1201, x => x.writeInt32(7));
            // One byte per write, with a pause, makes the connecter build a frame from many small
            // reads; the next write puts two frames into one read that it has to split.
            for (int i = 0; i < f1.Length; i++) { s.Write(f1, i, 1); Thread.Sleep(1); }   // split
            byte[] joined = new byte[f2.Length + f3.Length];
            f2.CopyTo(joined, 0); f3.CopyTo(joined, f2.Length);
            s.Write(joined, 0, joined.Length);                                               // joined

            Packet a = null, b = null, d = null;
            // Polls up to 200 times at 10 ms, about two seconds, and keeps the packets in arrival
            // order until the third one comes.
            for (int t = 0; t < 200 && d == null; t++)
            {
                Thread.Sleep(10);
                Packet n = c.handlePacket();
                if (n == null) continue;
                if (a == null) a = n; else if (b == null) b = n; else d = n;
            }
            // No fourth packet may appear: the joined write held exactly two frames.
            Assert.Null(c.handlePacket());
            Assert.Equal(0, a.pos());   // its own read position, untouched by the handler
            Assert.Equal(new[] { f1.Length, 0x1202, 0, 42 }, new[] { a.readInt32(), a.readInt32(), a.readInt32(), a.readInt32() });
            Assert.Equal("name", a.readUTF8String());
            Assert.Equal(new[] { 12, 0x1227 }, new[] { b.readInt32(), b.readInt32() });
            Assert.Equal(new[] { 16, 0x1201, 0, 7 }, new[] { d.readInt32(), d.readInt32(), d.readInt32(), d.readInt32() });
            Assert.Equal(3, handled);

            // Each send puts the packet's size plus four in front of it. This 8-byte packet goes
            // out as 12, 0x1001, 5, and the 4-byte bye goes out as 8, 0x1004, which makes 20 bytes
            // in all.
            Packet hb = new Packet(8);
            hb.writeInt32(0x1001); hb.writeInt32(5);
            c.send(hb);
            Packet bye = new Packet();
            bye.writeInt32(0x1004);
            c.sendAndBlock(bye);
            byte[] got = new byte[20];
            s.ReadTimeout = 2000;
            // Keeps reading until all 20 bytes have arrived, since one Read may return fewer.
            for (int n = 0; n < got.Length; ) n += s.Read(got, n, got.Length - n);
            Assert.Equal(new[] { 12, 0x1001, 5, 8, 0x1004 },
                new[] { BitConverter.ToInt32(got, 0), BitConverter.ToInt32(got, 4), BitConverter.ToInt32(got, 8), BitConverter.ToInt32(got, 12), BitConverter.ToInt32(got, 16) });
        }
        // Disposing the server's TcpClient closes the connection, and that has to raise
        // onDisconnected.
        Assert.True(lost.WaitOne(2000));
        l.Stop();
    }

    [Fact]
    public void XmlParserGivesAttributesInOrderChildrenAndValues()
    {
        XmlParser x = new XmlParser();
        // The comment node is not kept as a child, so the root has two children; attribute values
        // keep document order, and a text-only element's content becomes its value.
        x.readString("<tanks version=\"1.0.0\"><!-- c --><mesh tmpl=\"1000\" name=\"m\"><skin tmpl=\"2000\" name=\"s\"/></mesh>" +
                     "<str key=\"k\"><s>hello</s><s>world</s></str></tanks>");
        Assert.Equal("1.0.0", x.root.attrValues[0] as string);
        Assert.Equal(2, x.root.childs.Count);
        XmlNode mesh = (XmlNode)x.root.childs[0];
        Assert.Equal(new object[] { "1000", "m" }, mesh.attrValues.ToArray());
        Assert.Equal("s", ((XmlNode)mesh.childs[0]).attrValues[1] as string);
        Assert.Equal("world", ((XmlNode)((XmlNode)x.root.childs[1]).childs[1]).value);
    }
}
