/*
 * Holds one alternative timing pattern as per-index arrays (splits, greens, recalls, omits,
 * transition limits and more), plus sequence, basic, global and pattern-number settings. All of it
 * is backed by fields of the VarsPattern base class, which these overrides expose. Every accessor
 * hands out or stores the array reference itself, so a caller that writes into a returned array
 * changes this pattern directly. Copy makes this pattern's arrays an independent duplicate of
 * another pattern's. readFromFile and writeToFile pass the whole object to a Reader or Writer, and
 * readFromFile resets it through clear first.
 */
namespace RenreTor
{
    /// <summary>
    /// Declares no fields: every property below reads and writes storage inherited from
    /// VarsPattern. Two patterns share data only when the same array is assigned to both.
    /// </summary>
    public class VarsPatternAlt : VarsPattern
    {
        /// <summary>
        /// Sequence and Basic hold object references that Copy leaves untouched, so after a Copy
        /// they still point where they did before.
        /// </summary>
        public override VarsSequence Sequence
        {
            get
            {
                return this.vSeq;
            }
            set
            {
                this.vSeq = value;
            }
        }
        public override VarsBasic Basic
        {
            get
            {
                return this.vBasic;
            }
            set
            {
                this.vBasic = value;
            }
        }
        /// <summary>
        /// The getter returns the field array itself, not a copy. Writing Splits[i] edits this
        /// pattern, and assigning another pattern's Splits array makes both share it until Copy
        /// replaces it with a clone.
        /// </summary>
        public override double[] Splits
        {
            get
            {
                return this.splits;
            }
            set
            {
                this.splits = value;
            }
        }
        public override double[] WorstCaseSplits
        {
            get
            {
                return this.worstCaseSplits;
            }
            set
            {
                this.worstCaseSplits = value;
            }
        }
        /// <summary>
        /// Unlike most arrays here, this one holds ints, and Copy casts its clone to int[]. Its
        /// element type and that cast must change together.
        /// </summary>
        public override int[] SplitsExt
        {
            get
            {
                return splitsext;
            }
            set
            {
                this.splitsext = value;
            }
        }
        public override double[] FloatingGreen
        {
            get
            {
                return floatgreen;
            }
            set
            {
                floatgreen = value;
            }
        }
        public override double[] PermMinGreen
        {
            get
            {
                return permmingreen;
            }
            set
            {
                permmingreen = value;
            }
        }
        /// <summary>
        /// Max2 and Max3 are bool arrays whose clones Copy casts to bool[], so a change of element
        /// type has to be made in Copy as well.
        /// </summary>
        public override bool[] Max2
        {
            get
            {
                return this.max2;
            }
            set
            {
                this.max2 = value;
            }
        }
        public override bool[] Max3
        {
            get
            {
                return this.max3;
            }
            set
            {
                this.max3 = value;
            }
        }
        public override double[] ForceOff
        {
            get
            {
                return this.forceoff;
            }
            set
            {
                this.forceoff = value;
            }
        }
        public override double[] PermStart
        {
            get
            {
                return this.pstart;
            }
            set
            {
                this.pstart = value;
            }
        }
        public override double[] PermEnd
        {
            get
            {
                return this.pend;
            }
            set
            {
                this.pend = value;
            }
        }
        public override double[] MinGreen
        {
            get
            {
                return this.mingreen;
            }
            set
            {
                this.mingreen = value;
            }
        }
        public override double[] VehExt
        {
            get
            {
                return this.vehext;
            }
            set
            {
                this.vehext = value;
            }
        }
        public override bool[] FloatForceOff
        {
            get
            {
                return this.fforceoff;
            }
            set
            {
                this.fforceoff = value;
            }
        }
        public override bool[] Coordinated
        {
            get
            {
                return this.coord;
            }
            set
            {
                this.coord = value;
            }
        }
        public override bool[] WalkRest
        {
            get
            {
                return this.walkrest;
            }
            set
            {
                this.walkrest = value;
            }
        }
        public override bool[] PedRecall
        {
            get
            {
                return this.pedrecall;
            }
            set
            {
                this.pedrecall = value;
            }
        }
        public override bool[] MinRecall
        {
            get
            {
                return this.minrecall;
            }
            set
            {
                this.minrecall = value;
            }
        }
        public override bool[] MaxRecall
        {
            get
            {
                return this.maxrecall;
            }
            set
            {
                this.maxrecall = value;
            }
        }
        public override bool[] NSEMaxRecall
        {
            get
            {
                return nsemaxrecall;
            }
            set
            {
                nsemaxrecall = value;
            }
        }
        public override bool[] MaxInhibit
        {
            get
            {
                return this.maxinhib;
            }
            set
            {
                this.maxinhib = value;
            }
        }
        public override bool[] Lead
        {
            get
            {
                return this.lead;
            }
            set
            {
                this.lead = value;
            }
        }
        public override double[] TransitionMin
        {
            get
            {
                return this.transMin;
            }
            set
            {
                this.transMin = value;
            }
        }
        public override double[] TransitionMax
        {
            get
            {
                return this.transMax;
            }
            set
            {
                this.transMax = value;
            }
        }
        public override bool[] VehOmit
        {
            get
            {
                return this.vehOmit;
            }
            set
            {
                this.vehOmit = value;
            }
        }
        public override bool[] PedOmit
        {
            get
            {
                return this.pedOmit;
            }
            set
            {
                this.pedOmit = value;
            }
        }
        public override bool[] CNA
        {
            get
            {
                return this.cna;
            }
            set
            {
                this.cna = value;
            }
        }
        public override bool[] VehPedPermissive
        {
            get
            {
                return this.vehPedPermissive;
            }
            set
            {
                this.vehPedPermissive = value;
            }
        }
        public override double[] AlternativeMax
        {
            get
            {
                return this.altMax;
            }
            set
            {
                this.altMax = value;
            }
        }
        /// <summary>
        /// Globals is, with Sequence, Basic and PatternNumber, one of the members Copy does not
        /// touch.
        /// </summary>
        public override PatternGlobal Globals
        {
            get
            {
                return this.globals;
            }
            set
            {
                this.globals = value;
            }
        }
        /// <summary>
        /// Maps onto the inherited PatternNo field, so both names read and write the same number.
        /// </summary>
        public override int PatternNumber
        {
            get
            {
                return this.PatternNo;
            }
            set
            {
                this.PatternNo = value;
            }
        }

        /// <summary>
        /// Replaces each of this pattern's arrays with a Clone of the matching source array, so
        /// later edits to either pattern do not show in the other. The elements are doubles, ints
        /// and bools, so the clones share nothing with the source. Each source array must be
        /// non-null, because Clone is called on it directly, and a failure part way leaves the
        /// earlier arrays already replaced.
        /// </summary>
        public void Copy(VarsPatternAlt src)
        {
            this.splits = (double[])src.Splits.Clone();
            this.worstCaseSplits = (double[])src.WorstCaseSplits.Clone();
            this.splitsext = (int[])src.SplitsExt.Clone();
            this.coord = (bool[])src.Coordinated.Clone();
            this.floatgreen = (double[])src.FloatingGreen.Clone();
            this.permmingreen = (double[])src.PermMinGreen.Clone();
            this.walkrest = (bool[])src.WalkRest.Clone();
            this.pedrecall = (bool[])src.PedRecall.Clone();
            this.minrecall = (bool[])src.MinRecall.Clone();
            this.maxrecall = (bool[])src.MaxRecall.Clone();
            this.nsemaxrecall = (bool[])src.NSEMaxRecall.Clone();
            this.mingreen = (double[])src.MinGreen.Clone();
            this.max2 = (bool[])src.Max2.Clone();
            this.max3 = (bool[])src.Max3.Clone();
            this.vehext = (double[])src.VehExt.Clone();
            this.fforceoff = (bool[])src.FloatForceOff.Clone();
            this.maxinhib = (bool[])src.MaxInhibit.Clone();
            this.lead = (bool[])src.Lead.Clone();
            this.transMin = (double[])src.TransitionMin.Clone();
            this.transMax = (double[])src.TransitionMax.Clone();
            this.forceoff = (double[])src.ForceOff.Clone();
            this.pstart = (double[])src.PermStart.Clone();
            this.pend = (double[])src.PermEnd.Clone();
            this.vehOmit = (bool[])src.VehOmit.Clone();
            this.pedOmit = (bool[])src.PedOmit.Clone();
            this.cna = (bool[])src.CNA.Clone();
            this.vehPedPermissive = (bool[])src.VehPedPermissive.Clone();
            this.altMax = (double[])src.AlternativeMax.Clone();
            // The three BalanceWF arrays are reached by name on the source rather than through an
            // override above, and are cloned the same way.
            this.BalanceWFDelay = (double[])src.BalanceWFDelay.Clone();
            this.BalanceWFNumStops = (double[])src.BalanceWFNumStops.Clone();
            this.BalanceWFQueueLen = (double[])src.BalanceWFQueueLen.Clone();
        }
        /// <summary>
        /// Calls clear before reader.read, so any value the reader does not set is whatever clear
        /// leaves rather than the pattern's previous contents.
        /// </summary>
        public override void readFromFile(Reader reader)
        {
            this.clear();
            reader.read(this);
        }
        /// <summary>
        /// Hands the whole object to the Writer; the result is true whenever write returns
        /// normally.
        /// </summary>
        public override bool writeToFile(Writer writer)
        {
            writer.write(this);
            return true;
        }
    }
}
