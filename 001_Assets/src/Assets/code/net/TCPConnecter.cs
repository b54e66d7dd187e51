/*
 * The lock on mSendQueue guards mClient, mStream, mWriting and the send queue. The background
 * threads compare their own TcpClient with mClient to tell whether their connection is still
 * current, so connect() or disconnect() retires an older connection's threads, which then stop
 * without reporting failure or loss. PulseAll on that lock wakes every waiter after each change.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Threading;

// The game's TCP connection. connect() works in the background and raises onConnectOK, onConnectFailed and
// onDisconnected on the thread that called it (through its SynchronizationContext, when it has one); a receive thread cuts the stream into frames ([int32 length of the whole frame][...]), raises
// onReadPacket on that thread and queues each frame for handlePacket() on the main thread (each with its own Packet).
// send() queues for a send thread; sendAndBlock() returns when the frame is written.
public class TCPConnecter
{
    public delegate void OnConnectEvent();
    public delegate void OnReadPacketEvent(Packet pkt);

    public event OnConnectEvent onConnectOK;
    public event OnConnectEvent onConnectFailed;
    public event OnConnectEvent onDisconnected;
    public event OnReadPacketEvent onReadPacket;

    protected TcpClient mClient = null;
    protected NetworkStream mStream = null;
    /// <summary>
    /// True while a frame is being written by the send thread or by sendAndBlock; each waits for it
    /// to clear, so frames never interleave on the stream.
    /// </summary>
    protected bool mWriting = false;

    protected SynchronizationContext mCaller = null;
    protected Queue<Packet> mRecvQueue = new Queue<Packet>();
    protected Queue<byte[]> mSendQueue = new Queue<byte[]>();

    public bool connect(string ip, int port)
    {
        // Closes any earlier connection first, so its threads see mClient changed and end.
        disconnect();

        TcpClient client;
        try
        {
            client = new TcpClient();
        }
        catch (Exception)
        {
            return false;
        }

        // Frames of the old connection are dropped; frames sent from here on wait in the queue
        // until the connection is up.
        lock (mSendQueue)
        {
            mClient = client;
            mStream = null;
            mSendQueue.Clear();
        }
        lock (mRecvQueue)
        {
            mRecvQueue.Clear();
        }

        // Taken on the calling thread so raise() can post the events back to it.
        mCaller = SynchronizationContext.Current;
        Thread t = new Thread(() => run(client, ip, port));
        t.IsBackground = true;
        t.Start();
        // True only means the connecting thread started.
        return true;
    }

    public void disconnect()
    {
        TcpClient client;
        lock (mSendQueue)
        {
            client = mClient;
            mClient = null;
            mStream = null;
            mSendQueue.Clear();
            // Wakes the send thread, which then returns, and any sendAndBlock waiter, which gives
            // up.
            Monitor.PulseAll(mSendQueue);
        }
        // Closing ends the blocking read; as mClient no longer matches, run() raises no
        // onDisconnected.
        if (client != null) client.Close();
    }

    public void send(Packet pkt)
    {
        byte[] frame = toFrame(pkt);
        lock (mSendQueue)
        {
            if (mClient == null) return;
            mSendQueue.Enqueue(frame);
            Monitor.PulseAll(mSendQueue);
        }
    }

    public void sendAndBlock(Packet pkt)
    {
        byte[] frame = toFrame(pkt);
        NetworkStream stream;
        lock (mSendQueue)
        {
            // Waits until every queued frame is written and no write runs, so this frame follows
            // them; while still connecting it returns without writing.
            while (mClient != null && mStream != null && (mSendQueue.Count > 0 || mWriting))
                Monitor.Wait(mSendQueue);
            if (mClient == null || mStream == null) return;
            mWriting = true;
            stream = mStream;
        }
        try
        {
            // Written outside the lock; frames queued by send() meanwhile wait until mWriting
            // clears.
            stream.Write(frame, 0, frame.Length);
            stream.Flush();
        }
        catch (Exception)
        {
        }
        lock (mSendQueue)
        {
            mWriting = false;
            Monitor.PulseAll(mSendQueue);
        }
    }

    // the next received packet, or null
    public Packet handlePacket()
    {
        lock (mRecvQueue)
        {
            if (mRecvQueue.Count == 0) return null;
            return mRecvQueue.Dequeue();
        }
    }

    protected static byte[] toFrame(Packet pkt)
    {
        // The length field counts its own 4 bytes: a 10-byte packet gives 14, stored little-endian
        // as 0E 00 00 00 before the payload.
        int length = pkt.size() + 4;
        byte[] frame = new byte[length];
        frame[0] = (byte)length;
        frame[1] = (byte)(length >> 8);
        frame[2] = (byte)(length >> 16);
        frame[3] = (byte)(length >> 24);
        Buffer.BlockCopy(pkt.bytes(), 0, frame, 4, pkt.size());
        return frame;
    }

    protected bool isCurrent(TcpClient client)
    {
        lock (mSendQueue)
        {
            return mClient == client;
        }
    }

    // the handlers are taken when the event runs: NetTester adds its onConnectOK right after connect()
    protected void raise(Func<OnConnectEvent> e)
    {
        // With a context, Post runs the handler later on the caller's thread; without one it runs
        // at once on this network thread.
        if (mCaller != null) mCaller.Post(delegate(object o) { if (e() != null) e()(); }, null);
        else if (e() != null) e()();
    }

    protected void run(TcpClient client, string ip, int port)
    {
        NetworkStream stream;
        try
        {
            client.NoDelay = true;
            client.Connect(ip, port);
            stream = client.GetStream();
        }
        catch (Exception)
        {
            // Only a still-current attempt reports failure; one replaced meanwhile ends silently.
            if (isCurrent(client))
            {
                disconnect();
                raise(() => onConnectFailed);
            }
            return;
        }

        lock (mSendQueue)
        {
            if (mClient != client) { client.Close(); return; }
            mStream = stream;
        }

        // Started before onConnectOK, so frames queued while connecting go out without a further
        // send().
        Thread writer = new Thread(() => writeLoop(client, stream));
        writer.IsBackground = true;
        writer.Start();

        raise(() => onConnectOK);

        readLoop(client, stream);

        if (isCurrent(client))
        {
            disconnect();
            raise(() => onDisconnected);
        }
    }

    protected void writeLoop(TcpClient client, NetworkStream stream)
    {
        while (true)
        {
            byte[] frame;
            lock (mSendQueue)
            {
                // Sleeps until a frame is queued and no sendAndBlock is writing, or until this
                // connection stops being current.
                while (mClient == client && (mSendQueue.Count == 0 || mWriting))
                    Monitor.Wait(mSendQueue);
                if (mClient != client) return;
                frame = mSendQueue.Dequeue();
                mWriting = true;
            }
            try
            {
                stream.Write(frame, 0, frame.Length);
            }
            catch (Exception)
            {
                // Closing makes readLoop's read fail, so run() disconnects if still current, and
                // that ends this loop.
                client.Close();
            }
            lock (mSendQueue)
            {
                mWriting = false;
                Monitor.PulseAll(mSendQueue);
            }
        }
    }

    protected static bool readFully(NetworkStream stream, byte[] buf, int offset, int count)
    {
        // Read may return fewer bytes than asked, so it loops; 0 means the peer closed the stream.
        while (count > 0)
        {
            int n = stream.Read(buf, offset, count);
            if (n <= 0) return false;
            offset += n;
            count -= n;
        }
        return true;
    }

    protected void readLoop(TcpClient client, NetworkStream stream)
    {
        byte[] head = new byte[4];
        try
        {
            while (readFully(stream, head, 0, 4))
            {
                int length = head[0] | (head[1] << 8) | (head[2] << 16) | (head[3] << 24);
                // A length below 4 can't hold its own header; reading stops as if the connection
                // ended.
                if (length < 4) return;

                byte[] frame = new byte[length];
                // The header is kept, so each Packet holds the whole frame, length field included.
                Buffer.BlockCopy(head, 0, frame, 0, 4);
                if (!readFully(stream, frame, 4, length - 4)) return;
                if (!isCurrent(client)) return;

                if (onReadPacket != null)
                {
                    try
                    {
                        // A copy, so the handler and the queued packet don't share bytes; a
                        // throwing handler is logged and reading goes on.
                        onReadPacket(new Packet((byte[])frame.Clone()));
                    }
                    catch (Exception e)
                    {
                        Debug.Log("TCPConnecter onReadPacket: " + e.Message);
                    }
                }

                lock (mRecvQueue)
                {
                    mRecvQueue.Enqueue(new Packet(frame));
                }
            }
        }
        catch (Exception)
        {
        }
    }
}
