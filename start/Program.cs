// The start: builds the first scene on the engine stand-in, then runs frames until the game
// quits, taking host input lines from standard input:
//   click <path>          a tap on the object at that path (as GameObject.Find reads it; a part
//                         name#n is the n-th active sibling of that name, e.g. m_Grid/Cell#2)
//   tap <x> <z>           a touch on the world where the point (x, z) shows through the main camera
//   key <KeyCode>         a key held for one frame (e.g. key Escape for the back key)
//   type <path> <text>    text typed into the input field at that path
//   dump                  prints the active windows and the text of their labels and buttons
//   dump all              prints every active object, those without text too (e.g. the screen filters),
//                         its disabled components marked (off), an audio source's clip ("playing"
//                         while it plays) and its local position when not zero
//   pause, resume         the app goes to the background and comes back (OnApplicationPause)
//   quit                  the app quits (Application.Quit: OnApplicationQuit, then the program ends)
// Settings: GAME_SERVER (the game server's address, default 127.0.0.1:10100), GAME_LOCALE
// (an ELOCAL name the patch system has a server type of: SouthEastAsia_Test, the default, or
// SouthEastAsia), GAME_STORE (the build's store, an EPAYMENT_STORE name with or
// without the EPAYMENT_STORE_ prefix, default GOOGLE), and the engine stand-in's GAME_HOST_MAP
// and GAME_RESOURCES.
using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.Threading;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        string Server = Environment.GetEnvironmentVariable("GAME_SERVER") ?? "127.0.0.1:10100";
        string Locale = Environment.GetEnvironmentVariable("GAME_LOCALE") ?? ELOCAL.SouthEastAsia_Test.ToString();
        string StoreName = Environment.GetEnvironmentVariable("GAME_STORE") ?? "GOOGLE";
        EPAYMENT_STORE Store;
        if (!Enum.TryParse(StoreName, true, out Store) && !Enum.TryParse("EPAYMENT_STORE_" + StoreName, true, out Store))
        {
            Console.Error.WriteLine("GAME_STORE: no store " + StoreName + " (" + string.Join(", ", Enum.GetNames(typeof(EPAYMENT_STORE))) + ")");
            return 1;
        }
        // the patch system's server type (Scene.PatchSystem) is the locale's name
        string[] Locales = Array.FindAll(Enum.GetNames(typeof(ELOCAL)), n => Enum.IsDefined(typeof(ECONNECT_PATCH_SERVER_TYPE), n));
        if (Array.IndexOf(Locales, Locale) < 0)
        {
            Console.Error.WriteLine("GAME_LOCALE: no locale " + Locale + " with a patch server (" + string.Join(", ", Locales) + ")");
            return 1;
        }
        EngineHost.LogToConsole = Environment.GetEnvironmentVariable("GAME_LOG") == "1";
        Scene.Build((ELOCAL)Enum.Parse(typeof(ELOCAL), Locale), Server, true, Store);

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
                Command(Line.Trim());
            EngineHost.Frame(1f / 30f);
            Thread.Sleep(33);
        }
        return 0;
    }

    /// <summary>Carries out one input line.</summary>
    public static void Command(string Line)
    {
        string[] Part = Line.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
        if (Part.Length == 0)
            return;

        switch (Part[0])
        {
            case "quit":
                Application.Quit();
                break;
            case "pause":
            case "resume":
                EngineHost.Pause(Part[0] == "pause");
                break;
            case "tap":
                float X = 0f, Z = 0f;
                if (Part.Length < 3 || !float.TryParse(Part[1], NumberStyles.Float, CultureInfo.InvariantCulture, out X) || !float.TryParse(Part[2], NumberStyles.Float, CultureInfo.InvariantCulture, out Z))
                    Console.WriteLine("tap <x> <z>");
                else if (!EngineHost.Tap(X, Z))
                    Console.WriteLine("no main camera shows that point");
                break;
            case "dump":
                Console.WriteLine(EngineHost.Dump(Part.Length < 2 || Part[1] != "all"));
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
                GameObject Target = Part.Length < 3 ? null : EngineHost.Find(Part[1]);
                UIInput Input = Target == null ? null : Target.GetComponentInChildren<UIInput>();
                if (Input == null)
                    Console.WriteLine("no input field there");
                else
                    Input.value = Part[2];
                break;
            default:
                Console.WriteLine("commands: click <path>, tap <x> <z>, key <KeyCode>, type <path> <text>, dump [all], pause, resume, quit");
                break;
        }
    }
}
