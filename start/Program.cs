// The start: builds the first scene on the engine stand-in, then runs frames until the game
// quits, taking host input lines from standard input:
//   click <path>          a tap on the object at that path (as GameObject.Find reads it)
//   key <KeyCode>         a key held for one frame (e.g. key Escape for the back key)
//   type <path> <text>    text typed into the input field at that path
//   dump                  prints the active windows and the text of their labels and buttons
//   quit                  ends the program
// Settings: GAME_SERVER (the game server's address, default 127.0.0.1:10100), GAME_LOCALE
// (default SouthEastAsia_Test), and the engine stand-in's GAME_HOST_MAP and GAME_RESOURCES.
using System;
using System.Collections.Concurrent;
using System.Threading;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        string Server = Environment.GetEnvironmentVariable("GAME_SERVER") ?? "127.0.0.1:10100";
        string Locale = Environment.GetEnvironmentVariable("GAME_LOCALE") ?? ELOCAL.SouthEastAsia_Test.ToString();
        EngineHost.LogToConsole = Environment.GetEnvironmentVariable("GAME_LOG") == "1";
        Scene.Build((ELOCAL)Enum.Parse(typeof(ELOCAL), Locale), Server);

        BlockingCollection<string> Lines = new BlockingCollection<string>();
        new Thread(() =>
        {
            string Line;
            while ((Line = Console.ReadLine()) != null)
                Lines.Add(Line);
            Lines.Add("quit");
        }) { IsBackground = true }.Start();

        while (!EngineHost.QuitRequested)
        {
            string Line;
            while (Lines.TryTake(out Line))
            {
                if (!Command(Line.Trim()))
                    return 0;
            }
            EngineHost.Frame(1f / 30f);
            Thread.Sleep(33);
        }
        return 0;
    }

    /// <summary>Carries out one input line; false ends the program.</summary>
    public static bool Command(string Line)
    {
        string[] Part = Line.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
        if (Part.Length == 0)
            return true;

        switch (Part[0])
        {
            case "quit":
                return false;
            case "dump":
                Console.WriteLine(EngineHost.Dump(true));
                break;
            case "click":
                if (Part.Length < 2 || !EngineHost.Click(Line.Substring(6).Trim()))
                    Console.WriteLine("nothing to click there");
                break;
            case "key":
                KeyCode Key;
                if (Part.Length < 2 || !Enum.TryParse(Part[1], out Key))
                    Console.WriteLine("no such key");
                else
                    EngineHost.InjectKey(Key);
                break;
            case "type":
                GameObject Target = Part.Length < 3 ? null : GameObject.Find(Part[1]);
                UIInput Input = Target == null ? null : Target.GetComponentInChildren<UIInput>();
                if (Input == null)
                    Console.WriteLine("no input field there");
                else
                    Input.value = Part[2];
                break;
            default:
                Console.WriteLine("commands: click <path>, key <KeyCode>, type <path> <text>, dump, quit");
                break;
        }
        return true;
    }
}
