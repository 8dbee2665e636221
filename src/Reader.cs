/*
 * Parses a text file of [Name] headers and key=value lines into a table of blocks, then copies
 * values into objects by reflection over their public properties. Load must run before any read
 * call, and CloseFile drops the parsed table. Nested class properties are walked with a dotted key
 * prefix. Arrays, lists of arrays and plain values are turned from text by FromText, with strings
 * URI-unescaped and numbers parsed in the invariant culture.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;

namespace RenreTor
{
    /// <summary>
    /// Reads a controller file written by Writer. Blocks are found by name, so the tables may read
    /// them in any order; a block missing from the file leaves its object as it is (cleared by
    /// the caller).
    /// </summary>
    public class Reader
    {
        /// <summary>
        /// Maps each block name to its key/value pairs. It is null before Load and after CloseFile,
        /// and the read methods can't be used then.
        /// </summary>
        private Dictionary<string, Dictionary<string, string>> blocks;

        /// <summary>
        /// Reads the whole file; false when it can't be opened.
        /// </summary>
        public bool Load(string path)
        {
            // A new table is made on each load, so blocks from an earlier file never carry over.
            // When reading fails, the table keeps whatever lines were parsed before the error.
            blocks = new Dictionary<string, Dictionary<string, string>>();
            try
            {
                Dictionary<string, string> block = null;
                foreach (string line in File.ReadAllLines(path))
                {
                    // A header such as [Globals] starts a new block. A repeated header replaces
                    // the earlier block rather than merging with it.
                    if (line.StartsWith("[") && line.EndsWith("]"))
                    {
                        block = new Dictionary<string, string>();
                        blocks[line.Substring(1, line.Length - 2)] = block;
                    }
                    else if (block != null && line.IndexOf('=') > 0)
                    {
                        // Lines before the first header are skipped, as are lines with no '=' or a
                        // leading '='. Only the first '=' splits, so A=b=c gives key A and value
                        // b=c. A repeated key keeps its last value.
                        block[line.Substring(0, line.IndexOf('='))] = line.Substring(line.IndexOf('=') + 1);
                    }
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public void CloseFile()
        {
            blocks = null;
        }

        public void ReadGlobals(RBCGUI gui)
        {
            Dictionary<string, string> block;
            if (!blocks.TryGetValue("Globals", out block)) { return; }
            string value;
            if (block.TryGetValue("Name", out value)) { gui.SCName = Uri.UnescapeDataString(value); }
            if (block.TryGetValue("Version", out value)) { gui.FileVersion = Uri.UnescapeDataString(value); }
            if (block.TryGetValue("Notes", out value)) { gui.NoteBox = Uri.UnescapeDataString(value); }
            if (block.TryGetValue("Number", out value)) { gui.SCNumber = Int32.Parse(value, CultureInfo.InvariantCulture); }
            if (block.TryGetValue("Frequency", out value)) { gui.Frequency = Int32.Parse(value, CultureInfo.InvariantCulture); }
            // The rest of the block goes through the property walk onto gui.Globals, starting from
            // item 0.
            readObject(gui.Globals, block, "", 0);
        }

        public void read(Vars v)
        {
            Dictionary<string, string> block;
            if (blocks.TryGetValue(Writer.BlockName(v), out block)) { readObject(v, block, "", 0); }
            // Detector lists are padded and MaxColumn is recomputed even when the block is
            // missing.
            if (v is VarsDetectors) { finishDetectors((VarsDetectors)v); }
        }

        /// <summary>
        /// An alternate sequence keeps its parent's barriers when its own block is missing.
        /// </summary>
        public void read(VarsSequenceAlt v, VarsSequence par)
        {
            // Cloning gives the alternate its own array, so later edits to one sequence's barriers
            // leave the other's alone.
            if (!blocks.ContainsKey(Writer.BlockName(v))) { v.Barriers = (bool[])par.Barriers.Clone(); }
            read(v);
        }

        /// <summary>
        /// Detectors 33 to 64, laid over what read(VarsDetectors) loaded.
        /// </summary>
        public void readDetectorsExt(VarsDetectors v)
        {
            Dictionary<string, string> block;
            // With offset 32, the first item of each array or list row in this block lands at
            // index 32, which is detector 33.
            if (blocks.TryGetValue("DetectorsExt", out block)) { readObject(v, block, "", 32); }
            finishDetectors(v);
        }

        /// <summary>
        /// Every detector keeps its 16 phase flags, and MaxColumn is one past the last detector
        /// that has a number.
        /// </summary>
        private static void finishDetectors(VarsDetectors v)
        {
            foreach (List<bool[]> list in new List<bool[]>[] { v.Call, v.YellowLock, v.RedLock, v.ExtendPhases, v.XSwitchPhases })
            {
                // Rows are only ever added, never removed, so a list that is already longer stays
                // as it is.
                while (list.Count < VarsDetectors.maxDetectors) { list.Add(new bool[16]); }
            }
            // Scanning from the end ignores trailing zeros: numbers {3,0,7,0} give MaxColumn 3. If
            // all numbers are zero, MaxColumn keeps its earlier value.
            for (int i = v.DetectorNumber.Length - 1; i >= 0; i--)
            {
                if (v.DetectorNumber[i] != 0) { v.MaxColumn = i + 1; break; }
            }
        }

        /// <summary>
        /// Fills arrays in place from item "from" on, replaces list rows and sets plain values.
        /// </summary>
        private void readObject(object o, Dictionary<string, string> block, string prefix, int from)
        {
            foreach (PropertyInfo p in o.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (!Writer.Stored(p)) { continue; }
                Type t = p.PropertyType;
                string text;
                // Other class types are treated as nested objects, and their properties are read
                // under keys prefixed with this property's name and a dot, such as Outer.Inner. A
                // null nested object is skipped, not created.
                if (t.IsClass && t != typeof(string) && !t.IsArray && !typeof(IList).IsAssignableFrom(t))
                {
                    if (p.GetValue(o, null) != null) { readObject(p.GetValue(o, null), block, prefix + p.Name + ".", from); }
                    continue;
                }
                if (!block.TryGetValue(prefix + p.Name, out text)) { continue; }
                if (t.IsArray && t.GetArrayRank() == 2)
                {
                    Array a = (Array)p.GetValue(o, null);
                    // Rows split on ';' and cells on ','. For example, 1,2;3,4 sets [0,0]=1,
                    // [0,1]=2, [1,0]=3 and [1,1]=4. Rows or cells beyond the array's size are
                    // dropped, and a two-dimensional array is never resized.
                    string[] rows = text.Split(';');
                    for (int i = 0; i < rows.Length && i < a.GetLength(0); i++)
                    {
                        string[] cells = rows[i].Split(',');
                        for (int j = 0; j < cells.Length && j < a.GetLength(1); j++) { a.SetValue(FromText(cells[j], t.GetElementType()), i, j); }
                    }
                }
                else if (t.IsArray)
                {
                    Array a = (Array)p.GetValue(o, null);
                    string[] items = text.Length == 0 ? new string[0] : text.Split(',');
                    // A null or too-short array is replaced by one whose length is from plus the
                    // item count, keeping the items below from. For example, a 32-item array read
                    // with from 32 and 32 items becomes 64 long.
                    if (a == null || from + items.Length > a.Length)
                    {
                        Array b = Array.CreateInstance(t.GetElementType(), from + items.Length);
                        if (a != null) { Array.Copy(a, b, Math.Min(a.Length, from)); }
                        a = b;
                        p.SetValue(o, a, null);
                    }
                    for (int i = 0; i < items.Length; i++) { a.SetValue(FromText(items[i], t.GetElementType()), from + i); }
                }
                else if (typeof(IList).IsAssignableFrom(t))
                {
                    IList list = (IList)p.GetValue(o, null);
                    Type row = t.GetGenericArguments()[0];
                    string[] rows = text.Length == 0 ? new string[0] : text.Split(';');
                    for (int i = 0; i < rows.Length; i++)
                    {
                        string[] items = rows[i].Length == 0 ? new string[0] : rows[i].Split(',');
                        Array a = Array.CreateInstance(row.GetElementType(), items.Length);
                        for (int j = 0; j < items.Length; j++) { a.SetValue(FromText(items[j], row.GetElementType()), j); }
                        // Gaps up to the target index are padded with rows of this row's length.
                        // The row at from+i is then replaced, so its length comes from the file.
                        while (list.Count <= from + i) { list.Add(Array.CreateInstance(row.GetElementType(), items.Length)); }
                        list[from + i] = a;
                    }
                }
                else
                {
                    p.SetValue(o, FromText(text, t), null);
                }
            }
        }

        private static object FromText(string text, Type t)
        {
            if (t == typeof(string)) { return Uri.UnescapeDataString(text); }
            // Enums are stored by member name. Enum.Parse here is case-sensitive and throws on an
            // unknown name.
            if (t.IsEnum) { return Enum.Parse(t, text); }
            // Numbers and bools are parsed in the invariant culture, so the decimal separator is
            // always '.'. Text that doesn't parse throws.
            return Convert.ChangeType(text, t, CultureInfo.InvariantCulture);
        }
    }
}
