using System.Windows.Forms;

namespace RenreTor
{
    /// <summary>
    /// Grid of queue detectors: one column per entry, one row per setting in QueueDetectionRows
    /// order. Every row holds a whole number, shown empty when 0.
    /// </summary>
    public class QueueDetectionNodeTable : NodeTable
    {
        /// <summary>
        /// vars holds the edited values; bVars keeps the last loaded or saved copy so revert can
        /// restore it.
        /// </summary>
        VarsQueueDetection vars = new VarsQueueDetection();
        VarsQueueDetection bVars = new VarsQueueDetection();
        DataGridViewTextBoxColumn[] phases = new DataGridViewTextBoxColumn[16];

        public QueueDetectionNodeTable(Panel p, RBCGUI mParent) : base(p, mParent)
        {
            gridLabel.Text = "Queue Detection";
            grid.Name = "queueDetectionGrid";
            grid.TopLeftHeaderCell.Value = "Queue Detection :";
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

        protected override void addColumns()
        {
            for (int i = 0; i < 16; i++)
            {
                phases[i] = new DataGridViewTextBoxColumn();
                phases[i].HeaderText = " ";
                phases[i].Name = "queueDetector" + (i + 1);
                phases[i].SortMode = DataGridViewColumnSortMode.NotSortable;
                phases[i].Width = 38;
                phases[i].MinimumWidth = 38;
                phases[i].Resizable = DataGridViewTriState.False;
                columnsDisplayed++;
            }
            grid.Columns.AddRange(phases);
        }

        /// <summary>
        /// The order must match QueueDetectionRows.
        /// </summary>
        protected override void addRows()
        {
            addRow("Detector Number", false);
            addRow("Delay On", false);
            addRow("Delay Off", false);
            addRow("Control", false);
            addRow("Action", false);
            addRow("Action Index", false);
        }

        /// <summary>
        /// The stored array a row shows, in v.
        /// </summary>
        private int[] rowValues(VarsQueueDetection v, int row)
        {
            switch (row)
            {
                case (int)QueueDetectionRows.DetectorNum:
                    return v.DetectorNumber;
                case (int)QueueDetectionRows.DelayOn:
                    return v.DelayOn;
                case (int)QueueDetectionRows.DelayOff:
                    return v.DelayOff;
                case (int)QueueDetectionRows.Control:
                    return v.ControlType;
                case (int)QueueDetectionRows.Action:
                    return v.Action;
                default:
                    return v.ActionIndex;
            }
        }

        protected override void validateCell(int rowIndex, int colIndex, DataGridViewExt gr)
        {
            if (rowIndex < 0 || rowIndex >= gr.Rows.Count || colIndex < 0 || colIndex >= gr.Columns.Count)
                return;

            double value = 0;
            getCell(rowIndex, colIndex, ref value);
            // Detector numbers are clamped to 65535 as in the vehicle detectors, the other rows to
            // 255; 0 shows as an empty cell.
            int validValue = getIntValue(value, (rowIndex == (int)QueueDetectionRows.DetectorNum) ? 65535 : 255);
            rowValues(vars, rowIndex)[colIndex] = validValue;
            setMultipleCells(rowIndex, colIndex, (validValue != 0) ? "" + validValue : "", gr);

            string source = "QueueDetection::validateCell(" + rowIndex + ", " + colIndex + ")";
            GUI.MessageContainer.WarningsList.CheckForAnyWarnings(source);
            GUI.MessageContainer.ErrorsList.CheckForAnyErrors(source);
        }

        /// <summary>
        /// ver picks the edited values when true and the last saved copy when false.
        /// </summary>
        public override string GetStoredValueAsString(int row, int col, bool ver)
        {
            return ConvertValToString(rowValues((ver) ? vars : bVars, row)[col]);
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
            showValues();
            // The loaded values become the revert point.
            bVars.Copy(vars);
        }

        public override bool writeToFile(Writer writer)
        {
            bVars.Copy(vars);
            // Commits the cell being edited so its text is in the grid before values are read
            // back.
            grid.EndEdit();
            for (int r = 0; r < grid.Rows.Count; r++)
            {
                for (int i = 0; i < 16; i++)
                {
                    getCell(r, i, ref rowValues(vars, r)[i]);
                }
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
    }
}
