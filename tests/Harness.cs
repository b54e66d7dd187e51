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
        Environment.SetEnvironmentVariable("PLAYERPREFS", prefsFile);
        File.Delete(prefsFile);
        PlayerPrefs.Reload();
        Engine.Reset();
        // the tables the game loads once a process: a test is a fresh start of the game
        DataMgr.lan = new Languager(); DataMgr.sfs = new SkinFonts(); DataMgr.ppd = new PropsData();
        DataMgr.tkd = new TankData(); DataMgr.vl = new VersionList(); DataMgr.lsd = new LevelsData();
        DataMgr.fpsLD = new FPSLevelsData();
        logger = l => log.Add(l);
        Engine.Logged += logger;
    }

    public void Dispose()
    {
        Engine.Logged -= logger;
        Engine.Reset();
        File.Delete(prefsFile);
    }

    protected static GameObject Obj(string path)
    {
        GameObject go = GameObject.Find(path);
        if (go == null) throw new Exception("no object " + path);
        return go;
    }
}
