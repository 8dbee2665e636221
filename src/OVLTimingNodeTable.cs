/*
 * Edits overlap settings for 16 columns in a grid. There are five typed rows: the overlap SG
 * number and four times. There are six rows whose cells hold several entries picked from a
 * drop-down list box of SG or overlap numbers. Values live in vars, and bVars is a snapshot that
 * revert restores. readFromFile fills vars and then the grid, while writeToFile reads the grid
 * back into vars before writing. A finished edit goes through grid_CellEndEdit, which copies the
 * list box and schedules grid_CellUpdate to store that cell's picks. validateCell checks typed
 * numbers and passes overlap numbers on to the GUI.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Drawing;

namespace RenreTor{
	public class OVLTimingNodeTable : DropDownNodeTable{
        /// <summary>
        /// vars holds the current values shown in the grid. bVars is re-copied from vars after each
        /// read and write, and revert copies it back into vars.
        /// </summary>
        VarsOverlap vars = new VarsOverlap(), bVars = new VarsOverlap();
		/// <summary>
		/// One column per overlap slot; the table always has 16, built in addColumns.
		/// </summary>
		ExtendedDGVColumn[] phases = new ExtendedDGVColumn[16];
		
		/// <summary>
		/// Builds the grid with hidden column headers and fills the list box once from the current
		/// overlap and SG numbers.
		/// </summary>
		public OVLTimingNodeTable(Panel p, RBCGUI mParent) : base(p, mParent){
			grid.ColumnHeadersVisible = false;
            setupListBox(p, sgList);
			
			gridLabel.Text = "Overlaps";
			grid.Name = "ovlTimingGrid";
			grid.TopLeftHeaderCell.Value = "Overlaps :";
			grid.CellClick += new DataGridViewCellEventHandler(grid_CellClick);
			grid.CellEnter += new DataGridViewCellEventHandler(grid_CellEnter);

            // Slot q adds its overlap number when positive, else "D(q+1)" when sgNums[q] is -1,
            // else nothing. For example, OverlapNumbers[2] = 0 with sgNums[2] = -1 adds "D3".
            for (int q = 0; q < 16; ++q){
                if (OverlapNumbers[q] > 0)
                    sgList.Items.Add(OverlapNumbers[q] + "");
                else if (sgNums[q] == -1)
                    sgList.Items.Add("D" + (q + 1));
            }
		}

        /// <summary>
        /// Each row counts 22 pixels plus 3, and 18 more when the horizontal scroll bar shows. With
        /// the 11 rows from addRows and no scroll bar this gives 11 * 22 + 3 = 245.
        /// </summary>
        public override int CalculateHeight(){
            int hSlider = horizShowing ? 18 : 0;
            return ((grid.Rows.Count) * 22) + 3 + hSlider;
        }

        #region Variables
        /// <summary>
        /// These properties read and write through to vars, so reassigning an array or list here
        /// replaces the one vars holds.
        /// </summary>
        public double[] DelayGreen{ get { return vars.DelayGreen; } set { vars.DelayGreen = value; } }
        public double[] TrailGreen{ get { return vars.TrailGreen; } set { vars.TrailGreen = value; } }
        public double[] YellowClr { get { return vars.YellowClr; } set { vars.YellowClr = value; } }
        public double[] RedClr { get { return vars.RedClr; } set { vars.RedClr = value; } }


        public int[] OverlapNumbers { get { return vars.OverlapNumbers; } set { vars.OverlapNumbers = value; } }
        public List<bool[]> ParentPhase { get { return vars.ParentPhase; } set { vars.ParentPhase = value; } }
        public List<bool[]> NegativeGreen { get { return vars.NegativeGreen; } set { vars.NegativeGreen = value; } }
        public List<bool[]> DelayEnable { get { return vars.DelayEnable; } set { vars.DelayEnable = value; } }
        public List<bool[]> TrailEnable { get { return vars.TrailEnable; } set { vars.TrailEnable = value; } }
        public List<bool[]> NegativeVehicle { get { return vars.NegativeVehicle; } set { vars.NegativeVehicle = value; } }
        public List<bool[]> NegativeOverlap { get { return vars.NegativeOverlap; } set { vars.NegativeOverlap = value; } }
        #endregion

        /// <summary>
        /// Refills the drop-down for the cell in column colIdx, allowing several picks.
        /// CollectionMap is set to the array whose numbers the listed items came from.
        /// </summary>
        protected override void setListBox(string rowHeader, int colIdx){
            sgList.Items.Clear();
            sgList.SelectionMode = SelectionMode.MultiExtended;

            // The Negative Overlap row offers overlap numbers, while every other selection row
            // offers SG numbers.
            if (rowHeader == "Negative Overlap"){
                for (int q = 0; q < 16; ++q){
                    // Skipping q == colIdx keeps an overlap from being offered as a negative of
                    // itself.
                    if (OverlapNumbers[q] > 0 && q != colIdx)
                        sgList.Items.Add(OverlapNumbers[q] + "");
                    else if (sgNums[q] == -1 && q != colIdx)
                        sgList.Items.Add("D" + (q + 1));
                }
                sgList.CollectionMap = OverlapNumbers;
            }
            else{
                // Same rule as the constructor: positive SG numbers by value, and slots holding -1
                // as "D<n>".
                for (int q = 0; q < 16; ++q){
                    if (sgNums[q] > 0)
                        sgList.Items.Add(sgNums[q] + "");
                    else if (sgNums[q] == -1)
                        sgList.Items.Add("D" + (q + 1));
                }
                sgList.CollectionMap = sgNums;
            }
            
        }

        #region File Read/Write
        /// <summary>
        /// Order matters: clearing first drops old grid and backup values, and the grid is filled
        /// only after vars holds the file contents.
        /// </summary>
        public override void readFromFile(Reader reader){
			clear();
            vars.readFromFile(reader);
            fillGrid();
            // The overlap numbers read reach the other tables' lists, as Basic's signal groups do.
            for (int q = 0; q < 16; ++q){ GUI.updateOvlNums(q, OverlapNumbers[q]); }
            // Copying after the read makes the file contents the point that revert returns to.
            bVars.Copy(vars);
		}

        /// <summary>
        /// Writes every cell from vars, the inverse of what writeToFile reads back from the grid.
        /// </summary>
        private void fillGrid(){
            // While locked, grid_CellEndEdit returns at once, so these programmatic writes
            // schedule no cell update.
            Lock();
            for (int q = 0; q < 16; ++q){
                // Shown as validateCell shows them: 0 as an empty cell.
                grid.Rows[(int)OVLTimingRowNames.Overlaps].Cells[q].Value = (OverlapNumbers[q] != 0) ? OverlapNumbers[q] + "" : "";
                grid.Rows[(int)OVLTimingRowNames.DelayGreen].Cells[q].Value = (DelayGreen[q] != 0) ? DelayGreen[q] + "" : "";
                grid.Rows[(int)OVLTimingRowNames.TrailGreen].Cells[q].Value = (TrailGreen[q] != 0) ? TrailGreen[q] + "" : "";
                grid.Rows[(int)OVLTimingRowNames.YellowClearance].Cells[q].Value = (YellowClr[q] != 0) ? YellowClr[q] + "" : "";
                grid.Rows[(int)OVLTimingRowNames.RedClearance].Cells[q].Value = (RedClr[q] != 0) ? RedClr[q] + "" : "";
            }

            // setValue writes one cell per list entry, so a list with fewer than 16 entries leaves
            // the remaining cells as they were.
            setValue((int)OVLTimingRowNames.Parent, ParentPhase);
            setValue((int)OVLTimingRowNames.NegativeGreen, NegativeGreen);
            setValue((int)OVLTimingRowNames.DelayEnable, DelayEnable);
            setValue((int)OVLTimingRowNames.TrailEnable, TrailEnable);
            setValue((int)OVLTimingRowNames.NegativeVehicle, NegativeVehicle);
            // setOVLValue always reads 16 entries, and the list is empty when the file has no
            // block for it.
            while (NegativeOverlap.Count < 16)
                NegativeOverlap.Add(new bool[16]);
            setOVLValue((int)OVLTimingRowNames.NegativeOverlap, NegativeOverlap);
            UnLock();
        }

        /// <summary>
        /// Turns the grid back into vars, writes them, and makes the written state the new revert
        /// point.
        /// </summary>
        public override bool writeToFile(Writer writer)
        {
            bVars.Copy(vars);
            // EndEdit commits any cell still being edited so that its text is read below.
            grid.EndEdit();
            for (int q = 0; q < 16; ++q)
            {
                // getCell parses each typed cell straight into the array element passed by ref.
                getCell((int)OVLTimingRowNames.Overlaps, q, ref OverlapNumbers[q]);
                getCell((int)OVLTimingRowNames.DelayGreen, q, ref DelayGreen[q]);
                getCell((int)OVLTimingRowNames.TrailGreen, q, ref TrailGreen[q]);
                getCell((int)OVLTimingRowNames.YellowClearance, q, ref YellowClr[q]);
                getCell((int)OVLTimingRowNames.RedClearance, q, ref RedClr[q]);
            }

            // Each GetValue call builds a fresh 16-entry list from the cells' current selections,
            // replacing the old list in vars.
            ParentPhase = GetValue((int)OVLTimingRowNames.Parent);
            NegativeGreen = GetValue((int)OVLTimingRowNames.NegativeGreen);
            DelayEnable = GetValue((int)OVLTimingRowNames.DelayEnable);
            TrailEnable = GetValue((int)OVLTimingRowNames.TrailEnable);
            NegativeVehicle = GetValue((int)OVLTimingRowNames.NegativeVehicle);
            NegativeOverlap = GetOVLValue((int)OVLTimingRowNames.NegativeOverlap);

            vars.writeToFile(writer);
            bVars.Copy(vars);
            return true;
        }

        /// <summary>
        /// Writes vars as they stand, without reading the grid and without refreshing bVars.
        /// </summary>
        public override bool writeDirectToFile(Writer writer)
        {
            vars.writeToFile(writer);
            return true;
        }
        #endregion

        /// <summary>
        /// For each column, joins the SG numbers of the slots flagged true, in slot order, with
        /// commas. Flags at slots 0 and 2 with sgNums starting {5, 6, 7} give "5,7".
        /// </summary>
        private void setValue(int row, List<bool[]> setValues){

            for (int q = 0; q < setValues.Count; ++q)
            {
                string value = "";
                List<int> selectedPhases = new List<int>();
                for (int w = 0; w < 16; ++w)
                    if (setValues[q][w] == true)
                        selectedPhases.Add(w);

                for (int i = 0; i < selectedPhases.Count; ++i)
                {
                    if (i == selectedPhases.Count - 1)
                        value = value + sgNums[selectedPhases[i]];
                    else
                        value = value + sgNums[selectedPhases[i]] + ",";
                }
                grid.Rows[row].Cells[q].Value = value;
            }
        }

        private void setOVLValue(int row, List<bool[]> setValues)
        {

            // Unlike setValue, this always walks 16 columns and names overlaps by OverlapNumbers
            // instead of sgNums.
            for (int q = 0; q < 16; ++q)
            {
                string value = "";
                List<int> selectedPhases = new List<int>();
                for (int w = 0; w < 16; ++w)
                    if (setValues[q][w] == true)
                        selectedPhases.Add(w);

                for (int i = 0; i < selectedPhases.Count; ++i)
                {
                    if (i == selectedPhases.Count - 1)
                        value = value + OverlapNumbers[selectedPhases[i]];
                    else
                        value = value + OverlapNumbers[selectedPhases[i]] + ",";
                }
                grid.Rows[row].Cells[q].Value = value;
            }
        }
        
        /// <summary>
        /// Inverse of setValue: reads each column's selected items back into 16 flags per column,
        /// one list entry per column.
        /// </summary>
        private List<bool[]> GetValue(int row){
            List<bool[]> ovlValues = new List<bool[]>();
            for (int a = 0; a < 16; ++a){
                bool[] selVals = new bool[16];
                List<object> selectedChks = ((ExtendedDGVCell)grid.Rows[row].Cells[a]).GetSelected();
                
                if (selectedChks.Count > 0){
                    foreach (object x in selectedChks){
                        int val = 0;
                        // A plain item such as "7" is parsed directly. It then flags the first
                        // slot b whose sgNums[b] equals 7, so when a number appears in several
                        // slots only the lowest one is flagged.
                        if (x.ToString().Length > 0){
                            string textVal = x.ToString();
                            if (textVal.StartsWith("D")){
                                Int32.TryParse(textVal.Replace("D", ""), out val);
                                // "D<n>" entries are looked up at slot n - 1 in sgNums. A zero or an index
                                // outside the array gives -1, and -1 makes no selection.
                                try { val = sgNums[val - 1] == 0 ? -1 : sgNums[val - 1]; }
                                catch { val = -1; }
                            }
                            else
                                Int32.TryParse(textVal, out val);

                            
                            // A negative value flags nothing, so the column keeps an all-false
                            // entry.
                            if (val >= 0){
                                for (int b = 0; b < 16; ++b){
                                    if (val == sgNums[b]){
                                        selVals[b] = true;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
                ovlValues.Add(selVals);
            }
            return ovlValues;
        }

        /// <summary>
        /// Same as GetValue, except items are matched against OverlapNumbers, for the Negative
        /// Overlap row.
        /// </summary>
        private List<bool[]> GetOVLValue(int row)
        {
            List<bool[]> ovlValues = new List<bool[]>();
            for (int a = 0; a < 16; ++a)
            {
                bool[] selVals = new bool[16];
                List<object> selectedChks = ((ExtendedDGVCell)grid.Rows[row].Cells[a]).GetSelected();

                if (selectedChks.Count > 0)
                {
                    foreach (object x in selectedChks)
                    {
                        int val = 0;
                        if (x.ToString().Length > 0)
                        {
                            string textVal = x.ToString();
                            if (textVal.StartsWith("D"))
                            {
                                Int32.TryParse(textVal.Replace("D", ""), out val);
                                // As in GetValue, "D<n>" looks up slot n - 1, here in
                                // OverlapNumbers. A zero or an out-of-range slot gives -1 and no
                                // flag.
                                try { val = OverlapNumbers[val - 1] == 0 ? -1 : OverlapNumbers[val - 1]; }
                                catch { val = -1; }
                            }
                            else
                                Int32.TryParse(textVal, out val);


                            if (val >= 0)
                            {
                                for (int b = 0; b < 16; ++b)
                                {
                                    if (val == OverlapNumbers[b])
                                    {
                                        selVals[b] = true;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
                ovlValues.Add(selVals);
            }
            return ovlValues;
        }
   
		/// <summary>
		/// Adds 16 fixed-width, unsortable, non-resizable columns named overlap1 to overlap16,
		/// counting each in columnsDisplayed.
		/// </summary>
		protected override void addColumns(){
			for (int z = 0; z < 16; ++z){
				phases[z] = new ExtendedDGVColumn();
                phases[z].HeaderText = " ";
				phases[z].Name = "overlap" + (z + 1);
				phases[z].SortMode = DataGridViewColumnSortMode.NotSortable;
				phases[z].Width = 38;
				phases[z].MinimumWidth = 38;
				phases[z].Resizable = DataGridViewTriState.False;
				++columnsDisplayed;
			}

			grid.Columns.AddRange(phases);
		}
		
		/// <summary>
		/// Adds eleven rows in this order, and elsewhere the code reaches them through
		/// OVLTimingRowNames. Row 0 (Overlap SG) is the row grid_CellPainting paints like a header.
		/// </summary>
		protected override void addRows(){
			addTextRow("Overlap SG", true);
			addTextRow("Delay Green", true);
			addTextRow("Trail Green", true);
			addTextRow("Yellow Clearance", true);
			addTextRow("Red Clearance", true);
			addTextRow("Parent", false);
			addTextRow("Negative Green", false);
			addTextRow("Delay Enable", false);
			addTextRow("Trail Enable", false);
			addTextRow("Negative Vehicle", false);
            addTextRow("Negative Overlap", false);
		}
		
		/// <summary>
		/// The grid is cleared only when not already locked, but vars and bVars are cleared in both
		/// cases.
		/// </summary>
		public override void clear(){
			if (locked == false){
				Lock();
				clear(grid);
				UnLock();
			}
            vars.clear(); bVars.clear();
		}
		
		/// <summary>
		/// Only the stored values go back to the snapshot; the grid is not refilled here.
		/// </summary>
		public override void revert(){
            vars.Copy(bVars);
        }

        /// <summary>
        /// Stores SG at slot index and rebuilds the list box. It then passes the old and new
        /// numbers to every cell in the five SG selection rows. The Negative Overlap row is left
        /// out because it lists overlap numbers, not SG numbers.
        /// </summary>
        public override void updateSG(int index, int SG)
        {
            int oldVal = sgNums[index];
            sgNums[index] = SG;
            sgList.Items.Clear();
            for (int i = 0; i < 16; ++i)
            {
                if (sgNums[i] > 0)
                    sgList.Items.Add(sgNums[i] + "");
                else if (sgNums[i] == -1)
                    sgList.Items.Add("D" + (i + 1));
            }

            for (int q = 0; q < grid.Columns.Count; ++q)
            {
                ((ExtendedDGVCell)grid.Rows[(int)OVLTimingRowNames.Parent].Cells[q]).validate(oldVal, SG, index);
                ((ExtendedDGVCell)grid.Rows[(int)OVLTimingRowNames.NegativeGreen].Cells[q]).validate(oldVal, SG, index);
                ((ExtendedDGVCell)grid.Rows[(int)OVLTimingRowNames.DelayEnable].Cells[q]).validate(oldVal, SG, index);
                ((ExtendedDGVCell)grid.Rows[(int)OVLTimingRowNames.TrailEnable].Cells[q]).validate(oldVal, SG, index);
                ((ExtendedDGVCell)grid.Rows[(int)OVLTimingRowNames.NegativeVehicle].Cells[q]).validate(oldVal, SG, index);
            }
        }

		/// <summary>
		/// Out-of-range positions are ignored. After any handled row, the GUI message lists are
		/// re-checked under a context naming this row and column.
		/// </summary>
		protected override void validateCell(int row, int col, DataGridViewExt gr){
			if (row < 0 || row >= gr.Rows.Count || col < 0 || col >= gr.Columns.Count)
				return;

            string exV = "";
            switch (row){
                case (int)OVLTimingRowNames.Overlaps:
                    int oVal = 0;
                    getCell(row, col, ref oVal);
                    // Accepts 1 to 0x7FFF when the value is not among GUI.sgData's values and
                    // falls outside 301 to 308. So 305 and 0x8000 are refused, while 309 is
                    // accepted if unused.
                    if ((oVal > 0 && oVal < 0x8000) && !GUI.sgData.ContainsValue(oVal) && (oVal > 308 || oVal < 301))
                    {
                        exV = oVal + "";
                        GUI.updateOvlNums(col, oVal);
                    }
                    else if(oVal == 0)
                        GUI.updateOvlNums(col, oVal);
                    else
                    {
                        // On refusal the cell shows the stored number again, or blank when none is
                        // stored. The message is written only when the typed value differs from
                        // the stored one.
                        if (OverlapNumbers[col] != 0)
                            gr.Rows[row].Cells[col].Value = OverlapNumbers[col];
                        else
                            gr.Rows[row].Cells[col].Value = "";

                        if (oVal != OverlapNumbers[col])
                        {
                            GUI.Messenger.WriteMessage(ErrorLevel.Info, "The SG number: " + oVal + " is already in use." +
                            "  Original value is being reverted.", "Basic::validateCell(SGNumber)");
                        }
                        break;
                    }
                    OverlapNumbers[col] = oVal;
                    // exV is empty for 0, so a typed 0 is shown as a blank cell. An accepted
                    // number equals exV and is left as typed.
                    if (exV != oVal.ToString()){gr.Rows[row].Cells[col].Value = exV;}
                    break;
                case (int)OVLTimingRowNames.DelayGreen:
                case (int)OVLTimingRowNames.TrailGreen:
                case (int)OVLTimingRowNames.YellowClearance:
                case (int)OVLTimingRowNames.RedClearance:
                    double tim = 0.0;
                    getCell(row, col, ref tim);
                    // The parsed time goes through getDoubleValue with 25.5, and the result is
                    // stored. A result of 0 is shown as an empty cell.
                    double newVal = getDoubleValue(tim, 25.5);
                    if (newVal != 0)
                        exV = newVal + "";
                    switch (row)
                    {
                        case (int)OVLTimingRowNames.DelayGreen: DelayGreen[col] = newVal; break;
                        case (int)OVLTimingRowNames.TrailGreen: TrailGreen[col] = newVal; break;
                        case (int)OVLTimingRowNames.YellowClearance: YellowClr[col] = newVal; break;
                        case (int)OVLTimingRowNames.RedClearance: RedClr[col] = newVal; break;
                    }
                    setMultipleCells(row, col, exV, gr);
                    break;
                // Nothing is done here; this row's picks are stored in grid_CellUpdate through
                // GetOVLCellValue.
                case (int)OVLTimingRowNames.NegativeOverlap:
                    break;
                default:
                    // The other selection rows pass the cell's current value on to
                    // setMultipleCells unchanged.
                    setMultipleCells(row, col, gr.Rows[row].Cells[col].Value, gr);
                    break;
            }

            string ctx = "OVLTiming::validateCell(" + row + ", " + col + ")";
            GUI.MessageContainer.WarningsList.CheckForAnyWarnings(ctx);
            GUI.MessageContainer.ErrorsList.CheckForAnyErrors(ctx);
		}
		
		protected override void grid_CellPainting(object sender, DataGridViewCellPaintingEventArgs e){
			// A cell whose state is exactly displayed, selected and visible keeps the grid's
			// default painting.
			if (e.State == (DataGridViewElementStates.Displayed | DataGridViewElementStates.Selected | DataGridViewElementStates.Visible))
				return;
			
			// Row 0 cells get a vertical white-to-ButtonFace gradient, its row header a diagonal
			// one, and every other row header a horizontal one. Each brush is disposed right after
			// its fill.
			if (e.RowIndex == 0 && e.ColumnIndex > -1){
				Brush gradBrush = new LinearGradientBrush(e.CellBounds, Color.White, SystemColors.ButtonFace, LinearGradientMode.Vertical);
				e.Graphics.FillRectangle(gradBrush, e.CellBounds);
				gradBrush.Dispose();
				e.Paint(e.CellBounds, DataGridViewPaintParts.Border | DataGridViewPaintParts.ContentForeground);
				e.Handled = true;
			}
			else if (e.RowIndex == 0 && e.ColumnIndex == -1){
				Brush gradBrush = new LinearGradientBrush(e.CellBounds, Color.White, SystemColors.ButtonFace, LinearGradientMode.ForwardDiagonal);
				e.Graphics.FillRectangle(gradBrush, e.CellBounds);
				gradBrush.Dispose();
				e.Paint(e.CellBounds, DataGridViewPaintParts.Border | DataGridViewPaintParts.ContentBackground | DataGridViewPaintParts.ContentForeground);
				e.Handled = true;
			}
			else if (e.RowIndex > 0 && e.ColumnIndex == -1){
				Brush gradBrush = new LinearGradientBrush(e.CellBounds, Color.White, SystemColors.ButtonFace, LinearGradientMode.Horizontal);
				e.Graphics.FillRectangle(gradBrush, e.CellBounds);
				gradBrush.Dispose();
				e.Paint(e.CellBounds, DataGridViewPaintParts.Border | DataGridViewPaintParts.ContentBackground | DataGridViewPaintParts.ContentForeground);
				e.Handled = true;
			}
		}

        /// <summary>
        /// ver selects vars when true and bVars when false. For list rows, a column past the list's
        /// end returns "".
        /// </summary>
        public override string GetStoredValueAsString(int row, int col, bool ver)
        {
            string val = "";
            VarsOverlap targetVars = ver ? vars : bVars;
            switch (row)
            {
                case (int)OVLTimingRowNames.Overlaps: val = ConvertValToString(targetVars.OverlapNumbers[col]); break;
                case (int)OVLTimingRowNames.DelayGreen: val = ConvertValToString(targetVars.DelayGreen[col]); break;
                case (int)OVLTimingRowNames.TrailGreen: val = ConvertValToString(targetVars.TrailGreen[col]); break;
                case (int)OVLTimingRowNames.YellowClearance: val = ConvertValToString(targetVars.YellowClr[col]); break;
                case (int)OVLTimingRowNames.RedClearance: val = ConvertValToString(targetVars.RedClr[col]); break;
                case (int)OVLTimingRowNames.Parent: if (targetVars.ParentPhase.Count > col) { val = ConvertValToString(targetVars.ParentPhase[col]); } break;
                case (int)OVLTimingRowNames.NegativeGreen: if (targetVars.NegativeGreen.Count > col) { val = ConvertValToString(targetVars.NegativeGreen[col]); } break;
                case (int)OVLTimingRowNames.DelayEnable: if (targetVars.DelayEnable.Count > col) { val = ConvertValToString(targetVars.DelayEnable[col]); } break;
                case (int)OVLTimingRowNames.TrailEnable: if (targetVars.TrailEnable.Count > col) { val = ConvertValToString(targetVars.TrailEnable[col]); } break;
                case (int)OVLTimingRowNames.NegativeVehicle: if (targetVars.NegativeVehicle.Count > col) { val = ConvertValToString(targetVars.NegativeVehicle[col]); } break;
                case (int)OVLTimingRowNames.NegativeOverlap: if (targetVars.NegativeOverlap.Count > col) { val = ConvertValToString(targetVars.NegativeOverlap[col]); } break;
            }
            return val;
        }

        /// <summary>
        /// Runs only after grid_CellEndEdit has set isScheduledForUpdate. It applies the picks
        /// copied into sgListCopy to the cell, then stores that cell's flags in the matching list.
        /// </summary>
        protected override void grid_CellUpdate(int rowIndex, int colIndex)
        {
            if (!isScheduledForUpdate)
                return;

            try
            {
                if (rowIndex < 0 || colIndex < 0 || rowIndex >= grid.Rows.Count || colIndex >= grid.Columns.Count)
                    return;
                if (grid.Rows[rowIndex].Cells[colIndex].GetType() == typeof(ExtendedDGVCell))
                {
                    ((ExtendedDGVCell)grid.Rows[rowIndex].Cells[colIndex]).SetSelected(sgListCopy.SelectedItems, sgListCopy.Items);
                    switch (rowIndex)
                    {
                        // Storing needs an entry at colIndex. Otherwise the exception is caught,
                        // nothing is stored, and the finally block still runs.
                        case (int)OVLTimingRowNames.Parent: ParentPhase[colIndex] = GetCellValue(rowIndex, colIndex, grid); break;
                        case (int)OVLTimingRowNames.NegativeGreen: NegativeGreen[colIndex] = GetCellValue(rowIndex, colIndex, grid); break;
                        case (int)OVLTimingRowNames.DelayEnable: DelayEnable[colIndex] = GetCellValue(rowIndex, colIndex, grid); break;
                        case (int)OVLTimingRowNames.TrailEnable: TrailEnable[colIndex] = GetCellValue(rowIndex, colIndex, grid); break;
                        case (int)OVLTimingRowNames.NegativeVehicle: NegativeVehicle[colIndex] = GetCellValue(rowIndex, colIndex, grid); break;
                        case (int)OVLTimingRowNames.NegativeOverlap: NegativeOverlap[colIndex] = GetOVLCellValue(rowIndex, colIndex, grid); break;
                    }
                }
                sgList.SelectedItems.Clear();
            }
            catch { }
            finally
            {
                // Resetting the flag makes each finished edit apply at most once.
                isScheduledForUpdate = false;
                string ctx = tableName + "::grid_CellUpdate(" + rowIndex + ", " + colIndex + ")";

                GUI.MessageContainer.WarningsList.CheckForAnyWarnings(ctx);
                GUI.MessageContainer.ErrorsList.CheckForAnyErrors(ctx);
            }
        }

        /// <summary>
        /// Returns at once while locked, so programmatic fills do not trigger it.
        /// </summary>
        protected override void grid_CellEndEdit(object sender, DataGridViewCellEventArgs e){
            if (locked) return;

            try{
                if (e.RowIndex < 0 || e.ColumnIndex < 0 || e.RowIndex >= grid.Rows.Count || e.ColumnIndex >= grid.Columns.Count)
                    return;

                base.grid_CellEndEdit(sender, e);
                this.Lock();
                // Records the cell and snapshots the list box items and picks into sgListCopy. The
                // finally block hides sgList, and grid_CellUpdate later clears sgList's picks, so
                // the copy is what keeps this edit's choice.
                isScheduledForUpdate = true;
                updRow = e.RowIndex;
                updCol = e.ColumnIndex;
                sgListCopy.Items.Clear();
                sgListCopy.SelectionMode = sgList.SelectionMode;
                for (int z = 0; z < sgList.Items.Count; ++z)
                    sgListCopy.Items.Add(sgList.Items[z]);
                sgListCopy.SelectedItems.Clear();
                for (int z = 0; z < sgList.SelectedItems.Count; ++z)
                    sgListCopy.SelectedItems.Add(sgList.SelectedItems[z]);
            }
            catch { }
            finally{
                // Runs even on an early return: lastLoc stores the row in X and the column in Y,
                // the list box is hidden, and the table is unlocked.
                lastLoc = new Point(e.RowIndex, e.ColumnIndex);
                sgList.Visible = false;
                UnLock();
            }
        }
	}
}
