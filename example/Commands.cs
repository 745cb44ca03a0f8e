// The typed input the host passes to the app, one command a line:
// click NAME | type NAME TEXT | drag NAME Y | send NAME METHOD [ARG] | wait SECONDS | show | pause | resume | quit
// NAME is an active object's name; NAME#N is the Nth of that name. A user's input is followed by a
// second of the app running, the time a person takes before the next tap.
using System;
using System.Globalization;
using System.IO;
using UnityEngine;

public static class Commands
{
    /// <summary>Runs one command; false once the app is to quit.</summary>
    public static bool Execute(string line, TextWriter output)
    {
        string[] words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0 || words[0].StartsWith("#")) return true;
        string rest = words.Length > 2 ? words[2] : null;
        try
        {
            switch (words[0])
            {
                case "click":
                    EngineHost.Tap(words[1]);
                    EngineHost.Run(1f);
                    break;
                case "type":
                    EngineHost.Type(words[1], rest ?? "");
                    EngineHost.Run(1f);
                    break;
                case "drag":
                    EngineHost.Drag(words[1], float.Parse(rest ?? "0", CultureInfo.InvariantCulture));
                    EngineHost.Run(1f);
                    break;
                case "send":
                    string[] call = (rest ?? "").Split(' ', 2);
                    EngineHost.Send(words[1], call[0], call.Length > 1 ? call[1] : "");
                    EngineHost.Run(1f);
                    break;
                case "wait": EngineHost.Run(float.Parse(words[1], CultureInfo.InvariantCulture)); break;
                case "show": output.Write(EngineHost.Show()); break;
                case "pause": EngineHost.Pause(true); break;
                case "resume": EngineHost.Pause(false); break;
                case "quit":
                    EngineHost.Quit();
                    return false;
                default: output.WriteLine("unknown command: " + words[0]); break;
            }
        }
        catch (Exception e) when (e is InvalidOperationException || e is IndexOutOfRangeException || e is FormatException)
        {
            output.WriteLine("! " + e.Message);
        }
        return true;
    }
}
