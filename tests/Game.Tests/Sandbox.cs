using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit.Sdk;

/// <summary>
/// Runs a scenario as one start of the player: in an application domain of its own, because the game keeps
/// static state (pools, registered animations, store events) for the life of the program.
/// </summary>
public static class Sandbox
{
    /// <summary>
    /// Runs the scenario (a static method) on a data folder; the game's server address is server.
    /// </summary>
    public static void Run(CrossAppDomainDelegate scenario, string dataFolder = null, string server = null)
    {
        AppDomain domain = AppDomain.CreateDomain("player", null, AppDomain.CurrentDomain.SetupInformation);
        try
        {
            domain.SetData("data", dataFolder ?? NewDataFolder());
            domain.SetData("server", server ?? "http://127.0.0.1:" + FreePort());
            domain.SetData("scenario", scenario);
            domain.DoCallBack(RunScenario);
            string error = (string)domain.GetData("error");
            if (error != null)
                throw new XunitException(error);
        }
        finally
        {
            AppDomain.Unload(domain);
        }
    }

    /// <summary>
    /// Runs the scenario with a level server stand-in of its own, seeded as on a fresh start.
    /// </summary>
    public static void RunWithServer(CrossAppDomainDelegate scenario, string minVersion = "1.0", string dataFolder = null)
    {
        int port = FreePort();
        LevelServer.Server server = new LevelServer.Server(port, minVersion, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "levels.json"));
        server.Start();
        try
        {
            Run(scenario, dataFolder, "http://127.0.0.1:" + port);
        }
        finally
        {
            server.Stop();
        }
    }

    private static void RunScenario()
    {
        try
        {
            ((CrossAppDomainDelegate)AppDomain.CurrentDomain.GetData("scenario"))();
            // An exception in the game's code is logged by the engine as an error.
            string error = EngineHost.Log.FirstOrDefault(line => line.StartsWith("Error:"));
            if (error != null)
                throw new XunitException(error);
        }
        catch (Exception e)
        {
            AppDomain.CurrentDomain.SetData("error", e.ToString() + "\nLog:\n" + string.Join("\n", EngineHost.Log.Skip(Math.Max(0, EngineHost.Log.Count - 40))));
        }
    }

    public static string NewDataFolder()
    {
        string folder = Path.Combine(Path.GetTempPath(), "player-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        return folder;
    }

    public static int FreePort()
    {
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    /// <summary>
    /// Inside a scenario: starts the player on the sandbox's data folder and server. A later start has played the instructions level before.
    /// </summary>
    public static void Start(bool firstStart = false)
    {
        NewWorld();
        if (!firstStart && PlayerPrefs.GetInt("FirstPlay", 0) == 0)
            PlayerPrefs.SetInt("FirstPlay", 1);
        PlayerScene.Build((string)AppDomain.CurrentDomain.GetData("server"));
    }

    /// <summary>
    /// Inside a scenario: an empty world on the sandbox's data folder.
    /// </summary>
    public static void NewWorld()
    {
        EngineHost.Reset((string)AppDomain.CurrentDomain.GetData("data"));
    }

    /// <summary>
    /// Inside a scenario: runs device commands; a tap on something not on the screen fails.
    /// </summary>
    public static void Do(params string[] commands)
    {
        foreach (string command in commands)
        {
            string output = Device.Run(command);
            if (output.StartsWith("No "))
                throw new XunitException(command + ": " + output);
        }
    }
}
