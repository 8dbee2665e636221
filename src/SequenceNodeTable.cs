/*
 * Edits a four-ring, sixteen-column phase sequence. Each grid cell shows a signal group number,
 * while VarsSequence keeps the matching phase index, and a column whose divider is wider than
 * normal marks a barrier after it. A cell edit is validated, stored (negated in a barrier column)
 * and copied into the alternate sequence editor; UpdateRingBarrierDiagram then rebuilds the
 * RingBarrier's rings, barriers and phases from the grid. Lock and the locked flag stop
 * programmatic grid writes from re-entering the change handler, and the skip flags stop the two
 * editors from echoing edits back to each other. A backup copy of the vars supports revert and
 * lookups of earlier stored values.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace RenreTor
{
    /// <summary>
    /// Barriers exist in two forms: column divider widths on screen and vars.Barriers in data.
    /// Several methods convert between the two, and every barrier test in this class is
    /// DividerWidth &gt; colWidth.
    /// </summary>
    public class SequenceNodeTable : NodeTable
    {
        /// <summary>
        /// Normal divider width, read from the first column. A barrier column has colWidth + 8.
        /// </summary>
        private int colWidth;
        /// <summary>
        /// Count of barrier columns on screen. addBarrier will not add another once it reaches 7;
        /// fillGrid recounts it, and addBarrier and the no-barrier fallback in
        /// UpdateRingBarrierDiagram adjust it.
        /// </summary>
        private int barriers;
        /// <summary>
        /// Live data: vars.Cell holds phase indices per ring and column. A cell in a barrier column
        /// is stored negative when it is entered through the grid.
        /// </summary>
        private VarsSequence vars = new VarsSequence();
        /// <summary>
        /// Backup of vars, refreshed on read and write. revert copies it back, and
        /// GetStoredValueAsString reads it when ver is false.
        /// </summary>
        private VarsSequence bVars = new VarsSequence();
        /// <summary>
        /// Diagram model that UpdateRingBarrierDiagram clears and refills from the grid.
        /// </summary>
        private RingBarrier RB;
        /// <summary>
        /// Alternate sequence editor kept in step with this one: barriers are mirrored to it, and
        /// cell edits here are copied into it unless skipASESynch is set.
        /// </summary>
        private SubSequenceEditorNodeTable ase;
        /// <summary>
        /// When true, cell edits here are not copied into the alternate editor; readFromFile raises
        /// it while both grids are refilled.
        /// </summary>
        private bool skipASESynch;
        /// <summary>
        /// Cursor read from an embedded resource. It is shown while the pointer is over the column
        /// header band, where a double-click toggles a barrier.
        /// </summary>
        private Cursor c = new Cursor(
            System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("RenreTor.Graphics.Cursor1.cur"));
        /// <summary>
        /// One column per sequence position; sixteen matches the 16-entry barrier arrays built in
        /// GetParsedSequence.
        /// </summary>
        private DataGridViewTextBoxColumn[] sequence = new DataGridViewTextBoxColumn[16];

        /// <summary>
        /// Both vars objects share the Basic table's VarsBasic, so phase and signal group lookups
        /// agree between the editors. Four rings are added to the diagram to match the four rows
        /// from addRows. colWidth is read from column 0, so the columns must already exist when
        /// this body runs.
        /// </summary>
        public SequenceNodeTable(System.Windows.Forms.Panel p, RingBarrier ringBar, RBCGUI rbcParent, SubSequenceEditorNodeTable sse):base(p,rbcParent)
        {
            ase = sse;
            RB = ringBar;
            vars.Basic = RB.BasicNodeTable.VarsBasic;
            ase.Vars.Basic = RB.BasicNodeTable.VarsBasic;
            for(int i = 0;i<4;i++)
            {
                RB.AddRing();
            }
            grid.Cursor = Cursors.Hand;

            this.gridLabel.Text = "SequenceNodeTable";

            this.grid.Name = "sequenceGrid";
            // Double-clicking a column header toggles the barrier after that column.
            this.grid.OnColumnHeaderMouseDoubleClickExt += new DataGridViewCellMouseEventHandler(this.grid_ColumnHeaderMouseDoubleClick);
            this.grid.CellValueChanged += new DataGridViewCellEventHandler(this.grid_CellValueChanged);
            this.grid.MouseMove += new MouseEventHandler(this.grid_MouseMove);
            colWidth = grid.Columns[0].DividerWidth;
            grid.TopLeftHeaderCell.Value = " ";
            grid.CellEnter += new DataGridViewCellEventHandler(this.grid_CellEnter);
        }
        /// <summary>
        /// The header band is the strip between y = 0 and ColumnHeadersHeight; anywhere else the
        /// arrow is used. After the first move this replaces the Hand cursor set in the
        /// constructor.
        /// </summary>
        private void grid_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.Y < grid.ColumnHeadersHeight && e.Y > 0)
                grid.Cursor = c;
            else
                grid.Cursor = Cursors.Arrow;
        }

        public VarsSequence Vars
        {
            get
            {
                return vars;
            }
        }
        /// <summary>
        /// The setter replaces vars.Barriers with the caller's array. UpdateRingBarrierDiagram
        /// indexes that array by every column, so it needs at least one entry per column.
        /// </summary>
        public bool[] Barriers
        {
            set
            {
                vars.Barriers = value;
            }
            get
            {
                return vars.Barriers;
            }
        }
        /// <summary>
        /// Raw phase-index array indexed [ring, column]. fillGrid and writeToFile walk it with the
        /// grid's row and column counts, so it must be at least that large.
        /// </summary>
        public int[,] Cell
        {
            set
            {
                vars.Cell = value;
            }
            get
            {
                return vars.Cell;
            }
        }

        public RingBarrier RingBarrier
        {
            get
            {
                return RB;
            }
        }

        public SubSequenceEditorNodeTable AltSeqEdit
        {
            get
            {
                return ase;
            }
        }

        /// <summary>
        /// Nothing happens unless the parent and its Basic table exist, because every
        /// phase-to-signal-group lookup goes through the Basic table. The alternate vars are read
        /// right after this table's vars and receive them, so the sequence comes before the
        /// alternate sequence in the stream.
        /// </summary>
        public override void readFromFile(Reader reader)
        {
            if (rbc == null)
                return;
            if (rbc.BasicTable == null)
                return;
            // The diagram, the barrier count and the grid are emptied before reading, so nothing
            // from the previous contents survives.
            RB.Clear();
            barriers = 0;
            clear();

            vars.readFromFile(reader);
            ase.Vars.readFromFile(reader,vars);
            // Both skip flags stay raised while the grids are refilled and the diagram rebuilt, so
            // neither editor copies cell values into the other during the load. They are lowered
            // in reverse order afterwards.
            skipASESynch = true;
            ase.skipSeqSynch = true;
            fillGrid();
            UpdateRingBarrierDiagram(false);
            ase.skipSeqSynch = false;
            skipASESynch = false;
            // The backup is taken after loading, so revert returns to the file's contents.
            bVars.Copy(vars);
        }

        /// <summary>Shows the read sequence and alternate sequence: each phase as its SG number, each barrier as a wide column divider.</summary>
        private void fillGrid()
        {
            Lock();
            // The alternate editor's vars were read above, so its grid is filled here too, under its own lock.
            ase.Lock();
            // Divider widths are set from the loaded vars.Barriers first, so the barrier count and
            // the widths mirrored to the alternate editor below reflect the file.
            SynchBarrierColWidths();
            barriers = 0;
            for (int c = 0; c < grid.Columns.Count; c++)
            {
                if (grid.Columns[c].DividerWidth > colWidth)
                    barriers++;
                ase.SetBarriers(c, grid.Columns[c].DividerWidth);
                for (int r = 0; r < grid.Rows.Count; r++)
                {
                    // Stored values can be negative in barrier columns, hence Math.Abs: -3 becomes
                    // phase 3 and shows that phase's signal group number. A lookup result of 0 or
                    // less leaves the cell blank.
                    int sg = RB.BasicNodeTable.GetSignalGroupFromPhaseNumber(Math.Abs(vars.Cell[r, c]));
                    grid.Rows[r].Cells[c].Value = (sg > 0) ? "" + sg : "";
                    sg = RB.BasicNodeTable.GetSignalGroupFromPhaseNumber(Math.Abs(ase.Vars.Cell[r, c]));
                    ase.Control.Rows[r].Cells[c].Value = (sg > 0) ? "" + sg : "";
                }
            }
            ase.UnLock();
            UnLock();
        }

        /// <summary>
        /// Rebuilds vars.Cell from what the grid shows before writing; EndEdit first commits any
        /// cell still being edited. Each signal group number is turned back into a phase index,
        /// with an unknown or empty one becoming 0, so the written values carry no barrier sign.
        /// </summary>
        public override bool writeToFile(Writer writer)
        {
            bVars.Copy(vars);

            grid.EndEdit();
            // The array as it stood before the rewrite is cloned and becomes the backup's Cell
            // after writing, while vars keeps the values that were written.
            int[,] tempCell = (int[,])vars.Cell.Clone();
            for (int c = 0; c < grid.Columns.Count; c++)
            {
                for (int r = 0; r < grid.Rows.Count; r++)
                {
                    int val = 0;
                    getCell(r, c, ref val);
                    int phase = vars.Basic.GetPhaseIndexFromSignalGroupNumber(val);
                    if (phase < 0)
                        phase = 0;
                    vars.Cell[r, c] = phase;
                }
            }
            vars.writeToFile(writer);
            bVars.Copy(vars); 
            bVars.Cell = tempCell;
            return true;
        }
        /// <summary>
        /// Writes vars exactly as held, without reading the grid or touching the backup.
        /// </summary>
        public override bool writeDirectToFile(Writer writer)
        {
            vars.writeToFile(writer);
            return true;
        }

        /// <summary>
        /// The grid is blanked, and every divider reset to normal width, only when the table is not
        /// already locked. The phases in both vars are cleared either way. The barrier counter is
        /// not reset here; readFromFile resets it itself.
        /// </summary>
        public override void clear()
        {
            if (!locked)
            {
                Lock();
                clear(grid);
                for (int c = 0; c < grid.Columns.Count; c++)
                    grid.Columns[c].DividerWidth = colWidth;
                UnLock();
            }
            vars.clearPhases();
            this.bVars.clearPhases();
        }
        /// <summary>
        /// Only the data is restored; the grid is not refilled here.
        /// </summary>
        public override void revert()
        { 
            vars.Copy(bVars); 
        }

        /// <summary>
        /// Sixteen fixed 38-pixel columns that cannot be sorted or resized. Position in the row is
        /// the sequence order, and the divider width is the barrier marker.
        /// </summary>
        protected override void addColumns()
        {
            for (int i = 0; i < 16; i++)
            {
                sequence[i] = new System.Windows.Forms.DataGridViewTextBoxColumn();
                sequence[i].HeaderText = " ";
                sequence[i].Name = "sequence" + (i + 1);
                sequence[i].SortMode = DataGridViewColumnSortMode.NotSortable;
                sequence[i].Width = 38;
                sequence[i].Resizable = DataGridViewTriState.False;
            }
            this.grid.Columns.AddRange(sequence);
        }

        /// <summary>
        /// One row per ring, labelled Ring 1 to Ring 4.
        /// </summary>
        protected override void addRows()
        {
            for (int i = 0; i < 4; i++)
            {
                this.addRow("Ring " + (i + 1), false);
            }
        }

        /// <summary>
        /// Removes unknown and repeated signal group numbers from the whole grid; the cell at
        /// (updRow, updCol) keeps its value when it clashes with another. Out-of-range coordinates,
        /// such as the -1, -1 passed by the one-argument UpdateRingBarrierDiagram, skip the whole
        /// pass, as does a locked table.
        /// </summary>
        protected void EraseAnyOriginalDuplicates(int updRow, int updCol)
        {
            int val = 0; int val2 = 0;
            if (updRow < 0 || updRow >= grid.Rows.Count || 
                updCol < 0 || updCol >= grid.Columns.Count || locked)
                return;
            // locked is raised directly, so clearing cells below is ignored by the change handler.
            locked = true;
            for (int r = 0; r < grid.Rows.Count; r++)
                for (int c = 0; c < grid.Columns.Count; c++)
                {
                    getCell(r, c, ref val);
                    if (val == 0)
                        continue;
                    // A number with no phase in the Basic table is cleared from both the grid and
                    // vars.
                    if (RB.BasicNodeTable.GetPhaseIndexFromSignalGroupNumber(val) < 0)
                    {
                        grid.Rows[r].Cells[c].Value = null;
                        vars.Cell[r, c] = 0;
                        continue;
                    }
                    // The inner scan starts at the same row but at column 0. Within one ring every
                    // pair is therefore compared both ways, while across rings only later rings
                    // are checked.
                    for (int r2 = r; r2 < grid.Rows.Count; r2++)
                        for (int c2 = 0; c2 < grid.Columns.Count; c2++)
                        {
                            if (r2 == r && c2 == c)
                                continue;
                            getCell(r2, c2, ref val2);
                            if (val2 == 0)
                                continue;
                            // The edited cell always wins: if the outer cell is the edited one,
                            // the other copy is cleared; otherwise the outer cell goes. With 4
                            // typed at (0,5) and an older 4 at (0,2), the pass whose outer cell is
                            // (0,2) finds (0,5) and clears (0,2).
                            if (val == val2)
                            {
                                if (r == updRow && c == updCol)
                                {
                                    grid.Rows[r2].Cells[c2].Value = null;
                                    vars.Cell[r2, c2] = 0;
                                }
                                else
                                {
                                    grid.Rows[r].Cells[c].Value = null;
                                    vars.Cell[r, c] = 0;
                                }
                            }
                        }
                }
            locked = false;
        }

        /// <summary>
        /// Rebuilds with no edited cell, so no duplicate removal happens.
        /// </summary>
        public void UpdateRingBarrierDiagram(bool withPanelResize)
        {
            UpdateRingBarrierDiagram(withPanelResize, -1, -1);
        }

        /// <summary>
        /// Rebuilds the RingBarrier model from scratch out of the grid: rings first, then barriers,
        /// then each ring's phases grouped between barriers. The parent panel's layout stays
        /// suspended throughout. Passing the edited cell's coordinates has duplicates of it removed
        /// first.
        /// </summary>
        public void UpdateRingBarrierDiagram(bool withPanelResize, int updRow, int updCol)
        {
            if (RB == null || RB.BasicNodeTable == null)
                return;
            parentPanel.SuspendLayout();
            List<int> phases = new List<int>();    // non-lead phases
            List<int> leadPhases = new List<int>(); // lead phases

            int val = 0;
            int maxRows = 0;
            bool barrierExists = false;

            EraseAnyOriginalDuplicates(updRow, updCol); // fix duplicates

            #region "(re)PhaseCalc"
            // Clearing RB drops every ring, barrier and phase, so all of them are re-added below,
            // one ring per grid row.
            RB.Clear();
            for (int r = 0; r < grid.Rows.Count; r++)
                RB.AddRing();

            #region "(re)BarrierCalc"
            for (int b = 0; b < grid.Columns.Count; b++) // reset the barriers
            {
                if (grid.Columns[b].DividerWidth > colWidth) // a barrier occurs after all columns with DividerWidth > colWidth
                {
                    // vars.Barriers and the alternate editor's widths and flags are rewritten to
                    // match this grid, so the grid's dividers decide the barriers everywhere.
                    barrierExists = true;
                    vars.Barriers[b] = true;
                    if (ase != null) 
                    {
                        this.ase.Control.Columns[b].DividerWidth = colWidth + 8;
                        ase.Vars.Barriers[b] = true;
                    }
                    RB.AddBarrier();
                }
                else
                {
                    vars.Barriers[b] = false;
                    if (ase != null)
                    {
                        this.ase.Control.Columns[b].DividerWidth = colWidth;
                        ase.Vars.Barriers[b] = false;
                    }
                }
            }
            if (!barrierExists) // ensure that there is at least one barrier
            {
                // In that case the last column becomes the barrier in the grid, in vars and in the
                // alternate editor, and the counter is raised to match.
                grid.Columns[grid.Columns.Count - 1].DividerWidth = colWidth + 8;
                vars.Barriers[grid.Columns.Count - 1] = true;
                if (ase != null)
                {
                    ase.Control.Columns[grid.Columns.Count - 1].DividerWidth = colWidth + 8;
                    ase.Vars.Barriers[grid.Columns.Count - 1] = true;
                }
                barriers++;
                RB.AddBarrier();
            }
            #endregion // "(re)BarrierCalc"

            for (int r = 0; r < grid.Rows.Count; r++)
            {
                // b counts the barrier columns passed in this ring, so each phase goes into the
                // group that ends at the next barrier column.
                int b = 0;

                #region "(re)Specialty Pattern (8) Alt Seq Calc"
                if (RB.PatternNodeTable != null && RB.PatternNodeTable.PatternNumber == 8 && ase != null) // special sequence for the special pattern
                {
                    int valAlt2 = 0;  // phases from Alternate Sequence
                    for (int c = 0; c < grid.Columns.Count; c++)
                    {
                        // Under pattern 8 the ring's phases come from the alternate editor's cells
                        // in plain column order, with no lead reordering. The continue then skips
                        // the regular calculation for this ring.
                        ase.getCell(r, c, ref valAlt2);
                        int phase = RB.BasicNodeTable.GetPhaseIndexFromSignalGroupNumber(valAlt2);
                        // Only phase indices 1 to 16 count. maxRows ends as one more than the last
                        // ring holding any phase and sizes the panel below.
                        if (phase > 0 && phase < 17)
                        {
                            maxRows = r + 1;
                            int pedNum = 0;
                            // The PedPhase value paired with each phase is read from the Basic
                            // table's PedPhase row at column phase - 1.
                            RB.BasicNodeTable.getCell((int)BasicRowNames.PedPhase, phase - 1, ref pedNum);
                            RB.AddPhase(r, b, phase, pedNum);
                        }
                        if (grid.Columns[c].DividerWidth > colWidth)
                        { b++; }
                    }
                    continue;
                }
                #endregion // "(re)Specialty Pattern (8) Alt Seq Calc"

                #region "(re)Regular Node Table Calc"
                // Phases are collected column by column and are added to RB only when a barrier
                // column closes the group.
                for (int c = 0; c < grid.Columns.Count; c++)
                {
                    int val2 = 0;
                    getCell(r, c, ref val2);
                    int phase = RB.BasicNodeTable.GetPhaseIndexFromSignalGroupNumber(val2);
                    if (phase > 0 && phase < 17)
                    {
                        phases.Add(phase);
                        maxRows = r + 1;
                    }
                    if (grid.Columns[c].DividerWidth > colWidth)
                    {
                        if (RB.PatternNodeTable != null)
                        {
                            // Phases marked Lead in the pattern are moved out of the group; i is
                            // stepped back after each removal so no entry is skipped.
                            for (int i = 0; i < phases.Count; i++)
                                if (RB.PatternNodeTable.Lead[phases[i] - 1])
                                {
                                    leadPhases.Add(phases[i]);
                                    phases.RemoveAt(i);
                                    i--;
                                }

                            // Lead phases are added first, smallest signal group number first, by
                            // repeatedly picking and removing the minimum. Lead phases 2 and 6
                            // with signal group numbers 22 and 21 go in as 6, then 2.
                            while (leadPhases.Count > 0)
                            {
                                int min = 0;
                                int minVal = RB.BasicNodeTable.SigGrNum[leadPhases[0] - 1];
                                int val3;
                                for (int i = 1; i < leadPhases.Count; i++)
                                {
                                    val = RB.BasicNodeTable.SigGrNum[leadPhases[i] - 1];
                                    if (val < minVal)
                                    {
                                        min = i;
                                        minVal = val;
                                    }
                                }
                                val3 = 0;
                                RB.BasicNodeTable.getCell((int)BasicRowNames.PedPhase, leadPhases[min] - 1, ref val3);
                                RB.AddPhase(r, b, leadPhases[min], val3);
                                leadPhases.RemoveAt(min);
                            }
                        }
                        // The remaining phases follow in the order their columns appear.
                        for (int i = 0; i < phases.Count; i++)
                        {
                            int val3 = 0;
                            RB.BasicNodeTable.getCell((int)BasicRowNames.PedPhase, phases[i] - 1, ref val3);
                            RB.AddPhase(r, b, phases[i], val3);
                        }
                        // The next group starts with both lists empty.
                        b++;
                        phases.Clear();
                        leadPhases.Clear();
                    }
                }
                #endregion // "(re)Regular Node Table Calc"
            }
            #endregion // "(re)PhaseCalc"


            // Each barrier's Y end location is recomputed now that all rings and phases exist.
            foreach (Barrier b in RB.BarrierList)
                b.SynchYEndLocation();

            // The panel is resized only when the caller asks for it and the timing diagram is
            // expanded.
            if (withPanelResize && GUI.TimingDiagramExpanded)
            {
                int oldvalue = rbc.PanelScrollBar.Value;
                int oldLargeChange = rbc.PanelScrollBar.LargeChange;

                // The height is one RingHeight per ring up to the last used ring, plus
                // BasePadding. With phases in rings 1 and 2, a RingHeight of 40 and a BasePadding
                // of 10, it comes to 90.
                RB.PanelHeight = maxRows * RB.RingHeight + RB.BasePadding;

                // The scroll bar's LargeChange is compared before and after the resize. When it
                // moved, Value is pinned to Minimum or Maximum if shifting it back by the
                // difference would cross either; an in-range shift is applied only when the active
                // cell position, less the difference, exceeds the new LargeChange. Otherwise Value
                // stays where it was.
                int deltaLargeChange = rbc.PanelScrollBar.LargeChange - oldLargeChange;
                if(deltaLargeChange != 0)
                {
                    if (rbc.PanelScrollBar.Value - deltaLargeChange < rbc.PanelScrollBar.Minimum)
                        rbc.PanelScrollBar.Value = rbc.PanelScrollBar.Minimum;
                    else if (rbc.PanelScrollBar.Value - deltaLargeChange > rbc.PanelScrollBar.Maximum)
                        rbc.PanelScrollBar.Value = rbc.PanelScrollBar.Maximum;
                    else if (rbc.CurrentTable != null && rbc.CurrentTable.ActiveCellPos() - deltaLargeChange > rbc.PanelScrollBar.LargeChange)
                    {
                        if (rbc.PanelScrollBar.Value - deltaLargeChange < rbc.PanelScrollBar.Minimum)
                            rbc.PanelScrollBar.Value = rbc.PanelScrollBar.Minimum;
                        else
                            rbc.PanelScrollBar.Value = rbc.PanelScrollBar.Value - deltaLargeChange;
                    }
                    rbc.CheckAndUpdateIfVScrollBarNeeded();
                }
            }

            parentPanel.ResumeLayout();
        }

        /// <summary>
        /// Computes the sequence with the same grouping and lead ordering as
        /// UpdateRingBarrierDiagram, without touching vars or RB. The Pair's First is a list of
        /// 16-entry phase arrays, one per ring, and its Second is the 16 barrier flags. An empty
        /// Pair comes back when the diagram or its Basic table is missing; exceptions are
        /// swallowed, so a partly filled result can be returned.
        /// </summary>
        public System.Web.UI.Pair GetParsedSequence(PatternNodeTable p)
        {
            if (RB == null)
                return new System.Web.UI.Pair();
            if (RB.BasicNodeTable == null)
                return new System.Web.UI.Pair();

            List<int[]> seq = new List<int[]>();
            bool[] barrier = new bool[16];
            List<int> phases = new List<int>();
            List<int> leadPhases = new List<int>();
            int val = 0;
            bool barrierExists = false;

            try
            {
                // One array per grid row; entries never written stay 0.
                for (int i = 0; i < grid.Rows.Count; i++)
                    seq.Add(new int[16]);

                for (int b = 0; b < grid.Columns.Count; b++) // set the barriers
                {
                    if (grid.Columns[b].DividerWidth > colWidth) // a barrier occurs after all columns with DividerWidth > colWidth
                    {
                        barrierExists = true;
                        barrier[b] = true;
                    }
                    else
                        barrier[b] = false;
                }
                // As in UpdateRingBarrierDiagram, a sequence with no barrier gets one after the
                // last column, though here only in the returned flags.
                if (!barrierExists) // ensure that there is at least one barrier
                {
                    barrier[barrier.Length - 1] = true;
                }

                for (int r = 0; r < seq.Count; r++)
                {
                    int b = 0;

                    // Pattern 8 copies the alternate editor's phases into the same columns
                    // unchanged.
                    if (p != null && p.PatternNumber == 8 && ase != null) // special sequence for the special pattern
                    {
                        for (int c = 0; c < barrier.Length; c++)
                        {
                            int valAlt = 0;
                            ase.getCell(r, c, ref valAlt);
                            int phase = RB.BasicNodeTable.GetPhaseIndexFromSignalGroupNumber(valAlt);
                            if (phase > 0 && phase < 17)
                            { seq[r][c] = phase; }
                            if (barrier[c]) // separate rings
                                b++;
                        }
                        continue;
                    }

                    // prevBarrier is the column of the last barrier seen. Each closed group is
                    // written back starting at prevBarrier + 1, packed to the left.
                    int prevBarrier = -1;
                    for (int c = 0; c < barrier.Length; c++)
                    {
                        int tmp = 0;
                        getCell(r, c, ref tmp);
                        int phase = RB.BasicNodeTable.GetPhaseIndexFromSignalGroupNumber(tmp);
                        if (phase > 0 && phase < 17)
                        {
                            phases.Add(phase);
                        }

                        // k counts the lead phases already placed in the current group, so the
                        // other phases land after them.
                        int k = 0;
                        if (barrier[c])
                        {
                            if (p != null)
                            {
                                for (int i = 0; i < phases.Count; i++)
                                    if (p.Lead[phases[i] - 1])
                                    {
                                        leadPhases.Add(phases[i]);
                                        phases.RemoveAt(i);
                                        i--;
                                    }

                                while (leadPhases.Count > 0)
                                {
                                    int min = 0;
                                    int minVal = RB.BasicNodeTable.SigGrNum[leadPhases[0] - 1];
                                    for (int i = 1; i < leadPhases.Count; i++)
                                    {
                                        val = RB.BasicNodeTable.SigGrNum[leadPhases[i] - 1];
                                        if (val < minVal)
                                        {
                                            min = i;
                                            minVal = val;
                                        }
                                    }
                                    // A group in columns 0 to 3 holding phases -, 5, -, 2, with
                                    // phase 2 marked lead, comes out as 2, 5, 0, 0.
                                    seq[r][prevBarrier + 1 + k] = leadPhases[min];
                                    leadPhases.RemoveAt(min);
                                    k++;
                                }
                            }
                            for (int i = 0; i < phases.Count; i++)
                                seq[r][prevBarrier + 1 + k + i] = phases[i];

                            b++;
                            phases.Clear();
                            leadPhases.Clear();
                            prevBarrier = c;
                        }
                    }
                }
            }
            catch (Exception ex)
            { ex.ToString();  }

            return new System.Web.UI.Pair(seq, barrier);
        }

        private void grid_ColumnHeaderMouseDoubleClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            // A double-click on the last column's header does nothing; any other header toggles
            // the barrier after its column.
            if (e.ColumnIndex == this.grid.Columns.Count - 1)
                return;
            addBarrier(e.ColumnIndex);
        }

        // returns true if the sequence and the alternate sequence hold different phases in the range, or if the location is not valid.
        public bool isSynchNeeded(int ringIdx, int bIdx1, int bIdx2)
        {
            // Values are compared as stored, sign included, and the scan stops at the first value
            // with no match on the other side. Sequence 3,4 against alternate 4,3 needs no synch,
            // while 3,4 against 4,5 does.
            if (ringIdx < 0 || ringIdx >= grid.Rows.Count ||
                bIdx1 < 0 || bIdx1 >= grid.Columns.Count ||
                bIdx2 < 0 || bIdx2 >= grid.Columns.Count)
                return true;
            bool notIn1_2 = true, notIn2_1 = true;
            for (int i = bIdx1; i <= bIdx2 && notIn1_2 && notIn2_1; i++)
            {
                notIn1_2 = false;
                for (int j = bIdx1; j <= bIdx2; j++)
                    if (vars.Cell[ringIdx, j] == ase.Vars.Cell[ringIdx, i])
                    {
                        notIn1_2 = true;
                        break;
                    }
                notIn2_1 = false;
                for (int j = bIdx1; j <= bIdx2; j++)
                    if (vars.Cell[ringIdx, i] == ase.Vars.Cell[ringIdx, j])
                    {
                        notIn2_1 = true;
                        break;
                    }
            }
            return (!notIn1_2 || !notIn2_1);
        }

        public void synchAseAndSeq(int ringIdx, int bIdx1, int bIdx2)
        {
            // Copies this ring's cells from bIdx1 to bIdx2 inclusive into the alternate editor,
            // storing the unsigned phase and the same display value. skipSeqSynch is raised around
            // each write so the alternate editor does not copy it back. Out-of-range arguments do
            // nothing.
            if (ringIdx < 0 || ringIdx >= grid.Rows.Count ||
                bIdx1 < 0 || bIdx1 >= grid.Columns.Count ||
                bIdx2 < 0 || bIdx2 >= grid.Columns.Count)
                return;
            for (int i = bIdx1; i <= bIdx2; i++)
            {
                ase.skipSeqSynch = true;
                ase.Vars.Cell[ringIdx, i] = Math.Abs(vars.Cell[ringIdx,i]);
                ase.Control.Rows[ringIdx].Cells[i].Value = grid.Rows[ringIdx].Cells[i].Value;
                ase.skipSeqSynch = false;
            }
        }

        /// <summary>
        /// Toggles the barrier after column index: an existing one is always removed, while a new
        /// one is added only while fewer than 7 are counted. Either way the diagram is rebuilt and
        /// warnings and errors are rechecked.
        /// </summary>
        public void addBarrier(int index)
        {
            if (grid.Columns[index].DividerWidth > colWidth) // remove a barrier
            {
                grid.Columns[index].DividerWidth = colWidth;
                barriers--;
                Barriers[index] = false;
                ase.SetBarriers(index, colWidth);
            }
            else if (barriers < 7)  // add a barrier
            {
                // left and right bound the group being split. left is the nearest barrier column
                // before index, or 0 if the search, which stops before column 0, finds none. right
                // is the nearest barrier column after index, or the column count if there is none.
                int left = 0;
                int right = grid.Columns.Count;
                for (int c = index + 1; c < grid.Columns.Count; c++)
                    if (grid.Columns[c].DividerWidth > colWidth)
                    {
                        right = c;
                        break;
                    }
                for (int c = index - 1; c > 0; c--)
                    if (grid.Columns[c].DividerWidth > colWidth)
                    {
                        left = c;
                        break;
                    }

                for (int r = 0; r < grid.Rows.Count; r++) // synchronize the barriers of the AltSeqEdit and SequenceEditor where possible
                    if (isSynchNeeded(r, left, index))
                    {
                        synchAseAndSeq(r, left, index);
                        synchAseAndSeq(r, index + 1, right);
                    }

                grid.Columns[index].DividerWidth = colWidth + 8;
                barriers++;
                Barriers[index] = true;
                ase.SetBarriers(index, grid.Columns[index].DividerWidth);
            }
            // The panel is resized only when it already has a height.
            UpdateRingBarrierDiagram(RB.PanelHeight > 0);

            string funcName = "Sequence::ToggleBarrier()";
            GUI.MessageContainer.WarningsList.CheckForAnyWarnings(funcName);
            GUI.MessageContainer.ErrorsList.CheckForAnyErrors(funcName);
        }

        /// <summary>
        /// Accepts an empty cell, or a string made only of the digits 0 to 9 naming a signal group
        /// whose phase index is 1 to 16. "07" parses as 7, while "-3" and "7a" are rejected. An
        /// out-of-range position or a missing diagram counts as invalid.
        /// </summary>
        private bool ValidateCell(int row, int col)
        {
            if (RB == null || RB.BasicNodeTable == null || row < 0 || row >= grid.Rows.Count ||
                col < 0 || col >= grid.Columns.Count)
                return false;
            if (grid.Rows[row].Cells[col].Value == null)
                return true;
            string input = grid.Rows[row].Cells[col].Value.ToString();
            if (input.Length == 0)
                return true;
            char[] inputArray = input.ToCharArray(0, input.Length);
            for (int i = 0; i < input.Length; i++)
            {
                if (inputArray[i] < '0' || inputArray[i] > '9')
                    return false;
            }
            int phase = RB.BasicNodeTable.GetPhaseIndexFromSignalGroupNumber(int.Parse(input));
            return (phase >= 1 && phase <= 16);
        }
        private void grid_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // Ignored while locked, which keeps programmatic grid writes from being handled again.
            if (locked)
                return;
            // An invalid entry is not simply cleared: the handler works out which phase the
            // diagram already holds at this position and puts it back.
            if (!ValidateCell(e.RowIndex, e.ColumnIndex) && e.RowIndex < grid.Rows.Count && e.RowIndex >= 0 &&
                e.ColumnIndex < grid.Columns.Count && e.ColumnIndex >= 0)
            {
                int barrier = 0;
                int index = 0;
                // index counts the filled cells before this column in the current barrier group,
                // with one extra step for a phase that RB reports as having a ped phase attached.
                // barrier counts the barrier columns passed, and index restarts at 0 after each.
                for (int c = 0; c < e.ColumnIndex; c++)
                {
                    if (grid.Rows[e.RowIndex].Cells[c].Value != null && grid.Rows[e.RowIndex].Cells[c].Value.ToString().Length > 0)
                    {
                        index++;
                        if (RB.NonPedPhaseWithPedPhaseAttached(e.RowIndex, barrier, index - 1)) /* Check to see if phase at cell has ped attached */
                            index++;
                    }
                    if (grid.Columns[c].DividerWidth > colWidth)
                    {
                        barrier++;
                        index = 0;
                    }
                }
                // Whatever RB returns for this ring, group and position is shown as its signal
                // group number when it is a phase from 1 to 16; anything else empties the cell.
                int val = RB.GetPhaseNumber(e.RowIndex, barrier, index);

                if (val > 0 && val < 17) // value is a valid signal group number
                {
                    grid.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = RB.BasicNodeTable.GetSignalGroupFromPhaseNumber(val);
                    vars.Cell[e.RowIndex, e.ColumnIndex] = val;
                }
                else // value is invalid
                {
                    grid.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = null;
                    vars.Cell[e.RowIndex, e.ColumnIndex] = 0;
                }
            }
            else // sequence cell exists and is valid, so find the value, make it negative if the column is a barrier, store it, and synchronize if necessary
            {
                int val = 0;
                if (e.ColumnIndex >= 0 && e.ColumnIndex < grid.Columns.Count && e.RowIndex >= 0 && e.RowIndex < grid.Rows.Count)
                {
                    getCell(e.RowIndex, e.ColumnIndex, ref val);

                    // In a barrier column the phase is stored negated: a signal group whose phase
                    // index is 4 is stored as -4, and an unknown number becomes 0.
                    if (grid.Columns[e.ColumnIndex].DividerWidth > colWidth) // column is a barrier
                    {
                        int p = RB.BasicNodeTable.GetPhaseIndexFromSignalGroupNumber(val);
                        if (p < 0)
                            p = 0;
                        val = p * -1;
                    }

                    // The old phase is kept, unsigned, so its copy can be found in the alternate
                    // editor.
                    int currVal = Math.Abs(vars.Cell[e.RowIndex, e.ColumnIndex]);
                    vars.Cell[e.RowIndex, e.ColumnIndex] = val;

                    /* sync the AltSeqEdit and Seq table values if they don't conflict */
                    if (!skipASESynch)
                    {
                        // Emptying a cell here clears the first cell in the same ring of the
                        // alternate editor that held the old phase.
                        if (val == 0) // the value is 0 if we empty the cell
                        {
                            for (int c = 0; c < ase.Control.ColumnCount; c++)
                                if (ase.Vars.Cell[e.RowIndex, c] == currVal)
                                {
                                    ase.skipSeqSynch = true;
                                    ase.SetSG(c, e.RowIndex, "");
                                    ase.skipSeqSynch = false;
                                    break;
                                }
                        }
                        else
                        {
                            // The first cell anywhere in the alternate editor already holding the
                            // new phase is cleared first, so the phase does not appear twice
                            // there.
                            for (int r = 0; r < ase.Control.RowCount; r++) // remove duplicates if we changed a cell
                                for (int c = 0; c < ase.Control.ColumnCount; c++)
                                    if (ase.Vars.Cell[r, c] == Math.Abs(val))
                                    {
                                        ase.skipSeqSynch = true;
                                        ase.SetSG(c, r, "");
                                        ase.skipSeqSynch = false;
                                        r = ase.Control.RowCount; // to break out of the outer loop
                                        break;
                                    }

                            // A replaced value overwrites the alternate cell that held the old
                            // phase. A newly filled cell goes into the column the alternate vars
                            // report as next available, if there is one.
                            if (currVal != 0) // we changed an existing value
                            {
                                for (int c = 0; c < ase.Control.ColumnCount; c++)
                                    if (ase.Vars.Cell[e.RowIndex, c] == currVal) // we matched with the old value
                                    {
                                        ase.SetSG(c, e.RowIndex, RB.BasicNodeTable.GetSignalGroupFromPhaseNumber(Math.Abs(val)) + "");
                                        break;
                                    }
                            }
                            else // we filled an empty cell
                            {
                                int nextAvailableCell = ase.Vars.FindNextAvailableColumnIndex(e.ColumnIndex, e.RowIndex);
                                if (nextAvailableCell >= 0)
                                {
                                    ase.skipSeqSynch = true;
                                    ase.SetSG(nextAvailableCell, e.RowIndex, RB.BasicNodeTable.GetSignalGroupFromPhaseNumber(Math.Abs(val)) + "");
                                    ase.skipSeqSynch = false;
                                }
                            }
                        }
                    }
                }
            }
            // The rebuild also removes duplicates in favour of this cell. Empty columns in the
            // alternate editor are then aligned, GUI.recalcForceOffs runs, and messages are
            // rechecked under this cell's name.
            UpdateRingBarrierDiagram(RB.PanelHeight > 0,e.RowIndex,e.ColumnIndex);
            ase.AlignEmptyColumns(e.RowIndex, vars);

            GUI.recalcForceOffs();

            string funcName = "Sequence::CellValueChanged(" + e.RowIndex + ", " + e.ColumnIndex + ")";
            GUI.MessageContainer.WarningsList.CheckForAnyWarnings(funcName);
            GUI.MessageContainer.ErrorsList.CheckForAnyErrors(funcName);
        }

        /// <summary>
        /// Relabels every cell showing the signal group number currently held for phase slot index
        /// % 16 with SG, or blanks it when SG is 0 or less; cells already equal to SG are left
        /// alone. The diagram is then rebuilt without duplicate removal.
        /// </summary>
        public override void updateSG(int index, int SG)
        {
            int val = 0;
            int oldSG = RB.BasicNodeTable.SigGrNum[index % 16];
            // Locked, so the renamed cells are not checked against Basic before it holds the new
            // number; the phases stored in vars stay as they are.
            Lock();
            for (int r = 0; r < grid.Rows.Count; r++)
                for (int c = 0; c < grid.Rows[r].Cells.Count; c++)
                {
                    getCell(r, c, ref val);
                    if (val != 0 && val == oldSG && val != SG)
                    {
                        if (SG <= 0)
                            grid.Rows[r].Cells[c].Value = null;
                        else
                            grid.Rows[r].Cells[c].Value = SG;
                    }
                }
            UnLock();
            UpdateRingBarrierDiagram(RB.PanelHeight > 0);
        }

        /// <summary>
        /// When no table is current, this one becomes current and runs its focus handling; when
        /// another table is current, that table is asked to update its grid. Entering while this
        /// table is already current does nothing, and the finally block still unlocks. Any
        /// exception is swallowed.
        /// </summary>
        private void grid_CellEnter(object sender, DataGridViewCellEventArgs e)
        {
            if (locked)
                return;
            try
            {
                Lock();
                if (GUI.CurrentTable == null)
                {
                    GUI.CurrentTable = this;
                    grid_OnGotFocus(sender, new EventArgs());
                }
                else if (GUI.CurrentTable == this) return;
                else
                    GUI.CurrentTable.updateGrid(sender, new EventArgs());
            }
            catch { }
            finally
            {
                UnLock();
            }
        }

        /// <summary>
        /// Finds the first cell, scanning rings top down and columns left to right, whose grid
        /// value equals sgNum, and returns its ring and barrier group. b counts the barrier columns
        /// passed in that ring. With no match it returns false and leaves both refs unchanged.
        /// </summary>
        public bool getRingBarrierPos(int sgNum, ref int ringPos, ref int barrierPos)
        {
            for (int r = 0; r < grid.Rows.Count; r++)
            {
                int b = 0;
                for (int c = 0; c < grid.Rows[r].Cells.Count; c++)
                {
                    int val = 0;
                    getCell(r, c, ref val);
                    if (val == sgNum)
                    {
                        ringPos = r;
                        barrierPos = b;
                        return true;
                    }
                    if (grid.Columns[c].DividerWidth > colWidth)
                        b++;
                }
            }
            return false;
        }

        /* Returns true iff: barrier is empty or if the coordinated phase is in barrier */
        public bool ringBarrierHasCoordinatedPhase(int ringPos, int barPos, int curPatternIdx)
        {
            bool barrierHasPhase = false;
            // Columns are walked while counting barrier columns, so only cells in group barPos are
            // examined. With barriers after columns 3 and 7, barPos 1 covers columns 4 to 7, and
            // the loop ends once the count passes barPos.
            for (int c = 0, phaseInBarrier = 0; c < grid.Rows[ringPos].Cells.Count && phaseInBarrier <= barPos; c++)
            {
                if (phaseInBarrier == barPos)
                {
                    int val = -1;
                    getCell(ringPos, c, ref val);
                    // The Basic table's phase index is 1-based, so 1 is subtracted to index the
                    // pattern's Coordinated flags; an unknown number gives a negative result and
                    // is skipped.
                    int phase = rbc.BasicTable.GetPhaseIndexFromSignalGroupNumber(val) - 1;
                    if (phase >= 0)
                    {
                        barrierHasPhase = true;
                        if (rbc.GetPattern(curPatternIdx).Coordinated[phase])
                            return true;
                    }
                }
                if (grid.Columns[c].DividerWidth > colWidth)
                    phaseInBarrier++;
            }
            // Reached only when no coordinated phase was found: true if the group held no phase at
            // all, false otherwise.
            return !barrierHasPhase;
        }

        /* Returns true iff barrier is empty */
        public bool ringBarrierIsEmpty(int ringPos, int barPos)
        {
            // Same walk as ringBarrierHasCoordinatedPhase; the first known phase in the group
            // gives false.
            for (int c = 0, phaseInBarrier = 0; c < grid.Rows[ringPos].Cells.Count && phaseInBarrier <= barPos; c++)
            {
                if (phaseInBarrier == barPos)
                {
                    int val = -1;
                    getCell(ringPos, c, ref val);
                    if (rbc.BasicTable.GetPhaseIndexFromSignalGroupNumber(val) - 1 >= 0)
                        return false;
                }
                if (grid.Columns[c].DividerWidth > colWidth)
                    phaseInBarrier++;
            }
            return true;
        }

        public override string GetStoredValueAsString(int row, int col, bool ver)
        {
            // ver picks the live vars (true) or the backup (false). The raw stored value, sign
            // included, is converted.
            VarsSequence v = ver ? this.vars : this.bVars;
            return ConvertValToString(v.Cell[row, col]);
        }

        public int getBarrier(int sgNum)
        {
            // getBarrier and getRing both return -1 when sgNum is not in the grid, because the
            // refs start at -1 and a failed search leaves them untouched.
            int barPos = -1;
            int ringPos = -1;
            getRingBarrierPos(sgNum, ref ringPos, ref barPos);
            return barPos;
        }
        public int getRing(int sgNum)
        {
            int barPos = -1;
            int ringPos = -1;
            getRingBarrierPos(sgNum, ref ringPos, ref barPos);
            return ringPos;
        }

        public void SynchBarrierColWidths()
        {
            // Sets each divider from vars.Barriers, using colWidth + 8 for a barrier column, and
            // stops at the shorter of the array and the column list.
            for(int i = 0; i < Barriers.Length && i < grid.Columns.Count; i++)
                grid.Columns[i].DividerWidth = Barriers[i] ? colWidth + 8 : colWidth;
        }
    }
}
