#region

using System.Windows.Forms;

#endregion

namespace RenreTor
{
    ///<summary>
    ///The CoordinatedGreenTimeNodeTable holds the coordinated transit green times, one column per
    ///signal group and the rows of CoordMinGreenRowNames. It sits under the CoordinationNodeTable.
    ///</summary>
    public class CoordinatedGreenTimeNodeTable : NodeTable
    {
        ///<summary>
        ///Array with Transit Min Green per signal group; range = [0, 255]
        ///</summary>
        public double[] TransMinGreen
        {
            get { return vars.TransMinGreen; }
            set { vars.TransMinGreen = value; }
        }

        ///<summary>
        ///Array with Recovery Min Green per signal group; range = [0, 255]
        ///</summary>
        public double[] RecovMinGreen
        {
            get { return vars.RecovMinGreen; }
            set { vars.RecovMinGreen = value; }
        }

        ///<summary>
        ///Array with Progression per signal group; range = [0, 255]
        ///</summary>
        public double[] Progression
        {
            get { return vars.Progression; }
            set { vars.Progression = value; }
        }

        /// <summary>
        /// Array of signal group columns.
        /// </summary>
        private readonly DataGridViewTextBoxColumn[] phases = new DataGridViewTextBoxColumn[16];

        /// <summary>
        /// Storage/Processing class for coordinated green times.
        /// </summary>
        private readonly VarsCoordinatedGreenTime vars = new VarsCoordinatedGreenTime();

        /// <summary>
        /// Backup of coordinated green time vars.
        /// </summary>
        private readonly VarsCoordinatedGreenTime bVars = new VarsCoordinatedGreenTime();

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="p">Panel to draw grid on.</param>
        /// <param name="mParent">Reference to RenreTor.</param>
        public CoordinatedGreenTimeNodeTable(Panel p, RBCGUI mParent)
            : base(p, mParent)
        {
            gridLabel.Text = "Coordinated Green Time";
            labelSize.Width = 160;
            grid.Name = "CoordinatedGreenTimeGrid";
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
                getCell((int)CoordMinGreenRowNames.TransMinGreen, i, ref TransMinGreen[i]);
                getCell((int)CoordMinGreenRowNames.RecovMinGreen, i, ref RecovMinGreen[i]);
                getCell((int)CoordMinGreenRowNames.Progression, i, ref Progression[i]);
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
        /// Add rows to coordinated green time grid, in the order of CoordMinGreenRowNames.
        /// </summary>
        protected override void addRows()
        {
            addRow("Transit Min Green", false);
            addRow("Recovery Min Green", false);
            addRow("Progression", false);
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
            switch (rowIndex)
            {
                case (int)CoordMinGreenRowNames.TransMinGreen:
                    TransMinGreen[colIndex] = tmp;
                    break;
                case (int)CoordMinGreenRowNames.RecovMinGreen:
                    RecovMinGreen[colIndex] = tmp;
                    break;
                case (int)CoordMinGreenRowNames.Progression:
                    Progression[colIndex] = tmp;
                    break;
            }
            setMultipleCells(rowIndex, colIndex, (tmp != 0) ? "" + tmp : "", gr);

            var location = "CoordinatedGreenTime::validateCell(" + rowIndex + ", " + colIndex + ")";
            GUI.MessageContainer.WarningsList.CheckForAnyWarnings(location);
            GUI.MessageContainer.ErrorsList.CheckForAnyErrors(location);
        }

        public override string GetStoredValueAsString(int row, int col, bool ver)
        {
            var val = "";
            // ver true reads the current values, false reads the backup.
            var tmp = ver ? vars : bVars;
            switch (row)
            {
                case (int)CoordMinGreenRowNames.TransMinGreen:
                    val = ConvertValToString(tmp.TransMinGreen[col]);
                    break;
                case (int)CoordMinGreenRowNames.RecovMinGreen:
                    val = ConvertValToString(tmp.RecovMinGreen[col]);
                    break;
                case (int)CoordMinGreenRowNames.Progression:
                    val = ConvertValToString(tmp.Progression[col]);
                    break;
            }
            return val;
        }
    }
}
