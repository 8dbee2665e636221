using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;

namespace RenreTor
{
    public partial class DropDownNodeTable: NodeTable
    {
        /// <summary>
        /// Pop-up list shown over the current list cell; it lives in the panel, not the grid, so
        /// its location is in panel coordinates (see checkListPos).
        /// </summary>
        protected ListBoxExt sgList = new ListBoxExt();
        /// <summary>
        /// Snapshot of sgList's items and picks taken in grid_CellEndEdit; grid_CellUpdate applies
        /// this copy, not sgList, because by then sgList may already be refilled for the next cell.
        /// </summary>
        protected ListBoxExt sgListCopy = new ListBoxExt();
        /// <summary>
        /// Last cell entered or ended, stored with X as the row and Y as the column, the reverse of
        /// the usual x/y; (-1, -1) means none yet.
        /// </summary>
        protected Point lastLoc = new Point(-1, -1);
        /// <summary>
        /// Set when grid_CellEnter opens the list and cleared by the next grid_CellClick, so the
        /// click that opened the list does not also close it, while a second click on the same cell
        /// does.
        /// </summary>
        protected bool entering = true;
        /// <summary>
        /// The first CellEnter is only recorded and opens no list, so a grid gaining its initial
        /// current cell does not pop up a list.
        /// </summary>
        // Mono: DataGridViewExt passes on no enter of the initial current cell, so none is skipped.
        protected bool firstEnter = false;
        protected int minColWidth = 38;

        public DropDownNodeTable(Panel p, RBCGUI parent)
            : base(p, parent)
        {
            ddMenu = new DropDownMenu();
            mSelf = this;
        }

        /// <summary>
        /// Fills the list from the 16 sgNums slots: a positive slot is listed as its number, a -1
        /// slot as "D" plus its 1-based slot, and any other slot is left out. Example: sgNums
        /// starting {5, -1, 0, 9} gives the items "5", "D2", "9".
        /// </summary>
        protected virtual void setListBox(string rowHeader, int colIdx)
        {
            sgList.Items.Clear();
            sgList.SelectionMode = SelectionMode.MultiExtended;

            for (int i = 0; i < 16; i++)
            {
                if (sgNums[i] > 0)
                {
                    sgList.Items.Add("" + sgNums[i]);
                }
                else if (sgNums[i] == -1)
                {
                    sgList.Items.Add("D" + (i + 1));
                }
            }
            sgList.CollectionMap = sgNums;
        }

        /// <summary>
        /// Return sends focus back to the grid, which fires listBox_OnLostFocus and commits the
        /// picks; Backspace or Delete first clears every pick, so that commit leaves the cell with
        /// none.
        /// </summary>
        protected virtual void sgList_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                currentGrid.Focus();
            }
            if (e.KeyCode == Keys.Back || e.KeyCode == Keys.Delete)
            {
                sgList.ClearSelected();
                currentGrid.Focus();
            }
        }

        /// <summary>
        /// A double-click commits the same way, by moving focus back to the grid.
        /// </summary>
        protected virtual void sgList_DoubleClick(object sender, EventArgs e)
        {
            currentGrid.Focus();
        }

        /// <summary>
        /// In single-select mode one click is a complete pick, so it commits at once; in
        /// multi-select mode clicks keep adding picks until focus leaves the list.
        /// </summary>
        protected virtual void sgList_Click(object sender, EventArgs e)
        {
            if (sgList.SelectionMode == SelectionMode.One)
            {
                currentGrid.Focus();
            }
        }

        /// <summary>
        /// Wires the list's click, key and focus events to this table and adds it, hidden, to the
        /// panel; a subclass constructor calls this so the list can appear over its grid.
        /// </summary>
        protected virtual void setupListBox(Panel p, ListBoxExt sgList)
        {
            sgList.Visible = false;
            sgList.Click += new System.EventHandler(sgList_Click);
            sgList.DoubleClick += new System.EventHandler(sgList_DoubleClick);
            sgList.KeyDown += new KeyEventHandler(sgList_KeyDown);
            sgList.OnLostFocusExt += new System.EventHandler(this.listBox_OnLostFocus);
            sgList.OnLeaveExt += new System.EventHandler(this.listBox_OnLeave);
            sgList.OnGotFocusExt += new System.EventHandler(this.listBox_OnGotFocus);
            sgList.SelectionMode = SelectionMode.MultiExtended;
            p.Controls.Add(sgList);
        }

        /// <summary>
        /// Commits the open list: the simulated CellEndEdit on the grid's current cell snapshots
        /// the picks and schedules the update, and only after that can grid_CellUpdate apply them,
        /// since it returns at once unless isScheduledForUpdate is set.
        /// </summary>
        protected virtual void listBox_OnLostFocus(object sender, EventArgs e)
        {
            currentGrid.Focus();
            grid_CellEndEdit(currentGrid, new DataGridViewCellEventArgs(currentGrid.CurrentCell.ColumnIndex, currentGrid.CurrentCell.RowIndex)); 
            grid_CellUpdate(updRow, updCol);
        }

        protected virtual void listBox_OnLeave(object sender, EventArgs e)
        {
        }

        protected virtual void listBox_OnGotFocus(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Applies the pending snapshot in sgListCopy to the cell at rowIndex/colIndex, then
        /// empties sgList's picks. Does nothing unless grid_CellEndEdit scheduled an update; the
        /// finally block clears that flag, so one snapshot is applied at most once, and then checks
        /// the message lists for warnings and errors under this location.
        /// </summary>
        protected virtual void grid_CellUpdate(int rowIndex, int colIndex)
        {
            if (!isScheduledForUpdate)
                return;

            // Restores the autosizing that grid_CellEnter switched off while the list was open.
            currentGrid.Columns[colIndex].AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCellsExceptHeader;

            try
            {
                if (rowIndex < 0 || colIndex < 0 || rowIndex >= grid.Rows.Count || colIndex >= grid.Columns.Count)
                    return;

                // Only list cells take the snapshot; for other cells only the list's picks are
                // cleared.
                if (grid.Rows[rowIndex].Cells[colIndex].GetType() == typeof(ExtendedDGVCell))
                {
                    (((ExtendedDGVCell)grid.Rows[rowIndex].Cells[colIndex])).SetSelected(sgListCopy.SelectedItems, sgListCopy.Items);
                }
                sgList.SelectedItems.Clear();
            }
            catch (Exception e)
            {
            }
            finally
            {
                isScheduledForUpdate = false;
                string location = tableName + "::grid_CellUpdate(" + rowIndex + ", " + colIndex + ")";
                GUI.MessageContainer.WarningsList.CheckForAnyWarnings(location);
                GUI.MessageContainer.ErrorsList.CheckForAnyErrors(location);
            }
        }

        /// <summary>
        /// Copies srcVal into column colIdx and every selected cell of row rowIdx. Cells already
        /// equal to srcVal are skipped, as are cells where both values are null. A changed cell
        /// other than colIdx is validated and resized; colIdx itself is validated only when one of
        /// the two values was null. isCopyingCell makes any nested call during the loop return at
        /// once. Example: cells {"3", null, "3"}, cells 1 and 2 selected, colIdx 0, srcVal "3":
        /// cells 0 and 2 are equal and skipped, cell 1 gets "3" and is validated.
        /// </summary>
        protected override void setMultipleCells(int rowIdx, int colIdx, object srcVal, DataGridViewExt gr)
        {
            if (rowIdx < 0 || rowIdx >= gr.RowCount || isCopyingCell) { return; }
            isCopyingCell = true;
            for (int iCol = 0; iCol < gr.ColumnCount; iCol++)
            {
                if (gr.Rows[rowIdx].Cells[iCol].Selected || iCol == colIdx)
                {
                    object trgVal = gr.Rows[rowIdx].Cells[iCol].Value;
                    if (trgVal != null || srcVal != null)
                    {
                        if (trgVal != null && srcVal != null)
                        {
                            if (!trgVal.Equals(srcVal))
                            {
                                gr.Rows[rowIdx].Cells[iCol].Value = srcVal;
                                if (iCol != colIdx)
                                {
                                    validateCell(rowIdx, iCol, gr);
                                    gr.Columns[iCol].AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCellsExceptHeader;
                                }
                            }
                        }
                        else
                        {
                            gr.Rows[rowIdx].Cells[iCol].Value = srcVal;
                            validateCell(rowIdx, iCol, gr);
                            gr.Columns[iCol].AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCellsExceptHeader;
                        }
                    }
                }
            }
            isCopyingCell = false;
        }

        /// <summary>
        /// The list is placed against the cell's display rectangle, so scrolling hides it rather
        /// than leave it over the wrong cell.
        /// </summary>
        protected virtual void grid_Scroll(object sender, ScrollEventArgs e)
        {
            grid.Refresh();
            currentGrid = grid;
            sgList.Visible = false;
        }

        public override void grid_cleanup()
        {
            sgList.Hide();
        }

        /// <summary>
        /// Opens the list when a list cell becomes current. The column's width is frozen by turning
        /// autosizing off at its current width, so blanking the cell does not shrink it. If another
        /// table was current its updateGrid runs first; if none was, this table becomes current and
        /// gets grid_OnGotFocus. Re-entering the lastLoc cell, a row without a header or a non-list
        /// cell opens nothing, and a non-list cell also hides the list. The finally block records
        /// the cell in lastLoc and unlocks, also after those early returns.
        /// </summary>
        protected virtual void grid_CellEnter(object sender, DataGridViewCellEventArgs e)
        {
            // While locked this table is changing the grid itself, so no list opens.
            if (locked)
                return;
            if (firstEnter)
            {
                firstEnter = false;
                lastLoc = new Point(e.RowIndex, e.ColumnIndex);
                return;
            }
            try
            {
                Lock();
                int val = currentGrid.Columns[e.ColumnIndex].Width;
                currentGrid.Columns[e.ColumnIndex].AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
                currentGrid.Columns[e.ColumnIndex].Width = val;
                if (GUI.CurrentTable == null)
                {
                    GUI.CurrentTable = this;
                    this.grid_OnGotFocus(sender, new EventArgs());
                }
                else if(GUI.CurrentTable != this)
                {
                    GUI.CurrentTable.updateGrid(sender, new EventArgs());
                }
                if (lastLoc.Equals(new Point(e.RowIndex, e.ColumnIndex)))
                {
                    return;
                }
                
                if (grid.Rows[e.RowIndex].Cells[e.ColumnIndex].GetType() == typeof(ExtendedDGVCell))
                {
                    if (grid.Rows[e.RowIndex].HeaderCell.Value == null)
                    {
                        return;
                    }
                    entering = true;
                    sgList.Width = listBoxWidth;
                    setListBox(grid.Rows[e.RowIndex].HeaderCell.Value.ToString(), e.ColumnIndex);
                    // The cell's stored picks are read before the list is filled and shown, then
                    // re-selected after Focus, so the list opens with them marked.
                    List<object> selectedVals = ((ExtendedDGVCell)grid.Rows[e.RowIndex].Cells[e.ColumnIndex]).GetSelected();
                    sgList.SelectedItems.Clear();
                    sgList.Location = checkListPos(e, sgList, (DataGridViewExt)sender);

                    sgList.Visible = true;
                    sgList.BringToFront();
                    sgList.Focus();

                    if (selectedVals.Count > 0)
                    {
                        foreach (object selectedVal in selectedVals)
                        {
                            sgList.SelectedItems.Add(selectedVal);
                        }
                    }
                    // The cell text stays blank while the list is open; grid_CellUpdate later
                    // stores the new picks through SetSelected.
                    currentGrid.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = "";
                }
                else
                {
                    sgList.Hide();
                }
            }
            catch
            {
            }
            finally
            {

                lastLoc = new Point(e.RowIndex, e.ColumnIndex);
                UnLock();
            }
        }

        /// <summary>
        /// Leaving the grid applies any pending snapshot.
        /// </summary>
        protected override void grid_OnLostFocus(object sender, EventArgs e)
        {
            grid_CellUpdate(updRow, updCol);
        }

        /// <summary>
        /// Ends a list edit. After the base handling it records the cell as updRow/updCol, sets
        /// isScheduledForUpdate and copies sgList's items and picks into sgListCopy, because the
        /// next grid_CellEnter refills sgList before the update may be applied. The finally block
        /// hides the list and moves lastLoc to this cell. It returns at once while locked.
        /// </summary>
        protected override void grid_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            if (locked)
                return;
            if(e.ColumnIndex>=0 && e.RowIndex>=0)
                currentGrid.Columns[e.ColumnIndex].AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCellsExceptHeader;
            try
            {
                if (e.RowIndex < 0 || e.ColumnIndex < 0 || e.RowIndex >= grid.Rows.Count || e.ColumnIndex >= grid.Columns.Count)
                    return;


                base.grid_CellEndEdit(sender, e);

                Lock();
                isScheduledForUpdate = true;

                updRow = e.RowIndex;
                updCol = e.ColumnIndex;

                // Items are copied before picks, since a pick can only be added for an item the
                // copy already holds.
                sgListCopy.Items.Clear();
                sgListCopy.SelectionMode = sgList.SelectionMode;
                for (int i = 0; i < sgList.Items.Count; i++)
                {
                    sgListCopy.Items.Add(sgList.Items[i]);
                }
                sgListCopy.SelectedItems.Clear();
                for (int i = 0; i < sgList.SelectedItems.Count; i++)
                {
                    sgListCopy.SelectedItems.Add(sgList.SelectedItems[i]);
                }
            }
            catch (Exception ex)
            {
            }
            finally
            {
                lastLoc = new Point(e.RowIndex, e.ColumnIndex);
                sgList.Visible = false;
                UnLock();
            }
        }

        /// <summary>
        /// Runs on a click, after grid_CellEnter. A click on any cell other than updRow/updCol
        /// first applies that pending update. A click on the cell whose list is already open closes
        /// the list, but the click that opened it does not, which entering marks.
        /// </summary>
        protected virtual void grid_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                if (e.RowIndex != updRow || e.ColumnIndex != updCol)
                {
                    grid_CellUpdate(updRow, updCol);
                }
                if (!entering && lastLoc.Equals(new Point(e.RowIndex, e.ColumnIndex)))
                {
                    sgList.Visible = false;
                }
                entering = false;
            }
            catch
            {
            }
        }


        /// <summary>
        /// lastLoc is passed as (column = Y, row = X) to match the argument order of
        /// DataGridViewCellEventArgs.
        /// </summary>
        public override void updateGrid()
        {
            // A list cell whose list has closed holds its pick already, and the closed list's
            // selection is cleared, so only an open list is stored again.
            if (sgList.Visible || lastLoc.X < 0 || lastLoc.Y < 0 || lastLoc.X >= grid.RowCount || lastLoc.Y >= grid.ColumnCount
                || grid.Rows[lastLoc.X].Cells[lastLoc.Y].GetType() != typeof(ExtendedDGVCell))
                grid_CellEndEdit(grid, new DataGridViewCellEventArgs(lastLoc.Y, lastLoc.X));
            // Whether or not the edit was ended just above, any pending snapshot is applied.
            grid_CellUpdate(updRow, updCol);
        }
        
        /// <summary>
        /// Places the list below the cell's left edge, in panel coordinates, by adding the grid's
        /// location. If it would pass the panel's right edge it moves left by one cell width; if it
        /// would pass the bottom it goes above the cell. Example: cell X 100, width 40, Top 100,
        /// Bottom 120, grid at (10, 20), list 120 by 80, panel 200 by 150: X 110 overflows (230
        /// &gt; 200) and becomes 70; Y 140 overflows (220 &gt; 150) and becomes 20 + 100 - 80 = 40.
        /// </summary>
        protected virtual Point checkListPos(DataGridViewCellEventArgs e,ListBox sgList, DataGridViewExt sender)
        {
            Rectangle rect = sender.GetCellDisplayRectangle(e.ColumnIndex, e.RowIndex, false);
            int targX = rect.X + sender.Location.X;
            int targY = rect.Bottom + sender.Location.Y;
            if (targX + sgList.Width > parentPanel.Width)
            {
                targX = rect.X + sender.Location.X-rect.Width;
            }
            if (targY + sgList.Height > parentPanel.Height)
            {
                targY = sender.Location.Y + rect.Top-sgList.Height;
            }
            return new Point(targX, targY);
        }

        /// <summary>
        /// Returns the first of the cell's picks that names an sgNums value, as text, or "" if none
        /// does. A "Dn" pick resolves to sgNums[n - 1], a 0 there becomes -1, and a bad n is caught
        /// as -1. A negative result is skipped, so a D slot still holding -1, as when setListBox
        /// listed it, never matches. Example: picks {"D2", "7"} with sgNums {5, -1, 7}: D2 gives -1
        /// and is skipped, then "7" is found and returned.
        /// </summary>
        protected virtual string GetSGCellValue(int row, int col, DataGridViewExt g)
        {
            List<object> selected = ((ExtendedDGVCell)g.Rows[row].Cells[col]).GetSelected();
            foreach (object v in selected)
            {
                int val = 0;
                if (v.ToString().Length > 0)
                {
                    string valStr = v.ToString();
                    if (valStr.StartsWith("D"))
                    {
                        int.TryParse(valStr.Replace("D", ""), out val);
                        try
                        {
                            val = sgNums[val - 1] == 0 ? -1 : sgNums[val - 1];
                        }
                        catch
                        {
                            val = -1;
                        }
                    }
                    else
                        int.TryParse(valStr, out val);
                    if (val >= 0)
                        for (int j = 0; j < 16; j++)
                        {
                            if (val == sgNums[j])
                            {
                                return "" + sgNums[j];
                            }
                        }
                }
            }
            return "";
        }

        /// <summary>
        /// Turns the cell's picks into 16 flags, one per sgNums slot, resolving each pick as
        /// GetSGCellValue does and flagging only the first slot holding that value. Example: picks
        /// {"5", "9"} with sgNums {5, 7, 9, ...} set flags 0 and 2.
        /// </summary>
        protected virtual bool[] GetCellValue(int row, int col, DataGridViewExt g)
        {
            bool[] trueVals = new bool[16];
            List<object> selected = ((ExtendedDGVCell)g.Rows[row].Cells[col]).GetSelected();
            foreach (object v in selected)
            {
                int val = 0;
                if (v.ToString().Length > 0)
                {
                    string valStr = v.ToString();
                    if (valStr.StartsWith("D"))
                    {
                        int.TryParse(valStr.Replace("D", ""), out val);
                        try
                        {
                            val = sgNums[val - 1] == 0 ? -1 : sgNums[val - 1];
                        }
                        catch
                        {
                            val = -1;
                        }
                    }
                    else
                        int.TryParse(valStr, out val);
                    if (val >= 0)
                        for (int j = 0; j < 16; j++)
                        {
                            if (val == sgNums[j])
                            {
                                trueVals[j] = true;
                                break;
                            }
                        }
                }
            }
            return trueVals;
        }
        /// <summary>
        /// Same conversion as GetCellValue for cells 0 to columns - 1 of row param in currentGrid,
        /// one array per column; each of those cells must be an ExtendedDGVCell or the cast throws.
        /// </summary>
        protected virtual List<bool[]> GetValue(int param, int columns)
        {
            List<bool[]> trueVals = new List<bool[]>();
            for (int i = 0; i < columns; i++)
            {
                bool[] val = new bool[16];
                List<object> selected = ((ExtendedDGVCell)currentGrid.Rows[param].Cells[i]).GetSelected();
                foreach (object v in selected)
                {
                    int tmp = 0;
                    if (v.ToString().Length > 0)
                    {
                        string valStr = v.ToString();
                        if (valStr.StartsWith("D"))
                        {
                            int.TryParse(valStr.Replace("D", ""), out tmp);
                            try
                            {
                                tmp = sgNums[tmp - 1] == 0 ? -1 : sgNums[tmp - 1];
                            }
                            catch
                            {
                                tmp = -1;
                            }
                        }
                        else
                            int.TryParse(valStr, out tmp);
                        if (tmp >= 0)
                            for (int j = 0; j < 16; j++)
                            {
                                if (tmp == sgNums[j])
                                {
                                    val[j] = true;
                                    break;
                                }
                            }
                    }
                }
                trueVals.Add(val);
            }
            return trueVals;
        }

        /// <summary>
        /// GetCellValue's conversion, checked against pedsgNums instead of sgNums.
        /// </summary>
        protected virtual bool[] GetPedCellValue(int row, int col, DataGridViewExt g)
        {
            bool[] trueVals = new bool[16];
            List<object> selected = ((ExtendedDGVCell)g.Rows[row].Cells[col]).GetSelected();
            foreach (object v in selected)
            {
                int val = 0;
                if (v.ToString().Length > 0)
                {
                    string valStr = v.ToString();
                    if (valStr.StartsWith("D"))
                    {
                        int.TryParse(valStr.Replace("D", ""), out val);
                        try
                        {
                            val = pedsgNums[val - 1] == 0 ? -1 : pedsgNums[val - 1];
                        }
                        catch
                        {
                            val = -1;
                        }
                    }
                    else
                        int.TryParse(valStr, out val);
                    if (val >= 0)
                        for (int j = 0; j < 16; j++)
                        {
                            if (val == pedsgNums[j])
                            {
                                trueVals[j] = true;
                                break;
                            }
                        }
                }
            }
            return trueVals;
        }

        /// <summary>
        /// GetValue's per-column conversion, checked against pedsgNums.
        /// </summary>
        protected virtual List<bool[]> GetPedValue(int param, int columns)
        {
            List<bool[]> trueVals = new List<bool[]>();
            for (int i = 0; i < columns; i++)
            {
                bool[] val = new bool[16];
                List<object> selected = ((ExtendedDGVCell)currentGrid.Rows[param].Cells[i]).GetSelected();
                foreach (object v in selected)
                {
                    int tmp = 0;
                    if (v.ToString().Length > 0)
                    {
                        string valStr = v.ToString();
                        if (valStr.StartsWith("D"))
                        {
                            int.TryParse(valStr.Replace("D", ""), out tmp);
                            try
                            {
                                tmp = pedsgNums[tmp - 1] == 0 ? -1 : pedsgNums[tmp - 1];
                            }
                            catch
                            {
                                tmp = -1;
                            }
                        }
                        else
                            int.TryParse(valStr, out tmp);
                        if (tmp >= 0)
                            for (int j = 0; j < 16; j++)
                            {
                                if (tmp == pedsgNums[j])
                                {
                                    val[j] = true;
                                    break;
                                }
                            }
                    }
                }
                trueVals.Add(val);
            }
            return trueVals;
        }

        /// <summary>
        /// GetCellValue's conversion, checked against overlapNums.
        /// </summary>
        protected virtual bool[] GetOVLCellValue(int row, int col, DataGridViewExt g)
        {
            bool[] trueVals = new bool[16];
            List<object> selected = ((ExtendedDGVCell)g.Rows[row].Cells[col]).GetSelected();
            foreach (object v in selected)
            {
                int val = 0;
                if (v.ToString().Length > 0)
                {
                    string valStr = v.ToString();
                    if (valStr.StartsWith("D"))
                    {
                        int.TryParse(valStr.Replace("D", ""), out val);
                        try
                        {
                            val = overlapNums[val - 1] == 0 ? -1 : overlapNums[val - 1];
                        }
                        catch
                        {
                            val = -1;
                        }
                    }
                    else
                        int.TryParse(valStr, out val);
                    if (val >= 0)
                        for (int j = 0; j < 16; j++)
                        {
                            if (val == overlapNums[j])
                            {
                                trueVals[j] = true;
                                break;
                            }
                        }
                }
            }
            return trueVals;
        }

        /// <summary>
        /// GetValue's per-column conversion, checked against overlapNums.
        /// </summary>
        protected virtual List<bool[]> GetOVLValue(int param, int columns)
        {
            List<bool[]> trueVals = new List<bool[]>();
            for (int i = 0; i < columns; i++)
            {
                bool[] val = new bool[16];
                List<object> selected = ((ExtendedDGVCell)currentGrid.Rows[param].Cells[i]).GetSelected();
                foreach (object v in selected)
                {
                    int tmp = 0;
                    if (v.ToString().Length > 0)
                    {
                        string valStr = v.ToString();
                        if (valStr.StartsWith("D"))
                        {
                            int.TryParse(valStr.Replace("D", ""), out tmp);
                            try
                            {
                                tmp = overlapNums[tmp - 1] == 0 ? -1 : overlapNums[tmp - 1];
                            }
                            catch
                            {
                                tmp = -1;
                            }
                        }
                        else
                            int.TryParse(valStr, out tmp);
                        if (tmp >= 0)
                            for (int j = 0; j < 16; j++)
                            {
                                if (tmp == overlapNums[j])
                                {
                                    val[j] = true;
                                    break;
                                }
                            }
                    }
                }
                trueVals.Add(val);
            }
            return trueVals;
        }



        /// <summary>
        /// Inverse of GetValue: for each of the first columns cells of row param, writes the sgNums
        /// values of the set flags, in slot order, joined by commas. Example: flags 0 and 2 with
        /// sgNums {5, 7, 9} give "5,9"; no flags give "". setValues needs at least columns arrays
        /// of 16 flags.
        /// </summary>
        protected virtual void setValue(int param, List<bool[]> setValues, int columns)
        {
            for (int i = 0; i < columns; i++)
            {
                string strVal = "";
                List<int> trues = new List<int>();

                for (int j = 0; j < 16; j++)
                {
                    if (setValues[i][j] == true)
                    {
                        trues.Add(j);
                    }
                }


                for (int j = 0; j < trues.Count; j++)
                {
                    if (j == trues.Count - 1)
                    {
                        strVal += sgNums[trues[j]];
                    }
                    else
                    {
                        strVal += sgNums[trues[j]] + ",";
                    }
                }
                
                currentGrid.Rows[param].Cells[i].Value = strVal; 
            }
        }
        /// <summary>
        /// setValue's conversion, with pedsgNums supplying the written values.
        /// </summary>
        protected virtual void setPedValue(int param, List<bool[]> setValues, int columns)
        {
            for (int i = 0; i < columns; i++)
            {
                string strVal = "";
                List<int> trues = new List<int>();

                for (int j = 0; j < 16; j++)
                {
                    if (setValues[i][j] == true)
                    {
                        trues.Add(j);
                    }
                }


                for (int j = 0; j < trues.Count; j++)
                {
                    if (j == trues.Count - 1)
                    {
                        strVal += pedsgNums[trues[j]];
                    }
                    else
                    {
                        strVal += pedsgNums[trues[j]] + ",";
                    }
                }

                currentGrid.Rows[param].Cells[i].Value = strVal;
            }
        }

        /// <summary>
        /// setValue's conversion, with overlapNums supplying the written values.
        /// </summary>
        protected virtual void setOVLValue(int param, List<bool[]> setValues, int columns)
        {
            for (int i = 0; i < columns; i++)
            {
                string strVal = "";
                List<int> trues = new List<int>();

                for (int j = 0; j < 16; j++)
                {
                    if (setValues[i][j] == true)
                    {
                        trues.Add(j);
                    }
                }


                for (int j = 0; j < trues.Count; j++)
                {
                    if (j == trues.Count - 1)
                    {
                        strVal += overlapNums[trues[j]];
                    }
                    else
                    {
                        strVal += overlapNums[trues[j]] + ",";
                    }
                }

                currentGrid.Rows[param].Cells[i].Value = strVal;
            }
        }
    }
}
