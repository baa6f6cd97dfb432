using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using StandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>One run of the Player against the game server stand-in serving a data folder that the test writes.</summary>
public sealed class PlayerRun : IDisposable
{
    readonly string root = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
    public string Data => Path.Combine(root, "data");
    public string Prefs => Path.Combine(root, "prefs");
    public Player Player { get; private set; }

    public PlayerRun() { Directory.CreateDirectory(Data); Directory.CreateDirectory(Prefs); }

    /// <summary>Writes an answer of the stand-in server, e.g. Serve("API/Rules.json", "\"text\"").</summary>
    public PlayerRun Serve(string path, string body)
    {
        var file = Path.Combine(Data, path);
        Directory.CreateDirectory(Path.GetDirectoryName(file));
        File.WriteAllText(file, body);
        return this;
    }

    /// <summary>Stores PlayerPrefs as an earlier run would have left them.</summary>
    public PlayerRun Pref(string json)
    {
        File.WriteAllText(Path.Combine(Prefs, "prefs.json"), json);
        return this;
    }

    /// <summary>The address of a free 127.0.0.1 port, "http://127.0.0.1:PORT/", for a server of the test's own or one that answers nothing.</summary>
    public static string FreeUrl()
    {
        var probe = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
        probe.Start();
        var url = $"http://127.0.0.1:{((System.Net.IPEndPoint)probe.LocalEndpoint).Port}/";
        probe.Stop();
        return url;
    }

    public PlayerRun Start(params string[] args)
    {
        Player = new Player(new[] { "--serve", Data, "--data", Prefs }.Concat(args).ToArray());
        return this;
    }

    /// <summary>Runs the typed commands, then returns what `show` prints.</summary>
    public List<string> Do(params string[] commands)
    {
        // Fixed waits (kept only where a test checks that something does not happen, or where time is the subject) are doubled.
        foreach (var c in commands) Player.Execute(c.StartsWith("wait ") ? "wait " + 2 * double.Parse(c.Substring(5), System.Globalization.CultureInfo.InvariantCulture) : c);
        return Player.Show();
    }

    /// <summary>Runs frames until done holds or the deadline passes; returns whether it holds.</summary>
    public bool WaitFor(Func<bool> done, double seconds = 20)
    {
        var until = DateTime.UtcNow.AddSeconds(seconds);
        while (!done() && DateTime.UtcNow < until) Player.Frame();
        return done();
    }

    /// <summary>Runs frames until what `show` prints meets done (or the deadline passes), then returns it.</summary>
    public List<string> ShowWhen(Func<List<string>, bool> done)
    {
        WaitFor(() => done(Player.Show()));
        return Player.Show();
    }

    /// <summary>Runs frames until what `show` prints holds a line ending with line (or the deadline passes), then returns it.</summary>
    public List<string> ShowWhen(string line) => ShowWhen(s => s.Any(l => l.EndsWith(line)));

    public List<string> Requests { get { lock (Player.Server.Requests) return Player.Server.Requests.ToList(); } }

    /// <summary>Runs frames until the server has recorded a request that meets match (or the deadline passes); returns whether it has.</summary>
    public bool Asked(Func<string, bool> match) => WaitFor(() => Requests.Any(match));

    /// <summary>Runs frames until the Player's log holds a line that meets match (or the deadline passes); returns whether it does.</summary>
    public bool Logged(Func<string, bool> match) => WaitFor(() => Player.Log.Any(match));

    public void Dispose()
    {
        Player?.Dispose();
        try { Directory.Delete(root, true); } catch (IOException) { }
    }
}
