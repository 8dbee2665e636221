#region

using System;
using System.Collections.Generic;
using System.Windows.Forms;

#endregion

namespace RenreTor
{
    ///<summary>
    ///The CoordinationNodeTable is the coordinated twin of FreeRunPriorityNodeTable: the same
    ///transit SG columns, with the rows of CoordPriorityRowNames and no recovery mode.
    ///</summary>
    public class CoordinationNodeTable : DropDownNodeTable
    {
        ///<summary>
        ///List of VehiclePhaseOmit Arrays.
        ///</summary>
        public List<bool[]> VehiclePhaseOmits
        {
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
            get { return vars.PriorityMode; }
            set { vars.PriorityMode = value; }
        }

        ///<summary>
        ///Array with Extend Limit; range = [0, 255]
        ///</summary>
        public int[] ExtendLimit
        {
            get { return vars.ExtendLimit; }
            set { vars.ExtendLimit = value; }
        }

        /// <summary>
        /// Array of phase columns.
        /// </summary>
        private readonly ExtendedDGVColumn[] phases = new ExtendedDGVColumn[8];

        /// <summary>
        /// Storage/Processing class for coordinated priority.
        /// </summary>
        private readonly VarsCoordinationPriority vars = new VarsCoordinationPriority();

        /// <summary>
        /// Backup of coordinated priority vars.
        /// </summary>
        private readonly VarsCoordinationPriority bVars = new VarsCoordinationPriority();

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="p">Panel to draw grid on.</param>
        /// <param name="mParent">Reference to RenreTor.</param>
        public CoordinationNodeTable(Panel p, RBCGUI mParent)
            : base(p, mParent)
        {
            setupListBox(p, sgList);
            gridLabel.Text = "Coordination Priority";
            labelSize.Width = 130;
            grid.Name = "CoordinationPriorityGrid";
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
            sgList.Items.Clear();
            sgList.SelectionMode = SelectionMode.One;
            switch (rowHeader)
            {
                case "Priority Mode":
                    sgList.Width = 100;
                    sgList.Items.Add("None");
                    sgList.Items.Add("Early / Extend");
                    sgList.Items.Add("Extend Only");
                    break;
                case "Ped SG Omits":
                    sgList.SelectionMode = SelectionMode.MultiExtended;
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
                    sgList.CollectionMap = pedsgNums;
                    break;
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
        /// Get the string conversion of Priority Mode key; unknown keys show as "None".
        /// </summary>
        /// <param name="i">Integer key.</param>
        /// <returns>String equivalent of key.</returns>
        public string ParsePriorityMode(int i)
        {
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
        /// Get the integer value from priority mode key; unknown text gives 0.
        /// </summary>
        /// <param name="i">String key.</param>
        /// <returns>Integer value for key.</returns>
        public int ParsePriorityMode(string i)
        {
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

        public override void readFromFile(Reader reader)
        {
            clear();
            vars.readFromFile(reader);
            fillGrid();
        }

        /// <summary>
        /// Puts the stored values into the cells, the inverse of what writeToFile reads back.
        /// </summary>
        private void fillGrid()
        {
            // An omit list missing from the file stays empty, so only the columns it has are set.
            setValue((int)CoordPriorityRowNames.CoordVehPhaseRow, VehiclePhaseOmits, Math.Min(VehiclePhaseOmits.Count, 8));
            setPedValue((int)CoordPriorityRowNames.CoordPedPhaseRow, PedPhaseOmits, Math.Min(PedPhaseOmits.Count, 8));
            for (int i = 0; i < 8; i++)
            {
                grid.Rows[(int)CoordPriorityRowNames.CoordPriorityRow].Cells[i].Value = ParsePriorityMode(PriorityMode[i]);
                // A zero limit shows as an empty cell, as validateCell leaves it.
                grid.Rows[(int)CoordPriorityRowNames.CoordExtendLimit].Cells[i].Value = (ExtendLimit[i] != 0) ? "" + ExtendLimit[i] : "";
            }
        }

        public override bool writeToFile(Writer writer)
        {
            bVars.Copy(vars);
            grid.EndEdit();
            for (int i = 0; i < 8; i++)
            {
                string temp = "";
                // Row 3 is Extend Limit and row 2 Priority Mode, matching the order in addRows.
                getCell((int)CoordPriorityRowNames.CoordExtendLimit, i, ref ExtendLimit[i]);

                getCell((int)CoordPriorityRowNames.CoordPriorityRow, i, ref temp);
                PriorityMode[i] = ParsePriorityMode(temp);
            }
            PedPhaseOmits = GetPedValue((int)CoordPriorityRowNames.CoordPedPhaseRow, 8);
            VehiclePhaseOmits = GetValue((int)CoordPriorityRowNames.CoordVehPhaseRow, 8);

            vars.writeToFile(writer);
            bVars.Copy(vars);
            return true;
        }

        public override bool writeDirectToFile(Writer writer)
        {
            // Writes vars as they are, without reading the grid or updating the backup.
            vars.writeToFile(writer);
            return true;
        }

        /// <summary>
        /// Add columns to coordinated priority grid.
        /// </summary>
        protected override void addColumns()
        {
            for (int i = 0; i < 8; i++)
            {
                // Headers run 301 to 308 while names run TransitPhase1 to TransitPhase8.
                phases[i] = new ExtendedDGVColumn { HeaderText = "" + (i + 301), Name = "TransitPhase" + (i + 1), SortMode = DataGridViewColumnSortMode.NotSortable, Width = 38, MinimumWidth = 38, Resizable = DataGridViewTriState.False };
                columnsDisplayed++;
            }
            grid.Columns.AddRange(phases);
        }

        /// <summary>
        /// Add rows to coordinated priority grid, in the order of CoordPriorityRowNames.
        /// </summary>
        protected override void addRows()
        {
            addTextRow("Vehicle SG Omits", false);
            addTextRow("Ped SG Omits", false);
            addTextRow("Priority Mode", false);
            addTextRow("Extend Limit", true);
            for (int i = 0; i < grid.Columns.Count; i++)
            {
                grid.Rows[(int)CoordPriorityRowNames.CoordPriorityRow].Cells[i].Value = "None";
                grid.Rows[(int)CoordPriorityRowNames.CoordExtendLimit].Cells[i].Value = ExtendLimit[i];
            }
        }

        /// <summary>
        /// Reset grid back to default clear values; a locked table only resets its data.
        /// </summary>
        public override void clear()
        {
            vars.clear();
            bVars.clear();
            if (locked)
            {
                return;
            }
            Lock();
            clear(grid);
            for (int i = 0; i < grid.Columns.Count; i++)
            {
                grid.Rows[(int)CoordPriorityRowNames.CoordPriorityRow].Cells[i].Value = "None";
                grid.Rows[(int)CoordPriorityRowNames.CoordExtendLimit].Cells[i].Value = ExtendLimit[i];
            }
            UnLock();
        }

        public override void revert()
        {
            // Only the data goes back to the backup; the grid cells are not redrawn here.
            vars.Copy(bVars);
        }

        public override void updateSG(int index, int SG)
        {
            int oldV = sgNums[index];
            sgNums[index] = SG;
            for (int i = 0; i < grid.Columns.Count; i++)
            {
                ((ExtendedDGVCell) grid.Rows[(int)CoordPriorityRowNames.CoordVehPhaseRow].Cells[i]).validate(oldV, SG, index);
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
            if (rowIndex < 0 || rowIndex >= gr.Rows.Count || colIndex < 0 || colIndex >= gr.Columns.Count)
            {
                return;
            }
            string msg;
            if (rowIndex == (int)CoordPriorityRowNames.CoordExtendLimit)
            {
                double ans = 0;
                getCell(rowIndex, colIndex, ref ans);
                int tmp = getIntValue(ans, 255);
                // A zero limit is shown as an empty cell but still stored as 0.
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

            var location = "CoordinationPriority::validateCell(" + rowIndex + ", " + colIndex + ")";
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
            if (!isScheduledForUpdate)
            {
                return;
            }
            currentGrid.Columns[colIndex].AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCellsExceptHeader;
            try
            {
                if (rowIndex >= 0 && colIndex >= 0 && rowIndex < grid.Rows.Count && colIndex < grid.Columns.Count)
                {
                    if (grid.Rows[rowIndex].Cells[colIndex].GetType() == typeof (ExtendedDGVCell))
                    {
                        ((ExtendedDGVCell) grid.Rows[rowIndex].Cells[colIndex]).SetSelected(sgListCopy.SelectedItems,
                                                                                            sgListCopy.Items);
                        // Rows 0 to 2 are stored here; row 3 is stored by validateCell instead.
                        string temp = "";
                        switch (rowIndex)
                        {
                            case (int)CoordPriorityRowNames.CoordVehPhaseRow:
                                VehiclePhaseOmits[colIndex] = GetCellValue(rowIndex, colIndex, grid);
                                break;
                            case (int)CoordPriorityRowNames.CoordPedPhaseRow:
                                PedPhaseOmits[colIndex] = GetPedCellValue(rowIndex, colIndex, grid);
                                break;
                            case (int)CoordPriorityRowNames.CoordPriorityRow:
                                getCell(rowIndex, colIndex, ref temp);
                                PriorityMode[colIndex] = ParsePriorityMode(temp);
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
                isScheduledForUpdate = false;
                var location = "" + tableName + "::grid_CellUpdate(" + rowIndex + ", " + colIndex + ")";
                GUI.MessageContainer.WarningsList.CheckForAnyWarnings(location);
                GUI.MessageContainer.ErrorsList.CheckForAnyErrors(location);
            }
        }

        public void updatePedSG(int index, int SG)
        {
            // Same as updateSG but for pedestrian groups, which live in row 1.
            int oldV = pedsgNums[index];
            pedsgNums[index] = SG;
            for (int i = 0; i < grid.Columns.Count; i++)
            {
                ((ExtendedDGVCell)grid.Rows[(int)CoordPriorityRowNames.CoordPedPhaseRow].Cells[i]).validate(oldV, SG, index);
            }
        }

        public override string GetStoredValueAsString(int row, int col, bool ver)
        {
            var val = "";
            // ver true reads the current values, false reads the backup.
            var tmp = ver ? vars : bVars;
            switch (row)
            {
                case (int)CoordPriorityRowNames.CoordVehPhaseRow:
                    if (tmp.VehiclePhaseOmits.Count > col)
                    {
                        val = ConvertValToString(tmp.VehiclePhaseOmits[col]);
                    }
                    break;
                case (int)CoordPriorityRowNames.CoordPedPhaseRow:
                    if (tmp.PedPhaseOmits.Count > col)
                    {
                        val = ConvertValToString(tmp.PedPhaseOmits[col]);
                    }
                    break;
                case (int)CoordPriorityRowNames.CoordPriorityRow:
                    val = ConvertValToString(tmp.PriorityMode[col]);
                    break;
                case (int)CoordPriorityRowNames.CoordExtendLimit:
                    val = ConvertValToString(tmp.ExtendLimit[col]);
                    break;
            }
            return val;
        }
    }
}
