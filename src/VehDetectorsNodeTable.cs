/*
 * Shows and edits vehicle detector settings in a grid with one column per detector and one row per
 * setting. Values live in a VarsDetectors object (vars), and a second one (bVars) holds the last
 * loaded or written state for revert and stored-value lookup. Loading runs readFromFile, which
 * clears, reads vars, writes every cell through fillGrid and reveals enough columns. Edits go
 * through validateCell for typed rows and grid_CellUpdate for list rows, and both store into vars
 * at once; writeToFile reads every cell back into vars before writing. Only the first eight
 * columns start visible, and an extend button beside the grid reveals four more per click until
 * the last column shows.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Reflection;

namespace RenreTor
{
    public class VehDetectorsNodeTable : DropDownNodeTable
    {
        /// <summary>
        /// Live values behind the grid. Every public array and list property below forwards to it,
        /// so writing an element of, say, Delay changes vars directly.
        /// </summary>
        VarsDetectors vars = new VarsDetectors();
        /// <summary>
        /// Baseline copy: set from vars after each load and each write, restored into vars by
        /// revert, and read by GetStoredValueAsString when ver is false.
        /// </summary>
        VarsDetectors bVars = new VarsDetectors();
        ExtendedDGVColumn[] phases = new ExtendedDGVColumn[VarsDetectors.maxDetectors];
        /// <summary>
        /// Detector numbers currently assigned to some column. validateCell uses it to refuse a
        /// number another column already holds; fillGrid adds loaded numbers and clear empties it.
        /// </summary>
        ArrayList detNum = new ArrayList();
        /// <summary>
        /// Index of the rightmost visible column: 7 means columns 0 to 7, and each extend click
        /// adds 4. When it equals VarsDetectors.maxDetectors - 1, all columns show and the extend
        /// button has been taken out of the panel.
        /// </summary>
        int lastColumnDisplayed = 7;
        Button extendButton;

        /// <summary>
        /// Element i is the number for column i; 0 marks a column with no detector, which is how
        /// validateCell, getIndexFromDetector and isValidDetector treat it.
        /// </summary>
        public int[] DetectorNumber
        {
            get
            {
                return vars.DetectorNumber;
            }
            set
            {
                vars.DetectorNumber = value;
            }
        }
        public double[] Delay
        {
            get
            {
                return vars.Delay;
            }
            set
            {
                vars.Delay = value;
            }
        }
        public double[] Extend
        {
            get
            {
                return vars.Extend;
            }
            set
            {
                vars.Extend = value;
            }
        }
        public double[] CarryOver
        {
            get
            {
                return vars.CarryOver;
            }
            set
            {
                vars.CarryOver = value;
            }
        }
        public int[] QueueLimit
        {
            get
            {
                return vars.QueueLimit;
            }
            set
            {
                vars.QueueLimit = value;
            }
        }
        public int[] DetectorMode
        {
            get
            {
                return vars.DetectorMode;
            }
            set
            {
                vars.DetectorMode = value;
            }
        }
        public int[] AddedInitialMode
        {
            get
            {
                return vars.AddedInitialMode;
            }
            set
            {
                vars.AddedInitialMode = value;
            }
        }
        public int[] BalanceCallID
        {
            get
            {
                return vars.BalanceCallID;
            }
            set
            {
                vars.BalanceCallID = value;
            }
        }
        public int[] BalanceSubCallID
        {
            get
            {
                return vars.BalanceSubCallID;
            }
            set
            {
                vars.BalanceSubCallID = value;
            }
        }
        /// <summary>
        /// One bool array per detector column. GetStoredValueAsString checks this list's Count
        /// before indexing it, unlike the plain array rows.
        /// </summary>
        public List<bool[]> Call
        {
            get
            {
                return vars.Call;
            }
            set
            {
                vars.Call = value;
            }
        }
        public List<bool[]> YellowLock
        {
            get
            {
                return vars.YellowLock;
            }
            set
            {
                vars.YellowLock = value;
            }
        }
        public List<bool[]> RedLock
        {
            get
            {
                return vars.RedLock;
            }
            set
            {
                vars.RedLock = value;
            }
        }
        public List<bool[]> ExtendPhases
        {
            get
            {
                return vars.ExtendPhases;
            }
            set
            {
                vars.ExtendPhases = value;
            }
        }
        public List<bool[]> XSwitchPhases
        {
            get
            {
                return vars.XSwitchPhases;
            }
            set
            {
                vars.XSwitchPhases = value;
            }
        }

        /// <summary>
        /// While columns remain hidden, the button sits right of the grid, so the grid gets the
        /// given width minus the button and a 4-pixel margin. For example, 500 with a 20-pixel
        /// button gives a 476-pixel grid and puts the button at grid X + 476. Once all columns
        /// show, only the margin comes off.
        /// </summary>
        public override int PanelSize
        {
            get
            {
                return panelWidth;
            }
            set
            {
                
                if (lastColumnDisplayed != VarsDetectors.maxDetectors - 1)
                {
                    this.panelWidth = value - extendButton.Width - 4;
                    grid.Width = panelWidth;
                    extendButton.Location = new Point(grid.Location.X + grid.Width, grid.Location.Y);
                }
                else
                {
                    this.panelWidth = value-4;
                    grid.Width = panelWidth;
                }
            }
        }
        /// <summary>
        /// The getter undoes the setter's 2-pixel offset: setting 100 puts the label at y 102, and
        /// reading back gives 100. The grid goes below the label by its height plus 4, and the
        /// button follows the grid's top only while columns remain hidden.
        /// </summary>
        public override int yLoc
        {
            get
            {
                return gridLabel.Location.Y - 2;
            }
            set
            {
                
                gridLabel.Location = new System.Drawing.Point(2, value + 2);
                grid.Location = new System.Drawing.Point(2, value + gridLabel.Height + 4);
                if (lastColumnDisplayed != VarsDetectors.maxDetectors - 1)
                {
                    extendButton.Location = new Point(grid.Location.X + grid.Width, grid.Location.Y);
                }
            }
        }
        
        

        /// <summary>
        /// Builds the extend button hidden, with an icon read from the assembly's embedded
        /// resources, 20 pixels wide, as tall as the grid and placed at its right edge. It also
        /// hooks the grid's click, enter and scroll events.
        /// </summary>
        public VehDetectorsNodeTable(Panel p, RBCGUI mParent) : base(p, mParent)
        {

            extendButton = new Button();
            extendButton.Name = "extendButton_VehDetectors";
            lastColumnDisplayed = 7;
            this.setupListBox(p, sgList);

            gridLabel.Text = "Veh Detectors";
            grid.Name = "detectorGrid";
            grid.TopLeftHeaderCell.Value = "Detectors :";
            grid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCellsExceptHeader;
            grid.CellClick += this.grid_CellClick;
            grid.CellEnter += this.grid_CellEnter;
            grid.Scroll += new ScrollEventHandler(grid_Scroll);
            grid.ColumnHeadersVisible = false;
            Directory.SetCurrentDirectory(Application.StartupPath);
            extendButton.Image = Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream("RenreTor.Graphics.expandplus.ico"));
            extendButton.Click += extendButton_Click;
            extendButton.Location = new Point(grid.Location.X + grid.Width, grid.Location.Y);
            extendButton.Size = new Size(20, grid.Height);
            extendButton.Visible = false;

            // The panel may already hold a control with this button's name. The first one found,
            // compared without case, is removed so the panel ends up with a single extend button.
            for(int i = p.Controls.Count-1; i >= 0; i--)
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
        /// For a grid of 14 rows, the count addRows adds, this gives 14 * 22 + 3 = 311 pixels, or
        /// 329 with the horizontal scroll bar.
        /// </summary>
        public override int CalculateHeight()
        {
            // row heights are all 22, and grid line from the bottom.

            // add 18 pixels for horizontal scroll bar
            
            int gridHeight = (grid.Rows.Count * 22) + 3 +((horizShowing == true) ? 18 : 0);
            return gridHeight;
        }

        /// <summary>
        /// The button is made visible, and resized and placed against the grid, only while columns
        /// remain hidden; after the last column shows it stays out of the panel.
        /// </summary>
        public override void Show()
        {
            gridLabel.Show();
            extendButton.Show();
            grid.Show();
            if (lastColumnDisplayed != VarsDetectors.maxDetectors - 1)
            {
                extendButton.Visible = true;
                extendButton.Location = new Point(grid.Location.X + grid.Width, grid.Location.Y);
                extendButton.Height = grid.Height;
                extendButton.Width = 20;
            }
            // Mono sizes the columns of a hidden grid to their minimum width when PanelSize gives
            // it a width; a layout once shown sizes them to their cells before checkHoriz adds
            // them up.
            grid.PerformLayout();
            checkHoriz();
        }
        
        /// <summary>
        /// Hides the label, grid and button together, as Show shows them.
        /// </summary>
        public override void Hide()
        {
            gridLabel.Hide();
            grid.Hide();
            extendButton.Hide();
        }

        /// <summary>
        /// Loads sgList for the clicked row. The two mode rows get single-choice text lists whose
        /// entries match the strings ParseDetectorMode and ParseInitial read; every other row gets
        /// a multi-choice list of signal groups.
        /// </summary>
        protected override void setListBox(string rowHeader, int colIdx)
        {
            // the appropriate list must be loaded here for the drop down selection

            sgList.Items.Clear();
            sgList.SelectionMode = SelectionMode.One;

            switch (rowHeader)
            {
                case "Detector Mode":
                    sgList.Width = 80;
                    sgList.Items.Add("No Disconnect");
                    sgList.Items.Add("Disconnect");
                    sgList.Items.Add("Disconnect2");
                    sgList.Items.Add("XSwitchExt");
                    break;
                case "Added Initial Mode":
                    sgList.Width = 80;
                    sgList.Items.Add("Enabled");
                    sgList.Items.Add("Disabled");
                    break;
                default:
                    sgList.SelectionMode = SelectionMode.MultiExtended;
                    // Only the first 16 entries of sgNums are offered. A positive entry appears as
                    // its number, -1 appears as D plus its 1-based position (entry 2 gives D3),
                    // and any other value gets no item; CollectionMap is then given sgNums itself.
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
                    break;
            }
        }


        /// <summary>
        /// Records the new signal group at index, then calls validate with the old value, new value
        /// and index on every column of the five signal-group rows. The number and mode rows are
        /// left alone.
        /// </summary>
        public override void updateSG(int index, int SG)
        {
            int oldSG = sgNums[index];
            sgNums[index] = SG;
            for (int c = 0; c < grid.Columns.Count; c++)
            {
                ((ExtendedDGVCell)grid.Rows[(int)VehDetectorRows.CallRow].Cells[c]).validate(oldSG, SG, index);
                ((ExtendedDGVCell)grid.Rows[(int)VehDetectorRows.YellowLockRow].Cells[c]).validate(oldSG, SG, index);
                ((ExtendedDGVCell)grid.Rows[(int)VehDetectorRows.RedLockRow].Cells[c]).validate(oldSG, SG, index);
                ((ExtendedDGVCell)grid.Rows[(int)VehDetectorRows.ExtendPhasesRow].Cells[c]).validate(oldSG, SG, index);
                ((ExtendedDGVCell)grid.Rows[(int)VehDetectorRows.XSwitchPhasesRow].Cells[c]).validate(oldSG, SG, index);
            }
        }

        /// <summary>
        /// Runs only when an update has been scheduled. The finally block clears the flag on every
        /// path, including the early return and swallowed exceptions, so each scheduling yields at
        /// most one update.
        /// </summary>
        protected override void grid_CellUpdate(int rowIndex, int colIndex)
        {
            if (!isScheduledForUpdate)
                return;
            try
            {
                // Stops on header indexes, out-of-range indexes, or cells whose type is not
                // exactly ExtendedDGVCell; a subclass also fails the GetType comparison.
                if (rowIndex < 0 || colIndex < 0 || rowIndex >= grid.Rows.Count || colIndex >= grid.Columns.Count || grid.Rows[rowIndex].Cells[colIndex].GetType() != typeof(ExtendedDGVCell))
                {
                    return;
                }

                if (grid.Rows[rowIndex].HeaderCell.Value != null)
                {
                    String rowHeader = grid.Rows[rowIndex].HeaderCell.Value.ToString();
                    // The two mode rows take one text entry from the list copy; every other list
                    // row takes the set of selected signal groups.
                    if (rowHeader == "Detector Mode" ||
                        rowHeader == "Added Initial Mode")
                    {
                        ((ExtendedDGVCell)grid.Rows[rowIndex].Cells[colIndex]).SetTextSelected(sgListCopy.SelectedItems, sgListCopy.Items);
                    }
                    else
                    {
                        ((ExtendedDGVCell)grid.Rows[rowIndex].Cells[colIndex]).SetSelected(sgListCopy.SelectedItems, sgListCopy.Items);
                    }
                }
                String value = "";

                // Once the cell shows the selection, the value is stored into vars at once. Mode
                // rows are parsed from the cell text back to a number, and signal-group rows
                // become a bool array from GetCellValue.
                switch (rowIndex)
                {
                    case (int)VehDetectorRows.DetectorModeRow:
                        getCell(rowIndex, colIndex, ref value);
                        DetectorMode[colIndex] = ParseDetectorMode(value);
                        break;
                    case (int)VehDetectorRows.AddedInitialModeRow:
                        getCell(rowIndex, colIndex, ref value);
                        AddedInitialMode[colIndex] = ParseInitial(value);
                        break;
                    case (int)VehDetectorRows.CallRow:
                        Call[colIndex] = GetCellValue(rowIndex, colIndex, grid);
                        break;
                    case (int)VehDetectorRows.YellowLockRow:
                        YellowLock[colIndex] = GetCellValue(rowIndex, colIndex, grid);
                        break;
                    case (int)VehDetectorRows.RedLockRow:
                        RedLock[colIndex] = GetCellValue(rowIndex, colIndex, grid);
                        break;
                    case (int)VehDetectorRows.ExtendPhasesRow:
                        ExtendPhases[colIndex] = GetCellValue(rowIndex, colIndex, grid);
                        break;
                    case (int)VehDetectorRows.XSwitchPhasesRow:
                        XSwitchPhases[colIndex] = GetCellValue(rowIndex, colIndex, grid);
                        break;
                }
                // Empties the live list's selection after the copy's selection has been applied to
                // the cell.
                sgList.SelectedItems.Clear();
            }
            catch { }
            finally
            {
                isScheduledForUpdate = false;
            }
        }

        /// <summary>
        /// Before changing columns, commits the table that is current in the GUI through updateGrid
        /// and grid_cleanup, or makes this table current if none is. readFromFile also calls this
        /// method to reveal columns after loading.
        /// </summary>
        private void extendButton_Click(object sender, EventArgs e)
        {

            if (GUI != null)
            {
                if (GUI.CurrentTable == null)
                {
                    GUI.CurrentTable = this;
                }
                else
                {
                    GUI.CurrentTable.updateGrid(sender, new EventArgs());
                    GUI.CurrentTable.grid_cleanup();
                }
            }
            // Shows the next four hidden columns: from 7 it makes columns 8 to 11 visible and
            // moves lastColumnDisplayed to 11.
            if (lastColumnDisplayed != VarsDetectors.maxDetectors - 1)
            {
                for (int i = lastColumnDisplayed + 1; i < lastColumnDisplayed + 5; i++)
                {
                    grid.Columns[i].Visible = true;
                }
                lastColumnDisplayed += 4;
            }
            // When the last column shows, the button leaves the panel and PanelSize is reapplied.
            // The setter now takes the branch that gives the grid the full width less 4.
            if (lastColumnDisplayed == VarsDetectors.maxDetectors - 1)
            {
                parentPanel.Controls.Remove(extendButton);
                PanelSize = parentPanel.Width;
            }
            checkHoriz();
        }

        /// <summary>
        /// The state test is an equality, so painting is skipped only for a cell whose state is
        /// exactly visible, selected and displayed. The branches below paint header gradients and
        /// set Handled; every other cell falls through to default painting.
        /// </summary>
        protected override void grid_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            if (e.State == (DataGridViewElementStates.Visible | DataGridViewElementStates.Selected | DataGridViewElementStates.Displayed))
            {
                // prevent cell from being painted if it is selected
                return;
            }
            
            // Each brush is disposed right after filling, and Paint then draws only the border and
            // text over the gradient.
            if (e.RowIndex == 0 && e.ColumnIndex > -1)
            {
                // indicates block group boundaries along the topmost column
                Brush b = new LinearGradientBrush(e.CellBounds, Color.White, SystemColors.ButtonFace, LinearGradientMode.Vertical);
                e.Graphics.FillRectangle(b, e.CellBounds);
                b.Dispose();
                e.Paint(e.CellBounds, DataGridViewPaintParts.Border | DataGridViewPaintParts.ContentForeground);
                e.Handled = true;
                return;
            }
            // The top-left corner cell (row 0, column -1) gets a diagonal gradient instead.
            if (e.RowIndex == 0 && e.ColumnIndex == -1)
            {
                Brush b = new LinearGradientBrush(e.CellBounds, Color.White, SystemColors.ButtonFace, LinearGradientMode.ForwardDiagonal);
                e.Graphics.FillRectangle(b, e.CellBounds);
                b.Dispose();
                e.Paint(e.CellBounds, DataGridViewPaintParts.Border | DataGridViewPaintParts.ContentForeground);
                e.Handled = true;
                return;
            }
            if (e.RowIndex > 0 && e.ColumnIndex == -1)
            {
                // indicates row header
                Brush b = new LinearGradientBrush(e.CellBounds, Color.White, SystemColors.ButtonFace, LinearGradientMode.Horizontal);
                e.Graphics.FillRectangle(b, e.CellBounds);
                b.Dispose();
                e.Paint(e.CellBounds, DataGridViewPaintParts.Border | DataGridViewPaintParts.ContentBackground | DataGridViewPaintParts.ContentForeground);
                e.Handled = true;
                return;
            }
        }


        /// <summary>
        /// Creates every detector column, 38 pixels wide and fixed, and hides each one past
        /// lastColumnDisplayed. Dividers mark groups: indexes 7, 15 and so on get 6 pixels at the
        /// end of each eight, and indexes 3, 11 and so on get 3 pixels in the middle.
        /// </summary>
        protected override void addColumns()
        {
            for (int i = 0; i < VarsDetectors.maxDetectors; i++)
            {
                phases[i] = new ExtendedDGVColumn();
                phases[i].HeaderText = " ";
                
                phases[i].Name = "detector" + (i + 1);
                phases[i].SortMode = DataGridViewColumnSortMode.NotSortable;
                phases[i].Width = 38;
                phases[i].MinimumWidth = 38;
                phases[i].Resizable = DataGridViewTriState.False;
                if (i % 8 == 7)
                {
                    phases[i].DividerWidth = 6;
                }
                else if (i % 8 == 3)
                {
                    phases[i].DividerWidth = 3;
                }
                // columnsDisplayed grows for every column created, hidden or not.
                columnsDisplayed++;
                if (i > lastColumnDisplayed)
                {
                    phases[i].Visible = false;
                }
            }

            grid.Columns.AddRange(phases);
        }
        /// <summary>
        /// VehDetectorRows values cast to int are used as row indexes throughout this class, so the
        /// order of these calls must match them; a row added or moved here must agree with the
        /// enum.
        /// </summary>
        protected override void addRows()
        {
            addTextRow("Detector Number", true);
            addTextRow("Delay", true);
            addTextRow("Extend", true);
            addTextRow("Carry Over", true);
            addTextRow("Queue Limit", true);
            addTextRow("Detector Mode", false);
            addTextRow("Added Initial Mode", false);

            addTextRow("Call", false);
            addTextRow("Yellow Lock", false);
            addTextRow("Red Lock", false);
            addTextRow("Extend SGs", false);
            addTextRow("XSwitch SGs", false);

            // The two mode rows start at No Disconnect and Disabled, the strings
            // ParseDetectorMode(0) and ParseInitial(0) return, so they match a stored 0. This runs
            // before the CallID rows exist.
            for (int i = 0; i < grid.Columns.Count; i++)
            {
                grid.Rows[(int)VehDetectorRows.DetectorModeRow].Cells[i].Value = "No Disconnect";
                grid.Rows[(int)VehDetectorRows.AddedInitialModeRow].Cells[i].Value = "Disabled";
            }

            addTextRow("CallID", true);
            addTextRow("Subtracted CallID", true);
        }

        /// <summary>
        /// Reads the edited cell, clamps or checks it, stores the result into vars and rewrites the
        /// cell text. Afterwards the GUI's warning and error lists are rechecked under a source
        /// string naming the row and column.
        /// </summary>
        protected override void validateCell(int rowIndex, int colIndex, DataGridViewExt gr)
        {
            if (rowIndex < 0 || rowIndex >= gr.Rows.Count || colIndex < 0 || colIndex >= gr.Columns.Count)
                return;

            String value = "";

            switch (rowIndex)
            {
                case (int)VehDetectorRows.DetectorRow:
                    
                    double doubleValue = 0;
                    getCell(rowIndex, colIndex, ref doubleValue);
                    
                    // The entry is clamped through getIntValue with 65535 as limit; 0 or a number
                    // already used by a different column clears the cell and stores 0, freeing
                    // the column's old number.
                    int det = getIntValue(doubleValue, 65535);
                    // Example: column 2 holds 5, and the user types 7 while column 0 holds 7.
                    // detNum contains 7 and DetectorNumber[2] is 5, so 5 is removed from detNum,
                    // column 2 stores 0 and its cell is emptied. Typing 5 again in column 2 takes
                    // the else branch and keeps 5.
                    if (det == 0 || (detNum.Contains(det) && DetectorNumber[colIndex] != det))
                    {
                        detNum.Remove(DetectorNumber[colIndex]);
                        DetectorNumber[colIndex] = 0;
                        if (rowIndex >= 0 && rowIndex < gr.RowCount && colIndex >= 0 && colIndex < gr.ColumnCount)
                            gr.Rows[rowIndex].Cells[colIndex].Value = "";
                    }
                    else
                    {
                        // Frees the column's previous number before recording the new one, so each
                        // assigned number sits in detNum once.
                        if (detNum.Contains(DetectorNumber[colIndex]))
                            detNum.Remove(DetectorNumber[colIndex]);
                        detNum.Add(det);
                        DetectorNumber[colIndex] = det;
                        if (rowIndex >= 0 && rowIndex < gr.RowCount && colIndex >= 0 && colIndex < gr.ColumnCount)
                            gr.Rows[rowIndex].Cells[colIndex].Value = "" + det;
                    }
                    break;

                case (int)VehDetectorRows.DelayRow:
                case (int)VehDetectorRows.ExtendRow:
                case (int)VehDetectorRows.CarryOverRow:
                    // Delay, Extend and Carry Over are clamped through getDoubleValue with 25.5 as
                    // limit. A zero result is stored as 0 but shown as an empty cell.
                    double val = 0;
                    getCell(rowIndex, colIndex, ref val);
                    double validValue = getDoubleValue(val, 25.5);

                    if (validValue != 0)
                        value = "" + validValue;
                    switch (rowIndex)
                    {
                        case (int)VehDetectorRows.DelayRow:
                            Delay[colIndex] = validValue;
                            break;
                        case (int)VehDetectorRows.ExtendRow:
                            Extend[colIndex] = validValue;
                            break;
                        case (int)VehDetectorRows.CarryOverRow:
                            CarryOver[colIndex] = validValue;
                            break;
                    }
                    setMultipleCells(rowIndex, colIndex, value, gr);
                    break;

                case (int)VehDetectorRows.QueueLimitRow:
                    String queueValue = "";

                    double dval = 0;
                    getCell(rowIndex, colIndex, ref dval);
                    // Queue Limit is clamped with limit 255, and 0 again shows as an empty cell.
                    int ival = getIntValue(dval, 255);

                    if (ival != 0)
                        queueValue = "" + ival;
                    QueueLimit[colIndex] = ival;
                    setMultipleCells(rowIndex, colIndex, queueValue, gr);
                    break;

                case (int)VehDetectorRows.AddedInitialModeRow:
                    setMultipleCells(rowIndex, colIndex, gr.Rows[rowIndex].Cells[colIndex].Value, gr);
                    break;

                // A Call entry is copied into the same column's Extend SGs row when that row is
                // still empty, so a detector's extend groups start as its call groups. An Extend
                // SGs cell that already has text is kept.
                case (int)VehDetectorRows.CallRow:
                    string extendValue = "";
                    getCell(rowIndex, colIndex, ref value);
                    getCell((int)VehDetectorRows.ExtendPhasesRow, colIndex, ref extendValue);

                    if (extendValue == "")
                        grid.Rows[(int)VehDetectorRows.ExtendPhasesRow].Cells[colIndex].Value = value;

                    setMultipleCells(rowIndex, colIndex, value, gr);
                    break;

                case (int)VehDetectorRows.BalCallID:
                case (int)VehDetectorRows.BalSubCallID:

                    String validValue2 = "";

                    double orgValue = 0;
                    getCell(rowIndex, colIndex, ref orgValue);
                    // Both call ID rows are clamped with limit 127, store into their own vars
                    // arrays, and show 0 as an empty cell.
                    int validNumVal = getIntValue(orgValue, 127);

                    if (validNumVal != 0)
                        validValue2 = "" + validNumVal;

                    switch (rowIndex)
                    {
                        case (int)VehDetectorRows.BalCallID:
                            BalanceCallID[colIndex] = validNumVal;
                            break;
                        case (int)VehDetectorRows.BalSubCallID:
                            BalanceSubCallID[colIndex] = validNumVal;
                            break;
                    }

                    setMultipleCells(rowIndex, colIndex, validValue2, gr);
                    break;

                default:
                    setMultipleCells(rowIndex, colIndex, gr.Rows[rowIndex].Cells[colIndex].Value, gr);
                    break;
            }

            string source = "Detectors::validateCell(" + rowIndex + ", " + colIndex + ")";
            GUI.MessageContainer.WarningsList.CheckForAnyWarnings(source);
            GUI.MessageContainer.ErrorsList.CheckForAnyErrors(source);
        }

        /// <summary>
        /// Gives the list text for a stored mode; any number outside 0 to 3 shows as No Disconnect.
        /// </summary>
        public String ParseDetectorMode(int i)
        {
            switch (i)
            {
                case 0:
                    return "No Disconnect";
                case 1:
                    return "Disconnect";
                case 2:
                    return "Disconnect2";
                case 3:
                    return "XSwitchExt";
                default:
                    return "No Disconnect";
            }
        }

        /// <summary>
        /// Inverse of the overload above: unknown text, including an empty cell, gives 0, and a
        /// round trip keeps 0 to 3 unchanged.
        /// </summary>
        public int ParseDetectorMode(String i)
        {
            switch (i)
            {
                case "No Disconnect":
                    return 0;
                case "Disconnect":
                    return 1;
                case "Disconnect2":
                    return 2;
                case "XSwitchExt":
                    return 3;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Any nonzero value reads as Enabled, so a stored 2 displays as Enabled and is written
        /// back as 1 by the string overload.
        /// </summary>
        public String ParseInitial(int i)
        {
            if (i == 0)
                return "Disabled";
            return "Enabled";
        }

        /// <summary>
        /// Only the exact text Enabled gives 1; anything else, including an empty string, gives 0.
        /// </summary>
        public int ParseInitial(String i)
        {
            if (i == "Enabled")
                return 1;
            return 0;
        }

        /// <summary>
        /// Returns the stored value for a cell, from vars when ver is true or from bVars when it is
        /// false, so the edited state can be set against the last loaded or written one. List rows
        /// give an empty string when the list has no entry at col, and an unknown row also gives an
        /// empty string.
        /// </summary>
        public override string GetStoredValueAsString(int row, int col, bool ver)
        {
            string value = "";
            VarsDetectors varsDetectors = (ver) ? vars : bVars;

            switch (row)
            {
                case (int)VehDetectorRows.DetectorRow:
                    value = ConvertValToString(varsDetectors.DetectorNumber[col]);
                    break;
                case (int)VehDetectorRows.DelayRow:
                    value = ConvertValToString(varsDetectors.Delay[col]);
                    break;
                case (int)VehDetectorRows.ExtendRow:
                    value = ConvertValToString(varsDetectors.Extend[col]);
                    break;
                case (int)VehDetectorRows.CarryOverRow:
                    value = ConvertValToString(varsDetectors.CarryOver[col]);
                    break;
                case (int)VehDetectorRows.QueueLimitRow:
                    value = ConvertValToString(varsDetectors.QueueLimit[col]);
                    break;
                case (int)VehDetectorRows.DetectorModeRow:
                    value = ConvertValToString(varsDetectors.DetectorMode[col]);
                    break;
                case (int)VehDetectorRows.AddedInitialModeRow:
                    value = ConvertValToString(varsDetectors.AddedInitialMode[col]);
                    break;
                case (int)VehDetectorRows.CallRow:
                    if (varsDetectors.Call.Count > col)
                    {
                        value = ConvertValToString(varsDetectors.Call[col]);
                    }
                    break;
                case (int)VehDetectorRows.YellowLockRow:
                    if (varsDetectors.YellowLock.Count > col)
                    {
                        value = ConvertValToString(varsDetectors.YellowLock[col]);
                    }
                    break;
                case (int)VehDetectorRows.RedLockRow:
                    if (varsDetectors.RedLock.Count > col)
                    {
                        value = ConvertValToString(varsDetectors.RedLock[col]);
                    }
                    break;
                case (int)VehDetectorRows.ExtendPhasesRow:
                    if (varsDetectors.ExtendPhases.Count > col)
                    {
                        value = ConvertValToString(varsDetectors.ExtendPhases[col]);
                    }
                    break;
                case (int)VehDetectorRows.XSwitchPhasesRow:
                    if (varsDetectors.XSwitchPhases.Count > col)
                    {
                        value = ConvertValToString(varsDetectors.XSwitchPhases[col]);
                    }
                    break;
                case (int)VehDetectorRows.BalCallID:
                    value = ConvertValToString(varsDetectors.BalanceCallID[col]);
                    break;
                case (int)VehDetectorRows.BalSubCallID:
                    value = ConvertValToString(varsDetectors.BalanceSubCallID[col]);
                    break;
            }
            return value;
        }

        /// <summary>
        /// Grid cells are reset only when the table is not already locked, with Lock and UnLock
        /// around the reset. detNum, vars and bVars are emptied in every case.
        /// </summary>
        public override void clear()
        {
            if (!locked)
            {
                Lock();
                clear(grid);
                for (int i = 0; i < grid.Columns.Count; i++)
                {
                    grid.Rows[(int)VehDetectorRows.DetectorModeRow].Cells[i].Value = "No Disconnect";
                    grid.Rows[(int)VehDetectorRows.AddedInitialModeRow].Cells[i].Value = "Disabled";
                }
                UnLock();
            }
            detNum.Clear();
            vars.clear();
            bVars.clear();
            // If all columns were showing, the button had been removed from the panel. It is added
            // back and the grid narrowed by its width, then the view returns to eight visible
            // columns.
            if (lastColumnDisplayed == VarsDetectors.maxDetectors - 1 && Parent != null)
            {
                Parent.Controls.Add(extendButton);
                grid.Width -= extendButton.Width;
                extendButton.Location = new Point(grid.Location.X + grid.Width, grid.Location.Y);
            }
            lastColumnDisplayed = 7;
            for (int i = 0; i < grid.Columns.Count; i++)
            {
                grid.Columns[i].Visible = (i <= lastColumnDisplayed);
            }
        }
        /// <summary>
        /// Copies the baseline back into vars; the grid cells are not rewritten here.
        /// </summary>
        public override void revert()
        {
            vars.Copy(bVars);
        }

        /// <summary>
        /// Order matters. clear empties detNum and the grid first, and the extended section is read
        /// only when Enable64Detectors is set, the same test writeToFile uses. fillGrid then shows
        /// vars, and bVars is copied last so it matches what was loaded.
        /// </summary>
        public override void readFromFile(Reader reader)
        {
            this.clear();

            grid.CancelEdit();
            vars.readFromFile(reader);
            if(rbc.Enable64Detectors)
                vars.readExtFromFile(reader);
            fillGrid();
            // Reveals four columns per click for each whole group of four past the first eight.
            // MaxColumn 20 gives 20 / 4 = 5, so clicks for j = 2, 3 and 4 take lastColumnDisplayed
            // from 7 to 19; a MaxColumn below 12 reveals nothing extra.
            if (vars.MaxColumn / 4 > 2)
            {
                for (int j = 2; j < vars.MaxColumn / 4; j++)
                    extendButton_Click(extendButton, new EventArgs());
            }
            bVars.Copy(vars);
        }

        /// <summary>
        /// Writes every cell from vars, the inverse of what writeToFile reads back from the grid.
        /// </summary>
        private void fillGrid()
        {
            Lock();
            for (int i = 0; i < VarsDetectors.maxDetectors; i++)
            {
                // The number rows are shown as validateCell shows them: 0 as an empty cell.
                grid.Rows[(int)VehDetectorRows.DetectorRow].Cells[i].Value = (DetectorNumber[i] != 0) ? "" + DetectorNumber[i] : "";
                // Loaded numbers are in use, as validateCell records typed ones.
                if (DetectorNumber[i] != 0)
                    detNum.Add(DetectorNumber[i]);
                grid.Rows[(int)VehDetectorRows.DelayRow].Cells[i].Value = (Delay[i] != 0) ? "" + Delay[i] : "";
                grid.Rows[(int)VehDetectorRows.ExtendRow].Cells[i].Value = (Extend[i] != 0) ? "" + Extend[i] : "";
                grid.Rows[(int)VehDetectorRows.CarryOverRow].Cells[i].Value = (CarryOver[i] != 0) ? "" + CarryOver[i] : "";
                grid.Rows[(int)VehDetectorRows.QueueLimitRow].Cells[i].Value = (QueueLimit[i] != 0) ? "" + QueueLimit[i] : "";
                grid.Rows[(int)VehDetectorRows.DetectorModeRow].Cells[i].Value = ParseDetectorMode(DetectorMode[i]);
                grid.Rows[(int)VehDetectorRows.AddedInitialModeRow].Cells[i].Value = ParseInitial(AddedInitialMode[i]);
                grid.Rows[(int)VehDetectorRows.BalCallID].Cells[i].Value = (BalanceCallID[i] != 0) ? "" + BalanceCallID[i] : "";
                grid.Rows[(int)VehDetectorRows.BalSubCallID].Cells[i].Value = (BalanceSubCallID[i] != 0) ? "" + BalanceSubCallID[i] : "";
            }
            // Each signal-group row is filled only if its header has a value: setListBox loads
            // sgList for that header before setValue writes the stored list across all
            // maxDetectors columns.
            if (grid.Rows[(int)VehDetectorRows.CallRow].HeaderCell.Value != null)
            {
                setListBox(grid.Rows[(int)VehDetectorRows.CallRow].HeaderCell.Value.ToString(), 0);
                setValue((int)VehDetectorRows.CallRow, Call, VarsDetectors.maxDetectors);
            }
            if (grid.Rows[(int)VehDetectorRows.YellowLockRow].HeaderCell.Value != null)
            {
                setListBox(grid.Rows[(int)VehDetectorRows.YellowLockRow].HeaderCell.Value.ToString(), 0);
                setValue((int)VehDetectorRows.YellowLockRow, YellowLock, VarsDetectors.maxDetectors);
            }
            if (grid.Rows[(int)VehDetectorRows.RedLockRow].HeaderCell.Value != null)
            {
                setListBox(grid.Rows[(int)VehDetectorRows.RedLockRow].HeaderCell.Value.ToString(), 0);
                setValue((int)VehDetectorRows.RedLockRow, RedLock, VarsDetectors.maxDetectors);
            }
            if (grid.Rows[(int)VehDetectorRows.ExtendPhasesRow].HeaderCell.Value != null)
            {
                setListBox(grid.Rows[(int)VehDetectorRows.ExtendPhasesRow].HeaderCell.Value.ToString(), 0);
                setValue((int)VehDetectorRows.ExtendPhasesRow, ExtendPhases, VarsDetectors.maxDetectors);
            }
            if (grid.Rows[(int)VehDetectorRows.XSwitchPhasesRow].HeaderCell.Value != null)
            {
                setListBox(grid.Rows[(int)VehDetectorRows.XSwitchPhasesRow].HeaderCell.Value.ToString(), 0);
                setValue((int)VehDetectorRows.XSwitchPhasesRow, XSwitchPhases, VarsDetectors.maxDetectors);
            }
            UnLock();
        }

        public override bool writeToFile(Writer writer)
        {
            // bVars is copied from vars both before the grid is read and after writing, so it ends
            // equal to what was written.
            bVars.Copy(vars);
            // Commits an edit still in progress so its text is read below. Each cell is parsed
            // straight into its vars array element by ref, and the mode rows go through the Parse
            // methods.
            grid.EndEdit();

            for (int i = 0; i < VarsDetectors.maxDetectors; i++)
            {
                string value = "";
                string value2 = "";

                getCell((int)VehDetectorRows.DetectorRow, i, ref DetectorNumber[i]);
                getCell((int)VehDetectorRows.DelayRow, i, ref Delay[i]);
                getCell((int)VehDetectorRows.ExtendRow, i, ref Extend[i]);
                getCell((int)VehDetectorRows.CarryOverRow, i, ref CarryOver[i]);
                getCell((int)VehDetectorRows.QueueLimitRow, i, ref QueueLimit[i]);

                getCell((int)VehDetectorRows.BalCallID, i, ref BalanceCallID[i]);
                getCell((int)VehDetectorRows.BalSubCallID, i, ref BalanceSubCallID[i]);

                getCell((int)VehDetectorRows.DetectorModeRow, i, ref value);
                getCell((int)VehDetectorRows.AddedInitialModeRow, i, ref value2);

                DetectorMode[i] = ParseDetectorMode(value);
                AddedInitialMode[i] = ParseInitial(value2);
            }

            // The five signal-group rows are rebuilt from the grid by GetValue, replacing the
            // lists in vars.
            Call = GetValue((int)VehDetectorRows.CallRow, VarsDetectors.maxDetectors);
            YellowLock = GetValue((int)VehDetectorRows.YellowLockRow, VarsDetectors.maxDetectors);
            RedLock = GetValue((int)VehDetectorRows.RedLockRow, VarsDetectors.maxDetectors);
            ExtendPhases = GetValue((int)VehDetectorRows.ExtendPhasesRow, VarsDetectors.maxDetectors);
            XSwitchPhases = GetValue((int)VehDetectorRows.XSwitchPhasesRow, VarsDetectors.maxDetectors);

            vars.writeToFile(writer);
            // The extended section follows the main one only under Enable64Detectors, matching the
            // order readFromFile reads them in.
            if(rbc.Enable64Detectors)
                vars.writeExtToFile(writer);
            bVars.Copy(vars);
            return true;
        }

        /// <summary>
        /// Writes vars as they stand, without reading the grid, updating bVars or writing the
        /// extended section.
        /// </summary>
        public override bool writeDirectToFile(Writer writer)
        {
            vars.writeToFile(writer);
            return true;
        }

        /// <summary>
        /// After the base scroll check, the button is sized to CalculateHeight less HiddenHeight;
        /// any exception from the sizing is ignored.
        /// </summary>
        public override void checkHoriz()
        {
            base.checkHoriz();
            try
            {
                extendButton.Height = CalculateHeight() - HiddenHeight();
            } catch { }
        }

        /// <summary>
        /// Maps a 1-based column position to its detector number, so 1 gives DetectorNumber[0].
        /// Zero, negatives and positions past the array give 0.
        /// </summary>
        public int getDetectorFromIndex(int index)
        {
            if (index <= DetectorNumber.Length && index > 0)
            {
                return DetectorNumber[index - 1];
            }
            return 0;
        }

        /// <summary>
        /// Returns the 1-based position of the first column holding det. It returns 0 when det is 0
        /// or no column holds it, so 0 means not found.
        /// </summary>
        public int getIndexFromDetector(int det)
        {
            if (det == 0)
                return 0;
            for (int i = 0; i < DetectorNumber.Length; i++)
            {
                if (DetectorNumber[i] == det)
                {
                    return i+1;
                }
            }
            return 0;
        }

        /// <summary>
        /// True when some column holds det; 0 is never valid because it marks a column with no
        /// detector.
        /// </summary>
        public bool isValidDetector(int det)
        {
            if(det == 0)
                return false;
            for (int i = 0; i < DetectorNumber.Length; i++)
            {
                if (DetectorNumber[i] == det)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
