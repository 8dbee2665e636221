/*
 * Lays out a ring-and-barrier timing diagram on a panel: rings are horizontal bands stacked from
 * the top, barriers split the x axis into columns, and each ring/barrier cell holds an ordered
 * list of phases in phaseMap. Phase widths come from each phase's max green time times
 * CycleFactor; Refresh resizes them and calls Move, which pushes later phases and, through
 * Move(Barrier), later barriers to the right. Rings and barriers have to exist before AddPhase,
 * since it returns silently when the cell's key is missing. Scrolling shifts every x coordinate
 * through MoveAll, so positions and barrierEnd are on-screen values with the scroll offset already
 * applied.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace RenreTor
{
    public class RingBarrier
    {
        #region private
        private List<Barrier> barrierList = new List<Barrier>();
        private List<Ring> ringList = new List<Ring>();

        /// <summary>
        /// Keyed "Ring{r}:Barrier{b}" by ring and barrier number. Within a list, a pedestrian phase
        /// sits right after its vehicle phase with the same PhaseNumber and start x, and the pair
        /// takes the width of the longer one; AddPhase passes each phase's list index to its
        /// constructor and Move looks phases up by PhaseID.
        /// </summary>
        private Dictionary<string, List<simplePhase>> phaseMap = new Dictionary<string, List<simplePhase>>();

        private Panel diagramPanel;
        private BasicNodeTable mBasic;
        private AdvancedNodeTable mAdv;
        private PatternNodeTable mPatt;
        private SequenceNodeTable mSeq;

        private int cycle;
        /// <summary>
        /// Pixels per time unit when a pattern with a cycle length is set: TimeDiagramWidth /
        /// cycle, e.g. 800 / 100 = 8.0.
        /// </summary>
        private double cycleFactor1;
        /// <summary>
        /// Scale used when there is no pattern or the cycle is 0; FitDiagramToScreen rescales it.
        /// </summary>
        private double cycleFactor2 = 4.0;

        private int numBarriers;
        private int numRings;
        private int numPhases;
        /// <summary>
        /// End x of the last barrier in on-screen coordinates, so the full content width is this
        /// plus the scroll value.
        /// </summary>
        private int barrierEnd;
        /// <summary>
        /// Scroll value already applied through MoveAll; the value-changed handler moves the
        /// diagram by the difference from it.
        /// </summary>
        private int oldOffset;

        private bool maxed;

        private int ringHeight = 50;
        private int pedHeight = 15;

        private ScrollBar diagramScrollBar;

        private ContextMenuStrip cMenu;
        private ToolStripMenuItem cMenuItem;
        #endregion

        #region properties
        public CheckBox locked;

        public BasicNodeTable BasicNodeTable
        {
            get
            {
                return mBasic;
            }
        }

        public AdvancedNodeTable Advanced
        {
            get
            {
                return mAdv;
            }
        }

        public PatternNodeTable PatternNodeTable
        {
            get
            {
                return mPatt;
            }
            set
            {
                mPatt = value;
            }
        }

        public SequenceNodeTable Sequence
        {
            get
            {
                return mSeq;
            }
            set
            {
                mSeq = value;
            }
        }

        public int PanelHeight
        {
            get
            {
                return diagramPanel.Height;
            }
            set
            {
                updateSizeFromWithin = true;
                diagramPanel.Height = value;
            }
        }

        public int RingHeight
        {
            get
            {
                return ringHeight;
            }
        }

        public int PedHeight
        {
            get
            {
                return pedHeight;
            }
        }

        public List<Ring> RingList
        {
            get
            {
                return ringList;
            }
        }

        public List<Barrier> BarrierList
        {
            get
            {
                return barrierList;
            }
        }

        public Dictionary<string, List<simplePhase>> PhaseMap
        {
            get
            {
                return phaseMap;
            }
        }

        /// <summary>
        /// Height to keep clear at the panel's bottom: the lock box plus 4 px, or the scroll bar's
        /// height when the bar is visible and taller.
        /// </summary>
        public int BasePadding
        {
            get
            {
                if (!diagramScrollBar.Visible) { return locked.Height + 4; }
                if (diagramScrollBar.Height > locked.Height + 4) { return diagramScrollBar.Height; }
                return locked.Height + 4;
            }
        }

        public int LastBarrierEnd
        {
            get
            {
                return barrierEnd;
            }
        }

        public bool BarriersMaxed
        {
            get
            {
                return maxed;
            }
        }

        public bool updateSizeFromWithin;

        public int TimeDiagramWidth
        {
            get
            {
                return diagramPanel.Width;
            }
        }

        public int CycleLength
        {
            get
            {
                return cycle;
            }
            set
            {
                // Negative lengths are ignored; with no pattern or a zero cycle the value is
                // stored, but cycleFactor1 keeps its last value.
                if (value < 0) { return; }
                cycle = value;
                if (value <= 0 || mPatt == null) { return; }
                cycleFactor1 = (double)TimeDiagramWidth / (double)cycle;
            }
        }

        public double CycleFactor
        {
            get
            {
                // With no pattern or a zero cycle the fallback scale applies, so phases still get
                // widths to draw.
                if (cycle == 0 || mPatt == null) { return cycleFactor2; }
                else if (cycle > 0 && mPatt != null) { return cycleFactor1; }
                return 0;
            }
        }

        public bool IsLocked
        {
            get
            {
                return locked.Checked;
            }
        }

        public int ScrollBarValue
        {
            get
            {
                return diagramScrollBar.Value;
            }
            set
            {
                // Clamped because the scroll bar rejects values outside Minimum to Maximum; a
                // changed value raises ValueChanged, which shifts the whole diagram through
                // MoveAll.
                if (value < diagramScrollBar.Minimum) { diagramScrollBar.Value = diagramScrollBar.Minimum; }
                else if (value > diagramScrollBar.Maximum) { diagramScrollBar.Value = diagramScrollBar.Maximum; }
                else { diagramScrollBar.Value = value; }
            }
        }

        public int ScrollBarMax
        {
            get
            {
                return diagramScrollBar.Maximum;
            }
            set
            {
                diagramScrollBar.Maximum = value;
            }
        }

        public int ScrollBarLargeChange
        {
            get
            {
                return diagramScrollBar.LargeChange;
            }
            set
            {
                diagramScrollBar.LargeChange = value;
            }
        }

        public bool ScrollBarVisibility
        {
            get
            {
                return diagramScrollBar.Visible;
            }
            set
            {
                diagramScrollBar.Visible = value;
                // Mono leaves a hidden anchored control where it was when the panel is resized, so
                // the bar is put back along the panel's bottom when shown.
                if (value) { diagramScrollBar.SetBounds(0, diagramPanel.Height - diagramScrollBar.Height, diagramPanel.Width - (locked.Width + 10), diagramScrollBar.Height); }
            }
        }
        #endregion

        /// <summary>
        /// Adds a lock box, a horizontal scroll bar and a "Resize to fit screen" menu to the panel;
        /// b and its GUI must be set, since the help wiring dereferences them. The sequence table
        /// starts out null.
        /// </summary>
        public RingBarrier(Panel p, BasicNodeTable b, AdvancedNodeTable adv, PatternNodeTable patt)
        {
            diagramPanel = p;
            mBasic = b;
            mAdv = adv;
            mPatt = patt;
            mSeq = null;
            locked = new CheckBox();
            locked.Text = "Lock Diagram";
            // The lock box sits in the bottom-right corner and the scroll bar fills the rest of
            // the bottom edge, leaving the box's width plus 10 px.
            locked.Location = new Point(diagramPanel.Width - locked.Width, diagramPanel.Height - locked.Height);
            locked.Anchor = (AnchorStyles.Bottom | AnchorStyles.Right);
            locked.Checked = false;
            
            //create help link from timing diagram lock button to appropriate help chapter
            b.GUI.helpProvider1.SetHelpKeyword(locked, "Lock Diagram");
            b.GUI.helpProvider1.SetHelpNavigator(locked, HelpNavigator.KeywordIndex);

            diagramScrollBar = new HScrollBar();
            diagramScrollBar.Size = new Size(diagramPanel.Width - (locked.Width + 10), 20);
            diagramScrollBar.Location = new Point(0, diagramPanel.Height - diagramScrollBar.Height);
            diagramScrollBar.Anchor = (AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
            // One page of scrolling equals the visible width.
            diagramScrollBar.LargeChange = diagramPanel.Width;
            diagramScrollBar.SmallChange = 4;
            diagramScrollBar.Visible = false;
            diagramScrollBar.ValueChanged += new EventHandler(diagramScrollBar_ValueChanged);

            cMenu = new ContextMenuStrip();
            cMenuItem = new ToolStripMenuItem();
            cMenu.SuspendLayout();
            cMenu.Items.AddRange(new ToolStripItem[] { cMenuItem });
            cMenu.Name = "cMenu";
            cMenu.Size = new Size(178, 48);
            cMenuItem.Name = "cMenuItem";
            cMenuItem.Size = new Size(177, 22);
            cMenuItem.Text = "Resize to fit screen";
            cMenuItem.Click += new EventHandler(cMenuItem_Click);
            cMenu.ResumeLayout(false);

            p.Controls.Add(locked);
            p.Controls.Add(diagramScrollBar);
            p.ContextMenuStrip = cMenu;
        }

        public void Refresh(bool withFullPhaseRefresh)
        {
            diagramPanel.SuspendLayout();
            // Recomputing the cycle from the pattern (0 without one) first keeps CycleFactor
            // current before any width is derived.
            CycleLength = (mPatt == null ? 0 : mPatt.Globals.cyLen);

            foreach (KeyValuePair<string, List<simplePhase>> kv in phaseMap)
            {
                if (kv.Value.Count > 0)
                    foreach (simplePhase p in kv.Value)
                    {
                        // The new width is the scaled max green, truncated; its change from the
                        // old width goes to Move so later phases and barriers shift. E.g. max
                        // green 25 at factor 4 gives 100 px, and an old width of 80 means a move
                        // of 20.
                        double maxGr = p.GetMaxGreen(PatternNodeTable) * CycleFactor;
                        int move = (int)maxGr - p.Splits;
                        p.Splits = (int)maxGr;
                        Move(p, move);

                        // Pedestrian phases take the PedHeight strip at the ring's bottom: with a
                        // ring starting at 50, y = 50 + (50 - 15) = 85. Timing arrays are indexed
                        // by PhaseNumber - 1, so phase numbers must start at 1.
                        if (p.IsPedPhase)
                        {
                            p.PreGreenTime = (int)(Advanced.DelayWalk[p.PhaseNumber - 1] * CycleFactor);
                            p.AmberTime = (int)(BasicNodeTable.PedClr[p.PhaseNumber - 1] * CycleFactor);
                            p.RedTime = 0;
                            p.SetLocation(p.StartLocation, p.Ring.StartLocation + (RingHeight - PedHeight));
                        }
                        else
                        {
                            p.PreGreenTime = 0;
                            p.AmberTime = (int)(BasicNodeTable.Yellow[p.PhaseNumber - 1] * CycleFactor);
                            p.RedTime = (int)(BasicNodeTable.RedClr[p.PhaseNumber - 1] * CycleFactor);
                            p.SetLocation(p.StartLocation, p.Ring.StartLocation);
                        }
                        if (withFullPhaseRefresh)
                            p.RequestTextUpdate();
                    }
            }
            // LastBarrierEnd is on-screen, so adding the scroll value gives the full content
            // width; if that exceeds the view, the range grows and the bar appears.
            if (LastBarrierEnd + ScrollBarValue > TimeDiagramWidth)
            {
                ScrollBarMax = LastBarrierEnd + ScrollBarValue;
                ScrollBarVisibility = true;
            }
            // Content ends inside the view while scrolled, so scroll back by the gap, at most the
            // current value. E.g. width 800, end 600, value 150: the move of 200 is capped to 150,
            // the value becomes 0, ValueChanged shifts everything right so the end becomes 750,
            // the maximum is set to 750 and the bar hides.
            if (LastBarrierEnd < TimeDiagramWidth && ScrollBarValue > 0)
            {
                int move = TimeDiagramWidth - LastBarrierEnd;
                if (move > ScrollBarValue) { move = ScrollBarValue; }
                ScrollBarValue -= move;
                ScrollBarMax = LastBarrierEnd + ScrollBarValue;
                if (ScrollBarMax <= TimeDiagramWidth)
                    ScrollBarVisibility = false;
            }
            // Range larger than the content, the part scrolled off included, means nothing is
            // hidden, so the scroll is reset and the bar hidden.
            if (ScrollBarMax > LastBarrierEnd + ScrollBarValue)
            {
                ScrollBarMax = LastBarrierEnd;
                ScrollBarValue = 0;
                ScrollBarVisibility = false;
            }
            diagramPanel.ResumeLayout();
            diagramPanel.Invalidate();
        }

        public void RequestRepaint()
        {
            diagramPanel.Invalidate();
        }

        /// <summary>
        /// Returns -1 when the cell is missing or idx is past its last phase.
        /// </summary>
        public int GetPhaseNumber(int ring, int barrier, int idx)
        {
            string key = ("Ring" + ring + ":Barrier" + barrier);

            if (!phaseMap.ContainsKey(key) || phaseMap[key].Count <= idx) { return -1; }

            return phaseMap[key][idx].PhaseNumber;
        }

        /// <summary>
        /// True only when the phase at idx is a vehicle phase and the next entry is a pedestrian
        /// phase, so the two share one slot.
        /// </summary>
        public bool NonPedPhaseWithPedPhaseAttached(int ring, int barrier, int idx)
        {
            string key = ("Ring" + ring + ":Barrier" + barrier);

            if (!phaseMap.ContainsKey(key) || phaseMap[key].Count <= idx + 1 || phaseMap[key][idx].IsPedPhase) { return false; }

            return phaseMap[key][idx + 1].IsPedPhase;
        }

        /// <summary>
        /// Appends phase pNum to the cell of ring and barrier, plus a pedestrian phase for pNum
        /// when pedNum is positive. ring and barrier are used directly as list indexes, which holds
        /// because numbers match list positions.
        /// </summary>
        public void AddPhase(int ring, int barrier, int pNum, int pedNum)
        {
            string key = ("Ring" + ring + ":Barrier" + barrier);

            if (!phaseMap.ContainsKey(key)) { return; }

            int toAdd = 0;
            Barrier b = barrierList[barrier];
            Ring r = ringList[ring];

            numPhases++;
            if (phaseMap[key].Count > 0)
            {
                // The new phase starts after the last slot: at the last phase's end or, when the
                // last entry is a pedestrian phase paired with the one before, after the longer of
                // the two. E.g. a pair starting at 100 with widths 40 and 60 gives a start of 160.
                if (phaseMap[key].Count == 1 || !phaseMap[key][phaseMap[key].Count - 1].IsPedPhase)
                {
                    toAdd = phaseMap[key][phaseMap[key].Count - 1].EndLocation;
                }
                else
                {
                    int pp = phaseMap[key][phaseMap[key].Count - 1].Splits;
                    int np = phaseMap[key][phaseMap[key].Count - 2].Splits;
                    toAdd = phaseMap[key][phaseMap[key].Count - 1].StartLocation + (pp > np ? pp : np);
                }
            }
            phaseMap[key].Add(new simplePhase(r, b, this, toAdd, phaseMap[key].Count, pNum, false));
            phaseMap[key][phaseMap[key].Count - 1].add(diagramPanel);
            // For a barrier's first phase, a barrier wider than its longest ring shrinks to fit
            // (maxLen negative), pulling later barriers left.
            if (phaseMap[key].Count == 1)
            {
                int maxLen = GetHighestPhasesLengthOfBarrier(b) - (b.EndLocationX - b.StartLocationX);
                if (maxLen < 0) { Move(b, maxLen); }
            }

            if (pedNum > 0)
            {
                numPhases++;
                // The pedestrian phase gets the same start and PhaseNumber as its vehicle phase,
                // forming a pair.
                phaseMap[key].Add(new simplePhase(r, b, this, toAdd, phaseMap[key].Count, pNum, true));
                phaseMap[key][phaseMap[key].Count - 1].add(diagramPanel);
            }

            // Sizes the new phases from their max green times.
            Refresh(false);
        }

        public void AddRing()
        {
            // Rings stack downward, each starting where the previous ends, so with RingHeight 50
            // the third ring spans 100 to 150. An empty cell is created for every existing
            // barrier.
            if (numRings == 0)
            {
                ringList.Add(new Ring(0, RingHeight, numRings, this));
            }
            else
            {
                ringList.Add(new Ring(ringList[numRings - 1].EndLocation, ringList[numRings - 1].EndLocation + RingHeight, numRings, this));
            }
            foreach (Barrier b in barrierList)
            {
                phaseMap.Add("Ring" + numRings + ":Barrier" + b.Number, new List<simplePhase>());
            }
            numRings++;
            Refresh(false);
        }

        public Barrier AddBarrier()
        {
            int mv = 0;
            // When scrolled, the first barrier starts at -ScrollBarValue so it lines up with
            // content already shifted left.
            if (ScrollBarVisibility) { mv = -ScrollBarValue; }
            Barrier b;
            if (numBarriers == 0)
            {
                b = new Barrier(mv, 0, 0, numBarriers, this);
                b.SynchYEndLocation();
            }
            else
            {
                // Later barriers start and end at the previous barrier's end, zero-width until
                // phases widen them.
                b = new Barrier(barrierList[numBarriers - 1].EndLocationX, barrierList[numBarriers - 1].EndLocationX,
                    barrierList[numBarriers - 1].EndLocationY, numBarriers, this);
            }
            barrierList.Add(b);
            // numBarriers still holds the count before this barrier, so it is the new barrier's
            // index and number.
            barrierEnd = barrierList[numBarriers].EndLocationX;
            foreach (Ring r in ringList)
            {
                phaseMap.Add("Ring" + r.Number + ":Barrier" + numBarriers, new List<simplePhase>());
            }
            numBarriers++;
            Refresh(false);
            return b;
        }

        /// <summary>
        /// Later barriers move down one number, keys included, so each barrier's Number stays its
        /// index in barrierList.
        /// </summary>
        public void RemoveBarrier(int barNumber)
        {
            foreach (Ring r in ringList)
            {
                // The removed barrier's cells go first, so the re-keying below can Add into those
                // freed keys without a duplicate-key exception.
                phaseMap.Remove("Ring" + r.Number + ":Barrier" + barNumber);
            }

            foreach (Barrier b in barrierList)
            {
                if (b.Number == barNumber)
                {
                    barrierList.Remove(b);
                    break;
                }
            }
            for (int i = barNumber; i < barrierList.Count; i++)
            {
                foreach (Ring r in ringList)
                {
                    // Each later cell moves down one key: removing barrier 1 of 3 turns
                    // Ring0:Barrier2 into Ring0:Barrier1. The barrier objects stay the same; only
                    // Number changes.
                    phaseMap.Add("Ring" + r.Number + ":Barrier" + i, phaseMap["Ring" + r.Number + ":Barrier" + (i + 1)]);
                    phaseMap.Remove("Ring" + r.Number + ":Barrier" + (i + 1));
                }
                barrierList[i].Number = i;
            }

            numBarriers -= 1;
            Refresh(false);
        }

        /// <summary>
        /// Width one ring needs in a barrier: the sum of phase widths, with a vehicle/pedestrian
        /// pair counted once at the longer width. E.g. widths 30, ped 45, 20 give 45 + 20 = 65.
        /// Returns 0 for a missing cell.
        /// </summary>
        public int GetPhaseCollectionLength(Barrier b, Ring r)
        {
            int total = 0;
            string key = "Ring" + r.Number + ":Barrier" + b.Number;
            if (!phaseMap.ContainsKey(key)) { return total; }

            for (int i = 0; i < phaseMap[key].Count; i++)
            {
                if (i < phaseMap[key].Count - 1)
                {
                    if (phaseMap[key][i + 1].IsPedPhase)
                    {
                        int a = phaseMap[key][i].Splits;
                        int c = phaseMap[key][i + 1].Splits;
                        total += (a > c ? a : c);
                        i++;
                    }
                    else
                    {
                        total += phaseMap[key][i].Splits;
                    }
                }
                else { total += phaseMap[key][i].Splits; }
            }

            return total;
        }

        /// <summary>
        /// Same sum in unscaled max green time from curPattern, or from this diagram's pattern when
        /// curPattern is null; each value is truncated to int before adding.
        /// </summary>
        public int GetPhaseCollectionLengthTime(Barrier b, Ring r, PatternNodeTable curPattern)
        {
            PatternNodeTable patt = (curPattern == null ? PatternNodeTable : curPattern);
            int total = 0;
            string key = "Ring" + r.Number + ":Barrier" + b.Number;
            if (!phaseMap.ContainsKey(key)) { return total; }

            for (int i = 0; i < phaseMap[key].Count; i++)
            {
                if (i < phaseMap[key].Count - 1)
                {
                    if (phaseMap[key][i + 1].IsPedPhase)
                    {
                        int a = (int)phaseMap[key][i].GetMaxGreen(patt);
                        int c = (int)phaseMap[key][i + 1].GetMaxGreen(patt);
                        total += (a > c ? a : c);
                        i++;
                    }
                    else
                    {
                        total += (int)phaseMap[key][i].GetMaxGreen(patt);
                    }
                }
                else { total += (int)phaseMap[key][i].GetMaxGreen(patt); }
            }

            return total;
        }

        /// <summary>
        /// The longest ring sets the width a barrier needs; 0 with no rings.
        /// </summary>
        public int GetHighestPhasesLengthOfBarrier(Barrier b)
        {
            int max = 0;
            foreach (Ring r in ringList)
            {
                int len = GetPhaseCollectionLength(b, r);
                if (len > max) { max = len; }
            }
            return max;
        }

        public int GetHighestPhasesLengthOfBarrierTime(Barrier b, PatternNodeTable curPattern)
        {
            int max = 0;
            foreach (Ring r in ringList)
            {
                int len = GetPhaseCollectionLengthTime(b, r, curPattern);
                if (len > max) { max = len; }
            }
            return max;
        }

        /// <summary>
        /// Sum over barriers of each barrier's longest ring, in time units.
        /// </summary>
        public int GetTotalPhaseLength(PatternNodeTable curPattern)
        {
            PatternNodeTable patt = (curPattern == null ? PatternNodeTable : curPattern);
            int total = 0;
            foreach (Barrier b in barrierList)
            {
                total += GetHighestPhasesLengthOfBarrierTime(b, patt);
            }
            return total;
        }

        /// <summary>
        /// Moves all phases and bars 
        /// </summary>
        public void MoveAll(int amount)
        {
            // Used for scrolling: every barrier moves both ends, and its phases, by amount.
            // Matching on the ":Barrier" + number suffix keeps Barrier1 from matching Barrier11.
            foreach (Barrier b in barrierList)
            {
                b.StartLocationX += amount;
                b.EndLocationX += amount;
                foreach (KeyValuePair<string, List<simplePhase>> kv in phaseMap)
                {
                    if (kv.Key.EndsWith(":Barrier" + b.Number))
                    {
                        foreach (simplePhase p in kv.Value)
                        {
                            p.MoveLocation(amount);
                        }
                    }
                }
            }
            // With no barriers, barrierEnd is left as it is.
            if (barrierList.Count <= 0) { return; }
            barrierEnd = barrierList[barrierList.Count - 1].EndLocationX;
        }

        /// <summary>
        /// Realigns the phases after p in its cell to p's current width, then stretches or shrinks
        /// p's barrier to fit. p's PhaseID must be its index in the cell.
        /// </summary>
        public void Move(simplePhase p, int amount)
        {
            string key = "Ring" + p.Ring.Number + ":Barrier" + p.Barrier.Number;

            if (!phaseMap.ContainsKey(key)) { return; }

            int diff = 0;
            int adjust = 0;

            int use;
            // End of p's slot: a pedestrian phase ends its pair at the longer of itself and the
            // vehicle phase before it. A vehicle phase followed by its pedestrian phase does the
            // same, and adjust skips the partner so the phase after the pair is compared.
            if (p.IsPedPhase && p.PhaseID > 0)
            {
                int pp = phaseMap[key][p.PhaseID - 1].Splits;
                int np = p.Splits;
                use = (pp > np ? pp : np) + phaseMap[key][p.PhaseID].StartLocation;
                adjust = 0;
            }
            else if (phaseMap[key].Count > (p.PhaseID + 1) && phaseMap[key][p.PhaseID + 1].IsPedPhase)
            {
                int pp = p.Splits;
                int np = phaseMap[key][p.PhaseID + 1].Splits;
                use = (pp > np ? pp : np) + phaseMap[key][p.PhaseID].StartLocation;
                adjust = 1;
            }
            else
                use = p.Splits + phaseMap[key][p.PhaseID].StartLocation;

            // diff is how far the next phase must move to start at that end. E.g. p starts at 100
            // with width 50 and the next phase starts at 140: diff is 10.
            if (phaseMap[key].Count > p.PhaseID + 1 + adjust)
            {
                diff = use - phaseMap[key][p.PhaseID + 1 + adjust].StartLocation;
            }
            for (int i = p.PhaseID + 1; i < phaseMap[key].Count; i++)
            {
                // The partner of a pair shares PhaseNumber and start, so it is not moved.
                if (phaseMap[key][i].PhaseNumber != p.PhaseNumber)
                    phaseMap[key][i].MoveLocation(diff);
            }

            // The cell's end is the last phase's end, or the longer of a final pair; if it passes
            // the barrier's end, the barrier grows by the overflow.
            int end = phaseMap[key][phaseMap[key].Count - 1].EndLocation;
            int endPh = end;
            if (phaseMap[key][phaseMap[key].Count - 1].IsPedPhase && phaseMap[key].Count > 1) { endPh = phaseMap[key][phaseMap[key].Count - 2].EndLocation; }
            int diffBar = (end > endPh ? end : endPh) - p.Barrier.EndLocationX;
            if (diffBar > 0) { Move(p.Barrier, diffBar); }
            // Then a barrier wider than its longest ring shrinks: width 200 and a longest ring of
            // 170 give -30, pulling it and the later barriers 30 px left.
            int maxLen = GetHighestPhasesLengthOfBarrier(p.Barrier) - (p.Barrier.EndLocationX - p.Barrier.StartLocationX);
            if (maxLen >= 0) { return; }
            Move(p.Barrier, maxLen);
        }

        /// <summary>
        /// Moves b's end by amount, and both ends of every later barrier along with those barriers'
        /// phases, so b's own start and phases stay put. E.g. for barrier 0 of 3 and amount 20,
        /// barrier 0 widens by 20 and barriers 1 and 2 with their phases shift 20. b.Number must
        /// equal its list index.
        /// </summary>
        public void Move(Barrier b, int amount)
        {
            int idx = b.Number;
            for (int i = idx; i < barrierList.Count; i++)
            {
                if (i != idx) { barrierList[i].StartLocationX += amount; }
                barrierList[i].EndLocationX += amount;
                foreach (KeyValuePair<string, List<simplePhase>> kv in phaseMap)
                {
                    // Phases of barrier i+1 move with barrier i's end.
                    if (kv.Key.EndsWith(":Barrier" + (i + 1)))
                    {
                        foreach (simplePhase p in kv.Value)
                        {
                            p.MoveLocation(amount);
                        }
                    }
                }
            }
            barrierEnd = barrierList[barrierList.Count - 1].EndLocationX;
        }

        /// <summary>
        /// Barriers are drawn after rings so their lines lie on top.
        /// </summary>
        public void DrawAll(Graphics g)
        {
            foreach (Ring r in ringList)
            {
                r.Draw(diagramPanel, g);
            }
            foreach (Barrier b in barrierList)
            {
                b.Draw(diagramPanel, g);
            }
        }

        /// <summary>
        /// Width is the on-screen end of the last barrier; height is the stacked ring bands.
        /// </summary>
        public Size GetContentSize()
        {
            return new Size { Width = LastBarrierEnd, Height = RingHeight * numRings };
        }

        /// <summary>
        /// Draws phases first, then 2-pixel blue lines over them for each ring's top and bottom and
        /// for the bitmap's bottom and right edges, and a 3-pixel line around each barrier's start.
        /// The checks skip ring and barrier lines that would fall past the bitmap's bottom or right
        /// edge.
        /// </summary>
        public void DrawToBitmap(Bitmap dest)
        {
            for (int iRing = 0; iRing < numRings; iRing++)
            {
                for (int iBar = 0; iBar < barrierList.Count; iBar++)
                {
                    string key = "Ring" + iRing + ":Barrier" + iBar;
                    if (phaseMap.ContainsKey(key))
                    {
                        foreach (simplePhase p in phaseMap[key])
                        {
                            p.DrawToBitmap(dest);
                        }
                    }
                }
            }

            foreach(Ring r in ringList)
            {
                for (int x = 0; x < dest.Width; x++)
                {
                    if (r.StartLocation + 1 < dest.Height) { dest.SetPixel(x, r.StartLocation, Color.Blue); }
                    if (r.StartLocation + 2 < dest.Height) { dest.SetPixel(x, r.StartLocation + 1, Color.Blue); }
                    if (r.EndLocation + 1 < dest.Height) { dest.SetPixel(x, r.EndLocation, Color.Blue); }
                    if (r.EndLocation + 2 < dest.Height) { dest.SetPixel(x, r.EndLocation + 1, Color.Blue); }
                }
            }
            for (int x = 0; x < dest.Width; x++)
            {
                dest.SetPixel(x, dest.Height - 2, Color.Blue);
                dest.SetPixel(x, dest.Height - 1, Color.Blue);
            }

            foreach (Barrier b in barrierList)
            {
                for (int y = 0; y < dest.Height; y++)
                {
                    if (b.StartLocationX > 0) { dest.SetPixel(b.StartLocationX - 1, y, Color.Blue); }
                    if (b.StartLocationX + 1 < dest.Width) { dest.SetPixel(b.StartLocationX, y, Color.Blue); }
                    if (b.StartLocationX + 2 < dest.Width) { dest.SetPixel(b.StartLocationX + 1, y, Color.Blue); }
                }
            }
            for (int y = 0; y < dest.Height - 2; y++)
            {
                dest.SetPixel(dest.Width - 2, y, Color.Blue);
                dest.SetPixel(dest.Width - 1, y, Color.Blue);
            }
        }

        /// <summary>
        /// Disposes all phase panels, then re-adds the lock box, scroll bar and menu because
        /// Controls.Clear removes them too.
        /// </summary>
        public void Clear()
        {
            ringList.Clear();
            barrierList.Clear();
            phaseMap.Clear();
            // Walks backwards because disposing a control takes it out of the panel's collection,
            // which would shift the indexes ahead.
            for (int i = diagramPanel.Controls.Count - 1; i >= 0; i--) { if (diagramPanel.Controls[i] is Panel) { diagramPanel.Controls[i].Dispose(); } }
            diagramPanel.Controls.Clear();
            diagramPanel.Controls.Add(locked);
            diagramPanel.Controls.Add(diagramScrollBar);
            diagramPanel.ContextMenuStrip = cMenu;
            // Counters reset; the cycle length and scale factors are kept.
            numBarriers = 0;
            numRings = 0;
            numPhases = 0;
            barrierEnd = 0;
            maxed = false;
        }

        /// <summary>
        /// Brings the current table's grid up to date before the diagram moves, then shifts all
        /// content by the change since the last applied value: scrolling from 0 to 120 moves
        /// everything 120 px left.
        /// </summary>
        public void diagramScrollBar_ValueChanged(object sender, EventArgs e)
        {
            BasicNodeTable bas = BasicNodeTable;
            if (bas != null && bas.GUI != null && bas.GUI.CurrentTable != null)
            {
                BasicNodeTable.GUI.CurrentTable.updateGrid();
                BasicNodeTable.GUI.CurrentTable.grid_cleanup();
            }

            int newVal = diagramScrollBar.Value;
            int dif = newVal - oldOffset;
            oldOffset = newVal;
            MoveAll(-dif);
            diagramPanel.Invalidate();
        }

        /// <summary>
        /// With a pattern and cycle, the scale becomes width / cycle. Otherwise the fallback scale
        /// is stretched so the whole content fills the width: factor 4, content 1000 px and width
        /// 800 give 3.2, and empty content sets it to 1. Refresh then resizes all phases.
        /// </summary>
        public void FitDiagramToScreen()
        {

            if (CycleLength > 0 && mPatt != null)
            {
                cycleFactor1 = (double)TimeDiagramWidth / (double)CycleLength;
            }
            else
            {
                cycleFactor2 = (barrierEnd + ScrollBarValue) != 0 ? CycleFactor * TimeDiagramWidth / (ScrollBarValue + barrierEnd) : 1;
            }
            Refresh(false);
        }

        private void cMenuItem_Click(object sender, EventArgs e)
        {
            FitDiagramToScreen();
        }
    }
}
