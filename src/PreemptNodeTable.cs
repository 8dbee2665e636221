/*
 * Edits the preempt settings of a node in two DataGridViews, with one column per preempt. grid
 * holds the enable, exit mode, Change SG Next, enabled signal groups, inputs and start-time rows;
 * grid2 holds the zeroing, reservice inhibit and service priority rows. Live values sit in the
 * VarsPreempt held by vars, and bVars keeps the copy last loaded or saved, which revert restores
 * and GetStoredValueAsString reads when ver is false. Entering an editable cell pops a list box
 * over it, filled by setListBox; grid_CellUpdate or grid2_CellUpdate store the chosen items in
 * vars and call validateCell. readFromFile fills the grids through fillGrid, and writeToFile reads
 * the grids back into vars before writing.
 */
namespace RenreTor
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Reflection;
    using System.Windows.Forms;

    /// <summary>
    /// Grids, list boxes, locking, currentGrid and the cell helpers used here are inherited from
    /// DualNodeTable; this class supplies the rows, the columns, the list contents and the mapping
    /// between cells and VarsPreempt.
    /// </summary>
    public class PreemptNodeTable : DualNodeTable
    {
        #region Vars

        /// <summary>
        /// Each int[] property hands out the array that vars itself holds, so writing an element,
        /// as writeToFile does through ref, changes vars directly; index c is the zero-based column
        /// for preempt c+1.
        /// </summary>
        public int[] ExitMode
        {
            get { return (vars.ExitMode); }
            set { vars.ExitMode = value; }
        }

        public int[] ChangePhaseNext
        {
            get { return vars.ChangePhaseNext; }
            set { vars.ChangePhaseNext = value; }
        }

        public int[] Enabled
        {
            get { return vars.Enabled; }
            set { vars.Enabled = value; }
        }

        /// <summary>
        /// The list properties hold one bool[] per preempt column; a list can be shorter than
        /// PreemptSize after a read, which is why fillGrid and the stored-value lookups check Count
        /// before indexing.
        /// </summary>
        public List<bool[]> EnablePhases
        {
            get { return vars.EnablePhases; }
            set { vars.EnablePhases = value; }
        }

        public List<bool[]> PreemptInputs
        {
            get { return vars.PreemptInputs; }
            set { vars.PreemptInputs = value; }
        }

        public int[] ServicePriority
        {
            get { return vars.ServicePriority; }
            set { vars.ServicePriority = value; }
        }

        // Start Track Clear/ Yellow running
        public int[] StartGreen
        {
            get { return vars.StartGreen; }
            set { vars.StartGreen = value; }
        }

        // Start Walk
        public int[] StartWalk
        {
            get { return vars.StartWalk; }
            set { vars.StartWalk = value; }
        }

        // Start Ped Clear
        public int[] StartPedClr
        {
            get { return vars.StartPedClr; }
            set { vars.StartPedClr = value; }
        }

        public int[] ReserviceInSame
        {
            get { return vars.ReserviceInSame; }
            set { vars.ReserviceInSame = value; }
        }

        public int[] ReserviceInAll
        {
            get { return vars.ReserviceInAll; }
            set { vars.ReserviceInAll = value; }
        }

        public List<bool[]> ZeroPhaseWalk
        {
            get { return vars.ZeroPhaseWalk; }
            set { vars.ZeroPhaseWalk = value; }
        }

        public List<bool[]> ZeroPhaseClear
        {
            get { return vars.ZeroPhaseClear; }
            set { vars.ZeroPhaseClear = value; }
        }

        public List<bool[]> ZeroPhaseGreen
        {
            get { return vars.ZeroPhaseGreen; }
            set { vars.ZeroPhaseGreen = value; }
        }

        public List<bool[]> ZeroOvlGreen
        {
            get { return vars.ZeroOvlGreen; }
            set { vars.ZeroOvlGreen = value; }
        }

        /// <summary>
        /// Number of preempt columns, read from vars; it bounds every per-column loop and must not
        /// exceed 10, the length of preempts.
        /// </summary>
        public int PreemptSize
        {
            get { return vars.PreemptSize; }
        }

        #endregion Vars

        /// <summary>
        /// Working values, updated as cells are edited and validated.
        /// </summary>
        private VarsPreempt vars = new VarsPreempt();
        /// <summary>
        /// Snapshot of vars taken on load and around each save; revert copies it back, and
        /// GetStoredValueAsString reads it when ver is false.
        /// </summary>
        private VarsPreempt bVars = new VarsPreempt();
        /// <summary>
        /// Buffer reused by addColumns and addColumns2 to build the columns, with ten slots, one
        /// per possible preempt.
        /// </summary>
        private ExtendedDGVColumn[] preempts = new ExtendedDGVColumn[10];

        #region constructors

        /// <summary>
        /// Sets up both grids, names them, hooks the cell, focus and scroll events, creates the
        /// button that shows columns beyond the first four, and fills the Change SG Next and
        /// Preempt Inputs rows from vars.
        /// </summary>
        public PreemptNodeTable(Panel p, RBCGUI mParent)
            : base(p, mParent)
        {
            //Setup the list box that will appear when the user clicks a cell in sgGrid
            setupListBox(p, sgList);
            setupListBox(p, sgList2);
            editGridSetup();
            setupDG2(p);
            gridLabel.Text = "Preempts";

            grid.Name = "preemptGrid1";
            grid2.Name = "preemptGrid2";
            grid.TopLeftHeaderCell.Value = "Preempt Number";

            grid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCellsExceptHeader;
            grid2.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCellsExceptHeader;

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

            // create the 2nd scrollbar button
            extendButton = new Button();
            extendButton.Name = "extendButton_Preempt";
            // Columns 0 to 3 are shown at first, so preempts 1 to 4 are visible until the extend
            // button is used.
            lastColumnDisplayed = 3;
            currLastColDisplayed = 3;
            extendButton.Image = Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream("RenreTor.Graphics.expandplus.ico"));
            extendButton.Click += new EventHandler(extendButton_Click);
            extendButton.Location = new Point(grid.Location.X + panelWidth, grid.Location.Y);
            extendButton.Size = new Size(20, grid.Height);
            extendButton.Visible = false;
            //remove it if already exists
            for (int i = p.Controls.Count - 1; i >= 0; i--)
            {
                // The loop scans from the end and removes only the first control whose name
                // matches, ignoring case, so building the table again on the same panel still
                // leaves one extend button.
                if (p.Controls[i].Name.Equals(extendButton.Name, StringComparison.CurrentCultureIgnoreCase))
                {
                    p.Controls.RemoveAt(i);
                    break;
                }
            }
            p.Controls.Add(extendButton);
            // update Preempt The "Change SG Next" section with values regardless of Enabled status
            for (int i = 0; i < PreemptSize; i++)
            {
                // Each pass fills one Change SG Next cell, while setinputValue writes every
                // Preempt Inputs column; PreemptInputs must hold at least PreemptSize arrays of at
                // least ten flags here.
                setListBox(Preempt1RowNames.ChangePhaseNext);
                grid.Rows[(int)Preempt1RowNames.ChangePhaseNext].Cells[i].Value = ParseChangePhsNxt(ChangePhaseNext[i]);
                setListBox(Preempt1RowNames.PreemptInputs);
                setinputValue((int)Preempt1RowNames.PreemptInputs, this.PreemptInputs, PreemptSize);
            }
        }

        #endregion constructors

        #region settings

        //-----------------------------------------------------------------------------
        // Name: setListBox(Preempt1RowNames row)
        // Description: changes the values that are showed in listbox, depending on the row that it was clicked in
        // Input: Preempt1RowNames to determine what goes into the box
        // Output:
        // Notes:
        //------------------------------------------------------------------------------
        protected override void setListBox(Preempt1RowNames row)
        {
            // Only sgList is cleared and filled here. Both boxes are put back to single selection,
            // and multi-selection is switched on only for the input row and the signal group rows.
            sgList.Items.Clear();
            sgList.SelectionMode = SelectionMode.One;
            sgList2.SelectionMode = SelectionMode.One;
            switch (row)
            {
                case Preempt1RowNames.Enabled:
                case Preempt1RowNames.ChangePhaseNext:
                    sgList.Items.Add("Yes");
                    sgList.Items.Add("No");
                    break;

                case Preempt1RowNames.ExitMode:
                    sgList.Width = 80;
                    sgList.Items.Add("Normal");
                    sgList.Items.Add("Next");
                    sgList.Items.Add("In Step");
                    break;

                // Inputs are numbered 1 to 10, matching the ten flags that GetinputValue and
                // setinputValue use.
                case Preempt1RowNames.PreemptInputs:
                    sgList.SelectionMode = SelectionMode.MultiExtended;
                    sgList2.SelectionMode = SelectionMode.MultiExtended;
                    for (int i = 1; i <= 10; i++)
                    {
                        sgList.Items.Add("" + i);
                    }
                    break;

                // Enable SGs lists the defined signal groups. A positive sgNums entry is shown as
                // its number and -1 as D plus its slot, so sgNums[2] == -1 gives D3; 0 and other
                // values are left out.
                default:
                    sgList.SelectionMode = SelectionMode.MultiExtended;
                    sgList2.SelectionMode = SelectionMode.MultiExtended;
                    for (int i = 0; i < 16; i++)
                    {
                        if (sgNums[i] > 0)// there is a normal signal group defined
                            sgList.Items.Add("" + sgNums[i]);
                        else if (sgNums[i] == -1) // -1 are DB items
                            sgList.Items.Add("D" + (i + 1));// convert to D1, D2, D3,...
                    }
                    sgList.CollectionMap = sgNums;
                    break;
            }
        }

        //-----------------------------------------------------------------------------
        // Name: setListBox(Preempt2RowNames row)
        // Description: sets the list box to contain applicable predefined items
        // Input: Preempt2RowNames enum representing row - The preempt2 default values
        // Output:
        // Notes:
        //------------------------------------------------------------------------------
        protected override void setListBox(Preempt2RowNames row)
        {
            // Counterpart of the first overload for grid2 rows. sgList2 receives the items, and
            // every case leaves both boxes in multi-selection.
            sgList2.Items.Clear(); // remove previous selections before new ones
            sgList2.SelectionMode = SelectionMode.One;
            sgList.SelectionMode = SelectionMode.One;
            switch (row)
            {
                // The walk and ped clear rows list pedestrian groups from pedsgNums, using the
                // same rule: positive numbers as text, -1 as D plus slot, all others skipped.
                case Preempt2RowNames.ZeroPhaseWalk:
                case Preempt2RowNames.ZeroPhasePedClr:
                    sgList2.SelectionMode = SelectionMode.MultiExtended;
                    sgList.SelectionMode = SelectionMode.MultiExtended;
                    for (int i = 0; i < 16; i++)
                    {
                        if (pedsgNums[i] > 0)
                        {
                            sgList2.Items.Add("" + pedsgNums[i]);
                        }
                        else if (pedsgNums[i] == -1) // -1 are DB items
                        {
                            sgList2.Items.Add("D" + (i + 1));// convert to D1,D2,D3...
                        }
                    }
                    sgList.CollectionMap = pedsgNums;
                    break;

                // Zero Ovl Green lists overlaps from overlapNums, using the same rule.
                case Preempt2RowNames.ZeroOVLGreen:
                    sgList2.SelectionMode = SelectionMode.MultiExtended;
                    sgList.SelectionMode = SelectionMode.MultiExtended;
                    for (int i = 0; i < 16; i++)
                    {
                        if (overlapNums[i] > 0)
                        {
                            sgList2.Items.Add("" + overlapNums[i]);
                        }
                        else if (overlapNums[i] == -1)// -1 are DB items
                        {
                            sgList2.Items.Add("D" + (i + 1));// convert to D1,D2,D3...
                        }
                    }
                    sgList.CollectionMap = overlapNums;
                    break;

                // Zero SG Green and any other grid2 row fall back to the vehicle signal groups in
                // sgNums.
                default:
                    sgList2.SelectionMode = SelectionMode.MultiExtended;
                    sgList.SelectionMode = SelectionMode.MultiExtended;
                    for (int i = 0; i < 16; i++)
                    {
                        if (sgNums[i] > 0)
                        {
                            sgList2.Items.Add("" + sgNums[i]);
                        }
                        else if (sgNums[i] == -1)// -1 are DB items
                        {
                            sgList2.Items.Add("D" + (i + 1));      // convert to D1,D2,D3...
                        }
                    }
                    sgList.CollectionMap = sgNums;
                    break;
            }
        }

        //-----------------------------------------------------------------------------
        // Name: addColumns()
        // Description: Preempts may not be grouped together (aka not all 10 preempts in use)
        //              so need to check which ones should be tied together
        // Input:
        // Output:
        // Notes:
        //------------------------------------------------------------------------------
        protected override void addColumns()
        {
            // Header and name use i+1 so that column 0 is preempt 1. Columns past
            // lastColumnDisplayed start hidden: with lastColumnDisplayed 3 and PreemptSize 10,
            // columns 4 to 9 (preempts 5 to 10) are hidden.
            for (int i = 0; i < PreemptSize; i++)
            {
                preempts[i] = new ExtendedDGVColumn();
                preempts[i].HeaderText = "" + (i + 1);      // +1 as preempts start at 1
                preempts[i].Name = "preempt" + (i + 1);     // +1 as preempts start at 1
                preempts[i].SortMode = DataGridViewColumnSortMode.NotSortable;
                preempts[i].Width = 38;
                preempts[i].MinimumWidth = 38;
                preempts[i].Resizable = DataGridViewTriState.False;

                // columnsDisplayed counts every column added, hidden ones included.
                ++columnsDisplayed;

                if (i > lastColumnDisplayed)
                {
                    preempts[i].Visible = false;
                }
            }
            grid.Columns.AddRange(preempts);
        }

        /// <summary>
        /// Refills the same preempts buffer with new column objects for grid2. They are named
        /// preempt2 plus the number, so they stay distinct from grid's names, and their visibility
        /// follows the same lastColumnDisplayed rule.
        /// </summary>
        protected override void addColumns2()
        {
            for (int i = 0; i < PreemptSize; i++)
            {
                preempts[i] = new ExtendedDGVColumn();
                preempts[i].HeaderText = "" + (i + 1);
                preempts[i].Name = "preempt2" + (i + 1);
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
            grid2.Columns.AddRange(preempts);
        }

        /// <summary>
        /// The order of the rows here fixes their indexes and must match Preempt1RowNames, because
        /// the handlers cast row indexes to that enum. Every column then starts as No and Normal,
        /// the same text that ParseEnabled(0) and ParseExitMode(0) give.
        /// </summary>
        protected override void addRows()
        {
            addTextRow("Enabled", false);
            addTextRow("Exit Mode", false);
            addTextRow("Change SG Next", false);
            addTextRow("Enable SGs", false);
            addTextRow("Preempt Inputs", false);
            addTextRow("Start Green", true);
            addTextRow("Start Walk", true);
            addTextRow("Start Ped Clr", true);
            for (int i = 0; i < grid.Columns.Count; i++)
            {
                grid.Rows[(int)Preempt1RowNames.Enabled].Cells[i].Value = "No";
                grid.Rows[(int)Preempt1RowNames.ExitMode].Cells[i].Value = "Normal";
            }
        }

        /// <summary>
        /// Row order must match Preempt2RowNames for the same reason; these rows start empty.
        /// </summary>
        protected override void addRows2()
        {
            addTextRow2("Zero SG Walk", false);
            addTextRow2("Zero SG Ped Clr", false);
            addTextRow2("Zero SG Green", false);
            addTextRow2("Zero Ovl Green", false);
            addTextRow2("Reservice Inh. Same", true);
            addTextRow2("Reservice Inh. All", true);
            addTextRow2("Service Priority", true);
        }

        //-----------------------------------------------------------------------------
        // Name: updateSG(int index, int SG)
        // Description: programmatically update a signal group number
        // Input:
        // Output:
        // Notes:
        //------------------------------------------------------------------------------
        public override void updateSG(int index, int SG)
        {
            // The old slot value is kept before it is overwritten, so validate can check each
            // preempt's Enable SGs and Zero SG Green cell against both the old and the new number.
            int temp = sgNums[index];
            sgNums[index] = SG;
            // Update Preempt enable SGs and Preempt Inputs
            for (int c = 0; c < PreemptSize; c++)
            {
                ((ExtendedDGVCell)grid.Rows[(int)Preempt1RowNames.EnablePhases].Cells[c]).validate(temp, SG, index);
                ((ExtendedDGVCell)grid2.Rows[(int)Preempt2RowNames.ZeroPhaseGreen].Cells[c]).validate(temp, SG, index);
            }
        }

        //-----------------------------------------------------------------------------
        // Name: updatePedSG(int index, int SG)
        // Description: programmatically update a ped signal group number
        // Input:
        // Output:
        // Notes:
        //------------------------------------------------------------------------------
        public void updatePedSG(int index, int SG)
        {
            // Same as updateSG, for pedestrian groups, which appear only in the Zero SG Walk and
            // Zero SG Ped Clr rows of grid2.
            int temp = pedsgNums[index];
            pedsgNums[index] = SG;
            for (int c = 0; c < PreemptSize; c++)
            {
                ((ExtendedDGVCell)grid2.Rows[(int)Preempt2RowNames.ZeroPhaseWalk].Cells[c]).validate(temp, SG, index);
                ((ExtendedDGVCell)grid2.Rows[(int)Preempt2RowNames.ZeroPhasePedClr].Cells[c]).validate(temp, SG, index);
            }
        }

        /// <summary>
        /// Overlap counterpart of updatePedSG, keeping the old overlapNums value for validate.
        /// </summary>
        public void updateOvlSG(int index, int SG)
        {
            // Overlap groups live only in grid2 row 3 (Zero Ovl Green).
            int temp = overlapNums[index];
            overlapNums[index] = SG;
            for (int c = 0; c < PreemptSize; c++)
            {
                ((ExtendedDGVCell)grid2.Rows[(int)Preempt2RowNames.ZeroOVLGreen].Cells[c]).validate(temp, SG, index);
            }
        }

        #endregion settings

        #region save/load

        //-----------------------------------------------------------------------------
        // Name: readFromFile(Reader reader)
        // Description: reads this PreemptNodeTable from the file
        // Input: Reader, the reader to read from the file
        // Output:
        // Notes:
        //------------------------------------------------------------------------------
        public override void readFromFile(Reader reader)
        {
            // clear empties both grids and both VarsPreempt copies and collapses the view to four
            // columns. After the grids are filled, bVars is made equal to what was read, so revert
            // and stored-value checks compare against the file.
            clear();
            vars.readFromFile(reader);
            fillGrid();
            bVars.Copy(vars);
        }

        /// <summary>Writes the stored values into both grids, shown as grid_CellUpdate, grid2_CellUpdate and validateCell show them.</summary>
        private void fillGrid()
        {
            // The lock is held while filling; the CellEnter handlers return early while locked is
            // set, so the values written here do not open a list box.
            Lock();
            // Lock does not stop grid2's CellValueChanged handler, so it is detached while filling.
            grid2.CellValueChanged -= new DataGridViewCellEventHandler(grid2_CellEndEdit);
            // try/finally re-attaches the handler, resets currentGrid to grid and releases the
            // lock even if a cell write throws.
            try
            {
                for (int i = 0; i < PreemptSize; i++)
                {
                    grid.Rows[(int)Preempt1RowNames.Enabled].Cells[i].Value = ParseEnabled(Enabled[i]);
                    grid.Rows[(int)Preempt1RowNames.ExitMode].Cells[i].Value = ParseExitMode(ExitMode[i]);
                    grid.Rows[(int)Preempt1RowNames.ChangePhaseNext].Cells[i].Value = ParseChangePhsNxt(ChangePhaseNext[i]);
                    // A stored 0 is shown as an empty cell; validateCell likewise shows a result
                    // of 0 as empty.
                    grid.Rows[(int)Preempt1RowNames.StartGreen].Cells[i].Value = (StartGreen[i] != 0) ? "" + StartGreen[i] : "";
                    grid.Rows[(int)Preempt1RowNames.StartWalk].Cells[i].Value = (StartWalk[i] != 0) ? "" + StartWalk[i] : "";
                    grid.Rows[(int)Preempt1RowNames.StartPedClr].Cells[i].Value = (StartPedClr[i] != 0) ? "" + StartPedClr[i] : "";
                    grid2.Rows[(int)Preempt2RowNames.ReserviceInhSame].Cells[i].Value = (ReserviceInSame[i] != 0) ? "" + ReserviceInSame[i] : "";
                    grid2.Rows[(int)Preempt2RowNames.ReserviceInhAll].Cells[i].Value = (ReserviceInAll[i] != 0) ? "" + ReserviceInAll[i] : "";
                    grid2.Rows[(int)Preempt2RowNames.ServicePriority].Cells[i].Value = (ServicePriority[i] != 0) ? "" + ServicePriority[i] : "";
                }
                // A list left short by the file only fills its first columns; the rest stay empty.
                currentGrid = grid;
                // currentGrid is switched to the grid that each group of list rows belongs to
                // before its helpers run, and is set back to grid in finally.
                setValue((int)Preempt1RowNames.EnablePhases, EnablePhases, Math.Min(EnablePhases.Count, PreemptSize));
                setinputValue((int)Preempt1RowNames.PreemptInputs, PreemptInputs, Math.Min(PreemptInputs.Count, PreemptSize));
                currentGrid = grid2;
                setPedValue((int)Preempt2RowNames.ZeroPhaseWalk, ZeroPhaseWalk, Math.Min(ZeroPhaseWalk.Count, PreemptSize));
                setPedValue((int)Preempt2RowNames.ZeroPhasePedClr, ZeroPhaseClear, Math.Min(ZeroPhaseClear.Count, PreemptSize));
                setValue((int)Preempt2RowNames.ZeroPhaseGreen, ZeroPhaseGreen, Math.Min(ZeroPhaseGreen.Count, PreemptSize));
                setOVLValue((int)Preempt2RowNames.ZeroOVLGreen, ZeroOvlGreen, Math.Min(ZeroOvlGreen.Count, PreemptSize));
            }
            finally
            {
                currentGrid = grid;
                grid2.CellValueChanged += new DataGridViewCellEventHandler(grid2_CellEndEdit);
                UnLock();
            }
        }

        //-----------------------------------------------------------------------------
        // Name: writeToFile(Writer writer)
        // Description: Writes this PreemptNodeTable to the file
        // Input: writer, writer to use to write
        // Output: true if successful
        //------------------------------------------------------------------------------
        public override bool writeToFile(Writer writer)
        {
            bVars.Copy(vars);
            // EndEdit commits any cell still being edited, so its text is what gets read below.
            grid.EndEdit();
            grid2.EndEdit();
            // Enabled, ExitMode and ChangePhaseNext are read as text and then parsed. The numeric
            // rows are read through ref straight into the arrays that vars holds, because the
            // properties return those arrays.
            for (int i = 0; i < PreemptSize; i++)
            {
                String val = "";
                String val2 = "";
                String val3 = "";
                getCell((int)Preempt1RowNames.Enabled, i, ref val, grid);
                getCell((int)Preempt1RowNames.ExitMode, i, ref val2, grid);
                getCell((int)Preempt1RowNames.ChangePhaseNext, i, ref val3, grid);
                getCell((int)Preempt1RowNames.StartGreen, i, ref StartGreen[i], grid);
                getCell((int)Preempt1RowNames.StartWalk, i, ref StartWalk[i], grid);
                getCell((int)Preempt1RowNames.StartPedClr, i, ref StartPedClr[i], grid);
                getCell((int)Preempt2RowNames.ReserviceInhSame, i, ref ReserviceInSame[i], grid2);
                getCell((int)Preempt2RowNames.ReserviceInhAll, i, ref ReserviceInAll[i], grid2);
                getCell((int)Preempt2RowNames.ServicePriority, i, ref ServicePriority[i], grid2);
                // Text that matches no known choice parses to a default: anything but Yes gives
                // Enabled 0, unknown exit text gives 0 (Normal), and anything but Yes gives
                // ChangePhaseNext 1 (No).
                Enabled[i] = ParseEnabled(val);
                ExitMode[i] = ParseExitMode(val2);
                ChangePhaseNext[i] = ParseChangePhsNxt(val3);
            }
            // The list rows are rebuilt from the cells' selections for all PreemptSize columns,
            // and the new lists replace those in vars, so a short list read from a file is saved
            // back at full length.
            currentGrid = grid;
            EnablePhases = GetValue((int)Preempt1RowNames.EnablePhases, PreemptSize);
            PreemptInputs = GetinputValue((int)Preempt1RowNames.PreemptInputs, PreemptSize);
            currentGrid = grid2;
            ZeroPhaseWalk = GetPedValue((int)Preempt2RowNames.ZeroPhaseWalk, PreemptSize);
            ZeroPhaseClear = GetPedValue((int)Preempt2RowNames.ZeroPhasePedClr, PreemptSize);
            ZeroPhaseGreen = GetValue((int)Preempt2RowNames.ZeroPhaseGreen, PreemptSize);
            ZeroOvlGreen = GetOVLValue((int)Preempt2RowNames.ZeroOVLGreen, PreemptSize);

            // vars is written first and bVars is copied afterwards, so after a write that returns
            // normally the snapshot matches the written data.
            vars.writeToFile(writer);
            bVars.Copy(vars);
            return (true);
        }

        /// <summary>
        /// Writes vars as they stand, without reading the grids back or refreshing bVars.
        /// </summary>
        public override bool writeDirectToFile(Writer writer)
        {
            vars.writeToFile(writer);
            return true;
        }

        #endregion save/load

        #region editing

        //-----------------------------------------------------------------------------
        // Name: grid_CellEnter (public)
        // Description: This method runs whenever a cell of grid is entered. It
        //              displays the listbox in the grid on top of the cell that was entered.
        // Input: sender and event Args (that contain the row and column index of the cell)
        //        to be used in the rest of the method.
        // Output:
        // Notes:
        //------------------------------------------------------------------------------
        protected override void grid_CellEnter(object sender, DataGridViewCellEventArgs e)
        {
            // While locked, cell entries caused by this class's own changes are ignored. When
            // firstEnter is set, that entry is consumed without opening the list box.
            if (locked)
                return;
            if (firstEnter)
            {
                firstEnter = false;
                return;
            }
            // The lock is taken for the rest of the method. A return inside try still runs
            // finally, so lastLoc is recorded and UnLock runs on every path, and any exception is
            // swallowed.
            try
            {
                Lock();
                //if the current table has recently changed to this table, update that one first
                if (GUI.CurrentTable == null)
                {
                    // With no current table, this one claims the role and runs its own got-focus
                    // handler. If another table is current, that table's updateGrid is called
                    // before anything here changes.
                    GUI.CurrentTable = this;
                    grid_OnGotFocus(sender, new EventArgs());
                }
                else if (GUI.CurrentTable != this)
                {
                    GUI.CurrentTable.updateGrid(sender, new EventArgs());
                }

                // Only update when select a different grid OR a different cell in the same grid
                gridChanged = !currentGrid.Equals(grid); // determine if grids have changed
                // Coming from grid2 hides sgList2, so only the box of the active grid is shown.
                if (gridChanged)
                {
                    // this different grid - so update previous grid before changing grids
                    sgList2.Hide();
                    currentGrid = grid;
                }
                // Entering the same cell of the same grid again does nothing, so focus returning
                // to a cell does not rebuild its list box.
                if (lastLoc.Equals(new Point(e.RowIndex, e.ColumnIndex)) && !gridChanged)
                    return;

                // if it is user editable, show the sgList & set the location(its coordinates) to be the same as of the cell
                if (grid.Rows[e.RowIndex].Cells[e.ColumnIndex].GetType() == typeof(ExtendedDGVCell))
                {
                    // Only ExtendedDGVCell cells take list edits, and casting RowIndex to
                    // Preempt1RowNames picks the choices shown.
                    entering = true;
                    // 	check which type of cell it is and set the sgList Width to suit, so it is usable while displaying the choices
                    sgList.Width = listBoxWidth;
                    setListBox((Preempt1RowNames)e.RowIndex);
                    // Highlight the values currently set
                    List<Object> items = ((ExtendedDGVCell)grid.Rows[e.RowIndex].Cells[e.ColumnIndex]).GetSelected();
                    // The box's selection is cleared before the cell's stored items are marked, so
                    // selections from the previous cell are not carried over.
                    sgList.SelectedItems.Clear();
                    if (items.Count > 0)
                    {
                        foreach (object temp in items)
                        {
                            sgList.SelectedItems.Add(temp);
                        }
                    }
                    // Clears the cell so The sgList box doesn't obstruct the view of the text that the user previously typed in
                    currentGrid.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = "";
                    sgList.Location = checkListPos(e, sgList, (DataGridViewExt)sender);
                    sgList.Visible = true;
                    sgList.BringToFront();
                    sgList.Focus();
                }
                else
                {
                    // if the cell is not user editable, hides the sgList (in case its still showing)
                    sgList.Hide();
                }
            }
            catch (Exception) { }
            finally
            {
                lastLoc = new Point(e.RowIndex, e.ColumnIndex);
                UnLock();
            }
        }

        //-----------------------------------------------------------------------------
        // Name: grid_CellUpdate
        // Description:
        // Input:
        // Output:
        // Notes:
        //------------------------------------------------------------------------------
        protected override void grid_CellUpdate(int rowIndex, int colIndex)
        {
            // Runs once per scheduled update. The flag is cleared in finally whatever happens, so
            // a call without a new schedule returns at once.
            if (!isScheduledForUpdate)
                return;
            try
            {
                // Indexes outside the grid are ignored; the return still passes through finally
                // and clears the flag.
                if (rowIndex < 0 || colIndex < 0 || rowIndex >= grid.Rows.Count || colIndex >= grid.Columns.Count)
                    return;
                if (grid.Rows[rowIndex].Cells[colIndex].GetType() == typeof(ExtendedDGVCell))
                {
                    // Rows 0 to 2 (Enabled, Exit Mode, Change SG Next) hold one text choice and
                    // use SetTextSelected; the signal group and input rows hold a set of selected
                    // items.
                    if (rowIndex <= 2)
                        ((ExtendedDGVCell)grid.Rows[rowIndex].Cells[colIndex]).SetTextSelected(sgListCopy.SelectedItems, sgListCopy.Items);
                    else
                        ((ExtendedDGVCell)grid.Rows[rowIndex].Cells[colIndex]).SetSelected(sgListCopy.SelectedItems, sgListCopy.Items);

                    String val = "";
                    // Text rows are parsed back to numbers; for example, choosing In Step stores
                    // ExitMode 2 for that column. List rows store the cell's selection as a bool[]
                    // from GetCellValue.
                    switch (rowIndex)
                    {
                        case (int)Preempt1RowNames.Enabled:
                            getCell(rowIndex, colIndex, ref val);
                            Enabled[colIndex] = ParseEnabled(val);
                            break;

                        case (int)Preempt1RowNames.ExitMode:
                            getCell(rowIndex, colIndex, ref val);
                            ExitMode[colIndex] = ParseExitMode(val);
                            break;

                        case (int)Preempt1RowNames.ChangePhaseNext:
                            getCell(rowIndex, colIndex, ref val);
                            ChangePhaseNext[colIndex] = ParseChangePhsNxt(val);
                            break;

                        // These list writes index EnablePhases and PreemptInputs directly, so the
                        // list must already hold an entry for colIndex; any exception is caught by
                        // the catch below.
                        case (int)Preempt1RowNames.EnablePhases:
                            EnablePhases[colIndex] = GetCellValue(rowIndex, colIndex, grid);
                            break;

                        case (int)Preempt1RowNames.PreemptInputs:
                            PreemptInputs[colIndex] = GetCellValue(rowIndex, colIndex, grid);
                            break;
                    }
                }
                // validateCell runs for every in-range cell, list cell or not, and it is what
                // stores the numeric rows into vars.
                validateCell(rowIndex, colIndex, grid);
                sgList.SelectedItems.Clear();
            }
            catch (Exception) { }
            finally { isScheduledForUpdate = false; }
        }

        //-----------------------------------------------------------------------------
        // Name: grid2_CellEnter
        // Description: This method runs whenever a cell of grid2 is entered. It
        //              displays the listbox in the grid on top of the cell that was entered.
        // Input: sender and event Args (that contain the row and column index of the cell)
        //        to be used in the rest of the method.
        // Output:
        // Notes:
        //------------------------------------------------------------------------------
        protected override void grid2_CellEnter(object sender, DataGridViewCellEventArgs e)
        {
            // Same flow as grid_CellEnter, applied to grid2: it uses sgList2 and the
            // Preempt2RowNames choices, and hides sgList when coming from grid.
            if (locked)
                return;
            if (firstEnter)
            {
                firstEnter = false;
                return;
            }
            try
            {
                Lock();
                //if the current table has recently changed to this table, update that one first
                if (GUI.CurrentTable == null)
                {
                    GUI.CurrentTable = this;
                    grid_OnGotFocus(sender, new EventArgs());
                }
                else if (GUI.CurrentTable != this)
                {
                    GUI.CurrentTable.updateGrid(sender, new EventArgs());
                }

                // Only update when select a different grid OR a different cell in the same grid
                gridChanged = !currentGrid.Equals(grid2); // determine if grids have changed
                // The grid change is detected before the same-cell check, so moving between grids
                // always reopens the box even at the same row and column.
                if (gridChanged)
                {              // this different grid - so update previous grid before changing grids
                    sgList.Hide();
                    currentGrid = grid2;
                }
                if (lastLoc.Equals(new Point(e.RowIndex, e.ColumnIndex)) && !gridChanged)
                    return;
                // if it is user editable, show the sgList & set the location(its coordinates) to be the same as of the cell
                if (grid2.Rows[e.RowIndex].Cells[e.ColumnIndex].GetType() == typeof(ExtendedDGVCell))
                {
                    // check which type of cell it is and set the sgList Width to suit, so it is usable while displaying the choices
                    sgList2.Width = listBoxWidth;
                    // setListBox clears sgList2's items, which also drops its selection before the
                    // cell's stored items are marked below.
                    setListBox((Preempt2RowNames)e.RowIndex);
                    entering = true;
                    // Highlight the values currently set
                    List<Object> items = ((ExtendedDGVCell)grid2.Rows[e.RowIndex].Cells[e.ColumnIndex]).GetSelected();
                    if (items.Count > 0)
                    {
                        foreach (object temp in items)
                        {
                            sgList2.SelectedItems.Add(temp);
                        }
                    }
                    // Clears the cell so The sgList box doesn't obstruct the view of the text that the user previously typed in
                    grid2.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = "";
                    // The cell has just been blanked while the box covers it; grid2_CellUpdate
                    // writes the chosen items back.
                    sgList2.Location = checkListPos(e, sgList2, (DataGridViewExt)sender);
                    sgList2.Visible = true;
                    sgList2.BringToFront();
                }
                else
                {
                    // if the cell is not user editable, hides the sgList (in case its still showing)
                    sgList2.Hide();
                }
            }
            catch (Exception) { }
            finally
            {
                lastLoc = new Point(e.RowIndex, e.ColumnIndex);
                UnLock();
            }
        }

        //-----------------------------------------------------------------------------
        // Name: grid2_CellUpdate
        // Description:
        // Input:
        // Output:
        // Notes:
        //------------------------------------------------------------------------------
        protected override void grid2_CellUpdate(int rowIndex, int colIndex)
        {
            // Applies the sgListCopy2 selection to the cell, then stores it as one bool[] per
            // column: GetPedCellValue for the walk and ped clear rows, GetCellValue for Zero SG
            // Green and GetOVLCellValue for overlaps.
            if (!isScheduledForUpdate)
                return;
            try
            {
                if (rowIndex < 0 || colIndex < 0 || rowIndex >= grid2.Rows.Count || colIndex >= grid2.Columns.Count)
                    return;
                if (grid2.Rows[rowIndex].Cells[colIndex].GetType() == typeof(ExtendedDGVCell))
                {
                    if ((rowIndex >= 0) && (rowIndex <= 3))
                        ((ExtendedDGVCell)grid2.Rows[rowIndex].Cells[colIndex]).SetSelected(sgListCopy2.SelectedItems, sgListCopy2.Items);
                    else
                        ((ExtendedDGVCell)grid2.Rows[rowIndex].Cells[colIndex]).SetSelected(sgListCopy2.SelectedItems, sgListCopy2.Items);
                    switch (rowIndex)
                    {
                        case (int)Preempt2RowNames.ZeroPhaseWalk://Zero Yellow State Walking
                            ZeroPhaseWalk[colIndex] = GetPedCellValue(rowIndex, colIndex, grid2);
                            break;

                        case (int)Preempt2RowNames.ZeroPhasePedClr://Zero Yellow State Ped Clr
                            ZeroPhaseClear[colIndex] = GetPedCellValue(rowIndex, colIndex, grid2);
                            break;

                        case (int)Preempt2RowNames.ZeroPhaseGreen://Zero Yellow State Green
                            ZeroPhaseGreen[colIndex] = GetCellValue(rowIndex, colIndex, grid2);
                            break;

                        case (int)Preempt2RowNames.ZeroOVLGreen:
                            ZeroOvlGreen[colIndex] = GetOVLCellValue(rowIndex, colIndex, grid2);
                            break;
                    }
                }
                // The numeric rows (the two reservice inhibits and service priority) are stored by
                // validateCell, not by the switch above.
                validateCell(rowIndex, colIndex, grid2);
                sgList2.SelectedItems.Clear();
            }
            catch (Exception) { }
            finally { isScheduledForUpdate = false; }
        }

        /// <summary>
        /// First repeats extendButton_Click while currLastColDisplayed is below
        /// lastColumnDisplayed. Then it paints header cells itself: a white-to-ButtonFace gradient,
        /// vertical for column headers, horizontal for row headers and diagonal for the corner.
        /// Setting Handled stops the default painting.
        /// </summary>
        protected override void grid2_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            while (currLastColDisplayed < lastColumnDisplayed) extendButton_Click(new Object(), new EventArgs());
            // Column headers, only 1
            if (e.RowIndex == -1 && e.ColumnIndex > -1)
            {
                // A header whose state is exactly Displayed, Selected and Visible keeps the
                // default painting; any other combination of states gets the gradient.
                if (e.State == (DataGridViewElementStates.Displayed | DataGridViewElementStates.Selected | DataGridViewElementStates.Visible))
                    return;
                // The brush is disposed right after the fill, and then only the border and content
                // parts are painted over it.
                Brush gridBrush = new LinearGradientBrush(e.CellBounds, Color.White, SystemColors.ButtonFace, LinearGradientMode.Vertical);
                e.Graphics.FillRectangle(gridBrush, e.CellBounds);
                gridBrush.Dispose();
                e.Paint(e.CellBounds, DataGridViewPaintParts.ContentForeground | DataGridViewPaintParts.Border);
                e.Handled = true;
            }
            // Row headers, only 1
            if (e.RowIndex > -1 && e.ColumnIndex == -1)
            {
                if (e.State == (DataGridViewElementStates.Displayed | DataGridViewElementStates.Selected | DataGridViewElementStates.Visible))
                    return;
                Brush gridBrush = new LinearGradientBrush(e.CellBounds, Color.White, SystemColors.ButtonFace, LinearGradientMode.Horizontal);
                e.Graphics.FillRectangle(gridBrush, e.CellBounds);
                gridBrush.Dispose();
                e.Paint(e.CellBounds, DataGridViewPaintParts.Border | DataGridViewPaintParts.ContentBackground | DataGridViewPaintParts.ContentForeground);
                e.Handled = true;
            }
            // Corner button, only 1
            if (e.RowIndex == -1 && e.ColumnIndex == -1)
            {
                // The top-left corner has no selected-state check, so it always gets the gradient.
                Brush gridBrush = new LinearGradientBrush(e.CellBounds, Color.White, SystemColors.ButtonFace, LinearGradientMode.ForwardDiagonal);
                e.Graphics.FillRectangle(gridBrush, e.CellBounds);
                gridBrush.Dispose();
                e.Paint(e.CellBounds, DataGridViewPaintParts.ContentForeground | DataGridViewPaintParts.Border);
                e.Handled = true;
            }
        }

        #endregion editing

        #region parse data

        //-----------------------------------------------------------------------------
        // Name: ParseExitMode
        // Description:
        // Input:
        // Output:
        // Notes:
        //------------------------------------------------------------------------------
        public string ParseExitMode(int i)
        {
            // Stored codes 0, 1 and 2 show as Normal, Next and In Step. Any other code shows as
            // Normal, so saving it back stores 0.
            switch (i)
            {
                case 0: return "Normal";

                case 1: return "Next";

                case 2: return "In Step";

                default: return "Normal";
            }
        }

        /// <summary>
        /// Inverse mapping; text outside the three choices, including an empty cell, gives 0.
        /// </summary>
        public int ParseExitMode(String i)
        {
            switch (i)
            {
                case "Normal": return 0;

                case "Next": return 1;

                case "In Step": return 2;

                default: return 0;
            }
        }

        //-----------------------------------------------------------------------------
        // Name: ParseEnabled
        // Description:
        // Input:
        // Output:
        // Notes:
        //------------------------------------------------------------------------------
        public string ParseEnabled(int i)
        {
            // Any nonzero code shows as Yes, so a stored 2 becomes Yes and is saved back as 1.
            if (i == 0)
                return "No";
            else
                return "Yes";
        }

        public int ParseEnabled(String i)
        {
            // Only the exact text Yes, with that case, counts as enabled.
            if (i == "Yes")
                return 1;
            else
                return 0;
        }

        //-----------------------------------------------------------------------------
        // Name: ParsePriorityMode
        // Description:
        // Input:
        // Output:
        // Notes:
        //------------------------------------------------------------------------------
        public string ParsePriorityMode(int i)
        {
            // Maps 0, 1 and 2 to None, High and Low; unknown codes show as None.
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

        /// <summary>
        /// Inverse mapping; unknown or empty text gives 0, meaning None.
        /// </summary>
        public int ParsePriorityMode(String i)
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

        //-----------------------------------------------------------------------------
        // Name: ParseChangePhsNxt
        // Description:
        // Input:
        // Output:
        // Notes:
        //------------------------------------------------------------------------------
        public string ParseChangePhsNxt(int i)
        {
            // The sense is the reverse of ParseEnabled: code 0 means Yes and any other code means
            // No. A stored 3 therefore shows as No and is saved back as 1.
            if (i == 0)
                return "Yes";
            else
                return "No";
        }

        public int ParseChangePhsNxt(String i)
        {
            // Yes gives 0; any other text, including empty, gives 1.
            if (i == "Yes")
                return 0;
            else
                return 1;
        }

        #endregion parse data

        #region revert and clear

        //-----------------------------------------------------------------------------
        // Name: clear
        // Description:
        // Input:
        // Output:
        // Notes:
        //------------------------------------------------------------------------------
        public override void clear()
        {
            // Grid contents are reset only when the table is not locked, but vars and bVars are
            // cleared either way. Holding the lock keeps CellEnter from reacting to the resets.
            if (locked == false)
            {
                Lock();
                clear(grid);
                clear(grid2);
                for (int i = 0; i < grid.Columns.Count; i++)
                {
                    grid.Rows[(int)Preempt1RowNames.Enabled].Cells[i].Value = "No";
                    grid.Rows[(int)Preempt1RowNames.ExitMode].Cells[i].Value = "Normal";
                }
                UnLock();
            }
            // Both copies are cleared, so a following revert restores empty data as well.
            vars.clear();
            bVars.clear();
            // only reset scroll if it's already expanded
            if (currLastColDisplayed == 9 && Parent != null)
            {
                // Index 9 is the last of the ten preempt columns. When the view was widened that
                // far and a parent exists, the extend button is put back on the parent and placed
                // to the right of grid2.
                currLastColDisplayed = 3;
                Parent.Controls.Add(extendButton);
                PanelSize = parentPanel.Width;
                extendButton.Location = new System.Drawing.Point(grid2.Location.X + grid2.Width + 4, grid2.Location.Y);
                Parent.Size = new System.Drawing.Size(Parent.Width, Parent.Height);
            }
            // Whatever the previous state, only columns 0 to 3 stay visible afterwards. The loop
            // indexes grid2 with grid's column count, so grid2 must have at least as many columns.
            lastColumnDisplayed = 3;
            currLastColDisplayed = 3;
            for (int i = 0; i < grid.Columns.Count; i++)
            {
                grid.Columns[i].Visible = i <= lastColumnDisplayed;
                grid2.Columns[i].Visible = i <= lastColumnDisplayed;
            }
        }

        //-----------------------------------------------------------------------------
        // Name: revert
        // Description:
        // Input:
        // Output:
        // Notes:
        //------------------------------------------------------------------------------
        public override void revert()
        {
            // Discards unsaved edits by restoring the data from the last save or load, and shows it
            // in the grids, which writeToFile reads back.
            vars.Copy(bVars);
            fillGrid();
        }

        #endregion revert and clear

        #region special functions

        //-----------------------------------------------------------------------------
        // Name: validateCell
        // Description: makes sure that the cell has valid contents
        // Input:
        // Output:
        // Notes:
        //------------------------------------------------------------------------------
        protected override void validateCell(int rowIndex, int colIndex, DataGridViewExt gr)
        {
            // Out-of-range indexes are ignored, so callers can pass event indexes unchecked.
            if (rowIndex < 0 || rowIndex >= gr.Rows.Count || colIndex < 0 || colIndex >= gr.Columns.Count)
                return;
            String val = "";
            if (gr.Equals(grid))
            {
                switch (rowIndex)
                {
                    // Start Green, Start Walk and Start Ped Clr are read as a number and passed
                    // through getIntValue with 255. The result goes into vars and back into the
                    // cell as text, with 0 shown as empty.
                    case (int)Preempt1RowNames.StartGreen:
                    case (int)Preempt1RowNames.StartWalk:
                    case (int)Preempt1RowNames.StartPedClr:
                        double temp = 0;
                        getCell(rowIndex, colIndex, ref temp, gr);
                        int tempVal = getIntValue(temp, 255);
                        if (tempVal != 0)
                            val = "" + tempVal;

                        switch (rowIndex)
                        {
                            case (int)Preempt1RowNames.StartGreen:
                                StartGreen[colIndex] = tempVal;
                                break;

                            case (int)Preempt1RowNames.StartWalk:
                                StartWalk[colIndex] = tempVal;
                                break;

                            case (int)Preempt1RowNames.StartPedClr:
                                StartPedClr[colIndex] = tempVal;
                                break;
                        }
                        // setMultipleCells receives the normalised text here; the other rows pass
                        // the cell's own value unchanged.
                        setMultipleCells(rowIndex, colIndex, val, gr);
                        break;

                    default:
                        setMultipleCells(rowIndex, colIndex, gr.Rows[rowIndex].Cells[colIndex].Value, gr);
                        break;
                }
            }
            else if (gr.Equals(grid2))
            {
                switch (rowIndex)
                {
                    // Same handling for grid2's two reservice inhibit rows and its service
                    // priority row.
                    case (int)Preempt2RowNames.ReserviceInhSame:
                    case (int)Preempt2RowNames.ReserviceInhAll:
                    case (int)Preempt2RowNames.ServicePriority:
                        double temp = 0;
                        getCell(rowIndex, colIndex, ref temp, gr);
                        int tempVal = getIntValue(temp, 255);
                        if (tempVal != 0)
                            val = "" + tempVal;

                        switch (rowIndex)
                        {
                            case (int)Preempt2RowNames.ReserviceInhSame:
                                ReserviceInSame[colIndex] = tempVal;
                                break;

                            case (int)Preempt2RowNames.ReserviceInhAll:
                                ReserviceInAll[colIndex] = tempVal;
                                break;

                            case (int)Preempt2RowNames.ServicePriority:
                                ServicePriority[colIndex] = tempVal;
                                break;
                        }
                        setMultipleCells(rowIndex, colIndex, val, gr);
                        break;

                    default:
                        setMultipleCells(rowIndex, colIndex, gr.Rows[rowIndex].Cells[colIndex].Value, gr);
                        break;
                }
            }
            // After each validation, the warning and error lists are asked to check again under a
            // location text such as Preempt::validateCell(5, 2).
            String location = "Preempt::validateCell(" + rowIndex + ", " + colIndex + ")";
            GUI.MessageContainer.WarningsList.CheckForAnyWarnings(location);
            GUI.MessageContainer.ErrorsList.CheckForAnyErrors(location);
        }

        //-----------------------------------------------------------------------------
        // Name: GetinputValue
        // Description:
        // Input:
        // Output:
        // Notes:
        //------------------------------------------------------------------------------
        private List<bool[]> GetinputValue(int param, int columns)
        {
            // Builds one bool[16] per column from the cell's selected items, but only indexes 0 to
            // 9 are ever set, one for each input number 1 to 10. For example, selected items 2 and
            // 7 set input[1] and input[6]; empty text, non-numbers, 0 and numbers above 10 set
            // nothing.
            List<bool[]> temp = new List<bool[]>();
            for (int c = 0; c < columns; c++)
            {
                bool[] input = new bool[16];
                List<Object> values = ((ExtendedDGVCell)grid.Rows[param].Cells[c]).GetSelected();
                foreach (Object value in values)
                {
                    int isInt = 0;// parse the value to see if it is an int, don't allow for empty and then put it in the array
                    if (value.ToString().Length > 0)
                    {
                        Int32.TryParse(value.ToString(), out isInt);
                        // TryParse leaves 0 when it fails, so both non-numeric text and a literal
                        // 0 become -1 and are skipped.
                        if (isInt == 0) isInt = -1;
                        if (isInt >= 0)
                        {
                            for (int i = 0; i < 10; i++)
                            {
                                if (isInt == i + 1)
                                {
                                    input[i] = true;
                                    break;
                                }
                            }
                        }
                    }
                }
                temp.Add(input);
            }
            return temp;
        }

        //-----------------------------------------------------------------------------
        // Name: setinputValue
        // Description:
        // Input:
        // Output:
        // Notes:
        //------------------------------------------------------------------------------
        private void setinputValue(int param, List<bool[]> setValues, int columns)
        {
            // Reverse of GetinputValue, always writing to grid. Flags 0 to 9 of each column become
            // a comma-separated list of input numbers: flags 0 and 2 give 1,3, and no flags give
            // an empty cell. Each entry needs at least ten flags, and columns must not exceed
            // setValues.Count.
            for (int c = 0; c < columns; c++)
            {
                String val = "";
                List<int> values = new List<int>();
                for (int i = 0; i < 10; i++)
                {
                    if (setValues[c][i])
                    {
                        values.Add(i + 1);
                    }
                }
                for (int i = 0; i < values.Count; i++)
                {
                    if (i == values.Count - 1)
                    {
                        val = val + values[i];
                    }
                    else
                    {
                        val = val + values[i] + ",";
                    }
                }
                grid.Rows[param].Cells[c].Value = val;
            }
        }

        //-----------------------------------------------------------------------------
        // Name: GetStoredValueAsString
        // Description: used to get data stored in the table, in a certain location, and
        //              not what currently shows on screen. The data may differ and by
        //              comparing the two, can determine if user made any changes since
        //              last edit.
        // Input: row & col, specify which cell of table to get data from, ver, is whether to get
        //        the current data or the internal data stored
        // Output: the data specified in the location, as a string
        // Notes:
        //------------------------------------------------------------------------------
        public override string GetStoredValueAsString(int row, int col, bool ver)
        {
            // When ver is true the live data is read, and when it is false the snapshot is read,
            // so comparing both results shows whether a cell changed since the last load or save.
            String val = "";
            VarsPreempt temp = ver ? vars : bVars;
            switch (row)
            {
                case (int)Preempt1RowNames.Enabled:
                    val = ConvertValToString(temp.Enabled[col]);
                    break;

                case (int)Preempt1RowNames.ExitMode:
                    val = ConvertValToString(temp.ExitMode[col]);
                    break;

                case (int)Preempt1RowNames.ChangePhaseNext:
                    val = ConvertValToString(temp.ChangePhaseNext[col]);
                    break;

                // A list row returns an empty string when its list has no entry for col, for
                // example after a file supplied fewer lists than there are columns; the array rows
                // index directly.
                case (int)Preempt1RowNames.EnablePhases:
                    if (temp.EnablePhases.Count > col)
                    {
                        val = ConvertValToString(temp.EnablePhases[col]);
                    }
                    break;

                case (int)Preempt1RowNames.PreemptInputs:
                    if (temp.PreemptInputs.Count > col)
                    {
                        val = ConvertValToString(temp.PreemptInputs[col]);
                    }
                    break;

                case (int)Preempt1RowNames.StartGreen:
                    val = ConvertValToString(temp.StartGreen[col]);
                    break;

                case (int)Preempt1RowNames.StartWalk:
                    val = ConvertValToString(temp.StartWalk[col]);
                    break;

                case (int)Preempt1RowNames.StartPedClr:
                    val = ConvertValToString(temp.StartPedClr[col]);
                    break;
            }
            // Rows not matched above return an empty string.
            return val;
        }

        //-----------------------------------------------------------------------------
        // Name: GetStoredValueAsString2
        // Description: Used as an extended version of GetStoredValueAsString, to allow
        //              selection of different nodetables in the program, as there are
        //              two nodetables used. (returns the value of a cell as a string,
        //              from an identified cell, of either old or current data).
        // Input:
        // Output:
        // Notes: Does the same as GetStoredValueAsString for the second grid.
        //------------------------------------------------------------------------------
        public override string GetStoredValueAsString2(int row, int col, bool ver)
        {
            // Same lookup for grid2 rows, with the same Count checks on the four list rows and
            // direct indexing for the three array rows.
            string val = "";
            VarsPreempt temp = ver ? vars : bVars;
            switch (row)
            {
                case (int)Preempt2RowNames.ZeroPhaseWalk:
                    if (temp.ZeroPhaseWalk.Count > col)
                    {
                        val = ConvertValToString(temp.ZeroPhaseWalk[col]);
                    }
                    break;

                case (int)Preempt2RowNames.ZeroPhasePedClr:
                    if (temp.ZeroPhaseClear.Count > col)
                    {
                        val = ConvertValToString(temp.ZeroPhaseClear[col]);
                    }
                    break;

                case (int)Preempt2RowNames.ZeroPhaseGreen:
                    if (temp.ZeroPhaseGreen.Count > col)
                    {
                        val = ConvertValToString(temp.ZeroPhaseGreen[col]);
                    }
                    break;

                case (int)Preempt2RowNames.ZeroOVLGreen:
                    if (temp.ZeroOvlGreen.Count > col)
                    {
                        val = ConvertValToString(temp.ZeroOvlGreen[col]);
                    }
                    break;

                case (int)Preempt2RowNames.ReserviceInhSame:
                    val = ConvertValToString(temp.ReserviceInSame[col]);
                    break;

                case (int)Preempt2RowNames.ReserviceInhAll:
                    val = ConvertValToString(temp.ReserviceInAll[col]);
                    break;

                case (int)Preempt2RowNames.ServicePriority:
                    val = ConvertValToString(temp.ServicePriority[col]);
                    break;
            }
            return val;
        }

        #endregion special functions
    }
}
