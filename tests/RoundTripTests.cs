using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Xunit;

namespace RenreTor.Tests
{
    /// <summary>
    /// Save a controller file and open it again, at the level of the data blocks.
    /// </summary>
    public partial class RoundTripTests
    {
        static readonly string[] readOrder = { "basic", "advanced", "patt1", "patt2", "patt3", "patt4", "patt5", "patt6", "patt7", "patt8",
            "pSched", "seq", "ovl", "detect", "pedDetect", "preempt", "tc", "preExit", "preInput", "transPri", "coord", "free", "transGT", "transDetect" };
        static readonly string[] notData = { "PatternNumber", "AltSequenceNumber", "MaxColumn" };

        [Fact]
        public void EveryBlockSurvivesWriteAndRead()
        {
            RBCStructure written = new RBCStructure();
            int n = 1;
            foreach (string name in readOrder)
            {
                Fill(Block(written, name), ref n, name == "detect" ? 32 : int.MaxValue);
            }
            string path = Path.GetTempFileName();
            Writer writer = new Writer();
            Assert.True(writer.Load(path));
            Assert.True(written.Write(writer));

            RBCStructure read = new RBCStructure();
            Reader reader = new Reader();
            Assert.True(reader.Load(path));
            foreach (string name in readOrder)
            {
                Block(read, name).readFromFile(reader);
                AssertSame(Block(written, name), Block(read, name), name);
            }
            File.Delete(path);
        }

        [Fact]
        public void AllSixtyFourDetectorsSurvive()
        {
            VarsDetectors written = new VarsDetectors();
            int n = 1;
            Fill(written, ref n, int.MaxValue);
            string path = Path.GetTempFileName();
            Writer writer = new Writer();
            writer.Load(path);
            written.writeToFile(writer);
            written.writeExtToFile(writer);
            writer.CloseFile();

            VarsDetectors read = new VarsDetectors();
            Reader reader = new Reader();
            reader.Load(path);
            read.readFromFile(reader);
            read.readExtFromFile(reader);
            AssertSame(written, read, "detectors");
            Assert.Equal(64, read.MaxColumn);
            File.Delete(path);
        }

        [Fact]
        public void MissingFileDoesNotLoad()
        {
            Assert.False(new Reader().Load(Path.Combine(Path.GetTempPath(), "no such dir", "none.rbc")));
        }

        static Vars Block(RBCStructure s, string field)
        {
            return (Vars)typeof(RBCStructure).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(s);
        }

        static IEnumerable<PropertyInfo> Stored(object o)
        {
            foreach (PropertyInfo p in o.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (Writer.Stored(p) && Array.IndexOf(notData, p.Name) < 0) { yield return p; }
            }
        }

        /// <summary>
        /// Gives every stored value, up to count items of each array, a value of its own.
        /// </summary>
        static void Fill(object o, ref int n, int count)
        {
            foreach (PropertyInfo p in Stored(o))
            {
                object v = p.GetValue(o, null);
                if (v is Array && ((Array)v).Rank == 2)
                {
                    Array a = (Array)v;
                    for (int i = 0; i < a.GetLength(0); i++)
                        for (int j = 0; j < a.GetLength(1); j++) { a.SetValue(Value(a.GetType().GetElementType(), n++), i, j); }
                }
                else if (v is Array)
                {
                    Array a = (Array)v;
                    for (int i = 0; i < a.Length && i < count; i++) { a.SetValue(Value(a.GetType().GetElementType(), n++), i); }
                }
                else if (v is IList)
                {
                    IList list = (IList)v;
                    for (int i = 0; i < list.Count && i < count; i++)
                    {
                        Array row = (Array)list[i];
                        for (int j = 0; j < row.Length; j++) { row.SetValue(Value(row.GetType().GetElementType(), n++), j); }
                    }
                }
                else if (v != null && p.PropertyType.IsClass && p.PropertyType != typeof(string))
                {
                    Fill(v, ref n, count);
                }
                else
                {
                    p.SetValue(o, Value(p.PropertyType, n++), null);
                }
            }
        }

        static object Value(Type t, int n)
        {
            if (t == typeof(bool)) { return n % 2 == 0; }
            if (t == typeof(string)) { return "v " + n + ",; =%"; }
            if (t.IsEnum) { Array e = Enum.GetValues(t); return e.GetValue(n % e.Length); }
            if (t == typeof(double)) { return n + 0.5; }
            return Convert.ChangeType(n % 250, t);
        }

        internal static void AssertSame(object expected, object actual, string where)
        {
            foreach (PropertyInfo p in Stored(expected))
            {
                object e = p.GetValue(expected, null), a = p.GetValue(actual, null);
                if (e is IEnumerable && !(e is string))
                {
                    Assert.Equal(Flat(e), Flat(a));
                }
                else if (e != null && p.PropertyType.IsClass && p.PropertyType != typeof(string))
                {
                    AssertSame(e, a, where + "." + p.Name);
                }
                else
                {
                    Assert.True(Equals(e, a), where + "." + p.Name + ": " + e + " != " + a);
                }
            }
        }

        static List<object> Flat(object v)
        {
            List<object> items = new List<object>();
            foreach (object o in (IEnumerable)v)
            {
                if (o is IEnumerable && !(o is string)) { items.AddRange(Flat(o)); } else { items.Add(o); }
            }
            return items;
        }
    }
}
