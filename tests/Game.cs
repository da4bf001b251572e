// Test helper: one run of the program as the host joins it (BraroRa.Host.HostRunner), with PlayerPrefs in a
// fresh temporary folder and the game-server stand-in on a free loopback port.
using System;
using System.IO;
using BraroRa.Host;
using GameServer;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public sealed class Game : IDisposable
{
    public readonly StringWriter Output = new StringWriter();
    public readonly string DataPath;
    public readonly string PlayerId;
    readonly HostRunner host;

    /// <summary>Starts the program. A new server stand-in is started unless keepServer (a restart of the
    /// program against the same server); dataPath and playerId carry a device and a player over.</summary>
    public Game(string playerId = null, string dataPath = null, bool keepServer = false)
    {
        if (!keepServer)
            GameServerStub.Start();
        DataPath = dataPath ?? Directory.CreateTempSubdirectory("brarora").FullName;
        PlayerId = playerId ?? "player-" + Guid.NewGuid().ToString("N");
        StandIn.Reset();
        StandIn.DataPath = DataPath;
        StandIn.PlayerId = PlayerId;
        GameDataManager.LoadingComplete = null;
        host = new HostRunner(Output);
        host.Start();
    }

    /// <summary>Runs host commands (wait, click, press, release, key, send, show, quit).</summary>
    public Game Run(params string[] lines)
    {
        foreach (string line in lines)
            host.Execute(line);
        return this;
    }

    /// <summary>What the host's show command prints.</summary>
    public string Show()
    {
        var before = Output.ToString().Length;
        Run("show");
        return Output.ToString().Substring(before);
    }

    public string Scene
    {
        get { return Application.loadedLevelName; }
    }

    public static T Find<T>() where T : UnityEngine.Object
    {
        return (T)UnityEngine.Object.FindObjectOfType(typeof(T));
    }

    /// <summary>From the boot to the title screen, past the GDPR gate once accepted.</summary>
    public Game ToTitle()
    {
        Run("wait 1");
        Assert.Equal("Title", Scene);
        return this;
    }

    /// <summary>From the boot to the world map, for a player at the given stage (above 0) who accepted GDPR.</summary>
    public Game ToWorld(int stage)
    {
        ToTitle();
        SetStage(stage);
        PlayerPrefs.SetInt("GDPR", 1);
        Run("click StartButton", "wait 4");
        Assert.Equal("WORLD", Scene);
        return this;
    }

    /// <summary>Sets the stored stage (the save keys need the string key, which boot sets).</summary>
    public static void SetStage(int stage)
    {
        PlayerPrefs.SetString("stage".Encryption(), stage.ToString().Encryption());
        PlayerPrefs.Save();
    }

    public static int Stage
    {
        get { return int.Parse(PlayerPrefs.GetString("stage".Encryption(), "0".Encryption()).Descryption()); }
    }

    public void Dispose()
    {
        host.Stop();
    }
}
