using System;
using System.Windows.Forms;

namespace RenreTor
{
    /// <summary>
    /// Grid of pedestrian detectors: one column per detector, rows in PedDetectorRows order, the
    /// detector number and the ped signal groups it calls, picked from a list of ped groups.
    /// </summary>
    public class PedDetectorsNodeTable : DropDownNodeTable
    {
        /// <summary>
        /// vars holds the edited values; bVars keeps the last loaded or saved copy so revert can
        /// restore it.
        /// </summary>
        VarsPedDetectors vars = new VarsPedDetectors();
        VarsPedDetectors bVars = new VarsPedDetectors();
        ExtendedDGVColumn[] phases = new ExtendedDGVColumn[16];

        public PedDetectorsNodeTable(Panel p, RBCGUI mParent) : base(p, mParent)
        {
            setupListBox(p, sgList);

            gridLabel.Text = "Ped Detectors";
            grid.Name = "pedDetectorGrid";
            grid.TopLeftHeaderCell.Value = "Detectors :";
            grid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCellsExceptHeader;
            grid.CellClick += grid_CellClick;
            grid.CellEnter += grid_CellEnter;
            grid.Scroll += new ScrollEventHandler(grid_Scroll);
            grid.ColumnHeadersVisible = false;
        }

        /// <summary>
        /// Rows at 22 pixels and a 3 pixel border, no column header, 18 more for a horizontal
        /// scrollbar.
        /// </summary>
        public override int CalculateHeight()
        {
            return (grid.Rows.Count * 22) + 3 + ((horizShowing) ? 18 : 0);
        }

        /// <summary>
        /// Lists the ped signal group slots: a positive number as itself, -1 as "D" plus the
        /// one-based slot.
        /// </summary>
        protected override void setListBox(string rowHeader, int colIdx)
        {
            sgList.Items.Clear();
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
        }

        /// <summary>
        /// Ped signal group slot index now has number SG; the ped cells follow the change.
        /// </summary>
        public void updatePedSG(int index, int SG)
        {
            int oldSG = pedsgNums[index];
            pedsgNums[index] = SG;
            for (int c = 0; c < grid.Columns.Count; c++)
            {
                ((ExtendedDGVCell)grid.Rows[(int)PedDetectorRows.PedsRow].Cells[c]).validate(oldSG, SG, index);
            }
        }

        protected override void grid_CellUpdate(int rowIndex, int colIndex)
        {
            // Runs only when an update has been scheduled; the finally block clears the flag so
            // each scheduling yields at most one update.
            if (!isScheduledForUpdate)
                return;
            try
            {
                if (rowIndex < 0 || colIndex < 0 || rowIndex >= grid.Rows.Count || colIndex >= grid.Columns.Count || grid.Rows[rowIndex].Cells[colIndex].GetType() != typeof(ExtendedDGVCell))
                {
                    return;
                }
                ((ExtendedDGVCell)grid.Rows[rowIndex].Cells[colIndex]).SetSelected(sgListCopy.SelectedItems, sgListCopy.Items);
                if (rowIndex == (int)PedDetectorRows.PedsRow)
                {
                    // clear leaves CallPeds empty, so it is padded up to this column first.
                    while (vars.CallPeds.Count <= colIndex)
                        vars.CallPeds.Add(new bool[16]);
                    vars.CallPeds[colIndex] = GetPedCellValue(rowIndex, colIndex, grid);
                }
                sgList.SelectedItems.Clear();
            }
            catch { }
            finally
            {
                isScheduledForUpdate = false;
            }
        }

        protected override void addColumns()
        {
            for (int i = 0; i < 16; i++)
            {
                phases[i] = new ExtendedDGVColumn();
                phases[i].HeaderText = " ";
                phases[i].Name = "pedDetector" + (i + 1);
                phases[i].SortMode = DataGridViewColumnSortMode.NotSortable;
                phases[i].Width = 38;
                phases[i].MinimumWidth = 38;
                phases[i].Resizable = DataGridViewTriState.False;
                columnsDisplayed++;
            }
            grid.Columns.AddRange(phases);
        }

        /// <summary>
        /// The order must match PedDetectorRows.
        /// </summary>
        protected override void addRows()
        {
            addTextRow("Detector Number", true);
            addTextRow("Call Ped SGs", false);
        }

        protected override void validateCell(int rowIndex, int colIndex, DataGridViewExt gr)
        {
            if (rowIndex < 0 || rowIndex >= gr.Rows.Count || colIndex < 0 || colIndex >= gr.Columns.Count)
                return;

            switch (rowIndex)
            {
                case (int)PedDetectorRows.DetectorRow:
                    double doubleValue = 0;
                    getCell(rowIndex, colIndex, ref doubleValue);
                    // Clamped to 65535 as in the vehicle detectors; 0 or a number another column
                    // already has clears the cell and stores 0.
                    int det = getIntValue(doubleValue, 65535);
                    if (det != 0 && Array.IndexOf(vars.DetectorNumber, det) >= 0 && vars.DetectorNumber[colIndex] != det)
                        det = 0;
                    vars.DetectorNumber[colIndex] = det;
                    gr.Rows[rowIndex].Cells[colIndex].Value = (det != 0) ? "" + det : "";
                    break;

                default:
                    setMultipleCells(rowIndex, colIndex, gr.Rows[rowIndex].Cells[colIndex].Value, gr);
                    break;
            }

            string source = "PedDetectors::validateCell(" + rowIndex + ", " + colIndex + ")";
            GUI.MessageContainer.WarningsList.CheckForAnyWarnings(source);
            GUI.MessageContainer.ErrorsList.CheckForAnyErrors(source);
        }

        /// <summary>
        /// ver picks the edited values when true and the last saved copy when false.
        /// </summary>
        public override string GetStoredValueAsString(int row, int col, bool ver)
        {
            string value = "";
            VarsPedDetectors varsPed = (ver) ? vars : bVars;
            switch (row)
            {
                case (int)PedDetectorRows.DetectorRow:
                    value = ConvertValToString(varsPed.DetectorNumber[col]);
                    break;
                case (int)PedDetectorRows.PedsRow:
                    // CallPeds may be shorter than the column count; missing entries give "".
                    if (varsPed.CallPeds.Count > col)
                    {
                        value = ConvertValToString(varsPed.CallPeds[col]);
                    }
                    break;
            }
            return value;
        }

        public override void clear()
        {
            if (!locked)
            {
                Lock();
                clear(grid);
                UnLock();
            }
            vars.clear();
            bVars.clear();
        }

        /// <summary>
        /// Only the stored values go back to the backup; the grid cells are not redrawn here.
        /// </summary>
        public override void revert()
        {
            vars.Copy(bVars);
        }

        public override void readFromFile(Reader reader)
        {
            clear();
            grid.CancelEdit();
            vars.readFromFile(reader);
            fillGrid();
            // The loaded values become the revert point.
            bVars.Copy(vars);
        }

        public override bool writeToFile(Writer writer)
        {
            bVars.Copy(vars);
            // Commits the cell being edited so its text is in the grid before values are read
            // back.
            grid.EndEdit();
            for (int i = 0; i < 16; i++)
            {
                getCell((int)PedDetectorRows.DetectorRow, i, ref vars.DetectorNumber[i]);
            }
            vars.CallPeds = GetPedValue((int)PedDetectorRows.PedsRow, 16);
            vars.writeToFile(writer);
            // The values just written become the new revert point.
            bVars.Copy(vars);
            return true;
        }

        /// <summary>
        /// Writes the stored values without reading the grid.
        /// </summary>
        public override bool writeDirectToFile(Writer writer)
        {
            vars.writeToFile(writer);
            return true;
        }

        /// <summary>
        /// Puts the stored values into the cells, the inverse of what writeToFile reads: a
        /// detector number of 0 shows empty, the ped groups as "2,6".
        /// </summary>
        private void fillGrid()
        {
            for (int i = 0; i < 16; i++)
            {
                int det = vars.DetectorNumber[i];
                grid.Rows[(int)PedDetectorRows.DetectorRow].Cells[i].Value = (det != 0) ? "" + det : "";
            }
            // A file without the block leaves CallPeds empty.
            setPedValue((int)PedDetectorRows.PedsRow, vars.CallPeds, Math.Min(vars.CallPeds.Count, 16));
        }
    }
}
