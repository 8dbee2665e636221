using System;
using System.Collections.Generic;

namespace RenreTor
{
    /// <summary>
    /// Ring-and-barrier grid: 4 rings by 16 columns of SG numbers, where a barrier flag on column c
    /// closes the barrier group at c.
    /// </summary>
    public class VarsSequence : Vars
    {
        protected static int PhaseHeight = 4;
        protected static int PhaseWidth = 16;
        protected int[,] Phases;
        protected bool[] barriers;
        protected VarsBasic basic;

        public virtual int[,] Cell
        {
            get { return Phases; }
            set { Phases = value; }
        }
        public virtual bool[] Barriers
        {
            get { return barriers; }
            set { barriers = value; }
        }
        public virtual VarsBasic Basic
        {
            get { return basic; }
            set { basic = value; }
        }
        public virtual int MaxSequenceWidth { get { return PhaseWidth; } }
        public virtual int MaxNumRings { get { return PhaseHeight; } }

        public VarsSequence()
        {
            Phases = new int[PhaseHeight, PhaseWidth];
            barriers = new bool[PhaseWidth];
            clearPhases();
        }

        /// <summary>
        /// Clone gives this object its own arrays, so editing one sequence does not change the
        /// other; basic is not copied.
        /// </summary>
        public void Copy(VarsSequence src)
        {
            Phases = (int[,])src.Phases.Clone();
            barriers = (bool[])src.Barriers.Clone();
        }

        public virtual void clearPhases()
        {
            for (int i = 0; i < PhaseHeight; i++)
            {
                for (int j = 0; j < PhaseWidth; j++)
                {
                    Phases[i, j] = 0;
                }
            }
            Array.Clear(barriers, 0, barriers.Length);
        }
        public override void readFromFile(Reader reader)
        {
            reader.read(this);
        }
        public override bool writeToFile(Writer writer)
        {
            writer.write(this);
            return true;
        }

        /// <summary>
        /// Finds the first ring holding sgNum in either sign, and gives back the barrier group
        /// index and that group's first column; zero or a negative sgNum returns false.
        /// </summary>
        public virtual bool FindRingAndBarrierLoc(int sgNum, ref int ringIdx, ref int barIdx, ref int firstColCurBar)
        {
            if (sgNum <= 0)
                return false;  

            for (int r = 0; r < PhaseHeight; ++r)
                {
                    int colIdx = 0;  
                    int barrIdx = 0; 

                    // Barrier counting starts again for each ring, so barIdx is counted only
                    // within the ring where the SG is found.
                    for (int c = 0; c < PhaseWidth; ++c)
                    {
                        if (Math.Abs(Phases[r,c]) == sgNum)
                        {
                            ringIdx = r;
                            barIdx = barrIdx;
                            firstColCurBar = colIdx;
                            return true;
                        }
                        else if (barriers[c])
                        {
                            colIdx = c+1;
                            barrIdx++;
                        }
                    }
                }

            return false;
        }

        /// <summary>
        /// Searches one ring for an empty cell in the barrier group of startCol: first from
        /// startCol to the end of the group, then wrapping to the start of the group. Returns -1
        /// when there is none or the arguments are out of range.
        /// </summary>
        public virtual int FindNextAvailableColumnIndex(int startCol, int ringIdx)
        {
            if (ringIdx < 0 || ringIdx >= PhaseHeight || startCol < 0 || startCol >= PhaseWidth)
            {
                return -1;
            }

            if (Phases[ringIdx, startCol] == 0)
                return startCol;

            // find first col of barrier -1 is none, PhaseWidth - 1 is last col
            int firstCol = 0;
            int startBarFirstCol = -1;
            int endBarFirstCol = -1;
            for (int col = 0; col < PhaseWidth; col++)
            {
                if (col == startCol)
                    startBarFirstCol = firstCol;

                if (barriers[col])
                {
                    // A barrier on startCol itself closes startCol's group.
                    if (startBarFirstCol >= 0)
                    {
                        endBarFirstCol = col;
                        break;
                    }
                    firstCol = col + 1;
                }
            }

            if (startBarFirstCol < 0)
                startBarFirstCol = 0; // should just use barrier spaces, but let'em find something somewhere

            // With no later barrier, the search runs to the last column.
            if (endBarFirstCol < startBarFirstCol)
                endBarFirstCol = PhaseWidth - 1;

            // move to the next ring and start at the column and wrap around to the first ring
            // if we find some space return otherwise move to the next ring

            // first look starting after the starting searched point to the end of the barrier
            for (int i = startCol + 1; i <= endBarFirstCol; i++)
            {
                if (Phases[ringIdx, i] == 0)
                {
                    return i;
                }
            }

            // we didn't find any space starting from the start col to the end of the barrier 
            // try the beginning of the barrier to the startCol
            for (int i = startBarFirstCol; i < startCol; i++)
            {
                if (Phases[ringIdx, i] == 0)
                {
                    return i;
                }
            }

            // else there are no spaces in this ring on this side of the barrier to insert this phase
            return -1;
        }

        /// <summary>
        /// Writes SG numbers 1..16 into cSeq in dispatch order. Within each ring's barrier group,
        /// lead SGs come first, ordered by SigGrNum, then the other SGs in column order; groups
        /// follow ring by ring.
        /// </summary>
        public void MakeCustomSequence(VarsPattern p, ref byte[] cSeq)
        {
            if (p == null || p.Basic == null)
                return;

            // The count is Length - 1, so the last byte of cSeq is left as it was.
            Array.Clear(cSeq, 0, cSeq.Length - 1);

            // not all custom sequences dispatch the whole pattern so it will need to reabsorbed sessional commands into pattern
            List<int> temp = new List<int>();
            List<int> tempLead = new List<int>();
            List<int> ret = new List<int>();

            // going off the way the rest of the b17 code works this will create a list of Sg#'s that are arranged based
            // on the way they are dispatched in sequence light speak b17
            for (int r = 0; r < PhaseHeight; ++r)
            {
                for (int c = 0; c < PhaseWidth; ++c)
                {
                    int sgNum = Math.Abs(Phases[r, c]);

                    if (sgNum > 0 && sgNum < 17)
                        temp.Add(sgNum);

                    // Column 15 closes the final group even without a barrier, so SGs collected
                    // after the last barrier are still added.
                    if (barriers[c] || c == PhaseWidth - 1)
                    {
                        // go through temp and remove/set aside leading SGs
                        for (int i = 0; i < temp.Count; ++i)
                        {
                            // temp[i] - 1 is safe because only SG numbers 1..16 are ever
                            // collected.
                            if (p.Lead[temp[i] - 1])
                            {
                                tempLead.Add(temp[i]);
                                temp.RemoveAt(i);
                                --i;
                            }
                        }

                        // sort the leading SGs by their SigGrNum 1st - last
                        while (tempLead.Count > 0)
                        {
                            // Selection sort on SigGrNum, keeping the earliest on ties: lead SGs 5
                            // and 2 with SigGrNum 30 and 10 come out as 2, then 5.
                            int id = 0;
                            int minSG = p.Basic.SigGrNum[tempLead[0] - 1];
                            for (int i = 0; i < tempLead.Count; ++i)
                            {
                                if (p.Basic.SigGrNum[tempLead[i] - 1] < minSG)
                                {
                                    id = i;
                                    minSG = p.Basic.SigGrNum[tempLead[i] - 1];
                                }
                            }
                            ret.Add(tempLead[id]);
                            tempLead.RemoveAt(id);
                        }

                        // add the now sorted and the originally nonleading SGs to the return list
                        for (int i = 0; i < temp.Count; ++i)
                        {
                            ret.Add(temp[i]);
                        }

                        temp.Clear();
                        tempLead.Clear();
                    }
                }
            }

            // make sure we don't overrun the B17 dispatch table
            if (ret.Count > cSeq.GetUpperBound(0))
                return;

            for (int i = 0; i < ret.Count; ++i)
            {
                cSeq[i] = (byte)ret[i];
            }

            return;
        }
    }
}
