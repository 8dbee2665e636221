using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace RenreTor
{
    /// <summary>
    /// Grid editor for one timing pattern: one column per signal group slot, one row per setting
    /// in PatternRowNames order. vars holds the edited values, bVars the last loaded or saved copy.
    /// CustomSequencePatternNodeTable overrides the values, rows and file methods for pattern 8.
    /// </summary>
    public class PatternNodeTable : NodeTable
    {
        VarsPattern vars = new VarsPattern();
        VarsPattern bVars = new VarsPattern();
        DataGridViewTextBoxColumn[] phases = new DataGridViewTextBoxColumn[16];

        public PatternNodeTable(Panel p, int patternNum, RBCGUI mParent) : base(p, mParent)
        {
            gridLabel.Text = "Pattern " + patternNum;
            grid.Name = "patternGrid" + patternNum;
            grid.TopLeftHeaderCell.Value = "SG :";
            vars.PatternNumber = patternNum;
        }

        #region Variables
        /// <summary>
        /// Each value passes straight through to vars, 16 entries indexed by phase number minus one.
        /// </summary>
        public virtual int PatternNumber { get { return vars.PatternNumber; } set { vars.PatternNumber = value; } }
        public virtual PatternGlobal Globals { get { return vars.Globals; } set { vars.Globals = value; } }
        public virtual double[] Splits { get { return vars.Splits; } set { vars.Splits = value; } }
        public virtual int[] SplitsExt { get { return vars.SplitsExt; } set { vars.SplitsExt = value; } }
        public virtual double[] FloatingGreen { get { return vars.FloatingGreen; } set { vars.FloatingGreen = value; } }
        public virtual double[] PermMinGreen { get { return vars.PermMinGreen; } set { vars.PermMinGreen = value; } }
        public virtual double[] MinGreen { get { return vars.MinGreen; } set { vars.MinGreen = value; } }
        public virtual double[] AlternativeMax { get { return vars.AlternativeMax; } set { vars.AlternativeMax = value; } }
        public virtual double[] VehExt { get { return vars.VehExt; } set { vars.VehExt = value; } }
        public virtual double[] TransitionMin { get { return vars.TransitionMin; } set { vars.TransitionMin = value; } }
        public virtual double[] TransitionMax { get { return vars.TransitionMax; } set { vars.TransitionMax = value; } }
        public virtual double[] ForceOff { get { return vars.ForceOff; } set { vars.ForceOff = value; } }
        public virtual double[] PermStart { get { return vars.PermStart; } set { vars.PermStart = value; } }
        public virtual double[] PermEnd { get { return vars.PermEnd; } set { vars.PermEnd = value; } }
        public virtual bool[] Max2 { get { return vars.Max2; } set { vars.Max2 = value; } }
        public virtual bool[] Max3 { get { return vars.Max3; } set { vars.Max3 = value; } }
        public virtual bool[] FloatForceOff { get { return vars.FloatForceOff; } set { vars.FloatForceOff = value; } }
        public virtual bool[] Coordinated { get { return vars.Coordinated; } set { vars.Coordinated = value; } }
        public virtual bool[] WalkRest { get { return vars.WalkRest; } set { vars.WalkRest = value; } }
        public virtual bool[] PedRecall { get { return vars.PedRecall; } set { vars.PedRecall = value; } }
        public virtual bool[] MinRecall { get { return vars.MinRecall; } set { vars.MinRecall = value; } }
        public virtual bool[] MaxRecall { get { return vars.MaxRecall; } set { vars.MaxRecall = value; } }
        public virtual bool[] NSEMaxRecall { get { return vars.NSEMaxRecall; } set { vars.NSEMaxRecall = value; } }
        public virtual bool[] VehOmit { get { return vars.VehOmit; } set { vars.VehOmit = value; } }
        public virtual bool[] PedOmit { get { return vars.PedOmit; } set { vars.PedOmit = value; } }
        public virtual bool[] MaxInhibit { get { return vars.MaxInhibit; } set { vars.MaxInhibit = value; } }
        public virtual bool[] Lead { get { return vars.Lead; } set { vars.Lead = value; } }
        public virtual bool[] CNA { get { return vars.CNA; } set { vars.CNA = value; } }
        public virtual bool[] VehPedPermissive { get { return vars.VehPedPermissive; } set { vars.VehPedPermissive = value; } }
        #endregion

        /// <summary>
        /// The diagram this pattern draws on. Setting it also gives vars the diagram's sequence and
        /// basic values, which setForceOffSplits reads.
        /// </summary>
        public virtual RingBarrier RingBarrier
        {
            get { return rb; }
            set
            {
                rb = value;
                if (rb != null && rb.Sequence != null)
                    vars.Sequence = rb.Sequence.Vars;
                if (rb != null && rb.BasicNodeTable != null)
                    vars.Basic = rb.BasicNodeTable.VarsBasic;
            }
        }

        public virtual VarsPattern PatternVars
        {
            get { return vars; }
        }

        /// <summary>
        /// Recalculates the splits from the force-offs over every ring of the sequence (in
        /// VarsPattern, which leaves them alone unless explicit force-offs are on and a phase is
        /// coordinated), then shows them in the Splits row unless the table is locked.
        /// </summary>
        public void setForceOffSplits()
        {
            VarsPattern pattern = PatternVars;
            if (pattern.Sequence == null || pattern.Basic == null)
                return;
            try
            {
                List<List<List<int>>> rings = new List<List<List<int>>>();
                for (int r = 0; r < pattern.Sequence.MaxNumRings; r++)
                    rings.Add(pattern.parseSeq(r, pattern.Sequence.Barriers, pattern.Lead, pattern.Sequence));
                pattern.setForceOffSplits(rings, pattern.Basic);
            }
            catch (Exception e)
            {
                // A sequence the calculation cannot follow leaves the splits as they are.
                if (GUI.Messenger != null)
                    GUI.Messenger.WriteMessage(ErrorLevel.Warning, e.Message, tableName + "::setForceOffSplits()");
                return;
            }
            if (locked)
                return;
            for (int i = 0; i < grid.Columns.Count; i++)
                grid.Rows[(int)PatternRowNames.Splits].Cells[i].Value = (Splits[i] != 0) ? "" + Splits[i] : "";
        }

        protected override void addColumns()
        {
            for (int i = 0; i < 16; i++)
            {
                phases[i] = new DataGridViewTextBoxColumn();
                // The header shows the slot's signal group number once updateSG gives one.
                phases[i].HeaderText = " ";
                phases[i].Name = "pattern" + (i + 1);
                phases[i].SortMode = DataGridViewColumnSortMode.NotSortable;
                phases[i].Width = 38;
                phases[i].MinimumWidth = 38;
                phases[i].Resizable = DataGridViewTriState.False;
                columnsDisplayed++;
            }
            grid.Columns.AddRange(phases);
        }

        /// <summary>
        /// The order must match PatternRowNames; RBCGUI hides the three balance rows (27 to 29)
        /// when balance is off.
        /// </summary>
        protected override void addRows()
        {
            addRow("Splits", false);
            addRow("Splits Extension", false);
            addRow("Floating Green", false);
            addRow("Perm Min Green", false);
            addRow("Min Green", false);
            addRow("Alternate Max", false);
            addRow("Veh Extension", false);
            addRow("Transition Min", false);
            addRow("Transition Max", false);
            addRow("Force Off", false);
            addRow("Permissive Start", false);
            addRow("Permissive End", false);
            addRow("Max 2", true);
            addRow("Max 3", true);
            addRow("Floating Force Off", true);
            addRow("Coordinated", true);
            addRow("Walk Rest", true);
            addRow("Ped Recall", true);
            addRow("Min Recall", true);
            addRow("Max Recall", true);
            addRow("NSE Max Recall", true);
            addRow("Veh Omit", true);
            addRow("Ped Omit", true);
            addRow("Max Inhibit", true);
            addRow("Lead", true);
            addRow("CNA", true);
            addRow("Veh=Ped Permissive", true);
            addRow("WF Delay", false);
            addRow("WF Num Stops", false);
            addRow("WF Queue Length", false);
        }

        /// <summary>
        /// The stored array of a number row in v, or null for Splits Extension (whole numbers) and
        /// the check box rows.
        /// </summary>
        private double[] timeRow(VarsPattern v, int row)
        {
            switch ((PatternRowNames)row)
            {
                case PatternRowNames.Splits: return v.Splits;
                case PatternRowNames.FloatingGreen: return v.FloatingGreen;
                case PatternRowNames.PermMinGreen: return v.PermMinGreen;
                case PatternRowNames.MinGreen: return v.MinGreen;
                case PatternRowNames.AltMax: return v.AlternativeMax;
                case PatternRowNames.VehExtension: return v.VehExt;
                case PatternRowNames.TransitionMin: return v.TransitionMin;
                case PatternRowNames.TransitionMax: return v.TransitionMax;
                case PatternRowNames.ForceOff: return v.ForceOff;
                case PatternRowNames.PermStart: return v.PermStart;
                case PatternRowNames.PermEnd: return v.PermEnd;
                case PatternRowNames.BalWFDelay: return v.BalanceWFDelay;
                case PatternRowNames.BalWFNumStops: return v.BalanceWFNumStops;
                case PatternRowNames.BalWFQueueLen: return v.BalanceWFQueueLen;
                default: return null;
            }
        }

        /// <summary>
        /// The stored array of a check box row in v, or null for the other rows.
        /// </summary>
        private bool[] flagRow(VarsPattern v, int row)
        {
            switch ((PatternRowNames)row)
            {
                case PatternRowNames.Max2: return v.Max2;
                case PatternRowNames.Max3: return v.Max3;
                case PatternRowNames.FloatingForceOff: return v.FloatForceOff;
                case PatternRowNames.Coordinated: return v.Coordinated;
                case PatternRowNames.WalkRest: return v.WalkRest;
                case PatternRowNames.PedRecall: return v.PedRecall;
                case PatternRowNames.MinRecall: return v.MinRecall;
                case PatternRowNames.MaxRecall: return v.MaxRecall;
                case PatternRowNames.NSEMaxRecall: return v.NSEMaxRecall;
                case PatternRowNames.VehOmit: return v.VehOmit;
                case PatternRowNames.PedOmit: return v.PedOmit;
                case PatternRowNames.MaxInhibit: return v.MaxInhibit;
                case PatternRowNames.Lead: return v.Lead;
                case PatternRowNames.CNA: return v.CNA;
                case PatternRowNames.vehPedPermissive: return v.VehPedPermissive;
                default: return null;
            }
        }

        /// <summary>
        /// Clamps and stores an edited cell, then redraws the diagram where the phase lengths or
        /// their order change. A split also sets Transition Max to the split plus 20 percent,
        /// truncated (33 gives 39); force-offs, coordination and leads recalculate the force-off
        /// splits.
        /// </summary>
        protected override void validateCell(int row, int col, DataGridViewExt gr)
        {
            if (row < 0 || row >= gr.Rows.Count || col < 0 || col >= gr.Columns.Count)
                return;

            PatternRowNames name = (PatternRowNames)row;
            bool[] flags = flagRow(vars, row);
            double[] times = timeRow(vars, row);
            double v = 0.0;
            if (flags != null)
            {
                bool flag = false;
                getCell(row, col, ref flag);
                flags[col] = flag;
                setMultipleCells(row, col, flag, gr);
            }
            else if (name >= PatternRowNames.BalWFDelay)
            {
                getCell(row, col, ref v);
                // Balance weights keep tenths up to 12.7, and 0 still shows as "0".
                times[col] = getDoubleValue(v, 12.7);
                setMultipleCells(row, col, times[col].ToString(), gr);
            }
            else
            {
                getCell(row, col, ref v);
                // Veh Extension keeps tenths up to 25.5, the other rows are whole seconds up to
                // 255; 0 shows as an empty cell.
                double time = (name == PatternRowNames.VehExtension) ? getDoubleValue(v, 25.5) : getIntValue(v, 255);
                if (name == PatternRowNames.SplitsExtension)
                    vars.SplitsExt[col] = (int)time;
                else
                    times[col] = time;
                setMultipleCells(row, col, (time != 0) ? "" + time : "", gr);
            }

            switch (name)
            {
                case PatternRowNames.Splits:
                    int transMax = (int)times[col] + (int)(0.2 * times[col]);
                    vars.TransitionMax[col] = transMax;
                    gr.Rows[(int)PatternRowNames.TransitionMax].Cells[col].Value = (transMax != 0) ? "" + transMax : "";
                    if (rb != null)
                        rb.Refresh(true);
                    break;
                case PatternRowNames.MinGreen:
                case PatternRowNames.AltMax:
                case PatternRowNames.Max2:
                case PatternRowNames.Max3:
                    if (rb != null)
                        rb.Refresh(true);
                    break;
                case PatternRowNames.ForceOff:
                case PatternRowNames.Coordinated:
                    setForceOffSplits();
                    if (rb != null)
                        rb.Refresh(true);
                    break;
                case PatternRowNames.Lead:
                    // Leads change the phase order within each barrier, so the diagram is rebuilt.
                    setForceOffSplits();
                    if (rb != null && rb.Sequence != null)
                        rb.Sequence.UpdateRingBarrierDiagram(rb.PanelHeight > 0);
                    break;
            }

            string source = tableName + "::validateCell(" + row + ", " + col + ")";
            GUI.MessageContainer.WarningsList.CheckForAnyWarnings(source);
            GUI.MessageContainer.ErrorsList.CheckForAnyErrors(source);
        }

        /// <summary>
        /// ver picks the edited values when true and the last saved copy when false.
        /// </summary>
        public override string GetStoredValueAsString(int row, int col, bool ver)
        {
            VarsPattern v = (ver) ? vars : bVars;
            if (flagRow(v, row) != null)
                return ConvertValToString(flagRow(v, row)[col]);
            if (row == (int)PatternRowNames.SplitsExtension)
                return ConvertValToString(v.SplitsExt[col]);
            return (timeRow(v, row) != null) ? ConvertValToString(timeRow(v, row)[col]) : "";
        }

        /// <summary>
        /// Slot index is headed by its new number; 0 or -1 leaves the header empty.
        /// </summary>
        public override void updateSG(int index, int SG)
        {
            sgNums[index] = SG;
            grid.Columns[index].HeaderText = (SG > 0) ? "" + SG : "";
        }

        /// <summary>
        /// Empties the values, with the balance weights back at 1, and the pattern globals, and
        /// shows them. It goes through PatternVars and the stored-value text, so it also serves
        /// pattern 8's rows.
        /// </summary>
        public override void clear()
        {
            PatternVars.clear();
            bVars.clear();
            Globals.reset();
            showValues();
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
                    if (flagRow(vars, r) != null)
                        getCell(r, i, ref flagRow(vars, r)[i]);
                    else if (r == (int)PatternRowNames.SplitsExtension)
                        getCell(r, i, ref vars.SplitsExt[i]);
                    else
                        getCell(r, i, ref timeRow(vars, r)[i]);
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
