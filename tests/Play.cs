/*
 * Runs the game player in-process for tests, one isolated run at a time. The Play constructor
 * resets shared static game state, sends engine output into Log and starts a Session on its own
 * save folder. Do feeds that session commands, and the lookup helpers search Engine.Objects.
 * Dispose restores console output and deletes a generated folder. CouponHost serves a local HTTP
 * folder for the coupon tests. Tests run serially because they share this static state.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using GamePlayer;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>One run of the player as the README starts it, with its own save folder and captured output.</summary>
public sealed class Play : IDisposable
{
    public readonly List<string> Log = new List<string>();
    public readonly string Save;
    public readonly Session Session;
    /// <summary>Keeps the save folder after Dispose, for a later run.</summary>
    public bool KeepSave;

    public Play(params string[] args)
    {
        // Takes the value after the first "--save", so ["--save", "/tmp/a"] yields "/tmp/a".
        // Without the flag it is null, and a fresh temp folder is used that Dispose later deletes.
        var save = args.SkipWhile(a => a != "--save").Skip(1).FirstOrDefault();
        Save = save ?? Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
        KeepSave = save != null;
        Dispatch.Reset();
        // GameData's private static mIsLoaded is cleared by reflection; if the field is renamed,
        // GetField returns null and this line throws.
        typeof(GameData).GetField("mIsLoaded", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, false);
        Game.LevelToLoad = 0;
        Engine.Output = Log.Add;
        // The generated folder is passed on as --save so that Session and Save name the same
        // place.
        Session = new Session(save == null ? args.Concat(new[] { "--save", Save }).ToArray() : args);
    }

    /// <summary>Starts the Game scene at a level, as the level select does.</summary>
    public static Play Level(int level, params string[] args)
    {
        var p = new Play(args);
        // Set after construction because the constructor resets LevelToLoad to 0. The waits let
        // startup run before and after the scene load.
        Game.LevelToLoad = level;
        p.Do("wait 0.02");
        Application.LoadLevel("Game");
        p.Do("wait 0.04");
        return p;
    }

    public Play Do(params string[] commands)
    {
        foreach (var c in commands) Session.Execute(c);
        return this;
    }

    public string Screen { get { return Session.Screen(); } }

    public GameObject Find(string name)
    {
        // Prefers an active object but falls back to an inactive one, so a test can assert
        // activeSelf is false.
        return Engine.Objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy) ?? Engine.Objects.FirstOrDefault(g => g.name == name);
    }

    public T One<T>() where T : Component
    {
        // The predicate c => c uses Unity's bool conversion to skip objects lacking T; the result
        // is null when none has it.
        return Engine.Objects.Select(g => g.GetComponent<T>()).FirstOrDefault(c => c);
    }

    public List<T> All<T>() where T : Component
    {
        return Engine.Objects.Select(g => g.GetComponent<T>()).Where(c => c).ToList();
    }

    public string Text(string path)
    {
        // Matches the end of the slash-joined path from the root, so "Communicator/Message" only
        // matches at a name boundary. When nothing matches, go is null and the next line throws.
        var go = Engine.Objects.FirstOrDefault(g => ("/" + Path.Combine(Parents(g).Reverse().ToArray())).EndsWith("/" + path));
        return go.GetComponent<tk2dTextMesh>().Shown;
    }

    static IEnumerable<string> Parents(GameObject g)
    {
        for (var t = g.transform; t != null; t = t.parent) yield return t.gameObject.name;
    }

    public static T Field<T>(object target, string name)
    {
        // Finds fields declared on the runtime type, but not private fields of base classes.
        return (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(target);
    }

    public static void SetField(object target, string name, object value)
    {
        target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
    }

    public void Dispose()
    {
        Engine.Output = Console.WriteLine;
        // Only generated folders are removed.
        if (!KeepSave && Directory.Exists(Save)) Directory.Delete(Save, true);
    }
}

/// <summary>The coupon host stand-in, served as the README says, for the tests that reach it.</summary>
public sealed class CouponHost : IDisposable
{
    Process mServer;

    public void Start()
    {
        if (mServer != null) return;
        string root = Path.GetFullPath(Path.Combine(Application.dataPath, ".."));
        mServer = Process.Start(new ProcessStartInfo("python3", "-m http.server 8642 --bind 127.0.0.1 --directory stubs/coupon-server")
        { WorkingDirectory = root, RedirectStandardError = true, RedirectStandardOutput = true });
        // Polls the port up to 50 times, 100 ms apart. If the server never answers, Start still
        // returns without an error.
        for (int i = 0; i < 50; i++)
        {
            try { using (new System.Net.Sockets.TcpClient("127.0.0.1", 8642)) return; }
            catch (Exception) { System.Threading.Thread.Sleep(100); }
        }
    }

    public void Stop()
    {
        if (mServer == null) return;
        mServer.Kill();
        mServer.WaitForExit();
        mServer = null;
    }

    public void Dispose() { Stop(); }
}
