using System.Windows.Forms;

namespace RenreTor
{
    /// <summary>
    /// A 16 by 16 grid of check boxes: the cell at row r, column c marks signal group slots r and c
    /// as conflicting. Rows and columns are headed by the slots' signal group numbers.
    /// </summary>
    public class ConflictPhasesNodeTable : NodeTable
    {
        /// <summary>
        /// vars holds the edited values; bVars keeps the last loaded or saved copy so revert can
        /// restore it.
        /// </summary>
        VarsConflictPhases vars = new VarsConflictPhases();
        VarsConflictPhases bVars = new VarsConflictPhases();
        DataGridViewCheckBoxColumn[] phases = new DataGridViewCheckBoxColumn[16];

        /// <summary>
        /// Indexed [column, row], as WarningMsg.CheckForConflictOOB reads it.
        /// </summary>
        public bool[,] Conflicts
        {
            get { return vars.Conflicts; }
            set { vars.Conflicts = value; }
        }

        public ConflictPhasesNodeTable(Panel p, RBCGUI mParent) : base(p, mParent)
        {
            gridLabel.Text = "Conflict SGs";
            grid.Name = "conflictPhasesGrid";
            grid.TopLeftHeaderCell.Value = "SG :";
        }

        protected override void addColumns()
        {
            for (int i = 0; i < 16; i++)
            {
                phases[i] = new DataGridViewCheckBoxColumn();
                // The header shows the slot's signal group number once updateSG gives one.
                phases[i].HeaderText = "";
                phases[i].Name = "conflict" + (i + 1);
                phases[i].SortMode = DataGridViewColumnSortMode.NotSortable;
                phases[i].Width = 38;
                phases[i].MinimumWidth = 38;
                phases[i].Resizable = DataGridViewTriState.False;
                columnsDisplayed++;
            }
            grid.Columns.AddRange(phases);
        }

        protected override void addRows()
        {
            for (int i = 0; i < 16; i++)
            {
                addRow("", true);
            }
        }

        /// <summary>
        /// Slot index is headed by its new number in both its column and its row; 0 or -1 leaves
        /// the headers empty.
        /// </summary>
        public override void updateSG(int index, int SG)
        {
            sgNums[index] = SG;
            string header = (SG > 0) ? "" + SG : "";
            grid.Columns[index].HeaderText = header;
            grid.Rows[index].HeaderCell.Value = header;
        }

        protected override void validateCell(int rowIndex, int colIndex, DataGridViewExt gr)
        {
            if (rowIndex < 0 || rowIndex >= gr.Rows.Count || colIndex < 0 || colIndex >= gr.Columns.Count)
                return;

            bool value = false;
            getCell(rowIndex, colIndex, ref value);
            Conflicts[colIndex, rowIndex] = value;

            string source = "ConflictPhases::validateCell(" + rowIndex + ", " + colIndex + ")";
            GUI.MessageContainer.WarningsList.CheckForAnyWarnings(source);
            GUI.MessageContainer.ErrorsList.CheckForAnyErrors(source);
        }

        /// <summary>
        /// ver picks the edited values when true and the last saved copy when false.
        /// </summary>
        public override string GetStoredValueAsString(int row, int col, bool ver)
        {
            VarsConflictPhases varsConflicts = (ver) ? vars : bVars;
            return ConvertValToString(varsConflicts.Conflicts[col, row]);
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
            // Commits the cell being edited so its value is in the grid before it is read back.
            grid.EndEdit();
            for (int r = 0; r < 16; r++)
            {
                for (int c = 0; c < 16; c++)
                {
                    getCell(r, c, ref Conflicts[c, r]);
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
