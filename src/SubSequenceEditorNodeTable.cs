/*
 * Drives a 4-ring by 16-column grid for editing one alternate phase sequence. It keeps two copies
 * of the data: a live block that edits change, and a backup used for revert and for showing stored
 * values. The grid shows signal group numbers while the data holds phase indexes, converted
 * through the basic table in both directions. A cell edit is checked against the main sequence
 * table, applied as a swap within its ring, and then the ring is realigned so its blank columns
 * follow the main sequence. The lock flag keeps the cell-change handler from reacting to grid
 * writes that these methods make themselves.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace RenreTor
{
    public class SubSequenceEditorNodeTable : NodeTable
    {
        /// <summary>
        /// Live data; grid edits and SetSG write phase indexes into its Cell array, indexed by ring
        /// row, then column.
        /// </summary>
        private VarsSequenceAlt varsSequenceAlt = new VarsSequenceAlt();
        /// <summary>
        /// Backup copy: revert restores from it, and GetStoredValueAsString reads it when ver is
        /// false.
        /// </summary>
        private VarsSequenceAlt bVarsSequenceAlt = new VarsSequenceAlt();
        private DataGridViewTextBoxColumn[] sequence = new DataGridViewTextBoxColumn[16];
        /// <summary>
        /// Divider width of an ordinary column, read from column 0 at construction; a wider divider
        /// marks a barrier after that column.
        /// </summary>
        int colWidth;

        /// <summary>
        /// When true, valid edits are stored as typed, without the ring and barrier checks against
        /// the main sequence, and no realignment follows.
        /// </summary>
        public bool skipSeqSynch;

        public SubSequenceEditorNodeTable(System.Windows.Forms.Panel p, int altSeqNum, VarsBasic b, RBCGUI rbcParent)
            : base(p, rbcParent)
        {
            AltSequenceNumber = altSeqNum;
            varsSequenceAlt.Basic = b;
            // Widens the label by half to fit the longer title, e.g. 100 px becomes 150.
            gridLabel.Width = (int)(1.5 * gridLabel.Width);
            gridLabel.Text = "Alternate Sequence Editor";
            grid.Name = "sequenceEditorGrid";
            this.colWidth = grid.Columns[0].DividerWidth;
            this.grid.TopLeftHeaderCell.Value = " ";
            this.grid.CellEnter += new System.Windows.Forms.DataGridViewCellEventHandler(grid_CellEnter);
            this.grid.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.grid_CellValueChanged);
        }

        public VarsSequenceAlt Vars { get { return varsSequenceAlt; } }

        public int AltSequenceNumber
        {
            set { varsSequenceAlt.AltSequenceNumber = value; }
            get { return varsSequenceAlt.AltSequenceNumber; }
        }

        public override void Show()
        {
            grid.Show();
            gridLabel.Show();
            checkHoriz();
            return;
        }

        public override void Hide()
        {
            grid.Hide();
            gridLabel.Hide();
            return;
        }

        public void BackupCopy()
        {
            bVarsSequenceAlt.Copy(varsSequenceAlt);
        }

        /// <summary>
        /// Takes nothing from reader: loading only resets this editor, dropping any pending cell
        /// edit and clearing the grid and both data copies.
        /// </summary>
        public override void readFromFile(Reader reader)
        {
            if (this.GUI == null)
                return;

            this.grid.CancelEdit();
            clear();
        }

        public override Boolean writeToFile(Writer writer)
        {
            // The backup first takes the current data. Then the grid edit is committed, and a
            // snapshot of the Cell array is kept before that array is rebuilt.
            this.bVarsSequenceAlt.Copy(this.varsSequenceAlt);

            this.grid.EndEdit();
            int[,] temp = (int[,])varsSequenceAlt.Cell.Clone();

            int i, j;
            // Rebuilds every Cell entry from the grid by converting each displayed signal group to
            // a phase index; a value with no match gives a negative index, stored as 0 (blank).
            for (i = 0; i < this.grid.Columns.Count; i++)
            {
                for (j = 0; j < this.grid.Rows.Count; j++)
                {
                    int val = 0;
                    getCell(j, i, ref val);
                    int index = varsSequenceAlt.Basic.GetPhaseIndexFromSignalGroupNumber(val);
                    if (index < 0)
                        index = 0;

                    varsSequenceAlt.Cell[j, i] = index;
                }
            }

            varsSequenceAlt.writeToFile(writer);
            // After writing, the backup holds the written block, but with the Cell snapshot taken
            // before the grid values were converted.
            this.bVarsSequenceAlt.Copy(this.varsSequenceAlt);
            this.bVarsSequenceAlt.Cell = temp;
            return true;
        }

        public override Boolean writeDirectToFile(Writer writer)
        {
            // Writes the Cell array as it stands, without reading the grid first.
            varsSequenceAlt.writeToFile(writer);
            return true;
        }

        public override void clear()
        {
            // Holds the lock while blanking cells so the value-change handler ignores them. If the
            // lock is already held, the grid is left as is, but both data copies are still
            // cleared.
            if (!locked)
            {
                Lock();
                this.clear(grid);
                UnLock();
            }

            varsSequenceAlt.clearPhases();
            bVarsSequenceAlt.clearPhases();
        }

        public override void clear(DataGridViewExt g)
        {
            int i, j;

            for (i = 0; i < g.Columns.Count; i++)
            {
                for (j = 0; j < g.Rows.Count; j++)
                {
                    Type type = g.Rows[j].Cells[i].GetType();

                    if (type == typeof(DataGridViewTextBoxCell) || type == typeof(ExtendedDGVCell))
                        g.Rows[j].Cells[i].Value = "";
                    else if (type == typeof(DataGridViewCheckBoxCell))
                        g.Rows[j].Cells[i].Value = false;
                }
                // Resetting every divider to the base width removes all barrier marks from the
                // grid.
                g.Columns[i].DividerWidth = colWidth;
            }
        }
        public override void revert()
        {
            varsSequenceAlt.Copy(bVarsSequenceAlt);
        }

        protected override void addColumns()
        {
            // Sixteen fixed, unsortable 38-px columns; the count must match Cell's second
            // dimension, or ValidateCell rejects every edit.
            for (int i = 0; i < 16; i++)
            {
                this.sequence[i] = new DataGridViewTextBoxColumn();
                this.sequence[i].HeaderText = " ";
                this.sequence[i].Name = "sequence" + (i + 1);
                this.sequence[i].SortMode = DataGridViewColumnSortMode.NotSortable;
                this.sequence[i].Width = 38;
                this.sequence[i].Resizable = DataGridViewTriState.False;
            }
            this.grid.Columns.AddRange(this.sequence);
        }

        protected override void addRows()
        {

            // One row per ring, Ring 1 to Ring 4; the row count must match Cell's first dimension
            // for the same reason.
            for (int i = 0; i < 4; i++)
                addRow("Ring " + (i + 1), false);
        }

        /// <summary>
        /// Accepts a value only if the grid and data shapes match and the text parses to 1..32767;
        /// non-numeric text parses to 0 and fails. Unless skipSeqSynch is set, the main sequence
        /// must also place that signal group in this row's ring and in this column's barrier.
        /// </summary>
        private bool ValidateCell(int row, int col)
        {
            if (this.GUI.SequenceTable == null)
                return false;

            if (col < 0 || col >= grid.Columns.Count)
                return false;

            if (row < 0 || row >= grid.Rows.Count)
                return false;

            if (grid.Rows.Count != varsSequenceAlt.Cell.GetLength(0))
                return false;

            if (grid.Columns.Count != varsSequenceAlt.Cell.GetLength(1))
                return false;

            int val = 0;

            if (grid.Rows[row].Cells[col].Value == null)
                return false;

            int.TryParse(grid.Rows[row].Cells[col].Value.ToString(), out val);

            if (val < 1 || val > 32767)
                return false;
            
            if (this.skipSeqSynch)
                return true;

            SequenceNodeTable s = this.GUI.SequenceTable;

            int ringNum = 0, barrierNum = 0, ringStart = 0;

            if (s.Vars.FindRingAndBarrierLoc(val, ref ringNum, ref barrierNum, ref ringStart) == false)
                return false;

            if (ringNum != row)
                return false;

            int colOffset = 0;

            // A column's barrier is the number of wide dividers to its left. Example: with wide
            // dividers after columns 3 and 7, column 5 counts one, so the value must lie in
            // barrier 1 of the main sequence.
            for (int i = 1; i <= col; i++)
            {
                if (grid.Columns[i - 1].DividerWidth > colWidth)
                    colOffset++;
            }

            if (colOffset != barrierNum)
                return false;

            return true;
        }

        private void grid_CellEnter(object sender, DataGridViewCellEventArgs e)
        {
            // Ignores cell entries that happen while this editor is changing the grid itself.
            if (locked)
                return;

            try
            {
                Lock();

                // Makes this the current table on first entry; when another table is current, that
                // table is asked to update its grid instead. Errors are swallowed and the lock is
                // released in every case.
                if (GUI.CurrentTable == null)
                {
                    GUI.CurrentTable = this;
                    this.grid_OnGotFocus(sender, new EventArgs());
                }
                else if (GUI.CurrentTable != this)
                {
                    GUI.CurrentTable.updateGrid(sender, new EventArgs());
                }
            }
            catch { }
            finally
            {
                UnLock();
            }
        }

        private void grid_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            int value = 0;

            // Changes made while locked come from this code, not the user, and are ignored.
            if (locked || this.rbc == null || this.rbc.BasicTable == null)
                return;

            Lock();

            SequenceNodeTable seq = this.GUI.SequenceTable;

            if (ValidateCell(e.RowIndex, e.ColumnIndex) == false)
            {
                // A rejected value is replaced with the signal group of the phase stored for that
                // cell, or blanked when none is stored; the bounds and shape checks guard the Cell
                // access.
                if (e.RowIndex >= 0 && e.RowIndex < grid.Rows.Count &&
                    e.ColumnIndex >= 0 && e.ColumnIndex < grid.Columns.Count &&
                    grid.Rows.Count == varsSequenceAlt.Cell.GetLength(0) &&
                    grid.Columns.Count == varsSequenceAlt.Cell.GetLength(1) &&
                    this.skipSeqSynch == false)
                {
                    if (varsSequenceAlt.Cell[e.RowIndex, e.ColumnIndex] > 0)
                    {
                        int revertVal = rbc.BasicTable.GetSignalGroupFromPhaseNumber(varsSequenceAlt.Cell[e.RowIndex, e.ColumnIndex]);
                        if (revertVal < 0)
                            revertVal = 0;
                        grid.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = revertVal;
                    }
                    else
                        grid.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = "";
                }
            }
            else if (this.skipSeqSynch == true)
            {
                if (grid.Rows[e.RowIndex].Cells[e.ColumnIndex].Value == null)
                    value = 0;
                else
                    int.TryParse(grid.Rows[e.RowIndex].Cells[e.ColumnIndex].Value.ToString(), out value);

                // With synchronising off, the phase index is stored as typed, and unmatched values
                // become 0.
                int index = rbc.BasicTable.GetPhaseIndexFromSignalGroupNumber(value);
                if (index < 0)
                    index = 0;
                this.varsSequenceAlt.Cell[e.RowIndex, e.ColumnIndex] = index;
            }
            else
            {
                if (grid.Rows[e.RowIndex].Cells[e.ColumnIndex].Value == null)
                    value = 0;
                else
                    int.TryParse(grid.Rows[e.RowIndex].Cells[e.ColumnIndex].Value.ToString(), out value);

                int phaseIdx = rbc.BasicTable.GetPhaseIndexFromSignalGroupNumber(value);
                if (phaseIdx < 0)
                    phaseIdx = 0;

                // An edit acts as a swap within the ring: the phase must already sit in another
                // column, which then receives this cell's old phase. Example: ring row [2, 4], and
                // the user types phase 4's signal group in column 0; destColIdx is 1 and the row
                // becomes [4, 2].
                int destColIdx = -1;

                for (int i = 0; i < grid.Columns.Count; i++)
                {
                    if (i != e.ColumnIndex &&
                        varsSequenceAlt.Cell[e.RowIndex, i] == phaseIdx)
                    {
                        destColIdx = i;
                        break;
                    }
                }

                // The phase is not found elsewhere in the ring, so the edit is undone from the
                // stored value.
                if (destColIdx < 0 || destColIdx >= grid.Columns.Count)
                {
                    if (varsSequenceAlt.Cell[e.RowIndex, e.ColumnIndex] > 0)
                    {
                        int revertVal = rbc.BasicTable.GetSignalGroupFromPhaseNumber(varsSequenceAlt.Cell[e.RowIndex, e.ColumnIndex]);
                        if (revertVal < 0)
                            revertVal = 0;
                        grid.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = revertVal;
                    }
                    else
                        grid.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = "";
                }
                else
                {
                    varsSequenceAlt.Cell[e.RowIndex, destColIdx] = varsSequenceAlt.Cell[e.RowIndex, e.ColumnIndex];
                    varsSequenceAlt.Cell[e.RowIndex, e.ColumnIndex] = phaseIdx;

                    // The vacated column shows blank for phase 0, and otherwise its phase's signal
                    // group.
                    if (varsSequenceAlt.Cell[e.RowIndex, destColIdx] == 0)
                        grid.Rows[e.RowIndex].Cells[destColIdx].Value = "";
                    else
                    {
                        int recallVal = rbc.BasicTable.GetSignalGroupFromPhaseNumber(varsSequenceAlt.Cell[e.RowIndex, destColIdx]);
                        if (recallVal < 0)
                            recallVal = 0;
                        grid.Rows[e.RowIndex].Cells[destColIdx].Value = recallVal;
                    }
                }
            }

            // Released before alignment, since AlignEmptyColumns does nothing while locked.
            UnLock();

            if (this.skipSeqSynch == false)
            {
                if (this.GUI != null && this.GUI.SequenceTable != null && this.GUI.SequenceTable.RingBarrier != null)
                    this.GUI.SequenceTable.UpdateRingBarrierDiagram(this.GUI.SequenceTable.RingBarrier.PanelHeight > 0);

                // Brings this ring's blank columns back in step with the main sequence after the
                // swap.
                AlignEmptyColumns(e.RowIndex, seq.Vars);
            }

            // Warnings and errors are rechecked after every change, tagged with the cell position.
            string msg = "AlternateSequenceEditor::CellValueChanged(" + e.RowIndex + ", " + e.ColumnIndex + ")";
            this.GUI.MessageContainer.WarningsList.CheckForAnyWarnings(msg);
            this.GUI.MessageContainer.ErrorsList.CheckForAnyErrors(msg);
        }

        public override string GetStoredValueAsString(int row, int col, bool ver)
        {
            // ver true reads the live data, false the backup.
            return ConvertValToString(ver ? this.varsSequenceAlt.Cell[row, col] : this.bVarsSequenceAlt.Cell[row, col]);
        }


		/// <summary>
		/// Shifts this ring's entries one place right, from startIdx up to the first blank after
		/// it, leaving startIdx blank, in both the data and the grid. Example: [a, b, 0, c] with
		/// startIdx 0 becomes [0, a, b, c]. Does nothing if no blank follows.
		/// </summary>
		public void PushToNextBlank(int ringIdx, int startIdx)
		{
            if (startIdx < 0 || startIdx >= grid.Columns.Count ||
                ringIdx < 0 || ringIdx >= grid.Rows.Count)
				return;

			int nextBlankIdx = -1;

			for (int i = startIdx + 1; i < grid.Columns.Count; i++)
			{
                if (this.varsSequenceAlt.Cell[ringIdx, i] == 0)
				{
					nextBlankIdx = i;
					break;
				}
			}

                // The search starts at startIdx + 1, so any blank it finds is at index 1 or more;
                // a value below 1 means none was found.
                if (nextBlankIdx < 1)
				return;

                for (int i = nextBlankIdx; i > startIdx; i--)
			{
                    this.varsSequenceAlt.Cell[ringIdx, i] = this.varsSequenceAlt.Cell[ringIdx, i - 1];
                    this.grid.Rows[ringIdx].Cells[i].Value = this.grid.Rows[ringIdx].Cells[i - 1].Value;
			}

            this.varsSequenceAlt.Cell[ringIdx, startIdx] = 0;
            this.grid.Rows[ringIdx].Cells[startIdx].Value = null;
		}

        
        /// <summary>
        /// Moves the first non-blank entry at or after startIdx into startIdx and blanks its old
        /// place, in both the data and the grid. Example: [0, 0, 5] with startIdx 0 becomes [5, 0,
        /// 0].
        /// </summary>
        public void SwapNextNonBlank(int ringIdx, int startIdx)
        {
            if (startIdx < 0 || startIdx >= grid.Columns.Count ||
                ringIdx < 0 || ringIdx >= grid.Rows.Count)
                return;

            for (int i = startIdx; i < grid.Columns.Count; i++)
            {
                if (varsSequenceAlt.Cell[ringIdx, i] != 0)
                {
                    this.varsSequenceAlt.Cell[ringIdx, startIdx] = this.varsSequenceAlt.Cell[ringIdx, i];
                    this.varsSequenceAlt.Cell[ringIdx, i] = 0;
                    this.grid.Rows[ringIdx].Cells[startIdx].Value = this.grid.Rows[ringIdx].Cells[i].Value;
                    this.grid.Rows[ringIdx].Cells[i].Value = null;
                    return;
                }
            }
        }

        /// <summary>
        /// Walks the ring left to right so that blanks here follow the blanks in par. An entry over
        /// a blank in par is pushed right, and a blank under a filled par column pulls in the next
        /// entry.
        /// </summary>
        public void AlignEmptyColumns(int ringIdx, VarsSequence par)
        {
            if (ringIdx < 0 || ringIdx >= this.grid.Rows.Count)
                return;

            if (par == null)
                return;

            if (this.locked == true)
                return;

            // The lock keeps the value-change handler from reacting to the shifts made below.
            this.Lock();

            for (int i = 0; i < this.grid.Columns.Count; i++)
            {
                if (par.Cell[ringIdx, i] == 0)
                {
                    if (varsSequenceAlt.Cell[ringIdx, i] != 0)
                        this.PushToNextBlank(ringIdx, i);
                }
                else
                {
                    if (varsSequenceAlt.Cell[ringIdx, i] == 0)
                        this.SwapNextNonBlank(ringIdx, i);
                }
            }

            this.UnLock();
        }

        public void SetBarriers(int colIndex, int width)
        {
            // A divider wider than colWidth is what ValidateCell counts as a barrier.
            this.grid.Columns[colIndex].DividerWidth = width;
            Vars.Barriers[colIndex] = Vars.Barriers[colIndex];
        }

        public void SetSG(int colIndex, int rowIndex, string SG)
        {
            if (this.rbc == null || this.rbc.BasicTable == null)
                return;

            // Non-numeric text parses to 0, and an unknown signal group gives a negative index,
            // stored as 0; the grid still shows SG as given.
            int val = 0;
            int.TryParse(SG, out val);
            int phaseIdx = this.rbc.BasicTable.GetPhaseIndexFromSignalGroupNumber(val);
            if (phaseIdx < 0)
                phaseIdx = 0;

            this.Vars.Cell[rowIndex, colIndex] = phaseIdx;
            this.grid.Rows[rowIndex].Cells[colIndex].Value = SG;
        }

        public override void updateSG(int index, int SG)
        {
            // Records the signal group number for slot index in the table's sgNums.
            sgNums[index] = SG;
        }
    }
}
