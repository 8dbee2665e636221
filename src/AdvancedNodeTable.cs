using System.Windows.Forms;

namespace RenreTor
{
    /// <summary>
    /// Advanced timing: one column per signal group slot, one row per setting in AdvancedRowNames
    /// order. vars holds the edited values, bVars the last loaded or saved copy.
    /// </summary>
    public class AdvancedNodeTable : NodeTable
    {
        VarsAdvanced vars = new VarsAdvanced();
        VarsAdvanced bVars = new VarsAdvanced();
        DataGridViewTextBoxColumn[] phases = new DataGridViewTextBoxColumn[16];
        PatternNodeTable pattern;

        public AdvancedNodeTable(Panel p, RBCGUI mParent) : base(p, mParent)
        {
            gridLabel.Text = "Advanced";
            grid.Name = "advancedGrid";
            grid.TopLeftHeaderCell.Value = "SG :";
        }

        #region Variables
        public double[] Max2 { get { return vars.Max2; } set { vars.Max2 = value; } }
        public double[] Max3 { get { return vars.Max3; } set { vars.Max3 = value; } }
        public double[] DelayWalk { get { return vars.DelayWalk; } set { vars.DelayWalk = value; } }
        #endregion

        /// <summary>
        /// The pattern the diagram shows, or null for base timing. Edits here redraw its diagram,
        /// which is kept when the pattern is dropped.
        /// </summary>
        public PatternNodeTable Pattern
        {
            get { return pattern; }
            set
            {
                pattern = value;
                if (pattern != null)
                    rb = pattern.RingBarrier;
            }
        }

        protected override void addColumns()
        {
            for (int i = 0; i < 16; i++)
            {
                phases[i] = new DataGridViewTextBoxColumn();
                // The header shows the slot's signal group number once updateSG gives one.
                phases[i].HeaderText = " ";
                phases[i].Name = "advanced" + (i + 1);
                phases[i].SortMode = DataGridViewColumnSortMode.NotSortable;
                phases[i].Width = 38;
                phases[i].MinimumWidth = 38;
                phases[i].Resizable = DataGridViewTriState.False;
                columnsDisplayed++;
            }
            grid.Columns.AddRange(phases);
        }

        /// <summary>
        /// The order must match AdvancedRowNames.
        /// </summary>
        protected override void addRows()
        {
            addRow("Max 2", false);
            addRow("Max 3", false);
            addRow("Max Extension", false);
            addRow("Red Revert", false);
            addRow("CS Min Green", false);
            addRow("Added Initial", false);
            addRow("Max Initial", false);
            addRow("Min Gap", false);
            addRow("Reduce After", false);
            addRow("Time To Reduce", false);
            addRow("Delay Walk", false);
            addRow("Walk Expand", true);
            addRow("Walk Rest", true);
            addRow("Ped Recycle", true);
            addRow("Ped Scramble", true);
            addRow("Yellow Lock", true);
            addRow("Red Lock", true);
            addRow("No Term Call", true);
            addRow("Cond Service", true);
            addRow("CNA", true);
        }

        /// <summary>
        /// The stored array of a time row in v, or null for the check box rows.
        /// </summary>
        private double[] timeRow(VarsAdvanced v, int row)
        {
            switch ((AdvancedRowNames)row)
            {
                case AdvancedRowNames.Max2: return v.Max2;
                case AdvancedRowNames.Max3: return v.Max3;
                case AdvancedRowNames.MaxExt: return v.MaxExt;
                case AdvancedRowNames.RedRevert: return v.RedRevert;
                case AdvancedRowNames.CSMinGreen: return v.CSMinGreen;
                case AdvancedRowNames.AddedInitial: return v.AddedInitial;
                case AdvancedRowNames.MaxInitial: return v.MaxInitial;
                case AdvancedRowNames.MinGap: return v.MinGap;
                case AdvancedRowNames.ReduceAfter: return v.ReduceAfter;
                case AdvancedRowNames.TimeToReduce: return v.TTReduce;
                case AdvancedRowNames.DelayWalk: return v.DelayWalk;
                default: return null;
            }
        }

        /// <summary>
        /// The stored array of a check box row in v, or null for the time rows.
        /// </summary>
        private bool[] flagRow(VarsAdvanced v, int row)
        {
            switch ((AdvancedRowNames)row)
            {
                case AdvancedRowNames.WalkExpand: return v.WalkExpand;
                case AdvancedRowNames.WalkRest: return v.WalkRest;
                case AdvancedRowNames.PedRecycle: return v.PedRecycle;
                case AdvancedRowNames.PedScramble: return v.PedScramble;
                case AdvancedRowNames.YelLock: return v.YelLock;
                case AdvancedRowNames.RedLock: return v.RedLock;
                case AdvancedRowNames.NoTermCall: return v.NoTermCall;
                case AdvancedRowNames.CondService: return v.CondService;
                case AdvancedRowNames.CNA: return v.CNA;
                default: return null;
            }
        }

        /// <summary>
        /// Clamps and stores an edited cell; times redraw the diagram, where Max 2, Max 3 and
        /// Delay Walk set phase lengths.
        /// </summary>
        protected override void validateCell(int rowIndex, int colIndex, DataGridViewExt gr)
        {
            if (rowIndex < 0 || rowIndex >= gr.Rows.Count || colIndex < 0 || colIndex >= gr.Columns.Count)
                return;

            double[] times = timeRow(vars, rowIndex);
            if (times != null)
            {
                double value = 0;
                getCell(rowIndex, colIndex, ref value);
                // Added Initial and Min Gap keep tenths up to 25.5, the other times are whole
                // seconds up to 255; 0 shows as an empty cell.
                bool tenths = rowIndex == (int)AdvancedRowNames.AddedInitial || rowIndex == (int)AdvancedRowNames.MinGap;
                double time = tenths ? getDoubleValue(value, 25.5) : getIntValue(value, 255);
                times[colIndex] = time;
                setMultipleCells(rowIndex, colIndex, (time != 0) ? "" + time : "", gr);
                if (rb != null)
                    rb.Refresh(true);
            }
            else
            {
                bool flag = false;
                getCell(rowIndex, colIndex, ref flag);
                flagRow(vars, rowIndex)[colIndex] = flag;
                setMultipleCells(rowIndex, colIndex, flag, gr);
            }

            string source = "Advanced::validateCell(" + rowIndex + ", " + colIndex + ")";
            GUI.MessageContainer.WarningsList.CheckForAnyWarnings(source);
            GUI.MessageContainer.ErrorsList.CheckForAnyErrors(source);
        }

        /// <summary>
        /// ver picks the edited values when true and the last saved copy when false.
        /// </summary>
        public override string GetStoredValueAsString(int row, int col, bool ver)
        {
            VarsAdvanced v = (ver) ? vars : bVars;
            if (timeRow(v, row) != null)
                return ConvertValToString(timeRow(v, row)[col]);
            return (flagRow(v, row) != null) ? ConvertValToString(flagRow(v, row)[col]) : "";
        }

        /// <summary>
        /// Slot index is headed by its new number; 0 or -1 leaves the header empty.
        /// </summary>
        public override void updateSG(int index, int SG)
        {
            sgNums[index] = SG;
            grid.Columns[index].HeaderText = (SG > 0) ? "" + SG : "";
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

        public override void revert()
        {
            vars.Copy(bVars);
            showValues();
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
                    if (timeRow(vars, r) != null)
                        getCell(r, i, ref timeRow(vars, r)[i]);
                    else
                        getCell(r, i, ref flagRow(vars, r)[i]);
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
