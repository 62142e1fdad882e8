using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs the game on the engine stand-in against one stand-in server for the whole test run. Each
/// test starts with a fresh data folder, a fresh engine and the game's static state as at launch;
/// it builds the objects that a scene would hold when that scene loads (OnScene).
/// </summary>
public abstract class Harness : IDisposable
{
    public static readonly GameServer.Server Server = StartServer();

    public readonly List<string> Loaded = new List<string>();
    readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();

    static GameServer.Server StartServer()
    {
        var server = new GameServer.Server(NewFolder());
        Environment.SetEnvironmentVariable("GAME_SERVER_URL", server.Start(0));
        Environment.SetEnvironmentVariable("GAME_SERVER_RSA_KEY", GameServer.Server.PublicKeyXml);
        return server;
    }

    static string NewFolder()
    {
        var path = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(path);
        return path;
    }

    protected Harness()
    {
        NewDevice();
        SceneManager.sceneLoaded += SceneLoaded;
    }

    /// <summary>Ends the app and launches it on another device: a fresh data folder.</summary>
    public static void NewDevice()
    {
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", NewFolder());
        Relaunch();
    }

    /// <summary>Ends the app and launches it again on the same device (the data folder stays).</summary>
    public static void Relaunch()
    {
        StandIn.Reset(1);
        ResetGame();
    }

    // A test fails when the game logged an error or an exception, as the engine's console would show.
    public void Dispose()
    {
        SceneManager.sceneLoaded -= SceneLoaded;
        Assert.Empty(StandIn.Errors);
    }

    // Puts every static field of the game back to its first value by running the type initialisers again.
    static void ResetGame()
    {
        var types = typeof(UserManager).Assembly.GetTypes().Where(t => !t.ContainsGenericParameters).ToList();
        var closedBases = types.SelectMany(t => Bases(t)).Where(t => t.IsGenericType && !t.ContainsGenericParameters);
        foreach (var type in types.Concat(closedBases).Distinct().Where(t => t.TypeInitializer != null))
        {
            type.TypeInitializer.Invoke(null, null);
        }
    }

    static IEnumerable<Type> Bases(Type t)
    {
        for (var b = t.BaseType; b != null; b = b.BaseType)
        {
            yield return b;
        }
    }

    void SceneLoaded(Scene scene, LoadSceneMode mode)
    {
        Loaded.Add(scene.name);
        Action build;
        if (scenes.TryGetValue(scene.name, out build))
        {
            build();
        }
    }

    /// <summary>What the scene holds, built when it loads.</summary>
    public void OnScene(string name, Action build)
    {
        scenes[name] = build;
    }

    public static T Build<T>(string name = null, Transform parent = null) where T : Component
    {
        return StandIn.Build<T>(name ?? typeof(T).Name, parent);
    }

    /// <summary>A child object named as the scripts look it up, holding the component.</summary>
    public static T Child<T>(Component parent, string path) where T : Component
    {
        var transform = parent.transform;
        foreach (var part in path.Split('/'))
        {
            transform = transform.Find(part) ?? new GameObject(part).transform.With(transform);
        }
        return transform.GetComponent<T>() ?? transform.gameObject.AddComponent<T>();
    }

    /// <summary>A prefab the scene refers to: an asset, in no scene.</summary>
    public static GameObject Prefab(string name, Action<GameObject> fill)
    {
        StandIn.BuildingAssets = true;
        try
        {
            var go = new GameObject(name);
            fill(go);
            return go;
        }
        finally
        {
            StandIn.BuildingAssets = false;
        }
    }

    public static GameObject Prefab<T>(Action<T> setup) where T : Component
    {
        return Prefab(typeof(T).Name, go => setup(go.AddComponent<T>()));
    }

    public static void RunUntil(Func<bool> condition, float seconds = 120)
    {
        Assert.True(StandIn.RunUntil(condition, seconds), "timed out; errors: " + string.Join("\n", StandIn.Errors));
    }

    /// <summary>Runs a coroutine of the game on the GameManager until it ends.</summary>
    public static void Run(IEnumerator routine)
    {
        var done = false;
        GameManager.Instance.StartCoroutine(Then(routine, () => done = true));
        RunUntil(() => done);
    }

    static IEnumerator Then(IEnumerator routine, Action after)
    {
        yield return routine;
        after();
    }

    public bool SceneLoaded(string name)
    {
        return Loaded.Contains(name);
    }

    public static MessageBox OpenMessageBox()
    {
        var box = GameObject.Find("MessageBox(Clone)");
        return box == null ? null : box.GetComponent<MessageBox>();
    }

    /// <summary>A registered player whose tutorial is done, synced as at the title screen.</summary>
    public static void Login(string name = "Tester")
    {
        Run(UserManager.Instance.Entry(name));
        var param = new LitJson.JsonData();
        param["user_id"] = UserManager.User.user_id;
        param["access_key"] = UserManager.User.access_key;
        param["user_name"] = name;
        Run(WebAPI.Instance.RequestApi("createInitialMember", param));
        Run(UserManager.Instance.UpdateTutorialState(UserStatusData.TutorialState.COMPLETE));
        UserManager.Instance.Save();
        Run(GameManager.Instance.Sync());
    }

    public static GameServer.UserState ServerUser
    {
        get { return Server.State.FindUser(UserManager.User.user_id); }
    }

    /// <summary>Changes the player's data on the server, then syncs it as the home screen does.</summary>
    public static void OnServer(Action<GameServer.UserState> change, bool sync = true)
    {
        lock (Server.State)
        {
            change(ServerUser);
        }
        if (sync)
        {
            Run(UserManager.Instance.Sync(true));
        }
    }

    /// <summary>The calls of the action that the server has answered (since the given count).</summary>
    public static int Calls(string action, int since = 0)
    {
        return Server.Requests.Skip(since).Count(r => r.StartsWith(action + " "));
    }

    public static void SetStatus(Action<GameServer.StatusRow> change)
    {
        OnServer(u => change(u.status));
    }
}

static class TransformExtensions
{
    public static Transform With(this Transform child, Transform parent)
    {
        child.SetParent(parent, false);
        return child;
    }
}
