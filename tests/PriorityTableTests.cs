/*
 * Checks the preempt and transit tables of the main window against files built in memory. It
 * confirms that a freshly opened file shows no changes and that reverting restores both the data
 * and the cells. It also covers refusing an in-use check-in number, showing check-out flags as
 * numbers, and renumbering an overlap.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace RenreTor.Tests
{
    public partial class WindowTests
    {
        static DataGridView PriorityGrid2(DualNodeTable t)
        {
            // grid2 is a private field of DualNodeTable, read by reflection. It is used below to
            // read a Preempt2RowNames row.
            return (DataGridView)typeof(DualNodeTable).GetField("grid2", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(t);
        }

        [Fact]
        public void PreemptAndTransitTablesRevertToTheOpenedFile()
        {
            RBCStructure s = new RBCStructure();
            // Each preempt and transit block gets one non-default value, plus a globals block
            // saved alongside, so every table has something to revert to.
            TwoGroups(s.Basic);
            s.Preempt.StartGreen[0] = 7;
            s.TrackClearance.TrackClearance1[0] = 12;
            s.PreemptExit.DwellVehPermit[0][0] = true;
            s.PreemptInput.DetectorType[0] = 1;
            s.TransitPriority.MinGreen[0] = 9;
            s.FreeRunPriority.ExtendLimit[0] = 11;
            s.TransitDetectors.DelayTime[0] = 4;
            VarsTransitGlobals globals = new VarsTransitGlobals();
            globals.DetectorSlack = 5;
            Save("r.rbc", s.Basic, s.Preempt, s.TrackClearance, s.PreemptExit, s.PreemptInput, s.TransitPriority, s.FreeRunPriority, s.TransitDetectors, globals);
            RBCGUI gui = Open("r.rbc");
            NodeTable[] tables = { gui.PreemptTable, gui.TrackClearanceTable, gui.PreemptExitTable, gui.PreemptInputsTable,
                gui.TransitPriorityTable, gui.TransitGlobalsTable, gui.FreeRunPriorityTable, gui.TransitDetectorTable };
            // The table name is on both sides so that a failing assertion names the table.
            // Whatever FindChanges reports right after opening must be empty.
            foreach (NodeTable t in tables) { Assert.Equal(t.tableName + ": ", t.tableName + ": " + t.FindChanges()); }

            // Row 3, column 0 shows DelayTime[0], which is 4. The edit to 9 reaches the data
            // before the revert.
            Validate(gui.TransitDetectorTable, 3, 0, "9");
            Assert.Equal(9, gui.TransitDetectorTable.DelayTime[0]);
            // The method is found by its single bool parameter and invoked with false.
            typeof(RBCGUI).GetMethod("revertTables", BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { typeof(bool) }, null).Invoke(gui, new object[] { false });
            Assert.Equal(7, gui.PreemptTable.StartGreen[0]);
            Assert.Equal(12, gui.TrackClearanceTable.TrackClearance1[0]);
            Assert.True(gui.PreemptExitTable.DwellVehPermit[0][0]);
            Assert.Equal(1, gui.PreemptInputsTable.DetectorType[0]);
            Assert.Equal(9, gui.TransitPriorityTable.MinGreen[0]);
            Assert.Equal(5, gui.TransitGlobalsTable.DetectorSlack);
            Assert.Equal(11, gui.FreeRunPriorityTable.ExtendLimit[0]);
            // The reverted value is shown again, so saving writes it and not the undone edit.
            Assert.Equal("4", Cell(gui.TransitDetectorTable, 3, 0));
            Assert.True(gui.WriteFile(dir, "r2.rbc", false));
            Assert.Equal(4, Load(Path.Combine(dir, "r2.rbc"), new VarsTransitDetectors()).DelayTime[0]);
        }

        [Fact]
        public void CheckInNumberInUseIsRefusedInTheCell()
        {
            VarsPreemptInput inputs = new VarsPreemptInput();
            inputs.DetectorType[0] = 1;
            inputs.DetectorType[1] = 1;
            // Both inputs have detector type 1, and input 0 already uses check-in 450.
            inputs.CheckIn[0] = 450;
            Save("i.rbc", TwoGroups(), inputs);
            RBCGUI gui = Open("i.rbc");
            // 450, read from the file, is in use.
            Validate(gui.PreemptInputsTable, (int)PreemptInputRowNames.CheckIn, 1, "450");
            // The cell must not keep 450; it holds 412, and the save below writes 412 for input 1.
            Assert.Equal("412", Cell(gui.PreemptInputsTable, (int)PreemptInputRowNames.CheckIn, 1));
            Assert.True(gui.WriteFile(dir, "i.rbc", false));
            Assert.Equal(412, Load(Path.Combine(dir, "i.rbc"), new VarsPreemptInput()).CheckIn[1]);
        }

        [Fact]
        public void CheckoutDetectorsAreNumberedOneToEight()
        {
            VarsTransitDetectors detectors = new VarsTransitDetectors();
            detectors.CheckOut[0][0] = true;
            detectors.CheckOut[0][7] = true;
            Save("c.rbc", TwoGroups(), detectors);
            RBCGUI gui = Open("c.rbc");
            // The flags at indexes 0 and 7 show as 1 and 8, which is the index plus one.
            Assert.Equal("1,8", Cell(gui.TransitDetectorTable, 2, 0));
            // Typing 8 into column 1 must set flag index 7 of CheckOut[1], while column 0 keeps
            // its two flags.
            gui.TransitDetectorTable.Grid.Rows[2].Cells[1].Value = "8";
            Assert.True(gui.WriteFile(dir, "c.rbc", false));
            VarsTransitDetectors saved = Load(Path.Combine(dir, "c.rbc"), new VarsTransitDetectors());
            Assert.Equal(new[] { true, false, false, false, false, false, false, true }, saved.CheckOut[0]);
            Assert.True(saved.CheckOut[1][7]);
        }

        [Fact]
        public void RenumberedOverlapIsRenumberedInZeroOvlGreenOnly()
        {
            VarsBasic basic = TwoGroups();
            // The signal group at index 2 and overlap 0 both carry the number 41, and preempt 0
            // has a flag set for each of them.
            basic.SigGrNum[2] = 41;
            VarsOverlap overlap = new VarsOverlap();
            overlap.OverlapNumbers[0] = 41;
            VarsPreempt preempt = new VarsPreempt();
            preempt.EnablePhases[0][2] = true;
            preempt.ZeroOvlGreen[0][0] = true;
            Save("o.rbc", basic, overlap, preempt);
            RBCGUI gui = Open("o.rbc");
            gui.updateOvlNums(0, 45);
            // Only the zero-overlap-green row on the second grid follows the overlap to 45. The
            // enable-phases row must still show the signal group's 41.
            Assert.Equal("45", "" + PriorityGrid2(gui.PreemptTable).Rows[(int)Preempt2RowNames.ZeroOVLGreen].Cells[0].Value);
            Assert.Equal("41", Cell(gui.PreemptTable, (int)Preempt1RowNames.EnablePhases, 0));
        }
    }
}
