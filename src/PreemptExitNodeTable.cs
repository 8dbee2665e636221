/*
 * Edits preempt dwell and exit signal-group permissions in two grids, with one column per preempt.
 * The first grid (Dwell) has vehicle, pedestrian and overlap rows; the second (Exit) has vehicle
 * and pedestrian rows. Values live in vars as lists of bool arrays, one array per preempt. bVars
 * is a backup that is taken on read and write, restored by revert, and chosen by the ver flag of
 * the stored-value getters. readFromFile loads vars and pushes them into the grids, each scheduled
 * cell update copies one cell back into its list, and writeToFile reads every row back before
 * writing.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Reflection;

namespace RenreTor
{
    public class PreemptExitNodeTable : DualNodeTable
    {
        #region project-specific
        #region vars
        /// <summary>
        /// Shared by addColumns and addColumns2. The second call fills the array with new column
        /// objects, and the columns already added to grid stay in place because AddRange took their
        /// references.
        /// </summary>
        ExtendedDGVColumn[] preempts = new ExtendedDGVColumn[10];
        int[] preemptNums = new int[16];
        /// <summary>
        /// vars holds the values being edited. bVars is the backup used by revert and by the
        /// stored-value getters when ver is false.
        /// </summary>
        VarsPreemptExit vars = new VarsPreemptExit();
        VarsPreemptExit bVars = new VarsPreemptExit();
        #endregion

        #region constructor
        public PreemptExitNodeTable(Panel p, RBCGUI mParent) : base(p, mParent)
        {
            setupListBox(p, sgList);
            setupListBox(p, sgList2);
            editGridSetup();
            p.Controls.Add(gridLabel2);
            setupDG2(p);

            gridLabel.Text = "Dwell";
            gridLabel2.Text = "Exit";
            grid.Name = "exitGrid1";
            grid2.Name = "exitGrid2";

            grid.TopLeftHeaderCell.Value = "Preempt Number";
            grid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells;
            grid2.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells;

            grid.CellClick += new DataGridViewCellEventHandler(grid_CellClick);
            grid.CellEnter += new DataGridViewCellEventHandler(grid_CellEnter);
            grid.Scroll += new ScrollEventHandler(grid_Scroll);

            // grid2 shares the focus, leave and double-click handlers with grid, but has its own
            // click, enter, value-changed and scroll handlers.
            grid2.OnGotFocusExt += new EventHandler(grid_OnGotFocus);
            grid2.OnLostFocusExt += new EventHandler(grid_OnLostFocus);
            grid2.OnLeaveExt += new EventHandler(grid_OnLeave);
            grid2.OnMouseDoubleClickExt += new MouseEventHandler(grid_OnMouseDoubleClick);
            grid2.CellClick += new DataGridViewCellEventHandler(grid2_CellClick);
            grid2.CellEnter += new DataGridViewCellEventHandler(grid2_CellEnter);
            // CellValueChanged is routed to grid2_CellEndEdit, so any value change in the Exit
            // grid reaches that handler, not only a finished edit.
            grid2.CellValueChanged += new DataGridViewCellEventHandler(grid2_CellEndEdit);
            grid2.Scroll += new ScrollEventHandler(grid2_Scroll);

            extendButton = new Button();
            extendButton.Name = "extendButton_PreemptExit";
            // Starts with preempt columns 0 to 3 shown, the same count that clear restores.
            currLastColDisplayed = 3;
            extendButton.Image = Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream("RenreTor.Graphics.expandplus.ico"));
            extendButton.Click += new EventHandler(extendButton_Click);
            extendButton.Location = new System.Drawing.Point(grid.Location.X + panelWidth, grid.Location.Y);
            extendButton.Size = new System.Drawing.Size(20, grid.Height);
            extendButton.Visible = false;
            // Removes an earlier control with the same name, compared case-insensitively, so the
            // panel ends up holding only the button added below.
            for (int i = p.Controls.Count - 1; i >= 0; --i)
            {
                if (p.Controls[i].Name.Equals(extendButton.Name, StringComparison.CurrentCultureIgnoreCase))
                {
                    p.Controls.RemoveAt(i);
                    break;
                }
            }
            p.Controls.Add(extendButton);
        }
        #endregion

        #region property
        public List<bool[]> DwellVehPermit
        {
            get { return vars.DwellVehPermit; }
            set { vars.DwellVehPermit = value; }
        }

        public List<bool[]> DwellPedPermit
        {
            get { return vars.DwellPedPermit; }
            set { vars.DwellPedPermit = value; }
        }

        public List<bool[]> DwellOvlPermit
        {
            get { return vars.DwellOvlPermit; }
            set { vars.DwellOvlPermit = value; }
        }

        public List<bool[]> ExitVehPermit
        {
            get { return vars.ExitVehPermit; }
            set { vars.ExitVehPermit = value; }
        }

        public List<bool[]> ExitPedPermit
        {
            get { return vars.ExitPedPermit; }
            set { vars.ExitPedPermit = value; }
        }

        #region stuff
        // small property
        public int PreemptSize { get { return vars.PreemptSize; } }
        #endregion
        #endregion

        #region methods
        /// <summary>
        /// Fills a list box with the signal groups that fit the grid row. Ped rows use pedsgNums,
        /// overlap rows use overlapNums, and every other header, including the vehicle rows, uses
        /// sgNums. A slot with a positive number shows that number, a slot holding -1 shows D plus
        /// its 1-based position (slot 2 gives D3), and any other value is left out. CollectionMap
        /// is set to the array the items came from.
        /// </summary>
        protected override void setListBox(string rowHeader, ListBoxExt lb)
        {
            lb.Items.Clear();
            // Every branch below switches to MultiExtended, so this single-selection setting never
            // lasts.
            lb.SelectionMode = SelectionMode.One;
            switch (rowHeader)
            {
                case "Dwell Ped SGs":
                case "Exit Ped SGs": lb.SelectionMode = SelectionMode.MultiExtended;
                                        for (int i = 0; i < 16; i++)
                                        {
                                            if (pedsgNums[i] > 0)
                                            {
                                                lb.Items.Add("" + pedsgNums[i]);
                                            }
                                            else if (pedsgNums[i] == -1)
                                            {
                                                lb.Items.Add("D" + (i + 1));
                                            }
                                        }
                                        lb.CollectionMap = pedsgNums;
                                        break;
                case "Dwell Ovl SGs":
                case "Exit Ovl SGs": lb.SelectionMode = SelectionMode.MultiExtended;
                                        for (int i = 0; i < 16; i++)
                                        {
                                            if (overlapNums[i] > 0)
                                            {
                                                lb.Items.Add("" + overlapNums[i]);
                                            }
                                            else if (overlapNums[i] == -1)
                                            {
                                                lb.Items.Add("D" + (i + 1));
                                            }
                                        }
                                        lb.CollectionMap = overlapNums;
                                        break;
                default:
                                lb.SelectionMode = SelectionMode.MultiExtended;
                                        for (int i = 0; i < 16; i++)
                                        {
                                            if (sgNums[i] > 0)
                                            {
                                                lb.Items.Add("" + sgNums[i]);
                                            }
                                            else if (sgNums[i] == -1)
                                            {
                                                lb.Items.Add("D" + (i + 1));
                                            }
                                        }
                                        lb.CollectionMap = sgNums;
                                        break;
            }
        }

        /// <summary>
        /// Builds one fixed-width, non-sortable column per preempt, headed 1 to PreemptSize, and
        /// hides each column whose index is past lastColumnDisplayed. With lastColumnDisplayed 3
        /// and PreemptSize 10, headers 1–4 show and 5–10 are hidden.
        /// </summary>
        protected override void addColumns()
        {
            for (int i = 0; i < PreemptSize; ++i)
            {
                preempts[i] = new ExtendedDGVColumn();
                preempts[i].HeaderText = "" + (i + 1);
                preempts[i].Name = "preempt" + (i + 1);
                preempts[i].SortMode = DataGridViewColumnSortMode.NotSortable;
                preempts[i].Width = 38;
                preempts[i].MinimumWidth = 38;
                preempts[i].Resizable = DataGridViewTriState.False;
                ++columnsDisplayed;
                if (i > lastColumnDisplayed)
                {
                    preempts[i].Visible = false;
                }
            }

            grid.Columns.AddRange(preempts);
        }

        protected override void addColumns2()
        {
            for (int i = 0; i < PreemptSize; ++i)
            {
                preempts[i] = new ExtendedDGVColumn();
                preempts[i].HeaderText = "" + (i + 1);
                // Names carry an extra 2 after preempt, so the first Exit column is preempt21
                // while the first Dwell column is preempt1.
                preempts[i].Name = "preempt2" + (i + 1);
                preempts[i].SortMode = DataGridViewColumnSortMode.NotSortable;
                preempts[i].Width = 38;
                preempts[i].MinimumWidth = 38;
                preempts[i].Resizable = DataGridViewTriState.False;
                // Each build adds PreemptSize to columnsDisplayed, so after both grids are built
                // the count covers the columns of both.
                ++columnsDisplayed;
                if (i > lastColumnDisplayed)
                {
                    preempts[i].Visible = false;
                }
            }

            grid2.Columns.AddRange(preempts);
        }

        /// <summary>
        /// Rows are later reached by index through PreemptExit1RowNames, so adding or reordering
        /// rows here means keeping that enum in step.
        /// </summary>
        protected override void addRows()
        {
            addTextRow("Dwell Veh SGs", false);
            addTextRow("Dwell Ped SGs", false);
            addTextRow("Dwell Ovl SGs", false);
        }
        /// <summary>
        /// The Exit rows are likewise indexed through PreemptExit2RowNames.
        /// </summary>
        protected override void addRows2()
        {
            addTextRow2("Exit Veh SGs", false);
            addTextRow2("Exit Ped SGs", false);
        }

        /// <summary>
        /// Stores the new vehicle signal-group number for slot index. It then passes the old
        /// number, the new number and the slot to validate on every preempt cell in the Dwell and
        /// Exit vehicle rows.
        /// </summary>
        public override void updateSG(int index, int SG)
        {
            int original = sgNums[index];
            sgNums[index] = SG;
            for (int i = 0; i < PreemptSize; ++i)
            {
                ((ExtendedDGVCell)grid.Rows[(int)PreemptExit1RowNames.DwellVehSGs].Cells[i]).validate(original, SG, index);
                ((ExtendedDGVCell)grid2.Rows[(int)PreemptExit2RowNames.ExitVehSGs].Cells[i]).validate(original, SG, index);
            }
        }

        /// <summary>
        /// Same as updateSG for pedestrian groups, touching the Dwell and Exit pedestrian rows.
        /// </summary>
        public void updatePedSG(int index, int SG)
        {
            int original = pedsgNums[index];
            pedsgNums[index] = SG;
            for (int i = 0; i < PreemptSize; ++i)
            {
                ((ExtendedDGVCell)grid.Rows[(int)PreemptExit1RowNames.DwellPedSGs].Cells[i]).validate(original, SG, index);
                ((ExtendedDGVCell)grid2.Rows[(int)PreemptExit2RowNames.ExitPedSGs].Cells[i]).validate(original, SG, index);
            }
        }

        /// <summary>
        /// Only the Dwell grid is revalidated, because the Exit grid has no overlap row.
        /// </summary>
        public void updateOvlSG(int index, int SG)
        {
            int original = overlapNums[index];
            overlapNums[index] = SG;
            for (int i = 0; i < PreemptSize; ++i)
            {
                ((ExtendedDGVCell)grid.Rows[(int)PreemptExit1RowNames.DwellOVLSGs].Cells[i]).validate(original, SG, index);
            }
        }

        #region crud
        /// <summary>
        /// Clears the grids and values, loads vars, shows them, then copies them into bVars so that
        /// revert returns to what was read.
        /// </summary>
        public override void readFromFile(Reader reader)
        {
            clear();
            vars.readFromFile(reader);
            fillGrid();
            bVars.Copy(vars);
        }

        /// <summary>Writes the stored signal groups into both grids, shown as grid_CellUpdate and grid2_CellUpdate show them.</summary>
        private void fillGrid()
        {
            // Paired with UnLock in the finally block, so an exception while filling still unlocks
            // the table and reattaches grid2's handler.
            this.Lock();
            // Lock does not stop grid2's CellValueChanged handler, so it is detached while filling.
            grid2.CellValueChanged -= new DataGridViewCellEventHandler(grid2_CellEndEdit);
            try
            {
                // A list left short by the file only fills its first columns; the rest stay empty.
                currentGrid = grid;
                setValue((int)PreemptExit1RowNames.DwellVehSGs, DwellVehPermit, Math.Min(DwellVehPermit.Count, PreemptSize));
                setPedValue((int)PreemptExit1RowNames.DwellPedSGs, DwellPedPermit, Math.Min(DwellPedPermit.Count, PreemptSize));
                setOVLValue((int)PreemptExit1RowNames.DwellOVLSGs, DwellOvlPermit, Math.Min(DwellOvlPermit.Count, PreemptSize));
                currentGrid = grid2;
                setValue((int)PreemptExit2RowNames.ExitVehSGs, ExitVehPermit, Math.Min(ExitVehPermit.Count, PreemptSize));
                setPedValue((int)PreemptExit2RowNames.ExitPedSGs, ExitPedPermit, Math.Min(ExitPedPermit.Count, PreemptSize));
            }
            finally
            {
                currentGrid = grid;
                grid2.CellValueChanged += new DataGridViewCellEventHandler(grid2_CellEndEdit);
                this.UnLock();
            }
        }

        /// <summary>
        /// Backs up vars, commits any cell still being edited in either grid, reads every permit
        /// row back for PreemptSize columns, writes vars, then backs up again so bVars matches what
        /// was written. currentGrid is set to the grid holding each row before it is read, and it
        /// is left on grid2 afterwards.
        /// </summary>
        public override bool writeToFile(Writer writer)
        {
            bVars.Copy(vars);
            grid.EndEdit();
            grid2.EndEdit();
            currentGrid = grid;
            DwellPedPermit = GetPedValue((int)PreemptExit1RowNames.DwellPedSGs, PreemptSize);
            DwellVehPermit = GetValue((int)PreemptExit1RowNames.DwellVehSGs, PreemptSize);
            DwellOvlPermit = GetOVLValue((int)PreemptExit1RowNames.DwellOVLSGs, PreemptSize);
            currentGrid = grid2;
            ExitPedPermit = GetPedValue((int)PreemptExit2RowNames.ExitPedSGs, PreemptSize);
            ExitVehPermit = GetValue((int)PreemptExit2RowNames.ExitVehSGs, PreemptSize);
            vars.writeToFile(writer);
            bVars.Copy(vars);
            return true;
        }

        /// <summary>
        /// Writes vars as they stand, without ending edits or reading the grids, and leaves bVars
        /// unchanged. A value still being typed in a cell is not included.
        /// </summary>
        public override bool writeDirectToFile(Writer writer)
        {
            vars.writeToFile(writer);
            return true;
        }
        #endregion

        /// <summary>
        /// First calls extendButton_Click until currLastColDisplayed reaches lastColumnDisplayed;
        /// this loop ends only once that handler raises currLastColDisplayed. It then paints
        /// grid2's headers with a white-to-ButtonFace gradient: vertical for column headers,
        /// horizontal for row headers and diagonal for the top-left cell.
        /// </summary>
        protected override void grid2_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            while (currLastColDisplayed < lastColumnDisplayed)
            {
                this.extendButton_Click(new object(), new EventArgs());
            }

            DataGridViewElementStates selectedState = DataGridViewElementStates.Displayed | DataGridViewElementStates.Selected | DataGridViewElementStates.Visible;
            if (e.RowIndex == -1 && e.ColumnIndex > -1)
            {
                // Only an exact match of all three flags skips the gradient and leaves the header
                // to default painting.
                if (e.State == selectedState)
                    return;
                using (Brush brush = new LinearGradientBrush(e.CellBounds, Color.White, SystemColors.ButtonFace, LinearGradientMode.Vertical))
                {
                    e.Graphics.FillRectangle(brush, e.CellBounds);
                }
                e.Paint(e.CellBounds, DataGridViewPaintParts.Border | DataGridViewPaintParts.ContentForeground);
                // Setting Handled stops the grid from painting the cell again over the gradient.
                e.Handled = true;
            }
            else if (e.RowIndex > -1 && e.ColumnIndex == -1)
            {
                if (e.State == selectedState)
                    return;
                using (Brush brush = new LinearGradientBrush(e.CellBounds, Color.White, SystemColors.ButtonFace, LinearGradientMode.Horizontal))
                {
                    e.Graphics.FillRectangle(brush, e.CellBounds);
                }
                // Row headers also paint ContentBackground, which column headers and the corner
                // cell leave out.
                e.Paint(e.CellBounds, DataGridViewPaintParts.Border | DataGridViewPaintParts.ContentBackground | DataGridViewPaintParts.ContentForeground);
                e.Handled = true;
            }
            else if (e.RowIndex == -1 && e.ColumnIndex == -1)
            {
                using (Brush brush = new LinearGradientBrush(e.CellBounds, Color.White, SystemColors.ButtonFace, LinearGradientMode.ForwardDiagonal))
                {
                    e.Graphics.FillRectangle(brush, e.CellBounds);
                }
                e.Paint(e.CellBounds, DataGridViewPaintParts.Border | DataGridViewPaintParts.ContentForeground);
                e.Handled = true;
            }
        }

        #region parsing
        /// <summary>
        /// Maps 0, 1 and 2 to Normal, Next and In Step; any other number gives Normal.
        /// </summary>
        private string ParseExitMode(int i)
        {
            string exitMode = "Normal";
            switch (i)
            {
                case 0: exitMode = "Normal";
                    break;
                case 1: exitMode = "Next";
                    break;
                case 2: exitMode = "In Step";
                    break;
            }
            return exitMode;
        }

        /// <summary>
        /// Reverse mapping. Matching is case-sensitive, so any other text, including differently
        /// cased text, gives 0.
        /// </summary>
        private int ParseExitMode(string i)
        {
            int exitMode = 0;
            switch (i)
            {
                case "Normal": exitMode = 0;
                    break;
                case "Next": exitMode = 1;
                    break;
                case "In Step": exitMode = 2;
                    break;
            }
            return exitMode;
        }

        /// <summary>
        /// 0 gives No and every other value, negatives included, gives Yes. The string form turns
        /// only an exact Yes into 1.
        /// </summary>
        private string ParseEnabled(int i)
        {
            return (i == 0) ? "No" : "Yes";
        }

        private int ParseEnabled(string i)
        {
            return (i == "Yes") ? 1 : 0;
        }

        /// <summary>
        /// Maps 0, 1 and 2 to None, High and Low; other numbers give None, and the string form
        /// returns 0 for any unmatched text.
        /// </summary>
        private string ParsePriorityMode(int i)
        {
            string ret = "None";
            switch (i)
            {
                case 0: ret = "None";
                    break;
                case 1: ret = "High";
                    break;
                case 2: ret = "Low";
                    break;
            }
            return ret;
        }

        private int ParsePriorityMode(string i)
        {
            int ret = 0;
            switch (i)
            {
                case "None": ret = 0;
                    break;
                case "High": ret = 1;
                    break;
                case "Low": ret = 2;
                    break;
            }
            return ret;
        }

        /// <summary>
        /// Same mapping as ParseEnabled: 0 is No, anything else is Yes, and only an exact Yes
        /// parses to 1.
        /// </summary>
        private string ParseChangePhsNxt(int i)
        {
            return (i == 0) ? "No" : "Yes";
        }
        private int ParseChangePhsNxt(string i)
        {
            return (i == "Yes") ? 1 : 0;
        }
        #endregion

        #region helper methods
        /// <summary>
        /// Resets the grids only when the table is not already locked, so a caller holding the lock
        /// keeps the grid contents while vars and bVars are still emptied.
        /// </summary>
        public override void clear()
        {
            if(!locked)
            {
                this.Lock();
                clear(this.grid);
                clear(this.grid2);
                this.UnLock();
            }
            vars.clear();
            bVars.clear();
            // When the view is fully extended (currLastColDisplayed 9) and a parent exists, the
            // extend button goes back on the parent, 4 pixels right of grid2, and the panel size
            // is refreshed.
            if(currLastColDisplayed == 9 && Parent != null)
            {
                currLastColDisplayed = 3;
                this.Parent.Controls.Add(this.extendButton);
                this.PanelSize = this.parentPanel.Width;
                this.extendButton.Location = new Point(this.grid2.Location.X + this.grid2.Width + 4, this.grid2.Location.Y);
                this.Parent.Size = new Size(this.Parent.Width, this.Parent.Height);
            }
            lastColumnDisplayed = 3;
            currLastColDisplayed = 3;
            // Shows columns 0 to 3 (headers 1–4) in both grids and hides the rest. grid2 is
            // indexed using grid's column count, so both grids must have the same number of
            // columns.
            for (int i = 0; i < grid.Columns.Count; ++i)
            {
                grid.Columns[i].Visible = (i <= lastColumnDisplayed);
                grid2.Columns[i].Visible = (i <= lastColumnDisplayed);
            }
        }

        /// <summary>
        /// Restores values from the backup taken at the last read or write and refills both grids,
        /// so edits made since then are dropped.
        /// </summary>
        public override void revert()
        {
            vars.Copy(bVars);
            fillGrid();
        }

        #region update
        /// <summary>
        /// Applies the cell's value through setMultipleCells on the given grid, then checks the
        /// message lists under a context naming the row and column, for example
        /// PreemptExit::validateCell(1, 4).
        /// </summary>
        protected override void validateCell(int rowIndex, int colIndex, DataGridViewExt gr)
        {
            this.setMultipleCells(rowIndex, colIndex, gr.Rows[rowIndex].Cells[colIndex].Value, gr);
            string context = "PreemptExit::validateCell(" + rowIndex + ", " + colIndex + ")"; 
            this.GUI.MessageContainer.WarningsList.CheckForAnyWarnings(context);
            this.GUI.MessageContainer.ErrorsList.CheckForAnyErrors(context);
        }

        /// <summary>
        /// Handles one scheduled update of a Dwell cell. It does nothing unless
        /// isScheduledForUpdate is set, and it clears that flag in the finally block, so each
        /// scheduling is handled once. Out-of-range indices return early, but the finally block
        /// still runs the warning and error checks. An exception inside the try block is swallowed,
        /// which skips the remaining steps without reporting.
        /// </summary>
        protected override void grid_CellUpdate(int rowIndex, int colIndex)
        {
            if (!isScheduledForUpdate)
                return;

            currentGrid.Columns[colIndex].AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCellsExceptHeader;
            try
            {
                if (rowIndex < 0 || colIndex < 0 || rowIndex >= grid.Rows.Count || colIndex >= grid.Columns.Count)
                    return;

                if (grid.Rows[rowIndex].Cells[colIndex].GetType() == typeof(ExtendedDGVCell))
                {
                    ((ExtendedDGVCell)grid.Rows[rowIndex].Cells[colIndex]).SetSelected(sgListCopy.SelectedItems, sgListCopy.Items);

                    // Copies the cell's value into its row's permit list at this preempt column,
                    // using the getter that matches the row's kind: vehicle, pedestrian or
                    // overlap.
                    switch (rowIndex)
                    {
                        case (int)PreemptExit1RowNames.DwellVehSGs: DwellVehPermit[colIndex] = GetCellValue(rowIndex, colIndex, grid);
                            break;
                        case (int)PreemptExit1RowNames.DwellPedSGs: DwellPedPermit[colIndex] = GetPedCellValue(rowIndex, colIndex, grid);
                            break;
                        case (int)PreemptExit1RowNames.DwellOVLSGs: DwellOvlPermit[colIndex] = GetOVLCellValue(rowIndex, colIndex, grid);
                            break;
                    }
                }

                this.validateCell(rowIndex, colIndex, grid);

                sgList.SelectedItems.Clear();
            }
            catch { }
            finally
            {
                isScheduledForUpdate = false;
                string context = this.tableName + "::grid_CellUpdate(" + rowIndex + ", " + colIndex + ")";
                this.GUI.MessageContainer.WarningsList.CheckForAnyWarnings(context);
                this.GUI.MessageContainer.ErrorsList.CheckForAnyErrors(context);
            }
        }
        /// <summary>
        /// Same flow as grid_CellUpdate for the Exit grid, using sgListCopy2, sgList2 and only the
        /// vehicle and pedestrian rows. Unlike grid_CellUpdate, it leaves the column's auto-size
        /// mode alone.
        /// </summary>
        protected override void grid2_CellUpdate(int rowIndex, int colIndex)
        {
            if (!isScheduledForUpdate)
                return;

            try
            {
                if (rowIndex < 0 || colIndex < 0 || rowIndex >= grid2.Rows.Count || colIndex >= grid2.Columns.Count)
                    return;

                if (grid2.Rows[rowIndex].Cells[colIndex].GetType() == typeof(ExtendedDGVCell))
                {
                    ((ExtendedDGVCell)grid2.Rows[rowIndex].Cells[colIndex]).SetSelected(sgListCopy2.SelectedItems, sgListCopy2.Items);

                    switch (rowIndex)
                    {
                        case (int)PreemptExit2RowNames.ExitVehSGs: ExitVehPermit[colIndex] = GetCellValue(rowIndex, colIndex, grid2);
                            break;
                        case (int)PreemptExit2RowNames.ExitPedSGs: ExitPedPermit[colIndex] = GetPedCellValue(rowIndex, colIndex, grid2);
                            break;
                    }
                }
                
                this.validateCell(rowIndex, colIndex, grid2);

                sgList2.SelectedItems.Clear();
            }
            catch { }
            finally
            {
                isScheduledForUpdate = false;
                string context = this.tableName + "::grid2_CellUpdate(" + rowIndex + ", " + colIndex + ")";
                this.GUI.MessageContainer.WarningsList.CheckForAnyWarnings(context);
                this.GUI.MessageContainer.ErrorsList.CheckForAnyErrors(context);
            }
        }
        #endregion

        /// <summary>
        /// Returns a stored Dwell value as text, from vars when ver is true and from the bVars
        /// backup when it is false. A column past the end of the row's list, or a row that is not a
        /// Dwell row, gives an empty string.
        /// </summary>
        public override string GetStoredValueAsString(int row, int col, bool ver)
        {
            string ret = "";
            VarsPreemptExit vExit = ver ? vars : bVars;
            switch (row)
            {
                case (int)PreemptExit1RowNames.DwellVehSGs:
                    if (vExit.DwellVehPermit.Count > col)
                    {
                        ret = ConvertValToString(vExit.DwellVehPermit[col]);
                    }
                    break;
                case (int)PreemptExit1RowNames.DwellPedSGs:
                    if (vExit.DwellPedPermit.Count > col)
                        ret = ConvertValToString(vExit.DwellPedPermit[col]);
                    break;
                case (int)PreemptExit1RowNames.DwellOVLSGs:
                    if (vExit.DwellOvlPermit.Count > col)
                    {

                        ret = ConvertValToString(vExit.DwellOvlPermit[col]);
                    }
                    break;
            }
            return ret;
        }

        /// <summary>
        /// Same lookup for the Exit grid's two rows.
        /// </summary>
        public override string GetStoredValueAsString2(int row, int col, bool ver)
        {
            string ret = "";
            VarsPreemptExit vExit = ver ? vars : bVars;
            switch (row)
            {
                case (int)PreemptExit2RowNames.ExitVehSGs:
                    if (vExit.ExitVehPermit.Count > col)
                    {
                        ret = ConvertValToString(vExit.ExitVehPermit[col]);
                    }
                    break;
                case (int)PreemptExit2RowNames.ExitPedSGs:
                    if (vExit.ExitPedPermit.Count > col)
                        ret = ConvertValToString(vExit.ExitPedPermit[col]);
                    break;
            }
            return ret;
        }
        #endregion
        #endregion
        #endregion
    }
}
