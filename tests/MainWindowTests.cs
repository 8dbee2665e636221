/*
 * Drives the main window without a user. A timer answers modal dialogs, and file drops are
 * simulated by calling the private drag handlers. The tests cover the unsaved-edit prompt,
 * renumbering against simulation groups, the diagram's scroll position and barrier numbers, and
 * message grid column sizing.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace RenreTor.Tests
{
    public partial class WindowTests
    {
        /// <summary>
        /// Runs act while a timer gives each dialog it opens the answer; returns the dialogs'
        /// type names.
        /// </summary>
        static string[] Answer(RBCGUI gui, DialogResult answer, Action act)
        {
            var shown = new System.Collections.Generic.List<string>();
            // A Windows Forms timer ticks on the UI thread, so ticks run while a modal dialog
            // inside act pumps its own message loop. Disposing the timer after act stops further
            // answers.
            using (Timer timer = new Timer { Interval = 200 })
            {
                timer.Tick += (s, e) =>
                {
                    // Every modal form other than the main window is recorded and given the
                    // answer. Setting DialogResult ends that form's ShowDialog with this result.
                    foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f != gui && f.Modal).ToArray())
                    {
                        shown.Add(f.GetType().Name);
                        f.DialogResult = answer;
                    }
                };
                timer.Start();
                act();
            }
            return shown.ToArray();
        }

        static void Drop(RBCGUI gui, string path)
        {
            // The path gets backslashes and is carried under the FileNameW format, with Copy
            // allowed and None as the current effect.
            DragEventArgs e = new DragEventArgs(new DataObject("FileNameW", new string[] { path.Replace('/', '\\') }), 0, 0, 0, DragDropEffects.Copy, DragDropEffects.None);
            // DragEnter runs before DragDrop with the same event args, in the order a real drag
            // raises them.
            foreach (string handler in new[] { "RBCGUI_DragEnter", "RBCGUI_DragDrop" })
            {
                typeof(RBCGUI).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(gui, new object[] { gui, e });
            }
        }

        [Fact]
        public void UnsavedEditsAreAskedAboutBeforeAnotherFileIsOpened()
        {
            Save("a.rbc", TwoGroups());
            string other = Save("b.rbc", new VarsBasic());
            RBCGUI gui = Open("a.rbc");
            gui.Show();
            // This is an unsaved edit, so opening another file must prompt.
            gui.BasicTable.SigGrNum[1] = 9;

            // Answering No to the single prompt, whether from a drop or the menu, must keep a.rbc
            // open with the edit in place.
            Assert.Equal(new[] { "MessageBoxForm" }, Answer(gui, DialogResult.No, () => Drop(gui, other)));
            Assert.Equal(new[] { "MessageBoxForm" }, Answer(gui, DialogResult.No, () => MenuItem(gui, "&Open File").PerformClick()));
            Assert.Equal("a.rbc", gui.FileName);
            Assert.Equal(9, gui.BasicTable.SigGrNum[1]);

            // Answering Yes lets the drop go on, and b.rbc becomes the open file.
            Answer(gui, DialogResult.Yes, () => Drop(gui, other));
            Assert.Equal("b.rbc", gui.FileName);
            gui.Close();
        }

        [Fact]
        public void ChangedSignalGroupNumberLeavesTheSimulationGroupItHad()
        {
            RBCGUI gui = new RBCGUI();
            gui.setupVissimSG(3, 6);
            gui.PathName = System.IO.Path.GetDirectoryName(Save("v.rbc", TwoGroups()));
            gui.FileName = "v.rbc";
            Assert.True(gui.openFile());
            gui.updateSGNums(1, 8);
            SGReturn[] sgs = gui.getSGs();
            Assert.Contains(sgs, r => r.sgNumber == 8 && r.index == -1);
            Assert.DoesNotContain(sgs, r => r.index == 3);
        }

        [Fact]
        public void DiagramKeepsItsScrollAndItsBarrierNumbers()
        {
            VarsBasic basic = TwoGroups();
            // These large Max1 values stretch the diagram so that its end lies more than 100
            // beyond the visible width.
            basic.Max1[0] = basic.Max1[1] = 900;
            VarsSequence seq = new VarsSequence();
            seq.Cell[0, 0] = 1;
            seq.Cell[0, 1] = 2;
            seq.Barriers[0] = seq.Barriers[1] = true;
            Save("d.rbc", basic, seq);
            RingBarrier rb = Open("d.rbc").SequenceTable.RingBarrier;
            Assert.True(rb.LastBarrierEnd > rb.TimeDiagramWidth + 100);
            // The bar, hidden while the panel was resized, is shown inside the panel.
            ScrollBar bar = (ScrollBar)typeof(RingBarrier).GetField("diagramScrollBar", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(rb);
            Assert.InRange(bar.Bottom, 1, bar.Parent.Height);

            // The scroll position must survive Refresh(false).
            rb.ScrollBarValue = 50;
            rb.Refresh(false);
            Assert.Equal(50, rb.ScrollBarValue);

            // Removing barrier 0 and adding one back must leave the numbers 0 and 1, with no gap
            // and no repeat.
            rb.RemoveBarrier(0);
            rb.AddBarrier();
            Assert.Equal(new[] { 0, 1 }, rb.BarrierList.Select(b => b.Number));
        }

        [Fact]
        public void MessagesNarrowerThanTheirColumnsStillResize()
        {
            RBCGUI gui = new RBCGUI();
            DataGridViewExt grid = gui.MessageContainer.LogTab.Grid;
            // Column 0 is made wider than the whole grid, so column 2 must shrink down to its
            // minimum width.
            grid.Columns[0].Width = grid.Width + 100;
            Assert.Equal(grid.Columns[2].MinimumWidth, grid.Columns[2].Width);
        }
    }
}
