using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace RenreTor.Tests
{
    public partial class WindowTests
    {
        static void Validate(NodeTable t, int row, int col, string text)
        {
            t.Grid.Rows[row].Cells[col].Value = text;
            typeof(NodeTable).GetMethod("validateCell", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(t, new object[] { row, col, t.Grid });
        }

        [Fact]
        public void OpenedFileIsTheRevertPoint()
        {
            VarsOverlap ovl = new VarsOverlap();
            ovl.OverlapNumbers[0] = 101;
            VarsPatternSchedule schedule = new VarsPatternSchedule();
            schedule.Schedule[0, 1] = 3;
            schedule.Schedule[1, 1] = 600;
            VarsPatternAlt custom = new VarsPatternAlt();
            custom.PatternNumber = 8;
            custom.Splits[0] = 20;
            custom.BalanceWFDelay[0] = 2;
            VarsSequence sequence = new VarsSequence();
            sequence.Cell[0, 0] = 2;
            Save("rv.rbc", TwoGroups(), ovl, schedule, custom, sequence);
            RBCGUI gui = Open("rv.rbc");
            PatternNodeTable customTable = gui.GetPattern(8);

            Assert.Equal("", gui.OVLTimingTable.FindChanges() + gui.PatternScheduleTable.FindChanges() + customTable.FindChanges() + gui.SequenceTable.FindChanges());
            gui.OVLTimingTable.revert();
            gui.PatternScheduleTable.revert();
            customTable.revert();
            gui.SequenceTable.revert();
            Assert.Equal(101, gui.OVLTimingTable.OverlapNumbers[0]);
            Assert.Equal(600, gui.PatternScheduleTable.Schedule[1, 1]);
            Assert.Equal(20, customTable.Splits[0]);
            Assert.Equal("2", gui.SequenceTable.GetStoredValueAsString(0, 0));
        }

        [Fact]
        public void DetectorNumberIsUsedOnceFromOpenAndFreedWhenCleared()
        {
            VarsDetectors detectors = new VarsDetectors();
            detectors.DetectorNumber[0] = 11;
            Save("d.rbc", TwoGroups(), detectors);
            VehDetectorsNodeTable veh = Open("d.rbc").VehDetectorsTable;

            Validate(veh, 0, 1, "11");
            Assert.Equal(0, veh.DetectorNumber[1]);
            Validate(veh, 0, 2, "20");
            Validate(veh, 0, 2, "");
            Validate(veh, 0, 3, "20");
            Assert.Equal(20, veh.DetectorNumber[3]);
        }

        /// <summary>
        /// A "D" entry stands for the slot it names, and the alternate sequence is saved with the
        /// sequence's barriers.
        /// </summary>
        [Fact]
        public void SaveWritesTheShownEntriesAndBarriers()
        {
            VarsBasic basic = TwoGroups();
            basic.SigGrNum[1] = -1;
            basic.SigGrNum[2] = 8;
            VarsOverlap ovl = new VarsOverlap();
            ovl.OverlapNumbers[0] = 101;
            ovl.OverlapNumbers[2] = 103;
            VarsSequence sequence = new VarsSequence();
            sequence.Cell[0, 0] = 1;
            sequence.Cell[0, 1] = 3;
            sequence.Barriers[0] = true;
            string path = Save("s.rbc", basic, ovl, sequence);
            RBCGUI gui = Open("s.rbc");
            gui.OVLTimingTable.Grid.Rows[5].Cells[0].Value = "D2";
            gui.OVLTimingTable.Grid.Rows[10].Cells[3].Value = "D2";
            Assert.True(gui.WriteFile(dir, "s.rbc", false));

            VarsOverlap saved = Load(path, new VarsOverlap());
            Assert.DoesNotContain(true, saved.ParentPhase[0]);
            Assert.DoesNotContain(true, saved.NegativeOverlap[3]);
            VarsSequenceAlt alt = new VarsSequenceAlt();
            alt.AltSequenceNumber = gui.SubSequenceTable.AltSequenceNumber;
            Assert.Equal(Load(path, new VarsSequence()).Barriers, Load(path, alt).Barriers);
        }
    }
}
