/*
 * Edits an eight-row schedule in a two-column grid that holds a pattern number and a start time
 * for each row, and keeps it in vars.Schedule indexed [column, row]. readFromFile loads vars and
 * fills the grid. An edit flows back through grid_CellEndEdit, which takes a snapshot of the
 * drop-down list, then through grid_CellUpdate, which stores the chosen pattern, and validateCell,
 * which tidies and stores a start time. bVars holds the copy last read or written, which revert
 * restores and GetStoredValueAsString can return. scheduledPatterns lists the pattern numbers the
 * grid shows, for ScheduleContainsPattern.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace RenreTor
{
    public class PatternScheduleNodeTable : DropDownNodeTable
    {
        public int[,] Schedule
        {
            get { return vars.Schedule; }
            set { vars.Schedule = value; }
        }
        VarsPatternSchedule vars = new VarsPatternSchedule();
        VarsPatternSchedule bVars = new VarsPatternSchedule();

        /// <summary>
        /// Pattern numbers shown in the pattern column, without duplicates, rebuilt by
        /// UpdateScheduledPatterns.
        /// </summary>
        List<int> scheduledPatterns = new List<int>();

        public PatternScheduleNodeTable(Panel p, RBCGUI mParent)
            : base(p, mParent)
        {
            scheduledPatterns.Clear();

            setupListBox(p, sgList);
            sgList.SelectionMode = SelectionMode.One;
            grid.RowHeadersVisible = false;

            gridLabel.Text = "Schedule";

            grid.Name = "scheduleGrid";

            // Nine choices: "Free" for pattern 0, then 1 to 8.
            for (int i = 0; i < 9; ++i)
            {
                if (i == 0)
                    sgList.Items.Add("Free");
                else
                    sgList.Items.Add(i + "");
            }
            grid.CellClick += new DataGridViewCellEventHandler(grid_CellClick);
            grid.CellEnter += new DataGridViewCellEventHandler(grid_CellEnter);
        }

        protected override void setListBox(String rowHeader, int colIdx)
        {
            sgList.Items.Clear();
            sgList.SelectionMode = SelectionMode.One;
            // The drop-down list matches the width of the first displayed column, the pattern
            // column (Mono's GetFirstColumn finds no column at all).
            sgList.Width = grid.Columns[0].Width;
            // These are the same nine choices the constructor adds, rebuilt each time the list is
            // set up.
            sgList.Items.Add("Free");
            for (int i = 1; i <= 8; ++i)
                sgList.Items.Add(i + "");
            sgList.CollectionMap = sgNums;
        }

        public override void readFromFile(Reader reader)
        {
            grid.EndEdit();
            clear();

            vars.readFromFile(reader);
            // bVars takes the values just read, so revert goes back to the file's state.
            fillGrid();
            bVars.Copy(vars);
        }

        /// <summary>
        /// Writes every cell from vars, the inverse of what writeToFile reads back from the grid.
        /// </summary>
        private void fillGrid()
        {
            Lock();
            // With Schedule[0,3] = 5 and Schedule[1,3] = 0, row 3 shows "5" and "0". When both are
            // zero, a row shows "" and "", but row 0 shows "Free" and "0".
            for (int i = 0; i < 8; i++)
            {
                // Pattern 0 reads back from both "Free" and "", so it is shown as "Free" where the
                // row is in use (the first row, or a start time is set) and left empty otherwise.
                if (Schedule[0, i] != 0)
                    grid.Rows[i].Cells[0].Value = "" + Schedule[0, i];
                else if (i == 0 || Schedule[1, i] != 0)
                    grid.Rows[i].Cells[0].Value = "Free";
                else
                    grid.Rows[i].Cells[0].Value = "";

                // As validateCell shows it: a zero start time only when the row has a pattern.
                if (Schedule[1, i] != 0 || grid.Rows[i].Cells[0].Value.ToString() != "")
                    grid.Rows[i].Cells[1].Value = "" + Schedule[1, i];
                else
                    grid.Rows[i].Cells[1].Value = "";
            }
            // The whole pattern column has just been rewritten, so the scheduled pattern list is
            // rebuilt from it.
            UpdateScheduledPatterns();
            UnLock();
        }

        public override bool writeToFile(Writer writer)
        {
            // If reading the grid or writing throws, bVars still holds the state from before this
            // call; on success it is replaced with what was saved.
            bVars.Copy(vars);

            // Commits a cell still being edited so that its text is read below.
            grid.EndEdit();

            for (int j = 0; j <= 1; j++)
            {
                for (int i = 0; i < 8; i++)
                {
                    string s = "";
                    getCell(i, j, ref s);
                    // "Free" and an empty cell both mean 0; any other text goes to getCell for the
                    // int slot.
                    if (s == "Free" || s == "")
                        Schedule[j, i] = 0;
                    else
                        getCell(i, j, ref Schedule[j, i]);
                }
            }

            vars.writeToFile(writer);

            bVars.Copy(vars);

            return true;
        }

        public override bool writeDirectToFile(Writer writer)
        {
            // Writes vars as they stand, without reading the grid or touching bVars.
            vars.writeToFile(writer);

            return true;
        }

        protected override void addColumns()
        {
            // The pattern column uses the extended column type, whose cells grid_CellUpdate fills
            // from the drop-down list; the start time is a plain text column.
            ExtendedDGVColumn col0 = new ExtendedDGVColumn();
            col0.HeaderText = "Pattern Number";
            col0.Name = "Patterns";
            col0.SortMode = DataGridViewColumnSortMode.NotSortable;
            col0.Width = 140;
            col0.MinimumWidth = 140;
            col0.Resizable = DataGridViewTriState.False;
            grid.Columns.Add(col0);

            DataGridViewColumn col1 = new DataGridViewTextBoxColumn();
            col1.HeaderText = "Pattern Start Time";
            col1.Name = "Patterns";
            col1.SortMode = DataGridViewColumnSortMode.NotSortable;
            col1.Width = 140;
            col1.MinimumWidth = 140;
            col1.Resizable = DataGridViewTriState.False;
            grid.Columns.Add(col1);

        }

        protected override void addRows()
        {
            addTextRow("Pattern 1", false);
            // Row 0 starts as pattern 0 at time 0, which is also how fillGrid shows an empty
            // schedule.
            grid.Rows[0].Cells[0].Value = "Free";
            grid.Rows[0].Cells[1].Value = "0";
            addTextRow("Pattern 2", false);
            addTextRow("Pattern 3", false);
            addTextRow("Pattern 4", false);
            addTextRow("Pattern 5", false);
            addTextRow("Pattern 6", false);
            addTextRow("Pattern 7", false);
            addTextRow("Pattern 8", false);
        }

        protected override void grid_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            // Headers of all columns but the first get a vertical white-to-button-face gradient;
            // setting Handled keeps the grid from painting over it.
            if (e.RowIndex == -1 && e.ColumnIndex > 0)
            {
                //Do your customized column header painting here

                Brush gdnBrush;
                gdnBrush = new LinearGradientBrush(e.CellBounds,
                Color.White, SystemColors.ButtonFace,
                 LinearGradientMode.Vertical);
                e.Graphics.FillRectangle(gdnBrush, e.CellBounds);
                gdnBrush.Dispose();

                //Must call paint to show the content and border
                e.Paint(e.CellBounds, DataGridViewPaintParts.Border |
                                      DataGridViewPaintParts.ContentForeground);

                //mark event handled
                e.Handled = true;

            }
            else if (e.RowIndex > -1 && e.ColumnIndex == 0)
            {
                // A pattern cell whose state is exactly displayed, selected and visible is left to
                // the grid's own painting, so the selection shows; any other state, including one
                // with extra flags, gets the gradient.
                if (e.State == (DataGridViewElementStates.Displayed | DataGridViewElementStates.Selected | DataGridViewElementStates.Visible))
                    return;

                //Do your customized column header painting here
                Brush gdnBrush;
                gdnBrush = new LinearGradientBrush(e.CellBounds,
                Color.White, SystemColors.ButtonFace,
                 LinearGradientMode.Horizontal);
                e.Graphics.FillRectangle(gdnBrush, e.CellBounds);
                gdnBrush.Dispose();

                //Must call paint to show the content and border
                e.Paint(e.CellBounds, DataGridViewPaintParts.Border |
                                      DataGridViewPaintParts.ContentForeground);

                //mark event handled
                e.Handled = true;
            }
            else if (e.RowIndex == -1 && e.ColumnIndex == 0)
            {
                //Do your customized column header painting here

                Brush gdnBrush;
                // The first column's header gets a diagonal gradient. Start-time cells fall
                // through all three cases and paint as usual.
                gdnBrush = new LinearGradientBrush(e.CellBounds,
                Color.White, SystemColors.ButtonFace,
                 LinearGradientMode.ForwardDiagonal);
                e.Graphics.FillRectangle(gdnBrush, e.CellBounds);
                gdnBrush.Dispose();

                //Must call paint to show the content and border
                e.Paint(e.CellBounds, DataGridViewPaintParts.Border |
                                      DataGridViewPaintParts.ContentForeground);

                //mark event handled
                e.Handled = true;
            }
        }

        public override void updateSG(int index, int SG)
        {
        }

        protected void UpdateScheduledPatterns()
        {
            int val = 0;
            string PatternVal = "";
            int count = grid.Rows.Count;
            scheduledPatterns.Clear();

            for (int i = 0; i < count; i++)
            {
                getCell(i, 0, ref PatternVal);
                // Only one-character text counts, so "Free" and "" are skipped and "1" to "8" are
                // parsed; rows "Free", "3", "", "3" give the list {3}.
                if (PatternVal == null || PatternVal.Length > 1 || PatternVal.Length == 0)
                    continue;

                getCell(i, 0, ref val);
                if (!scheduledPatterns.Contains(val))
                {
                    scheduledPatterns.Add(val);
                }
            }
        }

        /// <summary>
        /// Reads the list as UpdateScheduledPatterns last rebuilt it, not the stored schedule.
        /// </summary>
        public bool ScheduleContainsPattern(int pNum)
        {
            return scheduledPatterns.Contains(pNum);
        }


        protected override void validateCell(int row, int col, DataGridViewExt gr)
        {
            // Out-of-range indices leave both the cell and the schedule unchanged.
            if (row < 0 || row >= gr.Rows.Count || col < 0 || col >= gr.Columns.Count)
                return;
            string val = "";
            switch (col)
            {
                case 0:
                    // Update the Scheduled Patterns list
                    UpdateScheduledPatterns();
                    break;
                case 1:
                    double d = 0;
                    getCell(row, col, ref d);
                    int m_val = getIntValue(d, Int32.MaxValue);
                    // A non-zero time shows as its number. Zero shows as "0" only when the pattern
                    // cell has text, and otherwise the cell is blanked, as fillGrid does. In every
                    // case Schedule[1, row] takes m_val.
                    if (m_val != 0)
                    {
                        val = "" + m_val;
                    }
                    else if (grid.Rows[row].Cells[col-1].Value != null && grid.Rows[row].Cells[col-1].Value.ToString() != "")
                    {
                        val = "" + m_val;
                    }
                    Schedule[col, row] = m_val;
                    break;
                default:
                    break;
            }

            // Only cells whose runtime type is exactly DataGridViewTextBoxCell and whose value is
            // not null are rewritten, as with the start-time column's text cells; a cell of a
            // derived type is left alone.
            if (
                gr.Rows[row].Cells[col].GetType() == typeof(DataGridViewTextBoxCell) &&
                gr.Rows[row].Cells[col].Value != null &&
                val != gr.Rows[row].Cells[col].Value.ToString()
               )
                gr.Rows[row].Cells[col].Value = val;

            // The tag names this method and cell for the warning and error checks that follow.
            string warningInfo = "PatternSchedule::validateCell(" + row + ", " + col + ")";
            GUI.MessageContainer.WarningsList.CheckForAnyWarnings(warningInfo);
            GUI.MessageContainer.ErrorsList.CheckForAnyErrors(warningInfo);
        }

        public override void clear()
        {
            // When locked is already set, the grid is not cleared here. vars is cleared either
            // way, and bVars is not touched.
            if (!locked)
            {
                Lock();
                clear(grid);
                UnLock();
            }
            vars.clear();
        }
        public override void revert()
        {
            // Only vars is restored; the grid is not refilled here.
            vars.Copy( bVars );
        }

        public override string GetStoredValueAsString(int row, int col, bool ver)
        {
            // ver true reads the working values and false reads the saved copy; note that Schedule
            // is indexed [col, row].
            return ConvertValToString((ver ? vars : bVars).Schedule[col, row]);
        }

        protected override void grid_CellUpdate(int rowIndex, int colIndex)
        {
            // Runs only after grid_CellEndEdit has set isScheduledForUpdate and copied the list
            // into sgListCopy. The finally clears the flag, so each edit is applied at most once,
            // even when an exception is swallowed.
            if (isScheduledForUpdate)
            {
                try
                {
                    if (rowIndex >= 0 && colIndex >= 0 && rowIndex < grid.Rows.Count && colIndex < grid.Columns.Count)
                    {
                        // Only pattern cells take the snapshot selection. The chosen text is then
                        // stored as in writeToFile, with "Free" or "" stored as 0.
                        if (grid.Rows[rowIndex].Cells[colIndex].GetType() == typeof(ExtendedDGVCell))
                        {
                            ((ExtendedDGVCell)grid.Rows[rowIndex].Cells[colIndex]).SetSelected(sgListCopy.SelectedItems, sgListCopy.Items);

                            String tmpS = "";
                            getCell(rowIndex, colIndex, ref tmpS);
                            if (tmpS == "Free" || tmpS == "")
                                Schedule[colIndex, rowIndex] = 0;
                            else
                                getCell(rowIndex, colIndex, ref Schedule[colIndex, rowIndex]);
                        }
                        // sgList's selection is cleared for every in-range cell, whether or not it
                        // is a pattern cell.
                        sgList.SelectedItems.Clear();
                    }
                    return;
                }
                catch
                {
                    return;
                }
                finally
                {
                    isScheduledForUpdate = false;
                    string warningInfo = tableName + "::grid_CellUpdate(" + rowIndex + ", " + colIndex + ")";
                    GUI.MessageContainer.WarningsList.CheckForAnyWarnings(warningInfo);
                    GUI.MessageContainer.ErrorsList.CheckForAnyErrors(warningInfo);
                }
            }
        }//grid_CellUpdate()

        protected override void grid_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            // While locked is set, the edit is not recorded and sgList is left as it is.
            if (locked)
                return;
            try
            {
                if (e.RowIndex >= 0 && e.ColumnIndex >= 0 &&
                    e.RowIndex < grid.Rows.Count && e.ColumnIndex < grid.Columns.Count)
                {
                    // The base handling runs before Lock. The steps after it record the cell as
                    // updRow and updCol and copy the list's items, selection mode and selection
                    // into sgListCopy for grid_CellUpdate.
                    base.grid_CellEndEdit(sender, e);

                    Lock();

                    isScheduledForUpdate = true;
                    updRow = e.RowIndex;
                    updCol = e.ColumnIndex;
                    sgListCopy.Items.Clear();
                    sgListCopy.SelectionMode = sgList.SelectionMode;
                    for (int i = 0; i < sgList.Items.Count; ++i) {
                        sgListCopy.Items.Add(sgList.Items[i]);
                    }
                    sgListCopy.SelectedItems.Clear();
                    for (int i = 0; i < sgList.SelectedItems.Count; ++i)
                        sgListCopy.SelectedItems.Add(sgList.SelectedItems[i]);
                }
            }
            catch
            {
            }
            finally
            {
                // lastLoc keeps the row in X and the column in Y. sgList is hidden whether or not
                // the edit was recorded.
                lastLoc = new Point(e.RowIndex, e.ColumnIndex);
                sgList.Visible = false;
                UnLock();
            }
        }
    }
}
