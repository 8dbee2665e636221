#region

using System.Windows.Forms;

#endregion

namespace RenreTor
{
    ///<summary>
    ///The TransitGreenTimeNodeTable holds the free running transit min green, one column per
    ///signal group and the rows of TransMinGreenRowNames. It sits under the
    ///FreeRunPriorityNodeTable.
    ///</summary>
    public class TransitGreenTimeNodeTable : NodeTable
    {
        ///<summary>
        ///Array with Transit Min Green per signal group; range = [0, 255]
        ///</summary>
        public double[] TransMinGreen
        {
            get { return vars.TransMinGreen; }
            set { vars.TransMinGreen = value; }
        }

        /// <summary>
        /// Array of signal group columns.
        /// </summary>
        private readonly DataGridViewTextBoxColumn[] phases = new DataGridViewTextBoxColumn[16];

        /// <summary>
        /// Storage/Processing class for free running green times.
        /// </summary>
        private readonly VarsTransitGreenTime vars = new VarsTransitGreenTime();

        /// <summary>
        /// Backup of free running green time vars.
        /// </summary>
        private readonly VarsTransitGreenTime bVars = new VarsTransitGreenTime();

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="p">Panel to draw grid on.</param>
        /// <param name="mParent">Reference to RenreTor.</param>
        public TransitGreenTimeNodeTable(Panel p, RBCGUI mParent)
            : base(p, mParent)
        {
            gridLabel.Text = "Free Running Green Time";
            labelSize.Width = 160;
            grid.Name = "TransitGreenTimeGrid";
            grid.TopLeftHeaderCell.Value = "SG:";
        }

        public override void readFromFile(Reader reader)
        {
            clear();
            vars.readFromFile(reader);
            showValues();
        }

        public override bool writeToFile(Writer writer)
        {
            bVars.Copy(vars);
            grid.EndEdit();
            for (int i = 0; i < grid.Columns.Count; i++)
            {
                getCell((int)TransMinGreenRowNames.TransMinGreen, i, ref TransMinGreen[i]);
            }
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
        /// Add one column per signal group; updateSG puts the number in the header.
        /// </summary>
        protected override void addColumns()
        {
            for (int i = 0; i < 16; i++)
            {
                phases[i] = new DataGridViewTextBoxColumn { HeaderText = " ", Name = "Phase" + (i + 1), SortMode = DataGridViewColumnSortMode.NotSortable, Width = 38, MinimumWidth = 38, Resizable = DataGridViewTriState.False };
                columnsDisplayed++;
            }
            grid.Columns.AddRange(phases);
        }

        /// <summary>
        /// Add rows to free running green time grid, in the order of TransMinGreenRowNames.
        /// </summary>
        protected override void addRows()
        {
            addRow("Transit Min Green", false);
        }

        /// <summary>
        /// Reset grid back to default clear values; a locked table only resets its data.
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

        public override void revert()
        {
            // Only the data goes back to the backup; the grid cells are not redrawn here.
            vars.Copy(bVars);
        }

        /// <summary>
        /// The column of slot index shows the new number, or nothing when it has none.
        /// </summary>
        public override void updateSG(int index, int SG)
        {
            sgNums[index] = SG;
            grid.Columns[index].HeaderText = (SG > 0) ? "" + SG : " ";
        }

        /// <summary>
        /// Validate the contents of the selected cell: whole seconds from 0 to 255, zero shown as
        /// an empty cell.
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
            double ans = 0;
            getCell(rowIndex, colIndex, ref ans, gr);
            int tmp = getIntValue(ans, 255);
            if (rowIndex == (int)TransMinGreenRowNames.TransMinGreen)
            {
                TransMinGreen[colIndex] = tmp;
            }
            setMultipleCells(rowIndex, colIndex, (tmp != 0) ? "" + tmp : "", gr);

            var location = "TransitGreenTime::validateCell(" + rowIndex + ", " + colIndex + ")";
            GUI.MessageContainer.WarningsList.CheckForAnyWarnings(location);
            GUI.MessageContainer.ErrorsList.CheckForAnyErrors(location);
        }

        public override string GetStoredValueAsString(int row, int col, bool ver)
        {
            var val = "";
            // ver true reads the current values, false reads the backup.
            var tmp = ver ? vars : bVars;
            if (row == (int)TransMinGreenRowNames.TransMinGreen)
            {
                val = ConvertValToString(tmp.TransMinGreen[col]);
            }
            return val;
        }
    }
}
