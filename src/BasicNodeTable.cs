using System.Windows.Forms;

namespace RenreTor
{
    /// <summary>
    /// Basic timing: one column per signal group slot, one row per setting in BasicRowNames order.
    /// vars holds the edited values, bVars the last loaded or saved copy. The signal group and ped
    /// numbers typed here reach every other table through RBCGUI.updateSGNums and updatePedNums.
    /// </summary>
    public class BasicNodeTable : NodeTable
    {
        VarsBasic vars = new VarsBasic();
        VarsBasic bVars = new VarsBasic();
        DataGridViewTextBoxColumn[] phases = new DataGridViewTextBoxColumn[16];
        PatternNodeTable pattern;

        public BasicNodeTable(Panel p, RBCGUI mParent) : base(p, mParent)
        {
            gridLabel.Text = "Basic";
            grid.Name = "basicGrid";
            grid.TopLeftHeaderCell.Value = "SG :";
            // Signal group names widen their column.
            grid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCellsExceptHeader;
        }

        #region Variables
        /// <summary>
        /// The stored values themselves; the sequences and pattern 8's editor keep this object.
        /// </summary>
        public VarsBasic VarsBasic { get { return vars; } }
        public int[] SigGrNum { get { return vars.SigGrNum; } set { vars.SigGrNum = value; } }
        public string[] SignalGroupName { get { return vars.SignalGroupName; } set { vars.SignalGroupName = value; } }
        public double[] MinGreen { get { return vars.MinGreen; } set { vars.MinGreen = value; } }
        public double[] Max1 { get { return vars.Max1; } set { vars.Max1 = value; } }
        public double[] Yellow { get { return vars.Yellow; } set { vars.Yellow = value; } }
        public double[] RedClr { get { return vars.RedClr; } set { vars.RedClr = value; } }
        public int[] PedPhase { get { return vars.PedPhase; } set { vars.PedPhase = value; } }
        public double[] Walk { get { return vars.Walk; } set { vars.Walk = value; } }
        public double[] PedClr { get { return vars.PedClr; } set { vars.PedClr = value; } }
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

        /// <summary>
        /// The signal group number of phase phaseNumber (1 to 16), or 0 outside that range.
        /// </summary>
        public int GetSignalGroupFromPhaseNumber(int phaseNumber)
        {
            if (phaseNumber < 1 || phaseNumber > vars.SigGrNum.Length)
                return 0;
            return vars.SigGrNum[phaseNumber - 1];
        }

        /// <summary>
        /// The phase number (slot index plus one) holding signal group sgNumber, or -1.
        /// </summary>
        public int GetPhaseIndexFromSignalGroupNumber(int sgNumber)
        {
            return vars.GetPhaseIndexFromSignalGroupNumber(sgNumber);
        }

        protected override void addColumns()
        {
            for (int i = 0; i < 16; i++)
            {
                phases[i] = new DataGridViewTextBoxColumn();
                // The header shows the slot's signal group number once updateSG gives one.
                phases[i].HeaderText = " ";
                phases[i].Name = "basic" + (i + 1);
                phases[i].SortMode = DataGridViewColumnSortMode.NotSortable;
                phases[i].Width = 38;
                phases[i].MinimumWidth = 38;
                phases[i].Resizable = DataGridViewTriState.False;
                columnsDisplayed++;
            }
            grid.Columns.AddRange(phases);
        }

        /// <summary>
        /// The order must match BasicRowNames; RBCGUI hides Max Speed (17) when balance is off.
        /// </summary>
        protected override void addRows()
        {
            addRow("SG Number", false);
            addRow("SG Name", false);
            addRow("Min Green", false);
            addRow("Veh Extension", false);
            addRow("Max 1", false);
            addRow("Yellow", false);
            addRow("Red Clearance", false);
            addRow("Ped SG", false);
            addRow("Walk", false);
            addRow("Ped Clearance", false);
            addRow("Start Up", true);
            addRow("Min Recall", true);
            addRow("Max Recall", true);
            addRow("Ped Recall", true);
            addRow("Soft Recall", true);
            addRow("NSE Max Recall", true);
            addRow("Dual Entry", true);
            addRow("Max Speed", false);
        }

        /// <summary>
        /// The stored array of a time row in v, or null for the other rows.
        /// </summary>
        private double[] timeRow(VarsBasic v, int row)
        {
            switch ((BasicRowNames)row)
            {
                case BasicRowNames.MinGreen: return v.MinGreen;
                case BasicRowNames.VehExt: return v.VehExt;
                case BasicRowNames.Max1: return v.Max1;
                case BasicRowNames.Yellow: return v.Yellow;
                case BasicRowNames.RedClr: return v.RedClr;
                case BasicRowNames.Walk: return v.Walk;
                case BasicRowNames.PedClr: return v.PedClr;
                default: return null;
            }
        }

        /// <summary>
        /// The stored array of a whole-number row (SG Number, Ped SG, Max Speed) in v, or null.
        /// </summary>
        private int[] numberRow(VarsBasic v, int row)
        {
            switch ((BasicRowNames)row)
            {
                case BasicRowNames.SGNumber: return v.SigGrNum;
                case BasicRowNames.PedPhase: return v.PedPhase;
                case BasicRowNames.BalMaxSpeed: return v.BalMaxSpeed;
                default: return null;
            }
        }

        /// <summary>
        /// The stored array of a check box row in v, or null for the other rows.
        /// </summary>
        private bool[] flagRow(VarsBasic v, int row)
        {
            switch ((BasicRowNames)row)
            {
                case BasicRowNames.StartUp: return v.StartUp;
                case BasicRowNames.MinRecall: return v.MinRecall;
                case BasicRowNames.MaxRecall: return v.MaxRecall;
                case BasicRowNames.PedRecalls: return v.PedRecalls;
                case BasicRowNames.SoftRecall: return v.SoftRecall;
                case BasicRowNames.NSEMaxRecall: return v.NSEMaxRecall;
                case BasicRowNames.DualEntry: return v.DualEntry;
                default: return null;
            }
        }

        /// <summary>
        /// Clamps and stores an edited cell. Times redraw the diagram, and the clearances also
        /// change the force-off splits of every pattern.
        /// </summary>
        protected override void validateCell(int rowIndex, int colIndex, DataGridViewExt gr)
        {
            if (rowIndex < 0 || rowIndex >= gr.Rows.Count || colIndex < 0 || colIndex >= gr.Columns.Count)
                return;

            BasicRowNames row = (BasicRowNames)rowIndex;
            double value = 0;
            if (row == BasicRowNames.SGNumber || row == BasicRowNames.PedPhase)
            {
                validateSGNumber(rowIndex, colIndex, gr);
            }
            else if (row == BasicRowNames.SGName)
            {
                string name = "";
                getCell(rowIndex, colIndex, ref name);
                vars.SignalGroupName[colIndex] = name;
            }
            else if (row == BasicRowNames.BalMaxSpeed)
            {
                getCell(rowIndex, colIndex, ref value);
                // Whole numbers up to 255; 0 shows as an empty cell.
                int speed = getIntValue(value, 255);
                vars.BalMaxSpeed[colIndex] = speed;
                setMultipleCells(rowIndex, colIndex, (speed != 0) ? "" + speed : "", gr);
            }
            else if (timeRow(vars, rowIndex) != null)
            {
                getCell(rowIndex, colIndex, ref value);
                // Veh Extension and the clearances keep tenths up to 25.5, the other times are
                // whole seconds up to 255; 0 shows as an empty cell.
                bool tenths = row == BasicRowNames.VehExt || row == BasicRowNames.Yellow || row == BasicRowNames.RedClr;
                double time = tenths ? getDoubleValue(value, 25.5) : getIntValue(value, 255);
                timeRow(vars, rowIndex)[colIndex] = time;
                setMultipleCells(rowIndex, colIndex, (time != 0) ? "" + time : "", gr);
                if (row == BasicRowNames.Yellow || row == BasicRowNames.RedClr)
                    GUI.recalcForceOffs();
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

            string source = "Basic::validateCell(" + rowIndex + ", " + colIndex + ")";
            GUI.MessageContainer.WarningsList.CheckForAnyWarnings(source);
            GUI.MessageContainer.ErrorsList.CheckForAnyErrors(source);
        }

        /// <summary>
        /// SG Number and Ped SG. A number is taken when it is 1 to 0x7FFF, outside the transit
        /// numbers 301 to 308 and no slot's number yet; 0 empties the slot. RBCGUI passes it on to
        /// every table while the old number is still stored here, so they can rename it, and the
        /// diagram is rebuilt once it is stored. Anything else puts the stored number back.
        /// </summary>
        private void validateSGNumber(int rowIndex, int colIndex, DataGridViewExt gr)
        {
            int[] numbers = numberRow(vars, rowIndex);
            int sg = 0;
            getCell(rowIndex, colIndex, ref sg);
            if (sg == numbers[colIndex] || sg < 0 || sg >= 0x8000 || (sg >= 301 && sg <= 308) || (sg != 0 && GUI.sgData.ContainsValue(sg)))
            {
                gr.Rows[rowIndex].Cells[colIndex].Value = (numbers[colIndex] != 0) ? "" + numbers[colIndex] : "";
                // Typing the stored number again is not worth a message.
                if (sg != numbers[colIndex])
                {
                    GUI.Messenger.WriteMessage(ErrorLevel.Info, "The SG number: " + sg + " is already in use or out of range." +
                        "  Original value is being reverted.", "Basic::validateCell(SGNumber)");
                }
                return;
            }
            if (rowIndex == (int)BasicRowNames.SGNumber)
                GUI.updateSGNums(colIndex, sg);
            else
                GUI.updatePedNums(colIndex, sg);
            numbers[colIndex] = sg;
            gr.Rows[rowIndex].Cells[colIndex].Value = (sg != 0) ? "" + sg : "";
            if (rb != null && rb.Sequence != null)
                rb.Sequence.UpdateRingBarrierDiagram(rb.PanelHeight > 0);
        }

        /// <summary>
        /// ver picks the edited values when true and the last saved copy when false.
        /// </summary>
        public override string GetStoredValueAsString(int row, int col, bool ver)
        {
            VarsBasic v = (ver) ? vars : bVars;
            if (timeRow(v, row) != null)
                return ConvertValToString(timeRow(v, row)[col]);
            if (numberRow(v, row) != null)
                return ConvertValToString(numberRow(v, row)[col]);
            if (flagRow(v, row) != null)
                return ConvertValToString(flagRow(v, row)[col]);
            return (row == (int)BasicRowNames.SGName) ? ConvertValToString(v.SignalGroupName[col]) : "";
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

        /// <summary>
        /// After the values are shown, every slot's signal group and ped numbers are registered
        /// through RBCGUI (on its file-loading path), which also gives them to the other tables.
        /// </summary>
        public override void readFromFile(Reader reader)
        {
            clear();
            grid.CancelEdit();
            vars.readFromFile(reader);
            showValues();
            for (int i = 0; i < 16; i++)
            {
                GUI.updateSGNums(i, vars.SigGrNum[i]);
                GUI.updatePedNums(i, vars.PedPhase[i]);
            }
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
                    else if (numberRow(vars, r) != null)
                        getCell(r, i, ref numberRow(vars, r)[i]);
                    else if (flagRow(vars, r) != null)
                        getCell(r, i, ref flagRow(vars, r)[i]);
                    else
                        getCell(r, i, ref vars.SignalGroupName[i]);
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
