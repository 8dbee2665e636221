/*
 * Shows and edits free running priority settings in a grid of eight transit phase columns, headed
 * 301 to 308, and five rows: vehicle SG omits, ped SG omits, priority mode, recovery mode and
 * extend limit. The values live in vars, and the public properties forward to it. readFromFile
 * loads vars and then fills the grid, while writeToFile pulls every cell back into vars before
 * vars writes itself. bVars keeps a copy taken after each load and save; revert restores it, and
 * GetStoredValueAsString can report it instead of vars. Mode rows hold text that the paired Parse
 * methods turn into numeric keys and back.
 */
#region

using System;
using System.Collections.Generic;
using System.Windows.Forms;

#endregion

namespace RenreTor
{
    ///<summary>
    ///The FreeRunPriorityNodeTable is a DropDownNodeTable (Inherits DropDownNodeTable) It is
    ///similar to the NodeTable but has special functionality for free running priority.
    ///</summary>
    public class FreeRunPriorityNodeTable : DropDownNodeTable
    {
        ///<summary>
        ///List of VehiclePhaseOmit Arrays.
        ///</summary>
        public List<bool[]> VehiclePhaseOmits
        {
            // Both accessors go straight to vars, so the list returned is the one vars holds, and
            // the setter replaces it in vars.
            get { return vars.VehiclePhaseOmits; }
            set { vars.VehiclePhaseOmits = value; }
        }

        ///<summary>
        ///List of Ped Phase Omit Arrays.
        ///</summary>
        public List<bool[]> PedPhaseOmits
        {
            get { return vars.PedPhaseOmits; }
            set { vars.PedPhaseOmits = value; }
        }

        ///<summary>
        ///Array with Priority Mode
        ///</summary>
        public int[] PriorityMode
        {
            // Indexed by column 0 to 7; each entry is a key that ParsePriorityMode turns into
            // text.
            get { return vars.PriorityMode; }
            set { vars.PriorityMode = value; }
        }

        ///<summary>
        ///Array with Extend Limit; range = [0, 255]
        ///</summary>
        public int[] ExtendLimit
        {
            // An entry of 0 is shown as an empty cell in the grid.
            get { return vars.ExtendLimit; }
            set { vars.ExtendLimit = value; }
        }

        ///<summary>
        ///Array with Free Recovery Mode
        ///</summary>
        public int[] FreeRecovery
        {
            // Entries are keys of ParseFreeRecoveryMode: 0 is Normal and 1 is Service Omit.
            get { return vars.FreeRecovery; }
            set { vars.FreeRecovery = value; }
        }

        /// <summary>
        /// Array of phase columns.
        /// </summary>
        private readonly ExtendedDGVColumn[] phases = new ExtendedDGVColumn[8];

        /// <summary>
        /// Storage/Processing class for free running priority.
        /// </summary>
        public VarsFreeRunPriority vars = new VarsFreeRunPriority();

        /// <summary>
        /// Backup of free running priority vars.
        /// </summary>
        private readonly VarsFreeRunPriority bVars = new VarsFreeRunPriority();

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="p">Panel to draw grid on.</param>
        /// <param name="mParent">Reference to RenreTor.</param>
        public FreeRunPriorityNodeTable(Panel p, RBCGUI mParent)
            : base(p, mParent)
        {
            setupListBox(p, sgList);
            gridLabel.Text = "Free Running Priority";
            labelSize.Width = 120;
            grid.Name = "FreeRunPriorityGrid";
            grid.TopLeftHeaderCell.Value = "Transit SG:";
            grid.CellClick += grid_CellClick;
            grid.CellEnter += grid_CellEnter;
            grid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCellsExceptHeader;
        }

        /// <summary>
        /// Configures the list box based on the cell selection in the table.
        /// </summary>
        /// <param name="rowHeader">The Row Header.</param>
        /// <param name="colIdx">Column Index.</param>
        protected override void setListBox(string rowHeader, int colIdx)
        {
            // Each call rebuilds the list from scratch and starts in single selection; only the
            // two omit rows switch to multiple selection.
            sgList.Items.Clear();
            sgList.SelectionMode = SelectionMode.One;
            switch (rowHeader)
            {
                // These items match the text ParsePriorityMode(string) accepts, so a chosen item
                // maps back to 0, 1 or 2.
                case "Priority Mode":
                    sgList.Width = 100;
                    sgList.Items.Add("None");
                    sgList.Items.Add("Early / Extend");
                    sgList.Items.Add("Extend Only");
                    break;
                case "Ped SG Omits":
                    sgList.SelectionMode = SelectionMode.MultiExtended;
                    // Walks all 16 ped SG slots. A positive number is listed as itself, -1 is
                    // listed as D plus its 1-based slot, and any other value is left out; for
                    // example, pedsgNums[2] = -1 gives D3.
                    for (int i = 0; i < 16; i++)
                    {
                        if (pedsgNums[i] > 0)
                        {
                            sgList.Items.Add("" + pedsgNums[i]);
                        }
                        else if (pedsgNums[i] == -1)
                        {
                            sgList.Items.Add("D" + (i + 1));
                        }
                    }
                    // The map is the whole 16-slot array, including skipped slots, so item
                    // positions and slot indexes can differ.
                    sgList.CollectionMap = pedsgNums;
                    break;
                case "Recovery Mode":
                    sgList.Width = 80;
                    sgList.Items.Add("Normal");
                    sgList.Items.Add("Service Omit");
                    break;
                // Any header not named above, Vehicle SG Omits included, gets the vehicle SG list,
                // built the same way from sgNums.
                default:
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
                    break;
            }
        }

        /// <summary>
        /// Get the string conversion of Priority Mode key.
        /// </summary>
        /// <param name="i">Integer key.</param>
        /// <returns>String equivalent of key.</returns>
        public string ParsePriorityMode(int i)
        {
            // Keys outside 0 to 2 fall back to None, the text key 0 also gives, so an unknown key
            // is shown as None and reads back as 0.
            switch (i)
            {
                case 0:
                    return "None";
                case 1:
                    return "Early / Extend";
                case 2:
                    return "Extend Only";
                default:
                    return "None";
            }
        }

        /// <summary>
        /// Get the integer value from priority mode key.
        /// </summary>
        /// <param name="i">String key.</param>
        /// <returns>Integer value for key.</returns>
        public int ParsePriorityMode(string i)
        {
            // Text not in the list returns 0, so an empty or unknown cell reads back as None.
            switch (i)
            {
                case "None":
                    return 0;
                case "Early / Extend":
                    return 1;
                case "Extend Only":
                    return 2;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Clears first so vars and the grid start from defaults, then reads vars, shows them, and
        /// takes the backup that revert returns to.
        /// </summary>
        public override void readFromFile(Reader reader)
        {
            clear();
            vars.readFromFile(reader);
            fillGrid();
            bVars.Copy(vars);
        }

        /// <summary>
        /// Writes every cell from vars, the inverse of what writeToFile reads back from the grid.
        /// </summary>
        private void fillGrid()
        {
            // While the table is locked, clear resets only the data and leaves the grid's cells
            // alone.
            Lock();
            // The omit lists are empty when the file has no block for them, and setValue and
            // setPedValue need one entry per column.
            while (VehiclePhaseOmits.Count < 8)
            {
                VehiclePhaseOmits.Add(new bool[16]);
            }
            while (PedPhaseOmits.Count < 8)
            {
                PedPhaseOmits.Add(new bool[16]);
            }
            setValue((int)FreeRunPriorityRowNames.FreeRunVehPhaseRow, VehiclePhaseOmits, 8);
            setPedValue((int)FreeRunPriorityRowNames.FreeRunPedPhaseRow, PedPhaseOmits, 8);
            // PriorityMode, FreeRecovery and ExtendLimit must each hold at least 8 entries, one
            // per column; the omit lists were padded above.
            for (int i = 0; i < 8; i++)
            {
                grid.Rows[(int)FreeRunPriorityRowNames.FreeRunPriorityRow].Cells[i].Value = ParsePriorityMode(PriorityMode[i]);
                grid.Rows[(int)FreeRunPriorityRowNames.FreeRecovery].Cells[i].Value = ParseFreeRecoveryMode(FreeRecovery[i]);
                // Shown as validateCell shows it: 0 as an empty cell.
                grid.Rows[(int)FreeRunPriorityRowNames.FreeRunExtendLimit].Cells[i].Value = (ExtendLimit[i] != 0) ? "" + ExtendLimit[i] : "";
            }
            UnLock();
        }

        public override bool writeToFile(Writer writer)
        {
            // The backup first takes vars as they stand, before the grid is read back into them.
            bVars.Copy(vars);
            // EndEdit commits a cell still being edited, so its text is part of what is read
            // below.
            grid.EndEdit();
            for (int i = 0; i < 8; i++)
            {
                string temp = "";
                // Extend limit is read by reference straight into the vars array.
                getCell((int)FreeRunPriorityRowNames.FreeRunExtendLimit, i, ref ExtendLimit[i]);

                // temp is shared by both text rows; for example, a cell reading Extend Only
                // becomes key 2 and Service Omit becomes 1.
                getCell((int)FreeRunPriorityRowNames.FreeRunPriorityRow, i, ref temp);
                PriorityMode[i] = ParsePriorityMode(temp);

                getCell((int)FreeRunPriorityRowNames.FreeRecovery, i, ref temp);
                FreeRecovery[i] = ParseFreeRecoveryMode(temp);
            }
            // Both omit lists are rebuilt from the grid and replace the lists in vars.
            PedPhaseOmits = GetPedValue((int)FreeRunPriorityRowNames.FreeRunPedPhaseRow, 8);
            VehiclePhaseOmits = GetValue((int)FreeRunPriorityRowNames.FreeRunVehPhaseRow, 8);

            vars.writeToFile(writer);
            // The backup now equals what was written, so revert returns to the saved state.
            bVars.Copy(vars);
            return true;
        }

        /// <summary>
        /// Writes vars as they stand, without reading the grid, so only edits already passed into
        /// vars by grid_CellUpdate or validateCell are written.
        /// </summary>
        public override bool writeDirectToFile(Writer writer)
        {
            vars.writeToFile(writer);
            return true;
        }

        /// <summary>
        /// Add columns to free running priority grid.
        /// </summary>
        protected override void addColumns()
        {
            for (int i = 0; i < 8; i++)
            {
                // Column i gets header i + 301 and name TransitPhase(i + 1); for i = 0 that is 301
                // and TransitPhase1. Each column is fixed at 38 pixels and cannot be sorted or
                // resized.
                phases[i] = new ExtendedDGVColumn { HeaderText = "" + (i + 301), Name = "TransitPhase" + (i + 1), SortMode = DataGridViewColumnSortMode.NotSortable, Width = 38, MinimumWidth = 38, Resizable = DataGridViewTriState.False };
                columnsDisplayed++;
            }
            grid.Columns.AddRange(phases);
        }

        /// <summary>
        /// Add rows to free running priority grid.
        /// </summary>
        protected override void addRows()
        {
            // FreeRunPriorityRowNames values are cast to int and used elsewhere as row indexes
            // into these rows.
            addTextRow("Vehicle SG Omits", false);
            addTextRow("Ped SG Omits", false);
            addTextRow("Priority Mode", false);
            addTextRow("Recovery Mode", false);
            addTextRow("Extend Limit", true);
            // Defaults match ParsePriorityMode(0) and ParseFreeRecoveryMode(0); ExtendLimit must
            // hold an entry for every column.
            for (int i = 0; i < grid.Columns.Count; i++)
            {
                grid.Rows[(int)FreeRunPriorityRowNames.FreeRunPriorityRow].Cells[i].Value = "None";
                grid.Rows[(int)FreeRunPriorityRowNames.FreeRecovery].Cells[i].Value = "Normal";
                grid.Rows[(int)FreeRunPriorityRowNames.FreeRunExtendLimit].Cells[i].Value = ExtendLimit[i];
            }
        }

        /// <summary>
        /// Reset grid back to default clear values.
        /// </summary>
        public override void clear()
        {
            // vars and the backup are always reset, even when the grid is not.
            vars.clear();
            bVars.clear();
            // When locked, the grid keeps its cells while vars and bVars have already been
            // cleared.
            if (locked)
            {
                return;
            }
            Lock();
            clear(grid);
            for (int i = 0; i < grid.Columns.Count; i++)
            {
                grid.Rows[(int)FreeRunPriorityRowNames.FreeRunPriorityRow].Cells[i].Value = "None";
                grid.Rows[(int)FreeRunPriorityRowNames.FreeRecovery].Cells[i].Value = "Normal";
                grid.Rows[(int)FreeRunPriorityRowNames.FreeRunExtendLimit].Cells[i].Value = ExtendLimit[i];
            }
            UnLock();
        }

        public override void revert()
        {
            // The data goes back to the backup and is shown again, as writeToFile reads the grid.
            vars.Copy(bVars);
            fillGrid();
        }


        /// <summary>
        /// Records the SG number that slot index held, stores the new one, then has every column's
        /// vehicle omit cell revalidate with the old value, new value and slot index.
        /// </summary>
        public override void updateSG(int index, int SG)
        {
            int oldV = sgNums[index];
            sgNums[index] = SG;
            for (int i = 0; i < grid.Columns.Count; i++)
            {
                ((ExtendedDGVCell) grid.Rows[(int)FreeRunPriorityRowNames.FreeRunVehPhaseRow].Cells[i]).validate(oldV, SG, index);
            }
        }

        /// <summary>
        /// Validate the contents of the selected cell.
        /// </summary>
        /// <param name="rowIndex">Selected Row Index</param>
        /// <param name="colIndex">Selected Col Index</param>
        /// <param name="gr"></param>
        protected override void validateCell(int rowIndex, int colIndex, DataGridViewExt gr)
        {
            // Indexes outside the grid do nothing.
            if (rowIndex < 0 || rowIndex >= gr.Rows.Count || colIndex < 0 || colIndex >= gr.Columns.Count)
            {
                return;
            }
            string msg;
            // Only the extend limit row is converted here; any other row passes its cell value on
            // as it stands.
            if (rowIndex == (int)FreeRunPriorityRowNames.FreeRunExtendLimit)
            {
                double ans = 0;
                getCell(rowIndex, colIndex, ref ans);
                // getIntValue is given 255, the top of the range stated for ExtendLimit.
                int tmp = getIntValue(ans, 255);
                // A result of 0 is shown as an empty cell but still stored as 0; for example, 12
                // shows as 12.
                if (tmp != 0)
                {
                    msg = "" + tmp;
                }
                else
                {
                    msg = "";
                }
                ExtendLimit[colIndex] = tmp;
                setMultipleCells(rowIndex, colIndex, msg, gr);
            }
            else
            {
                setMultipleCells(rowIndex, colIndex, gr.Rows[rowIndex].Cells[colIndex].Value, gr);
            }

            // For row 4, column 2 the location reads FreeRunPriority::validateCell(4, 2), and both
            // message checks receive it.
            var location = "FreeRunPriority::validateCell(" + rowIndex + ", " + colIndex + ")";
            GUI.MessageContainer.WarningsList.CheckForAnyWarnings(location);
            GUI.MessageContainer.ErrorsList.CheckForAnyErrors(location);
        }

        /// <summary>
        /// On cell update. Calls get cell value and parses it to corresponding storage arrays.
        /// </summary>
        /// <param name="rowIndex">Selected Row Index</param>
        /// <param name="colIndex">Selected Col Index</param>
        protected override void grid_CellUpdate(int rowIndex, int colIndex)
        {
            // Runs only when an update was scheduled. The flag is cleared in finally, so each
            // schedule gives at most one pass, even when an exception is thrown.
            if (!isScheduledForUpdate)
            {
                return;
            }
            currentGrid.Columns[colIndex].AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCellsExceptHeader;
            try
            {
                if (rowIndex >= 0 && colIndex >= 0 && rowIndex < grid.Rows.Count && colIndex < grid.Columns.Count)
                {
                    // Only ExtendedDGVCell cells take the list selection; other cells go straight
                    // to clearing the list's selection.
                    if (grid.Rows[rowIndex].Cells[colIndex].GetType() == typeof (ExtendedDGVCell))
                    {
                        ((ExtendedDGVCell) grid.Rows[rowIndex].Cells[colIndex]).SetSelected(sgListCopy.SelectedItems,
                                                                                            sgListCopy.Items);
                        // Extend limit has no case here; its value reaches ExtendLimit through
                        // validateCell.
                        string temp = "";
                        switch (rowIndex)
                        {
                            case (int)FreeRunPriorityRowNames.FreeRunVehPhaseRow:
                                // The omit lists must already hold an entry for colIndex, which
                                // fillGrid ensures by padding them to 8.
                                VehiclePhaseOmits[colIndex] = GetCellValue(rowIndex, colIndex, grid);
                                break;
                            case (int)FreeRunPriorityRowNames.FreeRunPedPhaseRow:
                                PedPhaseOmits[colIndex] = GetPedCellValue(rowIndex, colIndex, grid);
                                break;
                            case (int)FreeRunPriorityRowNames.FreeRunPriorityRow:
                                getCell(rowIndex, colIndex, ref temp);
                                PriorityMode[colIndex] = ParsePriorityMode(temp);
                                break;
                            case (int)FreeRunPriorityRowNames.FreeRecovery:
                                getCell(rowIndex, colIndex, ref temp);
                                FreeRecovery[colIndex] = ParseFreeRecoveryMode(temp);
                                break;
                        }
                    }
                    sgList.SelectedItems.Clear();
                }
            }
            catch
            {
            }
            finally
            {
                // Any exception above is swallowed by the empty catch, and the flag reset and
                // message checks run either way.
                isScheduledForUpdate = false;
                var location = "" + tableName + "::grid_CellUpdate(" + rowIndex + ", " + colIndex + ")";
                GUI.MessageContainer.WarningsList.CheckForAnyWarnings(location);
                GUI.MessageContainer.ErrorsList.CheckForAnyErrors(location);
            }
        }

        /// <summary>
        /// Same as updateSG, but for ped SG slots and the ped omit row.
        /// </summary>
        public void updatePedSG(int index, int SG)
        {
            int oldV = pedsgNums[index];
            pedsgNums[index] = SG;
            for (int i = 0; i < grid.Columns.Count; i++)
            {
                ((ExtendedDGVCell)grid.Rows[(int)FreeRunPriorityRowNames.FreeRunPedPhaseRow].Cells[i]).validate(oldV, SG, index);
            }
        }

        /// <summary>
        /// Any key other than 1 gives Normal.
        /// </summary>
        public string ParseFreeRecoveryMode(int i)
        {
            switch (i)
            {
                case 0:
                    return "Normal";
                case 1:
                    return "Service Omit";
                default:
                    return "Normal";
            }
        }

        /// <summary>
        /// Any text other than Service Omit gives 0.
        /// </summary>
        public int ParseFreeRecoveryMode(string i)
        {
            switch (i)
            {
                case "Normal":
                    return 0;
                case "Service Omit":
                    return 1;
                default:
                    return 0;
            }
        }

        public override string GetStoredValueAsString(int row, int col, bool ver)
        {
            var val = "";
            // ver true reads the current vars and false reads the backup bVars.
            var tmp = ver ? vars : bVars;
            switch (row)
            {
                case (int)FreeRunPriorityRowNames.FreeRunVehPhaseRow:
                    // Omit lists are checked against col because they can hold fewer than 8
                    // entries, as before fillGrid pads them; the int arrays are indexed directly.
                    if (tmp.VehiclePhaseOmits.Count > col)
                    {
                        val = ConvertValToString(tmp.VehiclePhaseOmits[col]);
                    }
                    break;
                case (int)FreeRunPriorityRowNames.FreeRunPedPhaseRow:
                    if (tmp.PedPhaseOmits.Count > col)
                    {
                        val = ConvertValToString(tmp.PedPhaseOmits[col]);
                    }
                    break;
                case (int)FreeRunPriorityRowNames.FreeRunPriorityRow:
                    val = ConvertValToString(tmp.PriorityMode[col]);
                    break;
                case (int)FreeRunPriorityRowNames.FreeRecovery:
                    val = ConvertValToString(tmp.FreeRecovery[col]);
                    break;
                case (int)FreeRunPriorityRowNames.FreeRunExtendLimit:
                    val = ConvertValToString(tmp.ExtendLimit[col]);
                    break;
            }
            // Rows not listed return an empty string.
            return val;
        }
    }
}
