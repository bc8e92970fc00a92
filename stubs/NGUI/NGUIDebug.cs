// Stand-in for NGUI's NGUIDebug, the on-screen debug display NGUI adds in its debug mode. While
// enabled it keeps the last lines logged (NGUIDebug.Log and the engine's log), and shows them as
// its text, which is how the screen dump displays it.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class NGUIDebug : MonoBehaviour
{
    const int MaxLines = 10;

    static readonly List<string> s_Lines = new List<string>();

    /// <summary>
    /// Adds a line made of the objects, separated by spaces.
    /// </summary>
    public static void Log(params object[] objs)
    {
        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < objs.Length; i++)
        {
            if (i > 0) sb.Append(' ');
            sb.Append(objs[i]);
        }
        Add(sb.ToString());
    }

    static void Add(string line)
    {
        lock (s_Lines)
        {
            s_Lines.Add(line);
            if (s_Lines.Count > MaxLines) s_Lines.RemoveAt(0);
        }
    }

    /// <summary>
    /// The lines on display, oldest first.
    /// </summary>
    public string text
    {
        get { lock (s_Lines) return string.Join("\n", s_Lines); }
    }

    void OnEnable() { Application.logMessageReceived += OnLog; }
    void OnDisable() { Application.logMessageReceived -= OnLog; }

    void OnLog(string condition, string stackTrace, LogType type)
    {
        Add(type == LogType.Log ? condition : type + ": " + condition);
    }
}
