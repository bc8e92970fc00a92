// Stand-in for the Unity editor's asset bundle build: packs each folder data/<bundle>/ into
// <bundle>.unity3d, a zip whose entries are the assets, named by the file name without ".tsv".
// A binary table (first line names an S... struct of the Game assembly, second line its field
// names, then one row per record) becomes the records marshalled back to back, as the data
// manager reads them; any other file (text tables) is stored as it is.
using System;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;

public static class BundleBuild
{
    public static int Main(string[] args)
    {
        if (args.Length != 2)
        {
            Console.Error.WriteLine("usage: BundleBuild <data folder> <output folder>");
            return 2;
        }
        foreach (string Bundle in Build(args[0], args[1]))
            Console.WriteLine(Bundle);
        return 0;
    }

    /// <summary>Builds every bundle folder under DataDir into OutDir; returns the files written.</summary>
    public static string[] Build(string DataDir, string OutDir)
    {
        Directory.CreateDirectory(OutDir);
        string[] Dirs = Directory.GetDirectories(DataDir);
        string[] Written = new string[Dirs.Length];
        for (int i = 0; i < Dirs.Length; ++i)
        {
            Written[i] = Path.Combine(OutDir, Path.GetFileName(Dirs[i]) + ".unity3d");
            File.Delete(Written[i]);
            using (ZipArchive Zip = ZipFile.Open(Written[i], ZipArchiveMode.Create))
            {
                foreach (string File_ in Directory.GetFiles(Dirs[i]))
                {
                    string Name = Path.GetFileName(File_);
                    if (Name.EndsWith(".tsv", StringComparison.OrdinalIgnoreCase))
                        Name = Path.GetFileNameWithoutExtension(Name);
                    using (Stream Entry = Zip.CreateEntry(Name).Open())
                    {
                        byte[] Data = Asset(File_);
                        Entry.Write(Data, 0, Data.Length);
                    }
                }
            }
        }
        return Written;
    }

    static byte[] Asset(string FilePath)
    {
        byte[] Raw = File.ReadAllBytes(FilePath);
        string[] Lines = Encoding.UTF8.GetString(Raw).Replace("\r", "").Split('\n');
        Type Struct = Lines[0].Trim().Length == 0 ? null : typeof(IGlobal).Assembly.GetType(Lines[0].Trim());
        if (Struct == null || !Struct.IsValueType)
            return Raw;

        string[] Fields = Lines[1].Split('\t');
        using (MemoryStream Out = new MemoryStream())
        {
            for (int Row = 2; Row < Lines.Length; ++Row)
            {
                if (Lines[Row].Length == 0)
                    continue;
                string[] Values = Lines[Row].Split('\t');
                object Record = Activator.CreateInstance(Struct);
                for (int c = 0; c < Fields.Length && c < Values.Length; ++c)
                {
                    FieldInfo Field = Struct.GetField(Fields[c]);
                    if (Field == null)
                        throw new InvalidDataException(FilePath + ": " + Struct.Name + " has no field " + Fields[c]);
                    Field.SetValue(Record, Value(Field, Values[c]));
                }
                byte[] Bytes = new byte[Marshal.SizeOf(Struct)];
                IntPtr Ptr = Marshal.AllocHGlobal(Bytes.Length);
                Marshal.StructureToPtr(Record, Ptr, false);
                Marshal.Copy(Ptr, Bytes, 0, Bytes.Length);
                Marshal.FreeHGlobal(Ptr);
                Out.Write(Bytes, 0, Bytes.Length);
            }
            return Out.ToArray();
        }
    }

    /// <summary>
    /// A fixed byte array takes UTF-8 text padded with zeros; another fixed array takes its
    /// values separated by commas; a string, an enum (by name or number) or a number as written.
    /// </summary>
    static object Value(FieldInfo Field, string Text)
    {
        Type T = Field.FieldType;
        if (T.IsArray)
        {
            MarshalAsAttribute As = Field.GetCustomAttribute<MarshalAsAttribute>();
            int Size = As != null ? As.SizeConst : 0;
            Array Arr = Array.CreateInstance(T.GetElementType(), Size);
            if (T == typeof(byte[]))
            {
                byte[] Bytes = Encoding.UTF8.GetBytes(Text);
                Array.Copy(Bytes, Arr, Math.Min(Bytes.Length, Size));
                return Arr;
            }
            string[] Items = Text.Length == 0 ? new string[0] : Text.Split(',');
            for (int i = 0; i < Items.Length && i < Size; ++i)
                Arr.SetValue(Scalar(T.GetElementType(), Items[i]), i);
            return Arr;
        }
        return Scalar(T, Text);
    }

    static object Scalar(Type T, string Text)
    {
        if (T == typeof(string))
            return Text;
        if (T.IsEnum)
            return Enum.Parse(T, Text);
        if (T == typeof(bool))
            return Text == "1" || Text.Equals("true", StringComparison.OrdinalIgnoreCase);
        return Convert.ChangeType(Text.Length == 0 ? "0" : Text, T, CultureInfo.InvariantCulture);
    }
}
