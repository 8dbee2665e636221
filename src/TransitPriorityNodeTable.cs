/*
 * Edits transit priority settings for eight transit signal group columns, headed 301 to 308, in a
 * grid whose rows follow TransitPriorityRowNames. The public properties all forward to vars.
 * readFromFile fills vars from the file and fillGrid shows it; writeToFile reads the grid back
 * into vars before writing. bVars keeps a copy taken at load and save, and revert restores from
 * it. During editing, validateCell limits typed values and stores most of them in vars, and
 * grid_CellUpdate stores list picks for the three SG-list rows. Checking Use as SG registers the
 * column's number with rbc.
 */
using System;
using RenreTor;


using System.Collections.Generic;
using System.Linq;

namespace RenreTor
{
    public class TransitPriorityNodeTable : RenreTor.DropDownNodeTable
    {
         /// <summary>
         /// One column per transit SG; index i carries header 301 + i.
         /// </summary>
         private ExtendedDGVColumn[] phases = new ExtendedDGVColumn[8];
        /// <summary>
        /// Each entry is 0 when the column is unused, or the column index plus 301 when used.
        /// parseUseAsSG turns any positive entry into a checked cell.
        /// </summary>
        public int[] UseAsSG { get { return vars.UseAsSG; } set { vars.UseAsSG = value; } }
        /// <summary>
        /// The three lists hold one bool[16] per column; fillGrid pads each one to eight entries.
        /// </summary>
        public List<bool[]> ParentPhase { get { return vars.ParentPhase; } set { vars.ParentPhase = value; } }
        public List<bool[]> NoCallPhase { get { return vars.NoCallPhase; } set { vars.NoCallPhase = value; } }
        public List<bool[]> PriorityPhase { get { return vars.PriorityPhase; } set { vars.PriorityPhase = value; } }
        public double[] MinGreen { get { return vars.MinGreen; } set { vars.MinGreen = value; } }
        public double[] Yellow { get { return vars.Yellow; } set { vars.Yellow = value; } }
        public double[] RedClearance { get { return vars.RedClearance; } set { vars.RedClearance = value; } }
        public int[] AdvancedCallTime { get { return vars.AdvancedCallTime; } set { vars.AdvancedCallTime = value; } }
        public int[] Extension { get { return vars.Extension; } set { vars.Extension = value; } }
        public int[] CallMode { get { return vars.CallMode; } set { vars.CallMode = value; } }
        public int[] Priority { get { return vars.Priority; } set { vars.Priority = value; } }
        public int[] ReserviceSame { get { return vars.ReserviceSame; } set { vars.ReserviceSame = value; } }
        public int[] ReserviceAll { get { return vars.ReserviceAll; } set { vars.ReserviceAll = value; } }
        /// <summary>
        /// Live values: every property above reads and writes through this object, so replacing
        /// vars swaps all of them at once.
        /// </summary>
        public VarsTransitPriority vars=new VarsTransitPriority();
        /// <summary>
        /// Snapshot taken at the last load or save; revert restores from it and GetStoredValueAsString
        /// reads it when ver is false.
        /// </summary>
        private VarsTransitPriority bVars = new VarsTransitPriority();
        /// <summary>
        /// The grid's click and enter handlers are hooked after the base constructor has run.
        /// </summary>
        public TransitPriorityNodeTable(System.Windows.Forms.Panel p, RBCGUI mParent)
            : base(p, mParent)
        {

            setupListBox(p, sgList);
            this.gridLabel.Text = "Transit SGs";
            this.grid.Name = "TransitPhaseGrid";
            this.grid.TopLeftHeaderCell.Value = "Transit SG";
            this.grid.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.grid_CellClick);
            this.grid.CellEnter += new System.Windows.Forms.DataGridViewCellEventHandler(this.grid_CellEnter);

            // Columns size to their cell contents, ignoring the header text.
            this.grid.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.AllCellsExceptHeader;
        }

        /// <summary>
        /// Builds the pick list for the cell being edited. The Call Mode row gets four fixed modes
        /// with single selection, in the order of ParseCallMode's codes 0 to 3. Every other row
        /// lists the 16 SG slots with multiple selection.
        /// </summary>
        protected override void setListBox(string rowHeader, int colIdx)
        {
            this.sgList.Items.Clear();
            this.sgList.SelectionMode = System.Windows.Forms.SelectionMode.One;
            if (rowHeader == "Call Mode")
            {
                this.sgList.Width = 80;

                this.sgList.Items.Add("Recall");
                this.sgList.Items.Add("Locked");
                this.sgList.Items.Add("Non-Locked");
                this.sgList.Items.Add("Soft Recall");
            }
            else
            {
                this.sgList.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
                for (int i = 0; i < 16; ++i)
                {
                    // A slot with a positive number shows that number, and -1 shows as D plus the
                    // slot index plus one (index 4 shows "D5"). Slots holding 0 or any other
                    // negative are left out.
                    if (sgNums[i] > 0)
                    {
                        sgList.Items.Add("" + sgNums[i]);
                    }
                    else if (sgNums[i] == -1)
                    {
                        sgList.Items.Add("D" + (i + 1));
                    }
                }
                this.sgList.CollectionMap = sgNums;
            }
        }

        /// <summary>
        /// Clears the grid and both value sets, then drops any pending cell edit so it is not
        /// committed over the loaded table. Next, vars is read and each column's SG number is
        /// registered with rbc. The grid is filled, and finally bVars copies vars so revert returns
        /// to the file's state.
        /// </summary>
        public override void readFromFile(Reader reader)
        {
            clear();
            grid.CancelEdit();
            vars.readFromFile(reader);
            //populate
            for (int i = 0; i < 8; i++)
            {
                // Example: UseAsSG[2] = 303 registers slot 2 as 303; 0 registers slot 2 as 0.
                if (UseAsSG[i] > 0)
                    rbc.addTransitSGNums(i, i + 301);
                else
                    rbc.addTransitSGNums(i, 0);
            }
            fillGrid();
            bVars.Copy(vars);
        }

        /// <summary>
        /// Writes every cell from vars, the inverse of what writeToFile reads back from the grid.
        /// </summary>
        private void fillGrid()
        {
            Lock();
            for (int j = 0; j < 8; j++)
            {
                // Shows as a checkbox value: true for any positive number.
                grid.Rows[(int)TransitPriorityRowNames.UseAsSG].Cells[j].Value = parseUseAsSG(UseAsSG[j]);
                // The number rows are shown as validateCell shows them: 0 as an empty cell.
                grid.Rows[(int)TransitPriorityRowNames.PriotityMinGreen].Cells[j].Value = (MinGreen[j] != 0) ? "" + MinGreen[j] : "";
                grid.Rows[(int)TransitPriorityRowNames.PriorityYellow].Cells[j].Value = (Yellow[j] != 0) ? "" + Yellow[j] : "";
                grid.Rows[(int)TransitPriorityRowNames.PriorityClearance].Cells[j].Value = (RedClearance[j] != 0) ? "" + RedClearance[j] : "";
                grid.Rows[(int)TransitPriorityRowNames.AdvCallTime].Cells[j].Value = (AdvancedCallTime[j] != 0) ? "" + AdvancedCallTime[j] : "";
                grid.Rows[(int)TransitPriorityRowNames.PriorityExtension].Cells[j].Value = (Extension[j] != 0) ? "" + Extension[j] : "";
                // Call mode codes outside 0 to 3 show as Recall, so a later save stores them as 0.
                grid.Rows[(int)TransitPriorityRowNames.PriorityCallMode].Cells[j].Value = ParseCallMode(CallMode[j]);
                grid.Rows[(int)TransitPriorityRowNames.Priority].Cells[j].Value = (Priority[j] != 0) ? "" + Priority[j] : "";
                grid.Rows[(int)TransitPriorityRowNames.ReserviceSame].Cells[j].Value = (ReserviceSame[j] != 0) ? "" + ReserviceSame[j] : "";
                grid.Rows[(int)TransitPriorityRowNames.ReserviceAll].Cells[j].Value = (ReserviceAll[j] != 0) ? "" + ReserviceAll[j] : "";
            }
            // The SG lists are empty when the file has no block for them, and setValue needs one
            // entry per column.
            while (ParentPhase.Count < 8)
                ParentPhase.Add(new bool[16]);
            while (NoCallPhase.Count < 8)
                NoCallPhase.Add(new bool[16]);
            while (PriorityPhase.Count < 8)
                PriorityPhase.Add(new bool[16]);
            // The three SG-list rows are filled from the padded lists, eight columns each.
            setValue((int)TransitPriorityRowNames.PriorityParent, ParentPhase, 8);
            setValue((int)TransitPriorityRowNames.NoCallPriority, NoCallPhase, 8);
            setValue((int)TransitPriorityRowNames.PriorityPhases, PriorityPhase, 8);
            UnLock();
        }

        /// <summary>
        /// Copies vars into bVars, then ends the edit in progress so getCell sees the committed
        /// value. Each column is read back into vars, and the lists are rebuilt from the grid.
        /// After writing, bVars is copied again. If vars.writeToFile throws, bVars keeps the values
        /// from before the grid was re-read.
        /// </summary>
        public override bool writeToFile(Writer writer)
        {
            bVars.Copy(vars);
            
            grid.EndEdit();

            //re-read the table
            for (int j = 0; j < 8; j++)
            {
                var signalMode = "";
                bool val = false;
                getCell((int)TransitPriorityRowNames.UseAsSG, j,ref val);
                // A checked column j stores j + 301, so column 0 gives 301; an unchecked column
                // stores 0.
                UseAsSG[j] = !val ? 0 : (j+301);
                getCell((int)TransitPriorityRowNames.PriotityMinGreen, j, ref MinGreen[j]);
                getCell((int)TransitPriorityRowNames.PriorityYellow, j, ref Yellow[j]);
                getCell((int)TransitPriorityRowNames.PriorityClearance, j, ref RedClearance[j]);
                getCell((int)TransitPriorityRowNames.AdvCallTime, j, ref AdvancedCallTime[j]);
                getCell((int)TransitPriorityRowNames.PriorityExtension, j, ref Extension[j]);
                // Call mode is read as display text and turned into a code after the other reads;
                // unknown text becomes 0.
                getCell((int)TransitPriorityRowNames.PriorityCallMode, j, ref signalMode);
                getCell((int)TransitPriorityRowNames.Priority, j, ref Priority[j]);
                getCell((int)TransitPriorityRowNames.ReserviceSame, j, ref ReserviceSame[j]);
                getCell((int)TransitPriorityRowNames.ReserviceAll, j, ref ReserviceAll[j]);
                CallMode[j] = ParseCallMode(signalMode);
            }

            // The three lists are replaced whole by fresh lists read from the grid.
            NoCallPhase = GetValue((int)TransitPriorityRowNames.NoCallPriority, 8);
            ParentPhase = GetValue((int)TransitPriorityRowNames.PriorityParent, 8);
            PriorityPhase = GetValue((int)TransitPriorityRowNames.PriorityPhases, 8);

            vars.writeToFile(writer);
            bVars.Copy(vars);
            return true;
        }

        /// <summary>
        /// Writes vars as they stand, without re-reading the grid or touching bVars.
        /// </summary>
        public override bool writeDirectToFile(Writer writer)
        {
            vars.writeToFile(writer);
            return true;
        }


        /// <summary>
        /// Adds eight columns with headers 301 to 308, each 38 pixels wide, not sortable and not
        /// resizable. Names are 1-based, so the column headed 301 is TransitPhase1.
        /// columnsDisplayed grows by one per column.
        /// </summary>
        protected override void addColumns()
        {
            
            for (int i = 0; i < 8; ++i)
            {
                phases[i] = new ExtendedDGVColumn();
                phases[i].HeaderText = "" + (i + 301);
                phases[i].Name = "TransitPhase" + (i + 1);
                phases[i].SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
                phases[i].Width = 38;
                phases[i].MinimumWidth = 38;
                phases[i].Resizable = System.Windows.Forms.DataGridViewTriState.False;
                columnsDisplayed++;
            }
            this.grid.Columns.AddRange(phases);
        }


        /// <summary>
        /// Rows must be added in TransitPriorityRowNames order, because every access casts that
        /// enum to a row index. For example, Call Mode is added tenth and sits at index 9, which is
        /// PriorityCallMode.
        /// </summary>
        protected override void addRows()
        {
            addRow("Use as Vissim SG", true);
            addTextRow("Parent SGs", false);
            addTextRow("No Call SGs", false);
            addTextRow("Priority SGs", false);
            addTextRow("Min Green", true);
            addTextRow("Yellow", true);
            addTextRow("Red Clearance", true);
            addTextRow("Adv. Call Time", true);
            addTextRow("Extension", true);
            addTextRow("Call Mode", false);
            addTextRow("Priority", true);
            addTextRow("Reservice Inh. Same", true);
            addTextRow("Reservice Inh. All", true);
            // Each column starts at Non-Locked, code 2 in ParseCallMode; clear sets the same
            // default.
            for (int i = 0; i < grid.Columns.Count; ++i)
            {
                grid.Rows[(int)TransitPriorityRowNames.PriorityCallMode].Cells[i].Value = "Non-Locked";
            }
        }

        /// <summary>
        /// Maps a stored code to display text, with 0 to 3 in listed order and any other code shown
        /// as Recall. A round trip through both overloads keeps only codes 0 to 3.
        /// </summary>
        public string ParseCallMode(int i)
        {
            switch (i)
            {
                case 0:
                    return "Recall";
                case 1:
                    return "Locked";
                case 2:
                    return "Non-Locked";
                case 3:
                    return "Soft Recall";
                default:
                    return "Recall";
            }
        }

        /// <summary>
        /// Inverse of the int overload: text that matches no mode, including the empty string,
        /// yields 0.
        /// </summary>
        public int ParseCallMode(string i)
        {
            switch (i)
            {
                case "Recall":
                    return 0;
                case "Locked":
                    return 1;
                case "Non-Locked":
                    return 2;
                case "Soft Recall":
                    return 3;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// The grid is reset only when not locked, but vars and bVars are cleared on every call.
        /// After clear, revert restores the cleared values.
        /// </summary>
        public override void clear()
        {
            if (!locked)
            {
                Lock();
                clear(grid);
                for (int i = 0; i < grid.Columns.Count; ++i)
                {
                    grid.Rows[(int)TransitPriorityRowNames.PriorityCallMode].Cells[i].Value = "Non-Locked";
                }
                UnLock();
            }
            vars.clear();
            bVars.clear();
        }
        /// <summary>
        /// Restores the values in vars and shows them in the grid, which writeToFile reads back.
        /// </summary>
        public override void revert()
        {
            // The copy must come first, because fillGrid reads vars.
            vars.Copy(bVars);
            fillGrid();
        }

        /// <summary>
        /// Replaces the number in slot index with SG and rebuilds sgList the same way as
        /// setListBox's SG branch. Each column's three SG-list cells are then given the old number,
        /// the new number and the slot index.
        /// </summary>
        public override void updateSG(int index, int SG)
        {
            
            int i;
            // The old number must be captured before sgNums is overwritten, because validate needs
            // both numbers.
            int oldNum = sgNums[index];
            sgNums[index] = SG;
            sgList.Items.Clear();
            for (i = 0; i < 16; ++i)
            {
                if (sgNums[i] > 0)
                {
                    sgList.Items.Add("" + sgNums[i]);
                }
                else if (sgNums[i] == -1)
                {
                    this.sgList.Items.Add("D" + (i + 1));
                }
            }
            for (i = 0; i < grid.Columns.Count; ++i)
            {
                ((ExtendedDGVCell)grid.Rows[(int)TransitPriorityRowNames.PriorityParent].Cells[i]).validate(oldNum, SG, index);
                ((ExtendedDGVCell)grid.Rows[(int)TransitPriorityRowNames.NoCallPriority].Cells[i]).validate(oldNum, SG, index);
                ((ExtendedDGVCell)grid.Rows[(int)TransitPriorityRowNames.PriorityPhases].Cells[i]).validate(oldNum, SG, index);
            }

        }


        /// <summary>
        /// Indexes out of range return at once, which also skips the warning and error checks. Each
        /// other case reads the cell, limits or converts the value, stores it where shown and
        /// rewrites the cell through setMultipleCells.
        /// </summary>
        protected override void validateCell(int rowIndex, int colIndex, DataGridViewExt gr)
        {
            if (rowIndex < 0 || rowIndex >= gr.Rows.Count || colIndex < 0 || colIndex >= gr.Columns.Count) { return; }
            string valStr = "";
            switch (rowIndex)
            {
                // A checked box registers the column with rbc as 301 + column and stores the same
                // number; unchecking stores 0 in both places.
                case (int)TransitPriorityRowNames.UseAsSG:
                    bool val = false;
                    getCell(rowIndex, colIndex,ref val);
                    
                    if (val)
                    {
                        rbc.addTransitSGNums(colIndex, colIndex + 301);
                        UseAsSG[colIndex] = (colIndex + 301);
                    }
                    else
                    {
                        rbc.addTransitSGNums(colIndex, 0);
                        UseAsSG[colIndex] = 0;
                    }
                    setMultipleCells(rowIndex, colIndex, gr.Rows[rowIndex].Cells[colIndex].Value, gr);
                    break;
                case (int)TransitPriorityRowNames.PriotityMinGreen:
                case (int)TransitPriorityRowNames.PriorityYellow:
                case (int)TransitPriorityRowNames.PriorityClearance:
                    double tempD = 0;
                    getCell(rowIndex, colIndex, ref tempD);
                    // getDoubleValue takes 25.5 as its limit. A result of 0 leaves valStr empty,
                    // so the cell shows blank, just as fillGrid shows zeros.
                    double dVal = getDoubleValue( tempD, 25.5);
                    
                    if (dVal != 0)
                    {
                        valStr = "" + dVal;
                    }

                    switch (rowIndex)
                    {
                        case (int)TransitPriorityRowNames.PriotityMinGreen:
                            MinGreen[colIndex] = dVal;
                            break;
                        case (int)TransitPriorityRowNames.PriorityYellow:
                            Yellow[colIndex] = dVal;
                            break;
                        case (int)TransitPriorityRowNames.PriorityClearance:
                            RedClearance[colIndex] = dVal;
                            break;
                    }

                    setMultipleCells(rowIndex, colIndex, valStr, gr);
                    break;
                case (int)TransitPriorityRowNames.AdvCallTime:
                case (int)TransitPriorityRowNames.PriorityExtension:
                case (int)TransitPriorityRowNames.Priority:
                    double tempI = 0;
                    getCell(rowIndex, colIndex, ref tempI);
                    // Integer rows pass 255 as the limit to getIntValue; the reservice rows below
                    // pass 65535.
                    int iVal = getIntValue(tempI, 255);
                    if ( iVal!= 0)
                    {
                        valStr = "" + iVal;
                    }
                    switch (rowIndex)
                    {
                        case (int)TransitPriorityRowNames.AdvCallTime:
                            AdvancedCallTime[colIndex] = iVal;
                            break;
                        case (int)TransitPriorityRowNames.PriorityExtension:
                            Extension[colIndex] = iVal;
                            break;
                        case (int)TransitPriorityRowNames.Priority:
                            Priority[colIndex] = iVal;
                            break;
                    }
                    setMultipleCells(rowIndex, colIndex, valStr, gr);
                    break;
                // These two rows only rewrite the cell and do not store into vars; vars gets them
                // when writeToFile re-reads the grid.
                case (int)TransitPriorityRowNames.ReserviceSame:
                case (int)TransitPriorityRowNames.ReserviceAll:
                    double tempD3 = 0;
                    getCell(rowIndex, colIndex, ref tempD3);
                    int iVal2 = getIntValue(tempD3, 65535);
                    if (iVal2 != 0)
                    {
                        valStr = "" + iVal2;
                    }
                    setMultipleCells(rowIndex, colIndex, valStr, gr);
                    break;
                // The SG-list rows and Call Mode pass their cell value through unchanged, so
                // CallMode in vars changes only on save or load.
                default:
                    setMultipleCells(rowIndex, colIndex, gr.Rows[rowIndex].Cells[colIndex].Value, gr);
                    break;
            }
            // Warnings and errors are checked under a name built from the cell position, for
            // example "TransitPriority::validateCell(4, 2)".
            string fullName = "TransitPriority::validateCell(" + rowIndex + ", " + colIndex + ")";
            GUI.MessageContainer.WarningsList.CheckForAnyWarnings(fullName);
            GUI.MessageContainer.ErrorsList.CheckForAnyErrors(fullName);
        }

        /// <summary>
        /// Runs only when isScheduledForUpdate is set, as dropDown_Selected sets it. The finally
        /// block clears the flag on every path, including early returns and swallowed exceptions,
        /// so each pick triggers at most one update. For list cells, the sgListCopy selection goes
        /// into the cell, and the matching list entry is refreshed from the cell.
        /// </summary>
        protected override void grid_CellUpdate(int rowIndex, int colIndex)
        {
            if (!isScheduledForUpdate) return;
            // The column's autosize mode is reset before the range check, so it applies even for
            // an out-of-range row.
            currentGrid.Columns[colIndex].AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCellsExceptHeader;
            try {
                if (rowIndex < 0 || colIndex < 0 || rowIndex >= grid.Rows.Count || colIndex >= grid.Columns.Count) { return; }
                if (grid.Rows[rowIndex].Cells[colIndex].GetType() == typeof(ExtendedDGVCell))
                {
                    ((ExtendedDGVCell)grid.Rows[rowIndex].Cells[colIndex]).SetSelected(sgListCopy.SelectedItems, sgListCopy.Items);
                    switch (rowIndex)
                    {
                        case (int)TransitPriorityRowNames.PriorityParent:

                              // The list needs an entry at colIndex, which fillGrid's padding and
                              // GetValue are relied on for. A shorter list makes the indexer
                              // throw, and the catch drops the update.
                              ParentPhase[colIndex] = GetCellValue(rowIndex,colIndex,grid);
                            break;
                        case (int)TransitPriorityRowNames.NoCallPriority:
                            NoCallPhase[colIndex] =GetCellValue(rowIndex,colIndex,grid);
                            break;
                        case (int)TransitPriorityRowNames.PriorityPhases:
                            PriorityPhase[colIndex] = GetCellValue(rowIndex, colIndex, grid);
                            break;
                    }
                }
                sgList.SelectedItems.Clear();
                return;
            } catch { return; } finally {
                isScheduledForUpdate = false;
                string fullName = this.tableName + "::grid_CellUpdate(" + rowIndex + ", " + colIndex + ")";
                GUI.MessageContainer.WarningsList.CheckForAnyWarnings(fullName);
                GUI.MessageContainer.ErrorsList.CheckForAnyErrors(fullName);
            }
        }
        /// <summary>
        /// Get Value as string
        /// </summary>
        public override string GetStoredValueAsString(int row, int col, bool ver)
        {
            // When ver is true the live vars are read; when false, the snapshot is read. An SG
            // list shorter than col gives "", as does any row number outside the enum.
            string temp = "";
            VarsTransitPriority tempVars = ver ? vars : bVars;
            switch (row)
            {

                case (int)TransitPriorityRowNames.UseAsSG:
                    temp = ConvertValToString(tempVars.UseAsSG[col]);
                    break;
                case (int)TransitPriorityRowNames.PriorityParent:
                    if (tempVars.ParentPhase.Count > col)
                        temp = ConvertValToString(tempVars.ParentPhase[col]);
                    break;
                case (int)TransitPriorityRowNames.NoCallPriority:
                    if (tempVars.NoCallPhase.Count > col)
                        temp = ConvertValToString(tempVars.NoCallPhase[col]);
                    break;
                case (int)TransitPriorityRowNames.PriorityPhases:
                    if (tempVars.PriorityPhase.Count > col)
                        temp = ConvertValToString(tempVars.PriorityPhase[col]);
                    break;
                case (int)TransitPriorityRowNames.PriotityMinGreen:
                    temp = ConvertValToString(tempVars.MinGreen[col]);
                    break;
                case (int)TransitPriorityRowNames.PriorityYellow:
                    temp = ConvertValToString(tempVars.Yellow[col]);
                    break;
                case (int)TransitPriorityRowNames.PriorityClearance:
                    temp = ConvertValToString(tempVars.RedClearance[col]);
                    break;
                case (int)TransitPriorityRowNames.AdvCallTime:
                    temp = ConvertValToString(tempVars.AdvancedCallTime[col]);
                    break;
                case (int)TransitPriorityRowNames.PriorityExtension:
                    temp = ConvertValToString(tempVars.Extension[col]);
                    break;
                case (int)TransitPriorityRowNames.PriorityCallMode:
                    temp = ConvertValToString(tempVars.CallMode[col]);
                    break;
                case (int)TransitPriorityRowNames.Priority:
                    temp = ConvertValToString(tempVars.Priority[col]);
                    break;
                case (int)TransitPriorityRowNames.ReserviceSame:
                    temp = ConvertValToString(tempVars.ReserviceSame[col]);
                    break;
                case (int)TransitPriorityRowNames.ReserviceAll:
                    temp = ConvertValToString(tempVars.ReserviceAll[col]);
                    break;

            }
            return temp;
        }
        /// <summary>
        /// Parses UseAsSG
        /// </summary>
        public bool parseUseAsSG(int value)
        {
            // Any positive value gives true; 0 and negatives give false.
            return (value > 0);
        }
    }
}
