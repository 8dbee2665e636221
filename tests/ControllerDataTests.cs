/*
 * Exercises the controller data blocks through reading, writing, copying and clearing. It also
 * checks the calculations that turn sequence, force-off and converted NEMA data into splits and
 * transition times. Most tests build blocks in memory, write or convert them into dir, and read
 * them back with Load.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Xunit;

namespace RenreTor.Tests
{
    public partial class WindowTests
    {
        [Fact]
        public void TreeSettingsWithoutValuesCanBeReadTwice()
        {
            // INIFileIO is found by name in the assembly that holds RBCGUI. The stream holds a
            // [Tree] section header and no keys.
            Type ini = typeof(RBCGUI).Assembly.GetType("RenreTor.INIFileIO");
            object settings = Activator.CreateInstance(ini, new MemoryStream(Encoding.ASCII.GetBytes("[Tree]\r\n")));
            MethodInfo read = ini.GetMethod("IniReadValue");
            // Both keys are missing, so each read must return an empty string. The second read
            // shows that the first one left the reader usable.
            Assert.Equal("", read.Invoke(settings, new object[] { "Tree", "Base Timing" }));
            Assert.Equal("", read.Invoke(settings, new object[] { "Tree", "Detectors" }));
        }

        [Fact]
        public void ReplacedBlockIsWrittenAndCleared()
        {
            RBCStructure s = new RBCStructure();
            // Write and Clear must both act on the block assigned here, not on the one the
            // constructor made.
            s.Advanced = new VarsAdvanced();
            s.Advanced.Max2[0] = 33;
            Writer writer = new Writer();
            writer.Load(Path.Combine(dir, "r.rbc"));
            s.Write(writer);
            Assert.Equal(33, Load(Path.Combine(dir, "r.rbc"), new VarsAdvanced()).Max2[0]);
            s.Clear();
            Assert.Equal(0, s.Advanced.Max2[0]);
        }

        [Fact]
        public void CopiedBlocksHaveTheirOwnPhaseFlags()
        {
            // Every Vars subclass with a public Copy that takes its own type is checked, so a new
            // block with such a Copy is covered without editing this test.
            foreach (Type t in typeof(Vars).Assembly.GetTypes().Where(t => t.IsSubclassOf(typeof(Vars)) && t.GetMethod("Copy", new[] { t }) != null))
            {
                object source = Activator.CreateInstance(t), copy = Activator.CreateInstance(t);
                t.GetMethod("Copy", new[] { t }).Invoke(copy, new[] { source });
                foreach (PropertyInfo p in t.GetProperties().Where(p => p.PropertyType == typeof(List<bool[]>)))
                {
                    List<bool[]> flags = (List<bool[]>)p.GetValue(copy);
                    if (flags.Count == 0) { continue; }
                    // Flipping a flag in the copy must leave the source's flag as it was. If the
                    // rows were shared, the two would be equal.
                    flags[0][0] = !flags[0][0];
                    Assert.NotEqual(flags[0][0], ((List<bool[]>)p.GetValue(source))[0][0]);
                }
            }
        }

        [Fact]
        public void FreeCellIsSoughtInTheBarrierGroupOfTheStartColumn()
        {
            VarsSequence seq = new VarsSequence();
            seq.Cell[0, 0] = 1;
            seq.Cell[0, 1] = 2;
            seq.Barriers[1] = true;
            seq.Barriers[3] = true;
            // Columns 0 and 1 of ring 0 are taken. Starting from column 1, the search must return
            // -1 even though later columns of the ring are empty.
            Assert.Equal(-1, seq.FindNextAvailableColumnIndex(1, 0));
        }

        /// <summary>
        /// One ring: 3, 1, 2 (1 and 2 lead) | 16, 4, with force-offs 60, 20, 40, 80 and 0 in a
        /// cycle of 100 and clearances 5, 4, 4, 4 and 6.
        /// </summary>
        [Fact]
        public void ForceOffsGiveSplitsThatFillTheCycle()
        {
            VarsBasic basic = new VarsBasic();
            VarsSequence seq = new VarsSequence();
            VarsPattern pattern = new VarsPattern();
            int[] phases = { 3, 1, 2, 16, 4 };
            double[] red = { 2, 1, 1, 1, 3 }, forceOff = { 60, 20, 40, 80, 0 };
            for (int i = 0; i < phases.Length; i++)
            {
                seq.Cell[0, i] = phases[i];
                basic.Yellow[phases[i] - 1] = 3;
                basic.RedClr[phases[i] - 1] = red[i];
                pattern.ForceOff[phases[i] - 1] = forceOff[i];
            }
            seq.Barriers[2] = seq.Barriers[4] = true;
            pattern.Lead[0] = pattern.Lead[1] = pattern.Coordinated[0] = true;
            pattern.Globals.CycleLength = "100";
            pattern.Globals.ExplicitForceOffs = forceOffMode.On;

            // With phases 1 and 2 set to lead, parsing reorders the first group from 3, 1, 2 into
            // 1, 2, 3.
            List<List<int>> ring = pattern.parseSeq(0, seq.Barriers, pattern.Lead, seq);
            Assert.Equal(new[] { 1, 2, 3 }, ring[0]);
            pattern.setForceOffSplits(new List<List<List<int>>> { ring }, basic);
            // The expected splits match this rule: force-off, minus the previous phase's force-off
            // and clearance, plus the phase's own clearance, with force-off 0 taken as 100. For
            // example, phase 1 is 20 - (0 + 6) + 4 = 18, phase 3 is 60 - (40 + 4) + 5 = 21, and
            // phase 4 is 100 - (80 + 4) + 6 = 22. The five splits sum to 100.
            Assert.Equal(new double[] { 18, 20, 21, 22, 19 }, new[] { 1, 2, 3, 4, 16 }.Select(p => pattern.Splits[p - 1]));
        }

        [Fact]
        public void NemaTransitionTimesLeaveTheSplitsOfEachPattern()
        {
            // Twelve zeros pad the four listed values of each array to 16 entries.
            string zeros = string.Concat(Enumerable.Repeat(",0", 12));
            string nse = Path.Combine(dir, "dwell.nse");
            File.WriteAllLines(nse, new[] { "ARRAY", "SignalGroups[16]=[2,4,6,8" + zeros + "];", "OffsetSeekMode[1]=[1];",
                "Split[4][16]=[[20,30,20,30" + zeros + "],[25,25,25,25" + zeros + "],[40,10,40,10" + zeros + "],[35,15,35,15" + zeros + "]];",
                "Coordinated[2]=[0,1];", "MaxDwell[2]=[10,10];" });
            string output = "";
            Assert.Equal(ErrorLevel.Success, new NemaFileConverter(new Messenger(Path.Combine(dir, "NEMALog.txt"))).convertFile(nse, ref output));

            VarsPattern first = new VarsPattern(), third = new VarsPattern();
            first.PatternNumber = 1;
            third.PatternNumber = 3;
            Load(Path.Combine(dir, output), first);
            Assert.Equal(new double[] { 20, 30, 20, 30 }, first.Splits.Take(4));
            // Pattern 1's transition minimum equals its splits, and the maximum adds the MaxDwell
            // of 10 to each split: 20 + 10 = 30 and 30 + 10 = 40.
            Assert.Equal(new double[] { 20, 30, 20, 30 }, first.TransitionMin.Take(4));
            Assert.Equal(new double[] { 30, 40, 30, 40 }, first.TransitionMax.Take(4));
            Assert.Equal(0, Load(Path.Combine(dir, output), third).TransitionMax[2]);
        }
    }
}
