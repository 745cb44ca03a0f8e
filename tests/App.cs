// Test helper: the game server stand-in on a free port, and the app built by the example's scene
// builder, with its frames run without sleeping and its input given as the example's commands.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public sealed class App : IDisposable
{
    static readonly string Data = Path.Combine(Path.GetTempPath(), "gameportal-tests");
    public readonly GameServer.GameServer Server = new GameServer.GameServer();
    public readonly List<string> Log = new List<string>();
    readonly Application.LogCallback m_onLog;

    public App()
    {
        Server.Log = _ => { };
        Server.Start(0);
        EngineHost.Realtime = false;
        EngineHost.Reset(go => go.name == "HttpSession" || go.name == "PlayerPrefsManager");
        if (Directory.Exists(Data)) Directory.Delete(Data, true);
        Directory.CreateDirectory(Data);
        EngineHost.PersistentDataPath = Data;
        // The singletons outlive an app run in this process; a phone would start them anew.
        ((IDictionary)typeof(JsonMgr).GetField("m_dicGameVersion", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(JsonMgr.Instance)).Clear();
        Define.Channel = "9527";
        m_onLog = (message, stack, type) => Log.Add(type == LogType.Log ? message : type + ": " + message);
        Application.logMessageReceived += m_onLog;
    }

    /// <summary>A user kept on the phone from an earlier login; real-named when asked.</summary>
    public GameServer.User StoredUser(bool realNamed = false, string name = "13800000001")
    {
        GameServer.User user = Server.AddUser(name, "pw123", SystemInfo.deviceUniqueIdentifier);
        if (realNamed)
        {
            user.CardName = "张三";
            user.CardID = "11010519491231002X";
        }
        PlayerPrefsManager.Account = name;
        PlayerPrefsManager.Password = "pw123";
        PlayerPrefsManager.UserID = user.Id;
        return user;
    }

    public App Start()
    {
        AppScene.Build(Server.Url);
        EngineHost.Run(1f);
        return this;
    }

    /// <summary>Runs the example's commands.</summary>
    public string Do(params string[] commands)
    {
        StringWriter output = new StringWriter();
        foreach (string line in commands) Commands.Execute(line, output);
        return output.ToString();
    }

    public string Screen { get { return EngineHost.Show(); } }

    /// <summary>The screen after the commands.</summary>
    public string Shows(params string[] commands)
    {
        Do(commands);
        return Screen;
    }

    public bool Logged(string text) { return Log.Any(l => l.Contains(text)); }

    public bool Requested(string text) { return Server.Requests.Any(r => r.Contains(text)); }

    public void Dispose()
    {
        Application.logMessageReceived -= m_onLog;
        Server.Stop();
    }
}
