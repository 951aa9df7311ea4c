using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The game on a phone, as a player meets it: the server stand-in, a data folder, the example's scene and its commands.
static class App
{
    /// <summary>
    /// The process id keeps apart the folders of test processes that run at the same time.
    /// </summary>
    static readonly string Data = Path.Combine(Path.GetTempPath(), "smash-friends-tests-" + Environment.ProcessId);
    public static StringWriter Log = new StringWriter();

    static App()
    {
        // Port 0 lets the system pick a free port. The probe is stopped so that the server can
        // bind that port.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        GameServer.Start(port);
        Environment.SetEnvironmentVariable("GAME_SERVER_URL", "http://127.0.0.1:" + port);
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", Data);
    }

    /// <summary>Launches the game: a first start on a fresh install, or a restart that keeps the data folder.</summary>
    public static void Launch(bool fresh = true, bool online = true)
    {
        Engine.Reset();
        if (fresh && Directory.Exists(Data))
            Directory.Delete(Data, true);
        // Set after Reset, because Reset puts Online back to true.
        Engine.Online = online;
        // A new writer per launch, so Log holds only what this launch printed.
        Console.SetOut(Log = new StringWriter());
        Scene.Start();
    }

    public static string DataFile(string name)
    {
        return File.ReadAllText(Path.Combine(Data, name));
    }

    /// <summary>Runs typed commands and returns what they print; the game's code threw nothing.</summary>
    public static string Do(params string[] commands)
    {
        var output = new StringWriter();
        foreach (string c in commands)
            Program.Execute(c, output);
        // Only Reset clears Exceptions, so an exception thrown during an earlier Engine.Run also
        // fails here.
        Assert.Empty(Engine.Exceptions);
        return output.ToString();
    }

    public static T Find<T>(string name) where T : Component
    {
        return Engine.Find(name).Select(g => g.GetComponent<T>()).First(c => c != null);
    }

    /// <summary>Taps when an unbroken target of this type on the first conveyor will be alone under the slingshot as the
    /// shot lands (0.3 s later), or, for type 0, when none will be; then waits for the hit to be judged.</summary>
    public static Target Shoot(int type = 1)
    {
        Transform line = Engine.Find("Line1").First().transform;
        // 3000 rounds of 0.1 s give up after 300 s of game time.
        for (int i = 0; i < 3000; i++)
        {
            var before = line.Cast<Transform>().ToDictionary(t => t.GetComponent<Target>(), t => t.localPosition.x);
            Engine.Run(0.1f);
            // Extrapolates 0.3 s ahead from the move over the last 0.1 s, as x + 3(x - before).
            // For example, a target that went from 2 to 1.5 lands at 0.
            var landing = before.Keys.Where(t => t != null && !t.IsBroken()).ToDictionary(t => t, t => 4 * t.transform.localPosition.x - 3 * before[t]);
            Target aim = landing.Keys.FirstOrDefault(t => Math.Abs(landing[t]) < 1.2f);
            // A target of the wanted type counts only when no other target lands within 3.5 of the
            // centre. Type 0 needs every target to land beyond 5.
            if (type == 0 ? landing.All(l => Math.Abs(l.Value) > 5) : aim != null && aim.TargetType == type && landing.Count(l => Math.Abs(l.Value) < 3.5f) == 1)
            {
                Do("tap", "wait 0.5");
                return aim;
            }
        }
        throw new Exception("no target of type " + type + " came");
    }

    /// <summary>Hits every face of each level until this level starts.</summary>
    public static void ReachLevel(int level)
    {
        while (GameController.instance.Level < level)
        {
            for (int faces = Engine.Find("Indicator").Count(); faces > 0; faces--)
                Shoot();
            Do("wait 2.5");
        }
    }
}
