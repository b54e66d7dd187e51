using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>A fresh player for each test: no objects, saved settings in a file of its own, the log kept.</summary>
public abstract class PlayerTest : IDisposable
{
    protected readonly List<string> log = new List<string>();
    readonly Action<string> logger;
    protected readonly string prefsFile = Path.GetTempFileName();

    protected PlayerTest()
    {
        // Saved settings go to this test's own file. GetTempFileName creates that file, so it is
        // deleted before Reload to start with nothing saved.
        Environment.SetEnvironmentVariable("PLAYERPREFS", prefsFile);
        File.Delete(prefsFile);
        PlayerPrefs.Reload();
        Engine.Reset();
        // the tables the game loads once a process: a test is a fresh start of the game
        DataMgr.lan = new Languager(); DataMgr.sfs = new SkinFonts(); DataMgr.ppd = new PropsData();
        DataMgr.tkd = new TankData(); DataMgr.vl = new VersionList(); DataMgr.lsd = new LevelsData();
        DataMgr.fpsLD = new FPSLevelsData();
        // The handler is kept in a field so that Dispose removes this same delegate. A new lambda
        // would not match it, and the handler would stay subscribed.
        logger = l => log.Add(l);
        Engine.Logged += logger;
    }

    public void Dispose()
    {
        Engine.Logged -= logger;
        Engine.Reset();
        // The servers are stopped so their ports and threads do not outlive the test.
        foreach (StandIn.Server s in servers) s.Stop();
        File.Delete(prefsFile);
    }

    /// <summary>The game server stand-in on a free loopback port (and its asset host on port 80 when asked).</summary>
    protected StandIn.Server StartServer(bool http = false)
    {
        StandIn.Server s = new StandIn.Server(0, http ? 80 : 0);
        s.Start();
        servers.Add(s);
        return s;
    }
    readonly List<StandIn.Server> servers = new List<StandIn.Server>();

    /// <summary>Runs frames, letting real time pass for the network, until the condition holds.</summary>
    protected static bool FramesUntil(Func<bool> done, int maxFrames = 500)
    {
        for (int i = 0; i < maxFrames; i++)
        {
            if (done()) return true;
            Engine.Frame();
            // Frames alone do not let network threads run. The sleep gives them real time between
            // frames.
            System.Threading.Thread.Sleep(2);
        }
        // One last check, so a condition met by the final frame still counts.
        return done();
    }

    protected static GameObject Obj(string path)
    {
        GameObject go = GameObject.Find(path);
        if (go == null) throw new Exception("no object " + path);
        return go;
    }
}
