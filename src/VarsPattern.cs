using System;
using System.Collections.Generic;

namespace RenreTor
{
    /// <summary>
    /// Holds one timing pattern's per-phase settings. Each array is indexed by phase number minus
    /// one, so phase 1 is at index 0.
    /// </summary>
    public class VarsPattern : Vars
    {
        protected int PatternNo;
        protected double[] splits;
        protected double[] worstCaseSplits;
        protected int[] splitsext;
        protected bool[] coord;
        protected double[] floatgreen;
        protected double[] permmingreen;
        protected bool[] walkrest;
        protected bool[] pedrecall;
        protected bool[] minrecall;
        protected bool[] maxrecall;
        protected bool[] nsemaxrecall;
        protected double[] mingreen;
        protected bool[] max2;
        protected bool[] max3;
        protected double[] vehext;
        protected bool[] fforceoff;
        protected bool[] maxinhib;
        protected bool[] lead;
        protected double[] transMin;
        protected double[] transMax;
        protected double[] forceoff;
        protected double[] pstart;
        protected double[] pend;
        protected bool[] vehOmit;
        protected bool[] pedOmit;
        protected bool[] cna;
        protected bool[] vehPedPermissive;
        protected double[] altMax;
        protected double[] balWFDelay;
        protected double[] balWFNumStops;
        protected double[] balWFQueueLen;

        protected double startofgreen = 0;

        protected PatternGlobal globals = new PatternGlobal(0, null);

        //Pointers
        protected VarsSequence vSeq;
        protected VarsBasic vBasic;

        /// <summary>
        /// Every per-phase array is allocated with this length. Code that indexes with "phase - 1"
        /// expects phase numbers from 1 to 16.
        /// </summary>
        protected static int tableWidth = 16;  //Constant used to define the width of the pattern variable arrays

        /// <summary>
        /// Constructor which initializes all arrays to a length of 16, the max number of channels
        /// </summary>
        public VarsPattern()
        {
            PatternNo = 0;
            splits = new double[tableWidth];
            worstCaseSplits = new double[tableWidth];
            splitsext = new int[tableWidth];
            coord = new bool[tableWidth];
            floatgreen = new double[tableWidth];
            permmingreen = new double[tableWidth];
            walkrest = new bool[tableWidth];
            pedrecall = new bool[tableWidth];
            minrecall = new bool[tableWidth];
            maxrecall = new bool[tableWidth];
            nsemaxrecall = new bool[tableWidth];
            mingreen = new double[tableWidth];
            max2 = new bool[tableWidth];
            max3 = new bool[tableWidth];
            vehext = new double[tableWidth];
            fforceoff = new bool[tableWidth];
            maxinhib = new bool[tableWidth];
            lead = new bool[tableWidth];
            transMin = new double[tableWidth];
            transMax = new double[tableWidth];
            forceoff = new double[tableWidth];
            pstart = new double[tableWidth];
            pend = new double[tableWidth];
            vehOmit = new bool[tableWidth];
            pedOmit = new bool[tableWidth];
            cna = new bool[tableWidth];
            vehPedPermissive = new bool[tableWidth];
            altMax = new double[tableWidth];
            balWFDelay = new double[tableWidth];
            balWFNumStops = new double[tableWidth];
            balWFQueueLen = new double[tableWidth];
        }

        /// <summary>
        /// Copy the equivalent class into this class
        /// </summary>
        /// <param name="src">the other class to copy from</param>
        public void Copy(VarsPattern src)
        {
            splits = (double[])src.Splits.Clone();
            worstCaseSplits = (double[])src.WorstCaseSplits.Clone();
            splitsext = (int[])src.SplitsExt.Clone();
            coord = (bool[])src.Coordinated.Clone();
            floatgreen = (double[])src.FloatingGreen.Clone();
            permmingreen = (double[])src.PermMinGreen.Clone();
            walkrest = (bool[])src.WalkRest.Clone();
            pedrecall = (bool[])src.PedRecall.Clone();
            minrecall = (bool[])src.MinRecall.Clone();
            maxrecall = (bool[])src.MaxRecall.Clone();
            nsemaxrecall = (bool[])src.NSEMaxRecall.Clone();
            mingreen = (double[])src.MinGreen.Clone();
            max2 = (bool[])src.Max2.Clone();
            max3 = (bool[])src.Max3.Clone();
            vehext = (double[])src.VehExt.Clone();
            fforceoff = (bool[])src.FloatForceOff.Clone();
            maxinhib = (bool[])src.MaxInhibit.Clone();
            lead = (bool[])src.Lead.Clone();           
            transMin = (double[])src.TransitionMin.Clone();
            transMax = (double[])src.TransitionMax.Clone();

            forceoff = (double[])src.ForceOff.Clone();
            pstart = (double[])src.PermStart.Clone();
            pend = (double[])src.PermEnd.Clone();

            vehOmit = (bool[])src.VehOmit.Clone();
            pedOmit = (bool[])src.PedOmit.Clone();
            cna = (bool[])src.CNA.Clone();
            vehPedPermissive = (bool[])src.VehPedPermissive.Clone();

            // StartOfGreen is a plain value, so it is assigned rather than cloned.
            startofgreen = src.StartOfGreen;

            altMax = (double[])src.AlternativeMax.Clone();
            balWFDelay = (double[])src.BalanceWFDelay.Clone();
            balWFNumStops = (double[])src.BalanceWFNumStops.Clone();
            balWFQueueLen = (double[])src.BalanceWFQueueLen.Clone();
        }

        /// <summary>
        /// Convert a sequence into a series of barrier groups
        /// </summary>
        /// <param name="ring">the number of the ring to convert from</param>
        /// <param name="barriers">array of booleans indicating the existence of barriers in the given sequence</param>
        /// <param name="leads">array of booleans indicating leading phases in the given pattern</param>
        /// <param name="seq">the sequence to convert</param>
        /// <returns>a list of lists of integers representing a sequence broken down into barrier groups. Will be three 
        /// levels in depth. getPattern()[0] will return a list of lists representing the first barrier group.
        /// getPattern()[0][0] will return a list of integers representing the first step in the first barrier group second ring
        /// getPattern()[0][0][0] Will return the first phase in the first barrier group second ring.
        /// </returns>
        public List<List<int>> parseSeq(int ring, bool[] barriers, bool[] leads, VarsSequence seq)
        {
            List<List<int>> tempStep = new List<List<int>>();
            List<int> barrierList = new List<int>();

            for (int i = 0; i < barriers.Length; i++)
            {
                if (barriers[i])
                {
                    barrierList.Add(i);
                }
            }

            int start = 0;
            foreach (int step in barrierList)
            {
                List<int> internalBarriers = new List<int>();
                // The range is inclusive of the barrier index. With barriers at 3 and 7, the
                // groups cover cells 0..3 and 4..7.
                for (int i = start; i <= step; i++)
                {
                    if (seq.Cell[ring, i] > 0)
                    {
                        internalBarriers.Add(seq.Cell[ring, i]);
                    }
                }
                tempStep.Add(internalBarriers);
                // The next group starts just after this barrier, so no cell lands in two groups.
                start = step + 1;
            }

            // Sorting runs after all groups are built. This way each group's lead phases come
            // first without changing which group a phase belongs to.
            foreach (List<int> group in tempStep)
            {
                sortBarrierGroup(group, leads);
            }
            return tempStep;
        }

        /// <summary>
        /// Moves this group's lead phases to its front in ascending order, and leaves the other
        /// phases in their existing relative order. The list is changed in place.
        /// </summary>
        private void sortBarrierGroup(List<int> barrierGroup, bool[] leads)
        {
            List<int> sortedList = new List<int>();

            for (int i = 0; i < barrierGroup.Count; i++)
            {
                int currVar = barrierGroup[i];
                // leads is indexed by phase minus one. A phase number of 0, or one above
                // leads.Length, throws.
                if (leads[currVar - 1])
                {
                    sortedList.Add(currVar);
                    // The next phase moves into slot i, so i is looked at again.
                    barrierGroup.RemoveAt(i--);
                }
            }

            //sorting the list of leads
            sortedList.Sort();
            //adding back the barrier group after the leads have been placed at the front.
            barrierGroup.InsertRange(0, sortedList);
        }

        //methods for forceoffsplits
        #region ForceOffSplits

        /// <summary>
        /// Setter which sets the forceoffsplits for a given sequence and barrier group.
        /// </summary>
        /// <param name="seq">the sequence to calculate from</param>
        /// <param name="basic">reference to the basic class</param>
        public void setForceOffSplits(List<List<List<int>>> seq, VarsBasic basic)
        {
            try
            {
            //Local Variables
            int cyclelength = 0;
            // A cycle length that does not parse stays 0, which makes the method return without
            // changing anything.
            int.TryParse(Globals.CycleLength, out cyclelength);

            //See if pattern is coordinated
            bool coordinated = false;
            for (int i = 0; i < tableWidth; i++)
            {
                if (Coordinated[i])
                {
                    coordinated = true;
                    break;
                }
            }

            // Splits are derived from force-offs only when explicit force-offs are on, at least
            // one phase is coordinated, the cycle length is positive and there is at least one
            // ring. Otherwise the stored splits are left alone.
            if ((Globals.ExplicitForceOffs != forceOffMode.On) || (!coordinated) || (cyclelength <= 0) || (seq.Count <= 0)) //no need to proceed
            {
                return;
            }

            Dictionary<int, List<double>> maxRbClear = new Dictionary<int, List<double>>();
            Dictionary<int, double> maxClr = new Dictionary<int, double>();

            int maxBarrierNumber = 0;
            int barrierNumber = 0;

            //Find the maximum clearance times
            CalcMaxClearance(seq, basic, ref maxBarrierNumber, ref barrierNumber, ref maxRbClear, ref maxClr);

            int ring = 0;
                        foreach (List<List<int>> barriergroup in seq)
                        {
                 // Starting with the ring's last phase makes the first phase's start the previous
                 // cycle's final force-off. The gap for that phase therefore wraps across the
                 // cycle boundary.
                 int prevPhase = getLastPhase(barriergroup);

                            foreach (List<int> step in barriergroup)
                            {
                                foreach (int phase in step)
                   {
                                    //calculate splits
                       //determine start of barrier group
                       double start = 0.0;
                       double prevClr = 0.0;
                                    // start and prevClr stay 0 only when the previous phase is
                                    // this same phase, which happens with a single phase in the
                                    // ring.
                                    if (prevPhase != phase)
                       {
                           if ((prevPhase <= 0) || (prevPhase > forceoff.Length))
                           {
                               throw new Exception("This conversion contains a case where no phases exist in this barrier group, but a phase was reported");
                           }
                           // A phase begins timing at the force-off of the phase before it.
                           start = forceoff[prevPhase - 1];
                           // The clearance subtracted at the start depends on position. For the
                           // first phase of the first group, the largest clearance of the last
                           // non-empty barrier group is used, or the previous phase's own
                           // clearance if none was recorded. For the first phase of a later step, the largest
                           // clearance of the previous barrier group is used when one exists. In
                           // all other cases the previous phase's clearance is used.
                           prevClr = barriergroup.IndexOf(step) == 0 && step.IndexOf(phase) == 0 ? (maxClr.Count <= 0) ? basic.getClearance(prevPhase - 1) : maxClr[maxBarrierNumber] : (maxClr.ContainsKey(barrierNumber - 1) && step.IndexOf(phase) == 0) ? maxClr[barrierNumber - 1] : basic.getClearance(prevPhase - 1);
                       }
                       double end = forceoff[phase - 1];
                       // The last phase of a step closes at a barrier, so it carries the largest
                       // clearance of the current group across all rings. Other phases carry only
                       // their own clearance.
                       double gstarClr = (step.IndexOf(phase) == step.Count - 1) ? maxClr[barrierNumber] : basic.getClearance(phase - 1);
                       // The worst case takes the largest of this phase's yellow plus red
                       // clearance and the other rings' stored clearances for this group.
                       double worstClr = getMaxClearOfAllRings(phase - 1, ring, maxRbClear[barrierNumber], basic); 

                       //gaprange stuff:
                       double gap = end - start;
                       if (gap < 0) //if end is less than start, assume that the values have wrapped around the end of the cycle.
                       {
                           // A negative gap means the force-off wrapped past the end of the cycle.
                           // For example, with start 90, end 20 and a cycle of 100, the gap is -70
                           // + 100 = 30.
                           gap = cyclelength + gap;
                       }

                       //split is gaprange + end clearance - start clearance
                       double mysplit = (gap - prevClr + gstarClr) ;
                       double worstsplit = (gap - prevClr + worstClr) ;


                       //Since only two digits are sent online, the final value has to be rounded off.
                       splits[phase - 1] = Math.Round(mysplit, MidpointRounding.ToEven);  //must round to even or else => 88.5 rounds to 89, 58.5 rounds to 59
                       WorstCaseSplits[phase - 1] = Math.Round(worstsplit, MidpointRounding.ToEven);  //must round to even or else => 88.5 rounds to 89, 58.5 rounds to 59

                       prevPhase = phase;
						// Reaching the last phase of a step moves the lookups on to the next
						// barrier group's clearance entries.
						if (step.IndexOf(phase) == step.Count -1)
                       {
						   barrierNumber++; //Time to advance to the next barrier group                
						}
					}
                       }
                // Each ring restarts at group 1, because the clearance tables are keyed from 1.
                barrierNumber = 1;
                ring++;
            }
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Setter which sets the forceoffsplits for a given sequence and barrier group.  This version calls the previous setter but passes in a different class as the argument.
        /// </summary>
        /// <param name="seq">the sequence to calculate from</param>
        /// <param name="rbcs">reference to the basic class</param>
        public void setForceOffSplits(List<List<List<int>>> seq, RBCStructure rbcs)
        {
            // Uses the Basic held by rbcs, so rbcs must not be null.
            setForceOffSplits(seq, rbcs.Basic);
        }
        
        /// <summary>
        /// helper function to find the max value in a list.  Looks at all rings.  If maxs[index] has a value, it will return that value, unless a larger value is found!
        /// </summary>
        /// <param name="sg">index for the vars clrTime in basic</param>
        /// <param name="currRing">this is the ring that the search is on.  We'll ignore the value in maxsClearance at this point.</param>
        /// <param name="maxs">list containing the largest clearance (yellow clearance + red clearance) of all rings.  If a ring has an index with a value at sg, then it participates in this barrier group</param>
        /// <param name="basic">reference to the basic class</param>
        /// <returns>max value of one ring.</returns>
        double getMaxClearOfAllRings(int sg, int currRing, List<double> maxs, VarsBasic basic)
        {
            double maxClr = (basic.Yellow[sg] + basic.RedClr[sg]);
            for (int i = 0; i < maxs.Count; i++)
            {
                if (i == currRing)
                {
                    continue; //skip current ring, since we already calculated it separately
                }
                if (maxs[i] > maxClr)
                {
                    maxClr = maxs[i];
                }
            }

            return maxClr;
        }

        /// <summary>
        /// helper function to return the last phase in a ring.
        /// </summary>
        /// <param name="ring">a collection taken from the return from parseSeq()</param>
        /// <returns>the last phase in the sequence</returns>
        int getLastPhase(List<List<int>> ring)
        {
            int lastPhase = 0;
            if (ring.Count > 0) //There has to be at least one step in the sequence
            {
                if (ring[ring.Count - 1].Count > 0) //there has to be at least one phase in the last step
                {
                    lastPhase = ring[ring.Count - 1][ring[ring.Count - 1].Count - 1]; //get the last phase in the sequence.
                }
            }

            return lastPhase;
        }

        /// <summary>
        /// Builds two tables keyed by barrier group number starting at 1. maxRbClear holds one
        /// clearance per ring, with 0 for a ring that has no phases in that group. maxClr holds the
        /// largest of those, and only for groups where some ring has phases. maxBarrierNumber ends
        /// as the last such group. Each ring is expected to have at least as many groups as ring 0.
        /// </summary>
        void CalcMaxClearance(List<List<List<int>>> seq, VarsBasic basic, ref int maxBarrierNumber, ref int barrierNum, ref Dictionary<int, List<double>> maxRbClear, ref Dictionary<int, double> maxClr)
        {
            bool passed = false; //flag to indicate that at least one ring has sg's in this barrier group
            // The number of barrier groups is taken from ring 0.
            for (int step = 0; step < seq[0].Count; step++)
            {
                List<double> maxsClearance = new List<double>();

                //fill in the list with all 0's so that each ring is accounted for
                for (int i = 0; i < seq.Count; i++)
                {
                    maxsClearance.Add(0.0);
                }

                //Find the largest (yellow change+red clearance) for the barrier group.  (phase has been calculated)
                for (int ring = 0; ring < seq.Count; ring++)
                {
                    if (seq[ring][step].Count > 0)
                    {
                        // The group ends at the barrier with its last phase, so that phase's
                        // clearance is used.
                        maxsClearance[ring] = basic.getClearance(seq[ring][step][seq[ring][step].Count - 1] - 1);
                        passed = true; //at least one ring has sg's in this barrier group
                    }
                }

                //store it for this barrier group:
                if (maxRbClear.ContainsKey(barrierNum + 1))
                {
                    List<double> inner = maxRbClear[barrierNum + 1];
                    for (int i = 0; i < inner.Count; i++)
                    {
                        if (inner[i] > maxsClearance[i])
                        {
                            inner[i] = maxsClearance[i];
                        }
                    }
                }
                else
                {
                    List<double> inner = new List<double>(maxsClearance);
                    maxRbClear.Add(barrierNum + 1, inner);
                }

                //find the maximum clearance value among all the rings in this barrier group
                if (passed)
                {
                    double largestClr = 0.0;
                    foreach (double cleartime in maxsClearance)
                    {
                        largestClr = Math.Max(largestClr, cleartime);
                    }

                    // The pre-increment makes group keys start at 1. The first non-empty group is
                    // stored under 1 when barrierNum enters as 0.
                    maxClr[++barrierNum] = largestClr;
                    maxBarrierNumber = barrierNum;
                }
                else
                {
                    // Empty groups still advance the number, so keys stay aligned with group
                    // positions even though maxClr gets no entry for them.
                    barrierNum++;
                }
                // The flag is per group. Without this reset, one non-empty group would mark every
                // later group as non-empty.
                passed = false;
            }
            // Leaves the caller's counter at 1, which is ready for the first group of the first
            // ring.
            barrierNum = 1;
        }
        #endregion

        /// <summary>
        /// Getter and Setter which returns the sequence for this class.
        /// </summary>
        public virtual VarsSequence Sequence { get { return vSeq; } set { vSeq = value; } }

        /// <summary>
        /// Getter and Setter which returns the basic for this sequence
        /// </summary>
        public virtual VarsBasic Basic { get { return vBasic; } set { vBasic = value; } }

        /// <summary>
        /// Getter and Setter for the arrays of splits
        /// </summary>
        public virtual double[] Splits { get { return splits; } set { splits = value; } }

        /// <summary>
        /// Getter and Setter for the arrays of the worst case splits
        /// </summary>
        public virtual double[] WorstCaseSplits { get { return worstCaseSplits; } set { worstCaseSplits = value; } }

        /// <summary>
        /// Getter and setter for the arrays of split extensions
        /// </summary>
        public virtual int[] SplitsExt { get { return splitsext; } set { splitsext = value; } }

        /// <summary>
        /// Getter and Setter for the array of FloatingGreen
        /// </summary>
        public virtual double[] FloatingGreen { get { return floatgreen; } set { floatgreen = value; } }

        /// <summary>
        /// Getter and Setter for the array of PermMinGreen
        /// </summary>
        public virtual double[] PermMinGreen { get { return permmingreen; } set { permmingreen = value; } }

        /// <summary>
        /// Getter and Setter for the array of Max2
        /// </summary>
        public virtual bool[] Max2 { get { return max2; } set { max2 = value; } }

        /// <summary>
        /// Getter and Setter for the array of Max3
        /// </summary>
        public virtual bool[] Max3 { get { return max3; } set { max3 = value; } }

        /// <summary>
        /// Getter and Setter for the array of forceoffs
        /// </summary>
        public virtual double[] ForceOff { get { return forceoff; } set { forceoff = value; } }

        /// <summary>
        /// Getter and Setter for the array of permissive start times
        /// </summary>
        public virtual double[] PermStart { get { return pstart; } set { pstart = value; } }

        /// <summary>
        /// Getter and Setter for the array of permissive end times
        /// </summary>
        public virtual double[] PermEnd { get { return pend; } set { pend = value; } }

        /// <summary>
        /// Getter and Setter for the array of mingreens
        /// </summary>
        public virtual double[] MinGreen { get { return mingreen; } set { mingreen = value; } }

        /// <summary>
        /// Getter and Setter for the array of vehextensions
        /// </summary>
        public virtual double[] VehExt { get { return vehext; } set { vehext = value; } }

        /// <summary>
        /// Getter and Setter for the array of FloatForceOff
        /// </summary>
        public virtual bool[] FloatForceOff { get { return fforceoff; } set { fforceoff = value; } }

        /// <summary>
        /// Getter and Setter for the array of coordinated mode
        /// </summary>
        public virtual bool[] Coordinated { get { return coord; } set { coord = value; } }

        /// <summary>
        /// Getter and Setter for the array of walkrest
        /// </summary>
        public virtual bool[] WalkRest { get { return walkrest; } set { walkrest = value; } }

        /// <summary>
        /// Getter and Setter for the array of pedrecall
        /// </summary>
        public virtual bool[] PedRecall { get { return pedrecall; } set { pedrecall = value; } }

        /// <summary>
        /// Getter and Setter for the array of minrecall
        /// </summary>
        public virtual bool[] MinRecall { get { return minrecall; } set { minrecall = value; } }

        /// <summary>
        /// Getter and Setter for the array of maxRecall
        /// </summary>
        public virtual bool[] MaxRecall { get { return maxrecall; } set { maxrecall = value; } }

        /// <summary>
        /// Getter and Setter for the array of NSEMaxRecall
        /// </summary>
        public virtual bool[] NSEMaxRecall { get { return nsemaxrecall; } set { nsemaxrecall = value; } }

        /// <summary>
        /// Getter and Setter for the array of MaxInhibit
        /// </summary>
        public virtual bool[] MaxInhibit { get { return maxinhib; } set { maxinhib = value; } }

        /// <summary>
        /// Getter and Setter for the array of Lead
        /// </summary>
        public virtual bool[] Lead { get { return lead; } set { lead = value; } }

        /// <summary>
        /// Getter and Setter for the array of TransitionMin
        /// </summary>
        public virtual double[] TransitionMin { get { return transMin; } set { transMin = value; } }

        /// <summary>
        /// Getter and Setter for the array of TransitionMax
        /// </summary>
        public virtual double[] TransitionMax { get { return transMax; } set { transMax = value; } }

        /// <summary>
        /// Getter and Setter for the array of Veh Omit
        /// </summary>
        public virtual bool[] VehOmit { get { return vehOmit; } set { vehOmit = value; } }

        /// <summary>
        /// Getter and Setter for the array of Ped Omit
        /// </summary>
        public virtual bool[] PedOmit { get { return pedOmit; } set { pedOmit = value; } }

        /// <summary>
        /// Getter and Setter for the array of Ped CNA
        /// </summary>
        public virtual bool[] CNA { get { return cna; } set { cna = value; } }

        /// <summary>
        /// Getter and Setter for the array of VehPedPermissive
        /// </summary>
        public virtual bool[] VehPedPermissive { get { return vehPedPermissive; } set { vehPedPermissive = value; } }

        /// <summary>
        /// Getter and Setter for the array of AlternativeMax
        /// </summary>
        public virtual double[] AlternativeMax { get { return altMax; } set { altMax = value; } }

        /// <summary>
        /// Getter and Setter for the array of BalanceWFDelay
        /// </summary>
        public virtual double[] BalanceWFDelay { get { return balWFDelay; } set { balWFDelay = value; } }

        /// <summary>
        /// Getter and Setter for the array of BalanceWFNumStops
        /// </summary>
        public virtual double[] BalanceWFNumStops { get { return balWFNumStops; } set { balWFNumStops = value; } }

        /// <summary>
        /// Getter and Setter for the array of BalanceWFQueueLen
        /// </summary>
        public virtual double[] BalanceWFQueueLen { get { return balWFQueueLen; } set { balWFQueueLen = value; } }

        /// <summary>
        /// Getter and Setter for the pattern global variables
        /// </summary>
        public virtual PatternGlobal Globals { get { return globals; } set { globals = value; } }

        /// <summary>
        /// Getter and Setter for the number of this pattern
        /// </summary>
        public virtual int PatternNumber { get { return PatternNo; } set { PatternNo = value; } }

        /// <summary>
        /// Getter and Setter for start of the initial green time for this pattern
        /// </summary>
        public virtual double StartOfGreen { get { return startofgreen; } set { startofgreen = value; } }

        /// <summary>
        /// Method which reads information from a given input into this pattern
        /// </summary>
        /// <param name="reader">the input to read in from </param>
        public override void readFromFile(Reader reader)
        {
            clear();
            reader.read(this);
        }

        /// <summary>
        /// Method which writes out this pattern information to the given output.
        /// </summary>
        /// <param name="writer">the output to write to</param>
        /// <returns>true if it was successful</returns>
        public override bool writeToFile(Writer writer)
        {
            writer.write(this);
            return true;
        }

        /// <summary>
        /// Method which clears this pattern
        /// </summary>
        public override void clear()
        {
            Array.Clear(splits, 0, splits.Length);
            Array.Clear(worstCaseSplits, 0, worstCaseSplits.Length);
            Array.Clear(splitsext, 0, splitsext.Length);
            Array.Clear(coord, 0, coord.Length);
            Array.Clear(floatgreen, 0, floatgreen.Length);
            Array.Clear(permmingreen, 0, permmingreen.Length);
            Array.Clear(walkrest, 0, walkrest.Length);
            Array.Clear(pedrecall, 0, pedrecall.Length);
            Array.Clear(minrecall, 0, minrecall.Length);
            Array.Clear(maxrecall, 0, maxrecall.Length);
            Array.Clear(nsemaxrecall, 0, nsemaxrecall.Length);
            Array.Clear(mingreen, 0, mingreen.Length);
            Array.Clear(max2, 0, max2.Length);
            Array.Clear(max3, 0, max3.Length);
            Array.Clear(vehext, 0, vehext.Length);
            Array.Clear(fforceoff, 0, fforceoff.Length);
            Array.Clear(maxinhib, 0, maxinhib.Length);
            Array.Clear(lead, 0, lead.Length);
            Array.Clear(transMin, 0, transMin.Length);
            Array.Clear(transMax, 0, transMax.Length);
            Array.Clear(forceoff, 0, forceoff.Length);
            Array.Clear(pstart, 0, pstart.Length);
            Array.Clear(pend, 0, pend.Length);

            Array.Clear(vehOmit, 0, vehOmit.Length);
            Array.Clear(pedOmit, 0, pedOmit.Length);
            Array.Clear(cna, 0, cna.Length);
            Array.Clear(vehPedPermissive, 0, vehPedPermissive.Length);
            Array.Clear(altMax, 0, altMax.Length);
            Array.Clear(balWFDelay, 0, balWFDelay.Length);
            Array.Clear(balWFNumStops, 0, balWFNumStops.Length);
            Array.Clear(balWFQueueLen, 0, balWFQueueLen.Length);

            // The length checks guard against arrays replaced through the setters with fewer than
            // 16 entries.
            for (int i = 0; i < tableWidth; i++)
            {
                if (i < balWFDelay.Length)
                {
                    balWFDelay[i] = 1;
                }
                if (i < balWFNumStops.Length)
                {
                    balWFNumStops[i] = 1;
                }
                if (i < balWFQueueLen.Length)
                {
                    balWFQueueLen[i] = 1;
                }
            }

            startofgreen = 0;
        }
    }
}
