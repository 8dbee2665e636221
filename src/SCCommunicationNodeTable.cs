using System.Windows.Forms;

namespace RenreTor
{
    /// <summary>
    /// Grid of SC communication channels: one column per channel, rows in SCCommRowNames order.
    /// In / Out is picked from a list; the other rows hold whole numbers, shown empty when 0.
    /// </summary>
    public class SCCommunicationNodeTable : DropDownNodeTable
    {
        /// <summary>
        /// vars holds the edited values; bVars keeps the last loaded or saved copy so revert can
        /// restore it.
        /// </summary>
        VarsSCCommunication vars = new VarsSCCommunication();
        VarsSCCommunication bVars = new VarsSCCommunication();
        ExtendedDGVColumn[] phases = new ExtendedDGVColumn[16];

        public SCCommunicationNodeTable(Panel p, RBCGUI mParent) : base(p, mParent)
        {
            setupListBox(p, sgList);

            gridLabel.Text = "SC Communication";
            grid.Name = "scCommunicationGrid";
            grid.TopLeftHeaderCell.Value = "Channels :";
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
        /// The In / Out row is the only list row.
        /// </summary>
        protected override void setListBox(string rowHeader, int colIdx)
        {
            sgList.Items.Clear();
            sgList.SelectionMode = SelectionMode.One;
            sgList.Items.Add("In");
            sgList.Items.Add("Out");
        }

        /// <summary>
        /// Unknown codes show as In, the default.
        /// </summary>
        private string ParseInOut(int i)
        {
            return (i == 1) ? "Out" : "In";
        }

        /// <summary>
        /// Anything but "Out" is 0 (In).
        /// </summary>
        private int ParseInOut(string i)
        {
            return (i == "Out") ? 1 : 0;
        }

        /// <summary>
        /// The stored array a number row shows, in v; null for the In / Out row.
        /// </summary>
        private int[] rowValues(VarsSCCommunication v, int row)
        {
            switch (row)
            {
                case (int)SCCommRowNames.ChannelNumber:
                    return v.ChannelNumber;
                case (int)SCCommRowNames.ConnectTo:
                    return v.ConnectTo;
                case (int)SCCommRowNames.Index:
                    return v.Index;
                default:
                    return null;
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
                ((ExtendedDGVCell)grid.Rows[rowIndex].Cells[colIndex]).SetTextSelected(sgListCopy.SelectedItems, sgListCopy.Items);
                if (rowIndex == (int)SCCommRowNames.InOut)
                {
                    string value = "";
                    getCell(rowIndex, colIndex, ref value);
                    vars.InOut[colIndex] = ParseInOut(value);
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
                phases[i].Name = "scChannel" + (i + 1);
                phases[i].SortMode = DataGridViewColumnSortMode.NotSortable;
                phases[i].Width = 38;
                phases[i].MinimumWidth = 38;
                phases[i].Resizable = DataGridViewTriState.False;
                columnsDisplayed++;
            }
            grid.Columns.AddRange(phases);
        }

        /// <summary>
        /// The order must match SCCommRowNames.
        /// </summary>
        protected override void addRows()
        {
            addTextRow("Channel Number", true);
            addTextRow("Connect To", true);
            addTextRow("In / Out", false);
            addTextRow("Index", true);
            // In / Out starts on the value that parses to 0, matching the data default.
            for (int i = 0; i < grid.Columns.Count; i++)
            {
                grid.Rows[(int)SCCommRowNames.InOut].Cells[i].Value = "In";
            }
        }

        protected override void validateCell(int rowIndex, int colIndex, DataGridViewExt gr)
        {
            if (rowIndex < 0 || rowIndex >= gr.Rows.Count || colIndex < 0 || colIndex >= gr.Columns.Count)
                return;

            if (rowIndex == (int)SCCommRowNames.InOut)
            {
                setMultipleCells(rowIndex, colIndex, gr.Rows[rowIndex].Cells[colIndex].Value, gr);
            }
            else
            {
                double value = 0;
                getCell(rowIndex, colIndex, ref value);
                // The index is clamped to 65535, like a detector number, the channel and connect to
                // rows to 255; 0 shows as an empty cell.
                int validValue = getIntValue(value, (rowIndex == (int)SCCommRowNames.Index) ? 65535 : 255);
                rowValues(vars, rowIndex)[colIndex] = validValue;
                setMultipleCells(rowIndex, colIndex, (validValue != 0) ? "" + validValue : "", gr);
            }

            string source = "SCCommunication::validateCell(" + rowIndex + ", " + colIndex + ")";
            GUI.MessageContainer.WarningsList.CheckForAnyWarnings(source);
            GUI.MessageContainer.ErrorsList.CheckForAnyErrors(source);
        }

        /// <summary>
        /// ver picks the edited values when true and the last saved copy when false.
        /// </summary>
        public override string GetStoredValueAsString(int row, int col, bool ver)
        {
            VarsSCCommunication varsSC = (ver) ? vars : bVars;
            if (row == (int)SCCommRowNames.InOut)
                return ConvertValToString(varsSC.InOut[col]);
            return ConvertValToString(rowValues(varsSC, row)[col]);
        }

        public override void clear()
        {
            if (!locked)
            {
                Lock();
                clear(grid);
                for (int i = 0; i < grid.Columns.Count; i++)
                {
                    grid.Rows[(int)SCCommRowNames.InOut].Cells[i].Value = "In";
                }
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
                string value = "";
                getCell((int)SCCommRowNames.ChannelNumber, i, ref vars.ChannelNumber[i]);
                getCell((int)SCCommRowNames.ConnectTo, i, ref vars.ConnectTo[i]);
                getCell((int)SCCommRowNames.Index, i, ref vars.Index[i]);
                getCell((int)SCCommRowNames.InOut, i, ref value);
                vars.InOut[i] = ParseInOut(value);
            }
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
        /// Puts the stored values into the cells, the inverse of what writeToFile reads: numbers
        /// of 0 show empty, In / Out as its text.
        /// </summary>
        private void fillGrid()
        {
            for (int i = 0; i < 16; i++)
            {
                grid.Rows[(int)SCCommRowNames.ChannelNumber].Cells[i].Value = (vars.ChannelNumber[i] != 0) ? "" + vars.ChannelNumber[i] : "";
                grid.Rows[(int)SCCommRowNames.ConnectTo].Cells[i].Value = (vars.ConnectTo[i] != 0) ? "" + vars.ConnectTo[i] : "";
                grid.Rows[(int)SCCommRowNames.InOut].Cells[i].Value = ParseInOut(vars.InOut[i]);
                grid.Rows[(int)SCCommRowNames.Index].Cells[i].Value = (vars.Index[i] != 0) ? "" + vars.Index[i] : "";
            }
        }
    }
}
