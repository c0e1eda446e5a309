// The start of the game, the host's part: runs the frame loop of the scene and reads the device's input.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Threading;
using UnityEngine;

public static class Program
{
    /// <summary>
    /// Player.exe [--data folder] [--server address] [--scene game|coroutine-test|interpolation-test]
    /// </summary>
    public static int Main(string[] args)
    {
        string data = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "MidnightDelivery");
        string server = "http://127.0.0.1:8080";
        string scene = "game";
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            if (args[i] == "--data") data = args[i + 1];
            else if (args[i] == "--server") server = args[i + 1];
            else if (args[i] == "--scene") scene = args[i + 1];
        }

        Directory.CreateDirectory(data);
        EngineHost.Reset(data);
        EngineHost.LogMessage += Console.WriteLine;
        if (scene == "coroutine-test")
            PlayerScene.BuildCoroutineTest();
        else if (scene == "interpolation-test")
            PlayerScene.BuildInterpolationTest();
        else
            PlayerScene.Build(server);
        Console.WriteLine("Type a command a line; help lists them.");

        // Typed at a terminal the game runs in real time between commands; piped commands run one after another.
        BlockingCollection<string> commands = new BlockingCollection<string>();
        bool realTime = !Console.IsInputRedirected;
        Thread reader = new Thread(() =>
        {
            string line;
            while ((line = Console.ReadLine()) != null)
                commands.Add(line);
            commands.CompleteAdding();
        }) { IsBackground = true };
        reader.Start();

        while (!commands.IsCompleted)
        {
            string command;
            if (commands.TryTake(out command, realTime ? (int)(EngineHost.FrameTime * 1000) : Timeout.Infinite))
            {
                if (command.Trim() == "quit")
                    break;
                string output = Device.Run(command);
                if (output.Length > 0)
                    Console.WriteLine(output.TrimEnd());
            }
            else if (realTime)
            {
                EngineHost.Step();
            }
        }
        EngineHost.Quit();
        return 0;
    }
}
