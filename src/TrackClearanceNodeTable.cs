/*
 * Edits two track-clearance tables, each a grid with one column per preempt and rows for a
 * clearance value and for vehicle, pedestrian and overlap signal-group permits, backed by one
 * VarsTrackClearance. Loading reads vars, fillGrid pushes them into both grids and bVars takes a
 * snapshot; cell edits flow through the CellUpdate handlers and validateCell back into vars.
 * Writing pulls every cell back into vars before writing and snapshotting again, and revert
 * restores the snapshot and refills the grids. Only four preempt columns show at first; the extend
 * button widens both grids.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

namespace RenreTor
{
    public class TrackClearanceNodeTable:DualNodeTable
    {
        public int[] TrackClearance1
        {
            get { return vars.TrackClearance1; }
            set { vars.TrackClearance1 = value; }
        }

        public List<bool[]> TC1VehPermit
        {
            get { return vars.TC1VehPermit; }
            set { vars.TC1VehPermit = value; }
        }

        public List<bool[]> TC1PedPermit
        {
            get { return vars.TC1PedPermit; }
            set { vars.TC1PedPermit = value; }
        }

        public List<bool[]> TC1OvlPermit
        {
            get { return vars.TC1OvlPermit; }
            set { vars.TC1OvlPermit = value; }
        }

        public int[] TrackClearance2
        {
            get { return vars.TrackClearance2; }
            set { vars.TrackClearance2 = value; }
        }

        public List<bool[]> TC2VehPermit
        {
            get { return vars.TC2VehPermit; }
            set { vars.TC2VehPermit = value; }
        }

        public List<bool[]> TC2PedPermit
        {
            get { return vars.TC2PedPermit; }
            set { vars.TC2PedPermit = value; }
        }

        public List<bool[]> TC2OvlPermit
        {
            get { return vars.TC2OvlPermit; }
            set { vars.TC2OvlPermit = value; }
        }


        public int PreemptSize
        {
            get { return vars.PreemptSize; }
        }

        /// <summary>
        /// Shared by addColumns and addColumns2: each call fills it with new columns, so
        /// PreemptSize must not exceed 10, and afterwards it holds only the columns added last.
        /// </summary>
        private ExtendedDGVColumn[] preempts = new ExtendedDGVColumn[10];
        private int[] preemptNums = new int[16];

        /// <summary>
        /// Current values; every public property above reads and replaces the arrays and lists held
        /// here.
        /// </summary>
        private VarsTrackClearance vars = new VarsTrackClearance();
        /// <summary>
        /// Snapshot of vars taken on load and write; revert copies it back, and GetStoredValueAsString reads
        /// it when ver is false.
        /// </summary>
        private VarsTrackClearance bVars = new VarsTrackClearance();

        public TrackClearanceNodeTable(Panel p, RBCGUI mParent)
            : base(p, mParent)
        {
            setupListBox(p, sgList);
            setupListBox(p, sgList2);
            editGridSetup();

            setupDG2(p);
            p.Controls.Add(gridLabel2);
            labelSize.Width += 10;

            gridLabel.Text = "Track Clearance 1";
            gridLabel2.Text = "Track Clearance 2";
            grid.Name = "preemptGrid1";
            grid2.Name = "preemptGrid2";
            grid.TopLeftHeaderCell.Value = "Preempt Number";
            grid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells;
            grid2.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells;

            // Grid2 gets its own click, enter, scroll and value-changed handlers plus focus, leave
            // and double-click events; fillGrid detaches the value-changed one while it writes
            // cells.
            grid.CellClick += new DataGridViewCellEventHandler(grid_CellClick);
            grid.CellEnter += new DataGridViewCellEventHandler(grid_CellEnter);
            grid.Scroll += new ScrollEventHandler(grid_Scroll);

            grid2.OnLostFocusExt += new EventHandler(grid_OnLostFocus);
            grid2.OnGotFocusExt += new EventHandler(grid_OnGotFocus);
            grid2.OnLeaveExt += new EventHandler(grid_OnLeave);
            grid2.OnMouseDoubleClickExt += new MouseEventHandler(grid_OnMouseDoubleClick);
            grid2.CellClick += new DataGridViewCellEventHandler(grid2_CellClick);
            grid2.CellEnter += new DataGridViewCellEventHandler(grid2_CellEnter);
            grid2.CellValueChanged += new DataGridViewCellEventHandler(grid2_CellEndEdit);
            grid2.Scroll += new ScrollEventHandler(grid2_Scroll);

            extendButton = new Button();
            extendButton.Name = "extendButton_TrackClearance";
            // Column indexes 0 to 3 are visible, so four preempts show until the grids are
            // extended; addColumns hides any column whose index exceeds this.
            lastColumnDisplayed = 3;
            currLastColDisplayed = 3;
            extendButton.Image = Image.FromStream(
                System.Reflection.Assembly.GetExecutingAssembly().
                GetManifestResourceStream("RenreTor.Graphics.expandplus.ico")
                );
            extendButton.Click += new EventHandler(extendButton_Click);
            // Sits panelWidth to the right of the first grid's left edge and matches its height.
            extendButton.Location = new Point(grid.Location.X + panelWidth, grid.Location.Y);
            extendButton.Size = new Size(20, grid.Height);
            extendButton.Visible = false;
            // Removes an earlier control with the same name, compared without case, so building
            // the table again on the same panel leaves one extend button; only the last such
            // control found is removed.
            for (int i = p.Controls.Count - 1; i >= 0; i--)
            {
                if (p.Controls[i].Name.Equals(extendButton.Name, StringComparison.CurrentCultureIgnoreCase))
                {
                    p.Controls.RemoveAt(i);
                    break;
                }
            }
            p.Controls.Add(extendButton);
        }

        /// <summary>
        /// Fills a list box with the signal groups that match the row: pedestrian rows use
        /// pedsgNums, overlap rows overlapNums, every other row sgNums. A positive entry shows its
        /// number, -1 shows D with its 1-based slot, and any other value is skipped; for example
        /// {3, -1, 0, ...} lists 3 and D2. CollectionMap keeps the source array so selected items
        /// can be tied back to it.
        /// </summary>
        protected override void setListBox(string rowHeader, ListBoxExt lb)
        {
            lb.Items.Clear();

            // Each branch below sets MultiExtended, so this single-select mode does not last.
            lb.SelectionMode = SelectionMode.One;

            int i;
            switch (rowHeader)
            {
                case "TC1 Ped SGs":
                case "TC2 Ped SGs":
                    lb.SelectionMode = SelectionMode.MultiExtended;
                    for (i = 0; i < 16; i++)
                    {
                        if (pedsgNums[i] > 0) lb.Items.Add(pedsgNums[i]+"");
                        else if (pedsgNums[i] == -1) lb.Items.Add("D" + (i + 1));
                    }
                    lb.CollectionMap = pedsgNums;
                    break;
                case "TC1 Ovl SGs":
                case "TC2 Ovl SGs":
                    lb.SelectionMode = SelectionMode.MultiExtended;
                    for (i = 0; i < 16; i++)
                    {
                        if (overlapNums[i] > 0) lb.Items.Add(overlapNums[i] + "");
                        else if (overlapNums[i] == -1) lb.Items.Add("D" + (i + 1));
                    }
                    lb.CollectionMap = overlapNums;
                    break;
                default:
                    lb.SelectionMode = SelectionMode.MultiExtended;
                    for (i = 0; i < 16; i++)
                    {
                        if (sgNums[i] > 0) lb.Items.Add(sgNums[i] + "");
                        else if (sgNums[i] == -1) lb.Items.Add("D" + (i + 1));
                    }
                    lb.CollectionMap = sgNums;
                    break;
            }
        }

        /// <summary>
        /// Builds PreemptSize columns headed 1, 2, 3 and so on for the first grid; columnsDisplayed
        /// rises by one per column whether or not it is visible.
        /// </summary>
        protected override void addColumns()
        {
            for (int i = 0; i < PreemptSize; i++)
            {
                preempts[i] = new ExtendedDGVColumn();

                preempts[i].HeaderText = (i + 1) + "";
                preempts[i].Name = "preempt" + (i + 1);
                preempts[i].SortMode = DataGridViewColumnSortMode.NotSortable;
                preempts[i].Width = 38;
                preempts[i].MinimumWidth = 38;
                preempts[i].Resizable = DataGridViewTriState.False;
                columnsDisplayed++;

                if (i > lastColumnDisplayed) preempts[i].Visible = false;
            }

            grid.Columns.AddRange(preempts);
        }

        /// <summary>
        /// Same as addColumns for the second grid, with names preempt21, preempt22 and so on; the
        /// new columns replace those addColumns stored in preempts.
        /// </summary>
        protected override void addColumns2()
        {
            for (int i = 0; i < PreemptSize; i++)
            {
                preempts[i] = new ExtendedDGVColumn();

                preempts[i].HeaderText = (i + 1) + "";
                preempts[i].Name = "preempt2" + (i + 1);
                preempts[i].SortMode = DataGridViewColumnSortMode.NotSortable;
                preempts[i].Width = 38;
                preempts[i].MinimumWidth = 38;
                preempts[i].Resizable = DataGridViewTriState.False;
                columnsDisplayed++;

                if (i > lastColumnDisplayed) preempts[i].Visible = false;
            }

            grid2.Columns.AddRange(preempts);
        }

        /// <summary>
        /// Row order sets the indexes used elsewhere: the CellUpdate handlers take rows 1, 2 and 3
        /// as vehicle, pedestrian and overlap permits.
        /// </summary>
        protected override void addRows()
        {
            addTextRow("Track Clearance 1", true);
            addTextRow("TC1 Veh SGs", false);
            addTextRow("TC1 Ped SGs", false);
            addTextRow("TC1 Ovl SGs", false);
        }

        protected override void addRows2()
        {
            addTextRow2("Track Clearance 2", true);
            addTextRow2("TC2 Veh SGs", false);
            addTextRow2("TC2 Ped SGs", false);
            addTextRow2("TC2 Ovl SGs", false);
        }

        /// <summary>
        /// Records the new signal group at index, then has every preempt cell in the vehicle row of
        /// both grids validate the change from the old group to the new one; index must be a valid
        /// slot of sgNums and both grids must already have their rows.
        /// </summary>
        public override void updateSG(int index, int SG)
        {
            int oldSG = sgNums[index];

            sgNums[index] = SG;

            for (int i = 0; i < PreemptSize; i++)
            {
                ((ExtendedDGVCell)grid.Rows[(int)TrackClearance1RowNames.TCVehSGs].Cells[i]).validate(oldSG, SG, index);
                ((ExtendedDGVCell)grid2.Rows[(int)TrackClearance2RowNames.TCVehSGs].Cells[i]).validate(oldSG, SG, index);
            }
        }

        /// <summary>
        /// Same as updateSG for the pedestrian rows and pedsgNums.
        /// </summary>
        public void updatePedSG(int index, int SG)
        {
            int oldSG = pedsgNums[index];

            pedsgNums[index] = SG;

            for (int i = 0; i < PreemptSize; i++)
            {
                ((ExtendedDGVCell)grid.Rows[(int)TrackClearance1RowNames.TCPedSGs].Cells[i]).validate(oldSG, SG, index);
                ((ExtendedDGVCell)grid2.Rows[(int)TrackClearance2RowNames.TCPedSGs].Cells[i]).validate(oldSG, SG, index);
            }
        }

        /// <summary>
        /// Same as updateSG for the overlap rows and overlapNums.
        /// </summary>
        public void updateOvlSG(int index, int SG)
        {
            int oldSG = overlapNums[index];

            overlapNums[index] = SG;

            for (int i = 0; i < PreemptSize; i++)
            {
                ((ExtendedDGVCell)grid.Rows[(int)TrackClearance1RowNames.TCOvlSGs].Cells[i]).validate(oldSG, SG, index);
                ((ExtendedDGVCell)grid2.Rows[(int)TrackClearance2RowNames.TCOvlSGs].Cells[i]).validate(oldSG, SG, index);
            }
        }

        /// <summary>
        /// Clearing first resets both grids, vars, bVars and the column layout; cancelling any open
        /// edit keeps a half-typed cell from being committed over the loaded values.
        /// </summary>
        public override void readFromFile(Reader reader)
        {
            clear();
            grid.CancelEdit();
            grid2.CancelEdit();

            vars.readFromFile(reader);
            fillGrid();
            // The snapshot is taken after the grids are filled, so revert returns to the values
            // just loaded.
            bVars.Copy(vars);
        }

        /// <summary>Writes the stored values into both grids, shown as validateCell and the cell updates show them.</summary>
        private void fillGrid()
        {
            Lock();
            // Lock does not stop grid2's CellValueChanged handler, so it is detached while filling.
            grid2.CellValueChanged -= new DataGridViewCellEventHandler(grid2_CellEndEdit);
            try
            {
                for (int i = 0; i < PreemptSize; i++)
                {
                    // A zero clearance shows as an empty cell; for example {5, 0} shows 5 and a
                    // blank.
                    grid.Rows[(int)TrackClearance1RowNames.TrackClearance].Cells[i].Value = (TrackClearance1[i] != 0) ? "" + TrackClearance1[i] : "";
                    grid2.Rows[(int)TrackClearance2RowNames.TrackClearance].Cells[i].Value = (TrackClearance2[i] != 0) ? "" + TrackClearance2[i] : "";
                }

                // A list left short by the file only fills its first columns; the rest stay empty.
                currentGrid = grid;
                // currentGrid, set just above, picks the grid these three calls fill.
                setValue((int)TrackClearance1RowNames.TCVehSGs, TC1VehPermit, Math.Min(TC1VehPermit.Count, PreemptSize));
                setPedValue((int)TrackClearance1RowNames.TCPedSGs, TC1PedPermit, Math.Min(TC1PedPermit.Count, PreemptSize));
                setOVLValue((int)TrackClearance1RowNames.TCOvlSGs, TC1OvlPermit, Math.Min(TC1OvlPermit.Count, PreemptSize));

                currentGrid = grid2;
                setValue((int)TrackClearance2RowNames.TCVehSGs, TC2VehPermit, Math.Min(TC2VehPermit.Count, PreemptSize));
                setPedValue((int)TrackClearance2RowNames.TCPedSGs, TC2PedPermit, Math.Min(TC2PedPermit.Count, PreemptSize));
                setOVLValue((int)TrackClearance2RowNames.TCOvlSGs, TC2OvlPermit, Math.Min(TC2OvlPermit.Count, PreemptSize));
            }
            finally
            {
                // Runs even if a fill throws, so currentGrid returns to the first grid, the
                // handler is attached once more and the lock is released.
                currentGrid = grid;
                grid2.CellValueChanged += new DataGridViewCellEventHandler(grid2_CellEndEdit);
                UnLock();
            }
        }

        public override bool writeToFile(Writer writer)
        {
            // If a later step throws, bVars still holds vars as they stood when the write began.
            bVars.Copy(vars);

            // Commits any open cell edit so the values read below include it.
            grid.EndEdit();
            grid2.EndEdit();

            for (int i = 0; i < PreemptSize; i++)
            {
                // Reads each clearance cell by reference straight into the arrays held by vars.
                getCell((int)TrackClearance1RowNames.TrackClearance, i, ref TrackClearance1[i], grid);
                getCell((int)TrackClearance2RowNames.TrackClearance, i, ref TrackClearance2[i], grid2);
            }

            currentGrid = grid;
            // The permit lists are rebuilt from the cells of the grid chosen by currentGrid, with
            // PreemptSize passed as the count, replacing the lists vars held.
            TC1VehPermit = GetValue((int)TrackClearance1RowNames.TCVehSGs, PreemptSize);
            TC1PedPermit = GetPedValue((int)TrackClearance1RowNames.TCPedSGs, PreemptSize);
            TC1OvlPermit = GetOVLValue((int)TrackClearance1RowNames.TCOvlSGs, PreemptSize);

            currentGrid = grid2;
            TC2VehPermit = GetValue((int)TrackClearance2RowNames.TCVehSGs, PreemptSize);
            TC2PedPermit = GetPedValue((int)TrackClearance2RowNames.TCPedSGs, PreemptSize);
            TC2OvlPermit = GetOVLValue((int)TrackClearance2RowNames.TCOvlSGs, PreemptSize);


            vars.writeToFile(writer);

            // Snapshot after writing, so a later revert returns to the saved values.
            bVars.Copy(vars);

            return true;
        }

        /// <summary>
        /// Writes vars as they stand, without reading the grids or updating bVars.
        /// </summary>
        public override bool writeDirectToFile(Writer writer)
        {
            vars.writeToFile(writer);
            return true;
        }

        /// <summary>
        /// Does nothing unless an update was scheduled; the finally block clears the flag on every
        /// path, so one schedule yields at most one update.
        /// </summary>
        protected override void grid_CellUpdate(int rowIndex, int colIndex)
        {
            if (!isScheduledForUpdate) return;
            try
            {
                if (rowIndex < 0 || colIndex < 0 || rowIndex >= grid.Rows.Count || colIndex >= grid.Columns.Count) return;
                // Cells of another type skip the selection step and go straight to validateCell.
                if (grid.Rows[rowIndex].Cells[colIndex].GetType() == typeof(ExtendedDGVCell))
                {
                    // Row 1 maps to vehicle, row 2 to pedestrian and row 3 to overlap permits; any
                    // other row matches no case. Every case copies the selection from sgListCopy
                    // into the cell, then reads the cell back into the matching list at colIndex.
                    // If that list is shorter, for example two entries with colIndex 3, the throw
                    // is swallowed by the catch and validateCell is skipped.
                    switch (rowIndex - 1)
                    {
                        case 0://veh SG permit
                            if (rowIndex >= 1 && rowIndex <= 4) ((ExtendedDGVCell)grid.Rows[rowIndex].Cells[colIndex]).
                                    SetSelected(sgListCopy.SelectedItems, sgListCopy.Items);
                            TC1VehPermit[colIndex] = GetCellValue(rowIndex, colIndex, grid);
                            break;
                        case 1://ped SG permit
                            if (rowIndex >= 1 && rowIndex <= 4) ((ExtendedDGVCell)grid.Rows[rowIndex].Cells[colIndex]).
                                    SetSelected(sgListCopy.SelectedItems, sgListCopy.Items);
                            TC1PedPermit[colIndex] = GetPedCellValue(rowIndex, colIndex, grid);
                            break;
                        case 2://ovl SG permit
                            if (rowIndex >= 1 && rowIndex <= 4) ((ExtendedDGVCell)grid.Rows[rowIndex].Cells[colIndex]).
                                    SetSelected(sgListCopy.SelectedItems, sgListCopy.Items);
                            TC1OvlPermit[colIndex] = GetOVLCellValue(rowIndex, colIndex, grid);
                            break;
                    }
                }
                validateCell(rowIndex, colIndex, grid);
                // Clears the list box selection once the edit has been applied.
                sgList.SelectedItems.Clear();
            }
            catch
            {
                return;
            }
            finally
            {
                isScheduledForUpdate = false;
            }
        }


        /// <summary>
        /// Same as grid_CellUpdate for the second grid, using sgListCopy2, sgList2 and the second
        /// set of permit lists.
        /// </summary>
        protected override void grid2_CellUpdate(int rowIndex, int colIndex)
        {
            if (!isScheduledForUpdate) return;
            try
            {
                if (rowIndex < 0 || colIndex < 0 || rowIndex >= grid2.Rows.Count || colIndex >= grid2.Columns.Count) return;
                if (grid2.Rows[rowIndex].Cells[colIndex].GetType() == typeof(ExtendedDGVCell))
                {
                    switch (rowIndex - 1)
                    {
                        case 0://veh SG permit
                            if (rowIndex >= 1 && rowIndex <= 4) ((ExtendedDGVCell)grid2.Rows[rowIndex].Cells[colIndex]).
                                    SetSelected(sgListCopy2.SelectedItems, sgListCopy2.Items);
                            TC2VehPermit[colIndex] = GetCellValue(rowIndex, colIndex, grid2);
                            break;
                        case 1://ped SG permit
                            if (rowIndex >= 1 && rowIndex <= 4) ((ExtendedDGVCell)grid2.Rows[rowIndex].Cells[colIndex]).
                                    SetSelected(sgListCopy2.SelectedItems, sgListCopy2.Items);
                            TC2PedPermit[colIndex] = GetPedCellValue(rowIndex, colIndex, grid2);
                            break;
                        case 2://ovl SG permit
                            if (rowIndex >= 1 && rowIndex <= 4) ((ExtendedDGVCell)grid2.Rows[rowIndex].Cells[colIndex]).
                                    SetSelected(sgListCopy2.SelectedItems, sgListCopy2.Items);
                            TC2OvlPermit[colIndex] = GetOVLCellValue(rowIndex, colIndex, grid2);
                            break;
                    }

                }
                validateCell(rowIndex, colIndex, grid2);
                sgList2.SelectedItems.Clear();
            }
            catch
            {
                return;
            }
            finally
            {
                isScheduledForUpdate = false;
            }
        }


        /// <summary>
        /// Before any painting, calls the extend handler until the shown column count catches up
        /// with lastColumnDisplayed; this only ends if each click raises currLastColDisplayed.
        /// </summary>
        protected override void grid2_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            while (currLastColDisplayed < lastColumnDisplayed) extendButton_Click(new object(), new EventArgs());

            // Column headers get a vertical white-to-button-face gradient, row headers a
            // horizontal one and the top-left corner a diagonal one; setting Handled stops the
            // default drawing, and each brush is disposed after filling.
            if (e.RowIndex == -1 && e.ColumnIndex > -1)
            {
                // A header whose state is exactly displayed, selected and visible is left to
                // default painting.
                if (e.State == (DataGridViewElementStates.Displayed | DataGridViewElementStates.Selected | DataGridViewElementStates.Visible))
                {
                    return;
                }

                Brush gridBrush =
                    new System.Drawing.Drawing2D.LinearGradientBrush(e.CellBounds,
                    Color.White, SystemColors.ButtonFace,
                    System.Drawing.Drawing2D.LinearGradientMode.Vertical);

                e.Graphics.FillRectangle(gridBrush, e.CellBounds);
                gridBrush.Dispose();

                e.Paint(e.CellBounds, DataGridViewPaintParts.ContentForeground | DataGridViewPaintParts.Border);
                e.Handled = true;
            }
            else if (e.RowIndex > -1 && e.ColumnIndex == -1)
            {
                if (e.State == (DataGridViewElementStates.Displayed | DataGridViewElementStates.Selected | DataGridViewElementStates.Visible))
                {
                    return;
                }

                Brush gridBrush = new System.Drawing.Drawing2D.LinearGradientBrush(
                    e.CellBounds,
                    Color.White, SystemColors.ButtonFace,
                    System.Drawing.Drawing2D.LinearGradientMode.Horizontal);
                e.Graphics.FillRectangle(gridBrush, e.CellBounds);
                gridBrush.Dispose();

                // Row headers also paint their content background.
                e.Paint(e.CellBounds, DataGridViewPaintParts.ContentForeground | DataGridViewPaintParts.Border
                     | DataGridViewPaintParts.ContentBackground);
                e.Handled = true;
            }
            else if (e.RowIndex == -1 && e.ColumnIndex == -1)
            {
                Brush gridBrush = new System.Drawing.Drawing2D.LinearGradientBrush(e.CellBounds,
                    Color.White, SystemColors.ButtonFace,
                    System.Drawing.Drawing2D.LinearGradientMode.ForwardDiagonal);
                e.Graphics.FillRectangle(gridBrush, e.CellBounds);
                gridBrush.Dispose();

                e.Paint(e.CellBounds, DataGridViewPaintParts.ContentForeground | DataGridViewPaintParts.Border);
                e.Handled = true;
            }
        }

        #region Helper functions
        /// <summary>
        /// Maps 0, 1 and 2 to the exit-mode names; any other number falls back to Normal, so 5
        /// becomes Normal and converts back to 0.
        /// </summary>
        private string ParseExitMode(int i)
        {
            switch (i)
            {
                case 0:
                    return "Normal";
                case 1:
                    return "Next";
                case 2:
                    return "In Step";
                default:
                    return "Normal";
            }
        }

        /// <summary>
        /// Inverse of the above; an unknown name gives 0.
        /// </summary>
        private int ParseExitMode(string i)
        {
            switch (i)
            {
                case "Normal":
                    return 0;
                case "Next":
                    return 1;
                case "In Step":
                    return 2;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Any nonzero value shows as Yes.
        /// </summary>
        private string ParseEnabled(int i)
        {
            if (i == 0) return "No";
            else return "Yes";
        }

        /// <summary>
        /// Only the exact text Yes gives 1; the comparison is case-sensitive, so yes gives 0.
        /// </summary>
        private int ParseEnabled(string i)
        {
            if (i == "Yes") return 1;
            else return 0;
        }

        /// <summary>
        /// Same pattern as ParseExitMode: None, High and Low for 0, 1 and 2, with None and 0 as the
        /// fallbacks both ways.
        /// </summary>
        private string ParsePriorityMode(int i)
        {
            switch (i)
            {
                case 0:
                    return "None";
                case 1:
                    return "High";
                case 2:
                    return "Low";
                default:
                    return "None";
            }
        }

        private int ParsePriorityMode(string i)
        {
            switch (i)
            {
                case "None":
                    return 0;
                case "High":
                    return 1;
                case "Low":
                    return 2;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Same mapping as ParseEnabled.
        /// </summary>
        private string ParseChangePhsNxt(int i)
        {
            if (i == 0) return "No";
            else return "Yes";
        }

        private int ParseChangePhsNxt(string i)
        {
            if (i == "Yes") return 1;
            else return 0;
        }

        /// <summary>
        /// When the table is already locked the grids are left alone, but vars and bVars are still
        /// cleared.
        /// </summary>
        public override void clear()
        {
            if (!locked)
            {
                Lock();
                clear(grid);
                clear(grid2);
                UnLock();
            }
            vars.clear();
            bVars.clear();

            // A fully extended table, with currLastColDisplayed at 9 and so ten columns, gets its
            // extend button back beside the second grid, four pixels to its right.
            if (currLastColDisplayed == 9 && Parent!=null)
            {
                currLastColDisplayed = 3;
                Parent.Controls.Add(extendButton);
                PanelSize = parentPanel.Width;
                extendButton.Location = new Point(grid2.Location.X + grid2.Width+4, grid2.Location.Y);
                Parent.Size = new Size(Parent.Width, Parent.Height);
            }
            lastColumnDisplayed = 3;
            currLastColDisplayed = 3;
            // Shows columns 0 to 3 in both grids and hides the rest; the loop bound comes from the
            // first grid, so the second needs at least as many columns.
            for (int i = 0; i < grid.Columns.Count; i++)
            {
                grid.Columns[i].Visible = i <= lastColumnDisplayed;
                grid2.Columns[i].Visible = i <= lastColumnDisplayed;
            }
        }

        /// <summary>
        /// Restores the values last loaded or written, then refills the grids, dropping edits made
        /// since.
        /// </summary>
        public override void revert()
        {
            vars.Copy(bVars);
            fillGrid();
        }

        protected override void validateCell(int rowIndex, int colIndex, DataGridViewExt gr)
        {
            if (rowIndex < 0 || rowIndex >= gr.Rows.Count || colIndex < 0 || colIndex >= gr.Columns.Count) return;
            String output = "";

            String location;
            // The clearance row is read as a number, converted by getIntValue with 255, stored
            // into vars and written back to the cell, blank when the result is zero. Other rows
            // pass the cell's own value to setMultipleCells.
            if (gr.Equals(grid))
            {
                if (rowIndex == (int)TrackClearance1RowNames.TrackClearance)
                {
                    double temp = 0;
                    getCell(rowIndex, colIndex, ref temp, gr);
                    int retTemp = getIntValue(temp, 255);

                    if (retTemp != 0)
                        output = "" + retTemp;
                    TrackClearance1[colIndex] = retTemp;
                    setMultipleCells(rowIndex, colIndex, output, gr);
                }
                else setMultipleCells(rowIndex, colIndex, gr.Rows[rowIndex].Cells[colIndex].Value, gr);
            }
            else if (gr.Equals(grid2))
            {
                if (rowIndex == (int)TrackClearance2RowNames.TrackClearance)
                {
                    double temp = 0;
                    getCell(rowIndex, colIndex, ref temp, gr);
                    int retTemp = getIntValue(temp, 255);

                    if (retTemp != 0)
                        output = "" + retTemp;
                    TrackClearance2[colIndex] = retTemp;
                    setMultipleCells(rowIndex, colIndex, output, gr);
                }
                else setMultipleCells(rowIndex, colIndex, gr.Rows[rowIndex].Cells[colIndex].Value, gr);
            }
            // The location text omits which grid the cell is in, so the same row and column in
            // both grids share one warning and error key.
            location = "TrackClearance::validateCell(" + rowIndex + ", " + colIndex + ")";
            GUI.MessageContainer.WarningsList.CheckForAnyWarnings(location);
            GUI.MessageContainer.ErrorsList.CheckForAnyErrors(location);
        }
        #endregion

        /// <summary>
        /// ver picks the live vars when true and the snapshot when false. The clearance row indexes
        /// the array directly, so col must be in range; the permit rows return an empty string when
        /// the list is too short, as does any other row.
        /// </summary>
        public override string GetStoredValueAsString(int row, int col, Boolean ver)
        {
            String output = "";
            VarsTrackClearance cur = ver ? vars : bVars;
            switch (row)
            {
                case (int)TrackClearance1RowNames.TrackClearance:
                    output = ConvertValToString(cur.TrackClearance1[col]);
                    break;
                case (int)TrackClearance1RowNames.TCVehSGs:
                    if (cur.TC1VehPermit.Count > col)
                        output = ConvertValToString(cur.TC1VehPermit[col]);
                    break;
                case (int)TrackClearance1RowNames.TCPedSGs:
                    if (cur.TC1PedPermit.Count > col)
                        output = ConvertValToString(cur.TC1PedPermit[col]);
                    break;
                case (int)TrackClearance1RowNames.TCOvlSGs:
                    if (cur.TC1OvlPermit.Count > col)
                        output = ConvertValToString(cur.TC1OvlPermit[col]);
                    break;

            }
            return output;
        }

        /// <summary>
        /// Same as GetStoredValueAsString for the second table's rows.
        /// </summary>
        public override string GetStoredValueAsString2(int row, int col, Boolean ver)
        {
            String output = "";
            VarsTrackClearance cur = ver ? vars : bVars;
            switch (row)
            {
                case (int)TrackClearance2RowNames.TrackClearance:
                    output = ConvertValToString(cur.TrackClearance2[col]);
                    break;
                case (int)TrackClearance2RowNames.TCVehSGs:
                    if (cur.TC2VehPermit.Count > col)
                        output = ConvertValToString(cur.TC2VehPermit[col]);
                    break;
                case (int)TrackClearance2RowNames.TCPedSGs:
                    if (cur.TC2PedPermit.Count > col)
                        output = ConvertValToString(cur.TC2PedPermit[col]);
                    break;
                case (int)TrackClearance2RowNames.TCOvlSGs:
                    if (cur.TC2OvlPermit.Count > col)
                        output = ConvertValToString(cur.TC2OvlPermit[col]);
                    break;
            }
            return output;
        }
    }

}
