// Stands in for the game's server: the server stand-in reads the same data tables the client gets
// (data/<bundle>/*.tsv: a line naming the struct, a line of field names, then rows).
using System;
using System.Collections.Generic;
using System.IO;

namespace GameServer
{
    /// <summary>One table as rows of field name -> text.</summary>
    public class Table
    {
        public readonly List<Dictionary<string, string>> Rows = new List<Dictionary<string, string>>();

        /// <summary>Finds &lt;name&gt;.tsv in any folder of DataDir; an empty table when there is none.</summary>
        public static Table Load(string DataDir, string Name)
        {
            Table T = new Table();
            if (DataDir == null || !Directory.Exists(DataDir))
                return T;
            foreach (string F in Directory.GetFiles(DataDir, Name + ".tsv", SearchOption.AllDirectories))
            {
                string[] Lines = File.ReadAllLines(F);
                if (Lines.Length < 2)
                    continue;
                string[] Names = Lines[1].Split('\t');
                for (int i = 2; i < Lines.Length; ++i)
                {
                    if (Lines[i].Trim().Length == 0)
                        continue;
                    string[] V = Lines[i].Split('\t');
                    Dictionary<string, string> Row = new Dictionary<string, string>();
                    for (int k = 0; k < Names.Length; ++k)
                        Row[Names[k].Trim()] = k < V.Length ? V[k].Trim() : "";
                    T.Rows.Add(Row);
                }
                break;
            }
            return T;
        }

        public static long Num(Dictionary<string, string> Row, string Field, long Default = 0)
        {
            string S;
            long V;
            if (Row != null && Row.TryGetValue(Field, out S) && long.TryParse(S, out V))
                return V;
            return Default;
        }

        public static double Real(Dictionary<string, string> Row, string Field, double Default = 0)
        {
            string S;
            double V;
            if (Row != null && Row.TryGetValue(Field, out S) && double.TryParse(S, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out V))
                return V;
            return Default;
        }

        public Dictionary<string, string> Find(string Field, long Value)
        {
            foreach (Dictionary<string, string> R in Rows)
                if (Num(R, Field, long.MinValue) == Value)
                    return R;
            return null;
        }

        /// <summary>The row of Value in Field and Value2 in Field2 (a row of a grouped table, e.g. Id and Lev).</summary>
        public Dictionary<string, string> Find(string Field, long Value, string Field2, long Value2)
        {
            return Rows.Find(R => Num(R, Field, long.MinValue) == Value && Num(R, Field2, long.MinValue) == Value2);
        }
    }
}
