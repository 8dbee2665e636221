/*
 * Grid table for four single-value transit settings held in vars: detector slack, detector adjust
 * threshold and the free and coordinated alternate sequences. Loading reads vars from the file and
 * shows them with fillGrid; writing reads every cell back into vars first. Both steps refresh
 * bVars, the baseline that revert restores. The two sequence rows use a single-select pop-up of
 * "None" and "Pattern 1" to "Pattern 8", which ParseAltSequence maps to and from 0 to 8 and
 * grid_CellUpdate stores when a pick is committed; the numeric rows are turned into integers by
 * validateCell.
 */
using System;
using System.Linq;
using System.Windows.Forms;

namespace RenreTor
{
    public class TransitGlobalsNodeTable:DropDownNodeTable
    {
        /// <summary>
        /// Current values; the four properties below only forward to it.
        /// </summary>
        public VarsTransitGlobals vars = new VarsTransitGlobals();

        public int DetectorSlack { get { return vars.DetectorSlack; } set { vars.DetectorSlack = value; } }
        public int DetectorThreshold { get { return vars.DetectorThreshold; } set { vars.DetectorThreshold = value; } }
        public int FreeAltSequence { get { return vars.FreeAltSequence; } set { vars.FreeAltSequence = value; } }
        public int CoordAltSequence { get { return vars.CoordAltSequence; } set { vars.CoordAltSequence = value; } }

        /// <summary>
        /// Baseline copy of vars, used by revert and by GetStoredValueAsString when ver is false;
        /// it is refreshed after each load and write.
        /// </summary>
        private VarsTransitGlobals bVars = new VarsTransitGlobals();


        /// <summary>
        /// Wires the pop-up list into panel p and hooks the base class's enter and click handlers
        /// to this grid, which open and close the list for its cells.
        /// </summary>
        public TransitGlobalsNodeTable(Panel p, RBCGUI mParent):base(p, mParent)
        {
            setupListBox(p, sgList);

            gridLabel.Text = "Transit Globals";
            labelSize.Width += 20;
            labelSize.Height = 0;


            grid.Name = "transitglobals";
            grid.TopLeftHeaderCell.Value = "";
            grid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCellsExceptHeader;
            grid.RowHeadersWidth += 30;
            grid.CellClick += new DataGridViewCellEventHandler(grid_CellClick);
            grid.CellEnter += new DataGridViewCellEventHandler(grid_CellEnter);
            
        }

        /// <summary>
        /// The two sequence rows get a single-select list whose entries are the exact strings
        /// ParseAltSequence reads, so one click commits a pick (see sgList_Click); the header text
        /// tested here must match addRows. Other rows get the base class's multi-select list of
        /// sgNums.
        /// </summary>
        protected override void setListBox(string rowHeader, int colIdx)
        {
            
            sgList.Items.Clear();
            sgList.SelectionMode = SelectionMode.One;
            if (rowHeader == "Free Alt. Sequence" || rowHeader == "Coord. Alt. Sequence")
            {
                sgList.Width = 80;
                sgList.Items.Add("None");
                for (int i = 1; i <= 8; i++)
                {
                    sgList.Items.Add("Pattern " + i);
                }
            }
            else
            {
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
        }

        public override void Show()
        {
            gridLabel.Show();
            grid.Show();
        }

        public override void Hide()
        {
            gridLabel.Hide();
            grid.Hide();
        }

        /// <summary>
        /// clear empties the grid and both vars copies, and CancelEdit drops any open cell edit,
        /// before the file values are read and shown; the baseline is then set to what was loaded.
        /// </summary>
        public override void readFromFile(Reader reader)
        {
            clear();
            grid.CancelEdit();
            vars.readFromFile(reader);
            fillGrid();
            bVars.Copy(vars);
        }

        /// <summary>
        /// Writes every cell from vars, the inverse of what writeToFile reads back from the grid.
        /// </summary>
        private void fillGrid()
        {
            // Locked, so the cell handlers ignore these programmatic writes.
            Lock();
            // Shown as validateCell shows them: 0 as an empty cell.
            grid.Rows[(int)TransitGlobalsRowNames.DetectorSlack].Cells[0].Value = (DetectorSlack != 0) ? "" + DetectorSlack : "";
            grid.Rows[(int)TransitGlobalsRowNames.DetectorThreshold].Cells[0].Value = (DetectorThreshold != 0) ? "" + DetectorThreshold : "";
            // Sequence numbers show as their list text; a number outside 0 to 8 shows as "None".
            grid.Rows[(int)TransitGlobalsRowNames.FreeAltSequence].Cells[0].Value = ParseAltSequence(FreeAltSequence);
            grid.Rows[(int)TransitGlobalsRowNames.CoordAltSequence].Cells[0].Value = ParseAltSequence(CoordAltSequence);
            UnLock();
        }

        /// <summary>
        /// EndEdit commits an open cell edit so getCell reads the final text. Each numeric cell is
        /// read into an int, and each sequence cell's text is mapped back with ParseAltSequence, so
        /// text that is not a list entry stores 0. After vars is written, bVars holds the written
        /// values.
        /// </summary>
        public override bool writeToFile(Writer writer)
        {
            bVars.Copy(vars);
            grid.EndEdit();
            for (int i = 0; i < 16; i++)
            {
                string freeAlt = "";
                string coordAlt = "";
                int d = 0, t = 0;
                getCell((int)TransitGlobalsRowNames.DetectorSlack, 0, ref d);
                DetectorSlack = d;
                getCell((int)TransitGlobalsRowNames.DetectorThreshold, 0, ref t);
                DetectorThreshold = t;
                getCell((int)TransitGlobalsRowNames.FreeAltSequence, 0, ref freeAlt);
                FreeAltSequence = ParseAltSequence(freeAlt);
                getCell((int)TransitGlobalsRowNames.CoordAltSequence, 0, ref coordAlt);
                CoordAltSequence = ParseAltSequence(coordAlt);
            }
            vars.writeToFile(writer);
            bVars.Copy(vars);
            return true;
        }

        /// <summary>
        /// Writes vars as they stand, without reading the grid.
        /// </summary>
        public override bool writeDirectToFile(Writer writer)
        {
            vars.writeToFile(writer);
            return true;
        }
    
        /// <summary>
        /// A single value column of 38 pixels that cannot be resized.
        /// </summary>
        protected override void addColumns()
        { 
            ExtendedDGVColumn col2 = new ExtendedDGVColumn();
            col2.HeaderText = " ";
            col2.Name = "Value";
            col2.SortMode = DataGridViewColumnSortMode.NotSortable;
            col2.Width = 38;
            col2.MinimumWidth = 38;
            col2.Resizable = DataGridViewTriState.False;
            columnsDisplayed++;
            grid.Columns.Add(col2);
        }
        /// <summary>
        /// Each row's position is the index that fillGrid, writeToFile, validateCell and
        /// grid_CellUpdate reach through TransitGlobalsRowNames, so the order must stay in step;
        /// the sequence headers must also match the strings setListBox tests.
        /// </summary>
        protected override void addRows()
        {
            addTextRow("Detector Slack", true);
            addTextRow("Detector Adjust Threshold", true);
            addTextRow("Free Alt. Sequence", false);
            addTextRow("Coord. Alt. Sequence", false);
        }

        /// <summary>
        /// The grid is cleared only when no other step holds the lock, but vars and the baseline
        /// are reset either way.
        /// </summary>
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
        /// Restores vars from the last loaded or written baseline and redraws the grid.
        /// </summary>
        public override void revert()
        {
            vars.Copy(bVars);
            fillGrid();
        }

        /// <summary>
        /// Maps list text to a sequence number: "Pattern n" gives n, while "None", empty text or
        /// anything else gives 0.
        /// </summary>
        public int ParseAltSequence(string str)
        {
            switch(str)
            {
                default:
                    return 0;
                case "None":
                    return 0;
                case "Pattern 1":
                    return 1;
                case "Pattern 2":
                    return 2;
                case "Pattern 3":
                    return 3;
                case "Pattern 4":
                    return 4;
                case "Pattern 5":
                    return 5;
                case "Pattern 6":
                    return 6;
                case "Pattern 7":
                    return 7;
                case "Pattern 8":
                    return 8;
            }
        
        }

        /// <summary>
        /// Inverse of the string overload; 0 and any number outside 1 to 8 give "None", so 12 comes
        /// back as 0 after a round trip.
        /// </summary>
        public string ParseAltSequence(int i)
        {
            switch (i)
            {
                default:
                    return "None";
                case 0:
                    return "None";
                case 1:
                    return "Pattern 1";
                case 2:
                    return "Pattern 2";
                case 3:
                    return "Pattern 3";
                case 4:
                    return "Pattern 4";
                case 5:
                    return "Pattern 5";
                case 6:
                    return "Pattern 6";
                case 7:
                    return "Pattern 7";
                case 8:
                    return "Pattern 8";
            }

        }

        public override void updateSG(int index, int SG)
        {
        }

        /// <summary>
        /// Only rows from DetectorSlack through DetectorThreshold are checked: the cell is read as
        /// a double, turned into an integer by getIntValue with 255 as its other argument, shown
        /// with 0 as an empty cell and stored in vars. The cell is rewritten only when that text
        /// differs. Each call within range then checks the message lists for warnings and errors
        /// under this location.
        /// </summary>
        protected override void validateCell(int rowIndex, int colIndex, DataGridViewExt gr)
        {
            if (rowIndex < 0 || rowIndex >= gr.Rows.Count || colIndex < 0 || colIndex >= gr.Columns.Count)
                return;


            string str = "";
            double prev = 0.0;
            if (rowIndex >= (int)TransitGlobalsRowNames.DetectorSlack && rowIndex <= (int)TransitGlobalsRowNames.DetectorThreshold)
            {
                getCell(rowIndex, colIndex, ref prev);
                int val = getIntValue(prev, 255);
                if (val != 0)
                {
                    str = "" + val;
                }
                if (str != gr.Rows[rowIndex].Cells[colIndex].Value.ToString())
                {
                    gr.Rows[rowIndex].Cells[colIndex].Value = str; //rounds it to be an integer
                }
                switch (rowIndex)
                {
                    case (int)TransitGlobalsRowNames.DetectorSlack:
                        DetectorSlack = val;
                        break;
                    case (int)TransitGlobalsRowNames.DetectorThreshold:
                        DetectorThreshold = val;
                        break;
                }
            }
            string location = "TransitGlobals::validateCell(" + rowIndex + ", " + colIndex + ")";
            GUI.MessageContainer.WarningsList.CheckForAnyWarnings(location);
            GUI.MessageContainer.ErrorsList.CheckForAnyErrors(location);
        }

        /// <summary>
        /// Same steps as the base grid_CellUpdate plus one: after a sequence cell takes its pick,
        /// its text is read back and stored in vars as a number, so picking "Pattern 2" sets the
        /// value to 2.
        /// </summary>
        protected override void grid_CellUpdate(int rowIndex,int colIndex)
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
                    //calls the validation for the free and coordinated alt. sequence
                    string str = "";
                    switch (rowIndex)
                    {
                        case (int)TransitGlobalsRowNames.FreeAltSequence:
                            getCell(rowIndex,colIndex,ref str);
                            FreeAltSequence = ParseAltSequence(str);
                            break;
                        case (int)TransitGlobalsRowNames.CoordAltSequence:
                            getCell(rowIndex, colIndex, ref str);
                            CoordAltSequence = ParseAltSequence(str);
                            break;
                    }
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
        /// ver true reads the current vars, false the baseline. The sequence rows come back as
        /// their numbers, not list text; an unknown row gives "".
        /// </summary>
        public override string GetStoredValueAsString(int row, int col, bool ver)
        {
            string val = "";
            VarsTransitGlobals tmpVars = ver ? vars : bVars;
            switch (row)
            {
                case (int)TransitGlobalsRowNames.DetectorSlack:
                    val = ConvertValToString(tmpVars.DetectorSlack);
                    break;
                case (int)TransitGlobalsRowNames.DetectorThreshold:
                    val = ConvertValToString(tmpVars.DetectorThreshold);
                    break;
                case (int)TransitGlobalsRowNames.FreeAltSequence:
                    val = ConvertValToString(tmpVars.FreeAltSequence);
                    break;
                case (int)TransitGlobalsRowNames.CoordAltSequence:
                    val = ConvertValToString(tmpVars.CoordAltSequence);
                    break;
            }
            return val;
        }
    }
}
