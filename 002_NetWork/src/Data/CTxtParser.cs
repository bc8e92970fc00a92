using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace Util
{
    /// <summary>
    /// Reads a separated text table: the first line names the columns, every other non-empty
    /// line is a row. Rows are read by index and their cells by column name.
    /// </summary>
    public class CTxtParser
    {
        /// <summary>
        /// One row; a number cell that is empty reads as 0, a missing column throws.
        /// </summary>
        public class CRow
        {
            readonly Dictionary<string, int> m_Columns;
            readonly string[] m_Cells;

            internal CRow(Dictionary<string, int> Columns, string[] Cells)
            {
                m_Columns = Columns;
                m_Cells = Cells;
            }

            public string ToS(string Column)
            {
                int Index;
                if (!m_Columns.TryGetValue(Column, out Index))
                    throw new KeyNotFoundException("CTxtParser: no column " + Column);

                return Index < m_Cells.Length ? m_Cells[Index] : string.Empty;
            }

            public byte ToByte(string Column)      { return byte.Parse(Number(Column), CultureInfo.InvariantCulture); }
            public ushort ToUI16(string Column)    { return ushort.Parse(Number(Column), CultureInfo.InvariantCulture); }
            public uint ToUI32(string Column)      { return uint.Parse(Number(Column), CultureInfo.InvariantCulture); }
            public double ToF(string Column)       { return double.Parse(Number(Column), CultureInfo.InvariantCulture); }

            string Number(string Column)
            {
                string Cell = ToS(Column).Trim();
                return Cell.Length == 0 ? "0" : Cell;
            }
        }

        readonly Dictionary<string, int> m_Columns = new Dictionary<string, int>();
        readonly List<CRow> m_Rows = new List<CRow>();

        public CTxtParser(TextReader Reader, char[] Separators)
        {
            string Line = Reader.ReadLine();
            // A byte order mark left by the writer is not part of the first column name.
            if (Line != null && Line.Length > 0 && Line[0] == '\uFEFF')
                Line = Line.Substring(1);

            if (Line == null)
                return;

            string[] Names = Split(Line, Separators);
            for (int i = 0; i < Names.Length; ++i)
            {
                string Name = Names[i].Trim();
                if (Name.Length != 0 && !m_Columns.ContainsKey(Name))
                    m_Columns.Add(Name, i);
            }

            while ((Line = Reader.ReadLine()) != null)
            {
                if (Line.TrimEnd('\r').Length == 0)
                    continue;

                m_Rows.Add(new CRow(m_Columns, Split(Line, Separators)));
            }
        }

        public CTxtParser(TextReader Reader, char Separator)
            : this(Reader, new char[] { Separator })
        {
        }

        /// <summary>
        /// Number of rows, the header not counted.
        /// </summary>
        public int Count
        {
            get { return m_Rows.Count; }
        }

        public CRow this[int Index]
        {
            get { return m_Rows[Index]; }
        }

        static string[] Split(string Line, char[] Separators)
        {
            return Line.TrimEnd('\r').Split(Separators);
        }
    }
}
