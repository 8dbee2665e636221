using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Reflection;

namespace RenreTor
{
    /// <summary>
    /// Writes a controller file: a text file of named blocks ("[Basic]", "[Pattern 3]" ...), each
    /// holding one "Key=v1,v2,..." line per public read-write property of the data object. Rows of
    /// a table are separated by ';', numbers use the invariant culture and text is escaped.
    /// </summary>
    public class Writer
    {
        private StreamWriter file;

        /// <summary>
        /// Opens the file for writing; false when it can't be created.
        /// </summary>
        public bool Load(string path)
        {
            try
            {
                file = new StreamWriter(path, false);
                return true;
            }
            catch (Exception)
            {
                file = null;
                return false;
            }
        }

        public void CloseFile()
        {
            if (file != null) { file.Close(); }
            file = null;
        }

        /// <summary>
        /// The file's global block: controller name, version, notes, number, frequency and the
        /// global values.
        /// </summary>
        public void writeGlobals(string name, string version, string notes, int number, int frequency, Globals globals)
        {
            file.WriteLine("[Globals]");
            file.WriteLine("Name=" + Uri.EscapeDataString(name ?? ""));
            file.WriteLine("Version=" + Uri.EscapeDataString(version ?? ""));
            file.WriteLine("Notes=" + Uri.EscapeDataString(notes ?? ""));
            file.WriteLine("Number=" + number.ToString(CultureInfo.InvariantCulture));
            file.WriteLine("Frequency=" + frequency.ToString(CultureInfo.InvariantCulture));
            writeObject(globals, "", 0, int.MaxValue);
        }

        public void writeGlobals(RBCGUI gui)
        {
            writeGlobals(gui.SCName, gui.RBCVersion, gui.NoteBox, gui.SCNumber, gui.Frequency, gui.Globals);
        }

        public void write(Vars v)
        {
            file.WriteLine("[" + BlockName(v) + "]");
            // The base block of the detectors holds detectors 1 to 32; writeDetectorsExt the rest.
            writeObject(v, "", 0, (v is VarsDetectors) ? 32 : int.MaxValue);
        }

        public void writeDetectorsExt(VarsDetectors v)
        {
            file.WriteLine("[DetectorsExt]");
            writeObject(v, "", 32, int.MaxValue);
        }

        /// <summary>
        /// A block's name: the class name without "Vars", numbered for patterns and alternate
        /// sequences.
        /// </summary>
        public static string BlockName(Vars v)
        {
            if (v is VarsPattern) { return "Pattern " + ((VarsPattern)v).PatternNumber; }
            if (v is VarsSequenceAlt) { return "SequenceAlt " + ((VarsSequenceAlt)v).AltSequenceNumber; }
            return v.GetType().Name.Substring(4);
        }

        /// <summary>
        /// The properties a block holds: public, readable and writable, not an index and not a link
        /// to another data object.
        /// </summary>
        public static bool Stored(PropertyInfo p)
        {
            return p.CanRead && p.CanWrite && p.GetIndexParameters().Length == 0 && !typeof(Vars).IsAssignableFrom(p.PropertyType)
                && p.GetGetMethod() != null && p.GetSetMethod() != null;
        }

        /// <summary>
        /// Values, arrays (the items from..to only) and lists of arrays are written as they are;
        /// another object's values follow under "Property.".
        /// </summary>
        private void writeObject(object o, string prefix, int from, int to)
        {
            foreach (PropertyInfo p in o.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (!Stored(p)) { continue; }
                object val = p.GetValue(o, null);
                if (val == null) { continue; }
                Type t = p.PropertyType;
                if (t.IsArray && t.GetArrayRank() == 2)
                {
                    Array a = (Array)val;
                    string[] rows = new string[a.GetLength(0)];
                    for (int i = 0; i < rows.Length; i++)
                    {
                        string[] cells = new string[a.GetLength(1)];
                        for (int j = 0; j < cells.Length; j++) { cells[j] = ToText(a.GetValue(i, j)); }
                        rows[i] = String.Join(",", cells);
                    }
                    file.WriteLine(prefix + p.Name + "=" + String.Join(";", rows));
                }
                else if (t.IsArray)
                {
                    file.WriteLine(prefix + p.Name + "=" + Join((IList)val, from, to, ","));
                }
                else if (val is IList)
                {
                    IList list = (IList)val;
                    string[] rows = new string[Math.Max(0, Math.Min(to, list.Count) - from)];
                    for (int i = 0; i < rows.Length; i++) { rows[i] = Join((IList)list[from + i], 0, int.MaxValue, ","); }
                    file.WriteLine(prefix + p.Name + "=" + String.Join(";", rows));
                }
                else if (t.IsClass && t != typeof(string))
                {
                    writeObject(val, prefix + p.Name + ".", from, to);
                }
                else
                {
                    file.WriteLine(prefix + p.Name + "=" + ToText(val));
                }
            }
        }

        private static string Join(IList items, int from, int to, string separator)
        {
            string[] text = new string[Math.Max(0, Math.Min(to, items.Count) - from)];
            for (int i = 0; i < text.Length; i++) { text[i] = ToText(items[from + i]); }
            return String.Join(separator, text);
        }

        private static string ToText(object v)
        {
            if (v is string) { return Uri.EscapeDataString((string)v); }
            return Convert.ToString(v, CultureInfo.InvariantCulture);
        }
    }
}
