// Starts the app as Unity would on a phone: dotnet run --project example -- http://127.0.0.1:5080/ [DATA_FOLDER]
// and reads the commands of Commands.cs from standard input while the frames run in real time.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Threading;
using UnityEngine;

public static class Program
{
    public static void Main(string[] args)
    {
        string server = args.Length > 0 ? args[0] : "http://127.0.0.1:5080/";
        EngineHost.PersistentDataPath = args.Length > 1 ? args[1] : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "GamePortal");
        EngineHost.Realtime = true;
        Application.logMessageReceived += (message, stack, type) =>
        {
            Console.WriteLine(type == LogType.Log ? message : "[" + type + "] " + message + (stack.Length > 0 ? "\n" + stack : ""));
        };

        BlockingCollection<string> input = new BlockingCollection<string>();
        Thread reader = new Thread(() =>
        {
            string line;
            while ((line = Console.ReadLine()) != null) input.Add(line);
            input.CompleteAdding();
        }) { IsBackground = true };
        reader.Start();

        AppScene.Build(server);
        EngineHost.Run(1f);
        while (true)
        {
            if (input.TryTake(out string line))
            {
                if (!Commands.Execute(line, Console.Out)) break;
            }
            else if (input.IsCompleted)
            {
                Commands.Execute("quit", Console.Out);
                break;
            }
            else
            {
                EngineHost.Run(0.001f);
            }
        }
    }
}
