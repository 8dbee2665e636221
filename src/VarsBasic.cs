/*
 * Holds one set of basic timing values as parallel arrays of 16 slots, where slot i describes
 * phase i+1 and SigGrNum[i] holds the signal group number for that slot. The properties hand out
 * the arrays themselves, so callers and the Reader edit them in place, while Copy and the setters
 * replace them. readFromFile clears every slot before the Reader fills what the file holds, so
 * values missing from the file come back as zero, false or an empty name. The query methods scan
 * SigGrNum to count the groups and to map a group number to its phase.
 */
using System;

namespace RenreTor
{
    /// <summary>
    /// Basic timing per signal group, one row of BasicRowNames each, stored as 16-entry arrays
    /// indexed by phase number minus one.
    /// </summary>
    public class VarsBasic : Vars
    {
        /// <summary>
        /// Signal group number per slot. GetNumberOfSGs counts a slot only when its number is above
        /// zero.
        /// </summary>
        private int[] sgNum;
        private string[] sgName;
        private double[] minGreen;
        private double[] vehExt;
        private double[] max1;
        private double[] yellow;
        private double[] redClr;
        private int[] pedPhase;
        private double[] walk;
        private double[] pedClr;
        private bool[] startUp;
        private bool[] minRecall;
        private bool[] maxRecall;
        private bool[] pedRecalls;
        private bool[] softRecall;
        private bool[] nseMaxRecall;
        private bool[] dualEntry;
        private int[] balMaxSpeed;

        /// <summary>
        /// Every array starts with 16 slots of default values: zero numbers and times, and false
        /// flags.
        /// </summary>
        public VarsBasic()
        {
            sgNum = new int[16];
            sgName = new string[16];
            minGreen = new double[16];
            vehExt = new double[16];
            max1 = new double[16];
            yellow = new double[16];
            redClr = new double[16];
            pedPhase = new int[16];
            walk = new double[16];
            pedClr = new double[16];
            startUp = new bool[16];
            minRecall = new bool[16];
            maxRecall = new bool[16];
            pedRecalls = new bool[16];
            softRecall = new bool[16];
            nseMaxRecall = new bool[16];
            dualEntry = new bool[16];
            balMaxSpeed = new int[16];
            // Names start empty rather than null.
            for (int i = 0; i < sgName.Length; i++)
            {
                sgName[i] = "";
            }
        }

        /// <summary>
        /// Copy logic for fields; every array is cloned.
        /// </summary>
        /// <param name="src">Source Object</param>
        public void Copy(VarsBasic src)
        {
            // Reads src through its properties, so src's arrays must be non-null. The clones mean
            // later edits to src leave this object alone, and the array lengths follow src rather
            // than staying at 16.
            sgNum = (int[])src.SigGrNum.Clone();
            sgName = (string[])src.SignalGroupName.Clone();
            minGreen = (double[])src.MinGreen.Clone();
            vehExt = (double[])src.VehExt.Clone();
            max1 = (double[])src.Max1.Clone();
            yellow = (double[])src.Yellow.Clone();
            redClr = (double[])src.RedClr.Clone();
            pedPhase = (int[])src.PedPhase.Clone();
            walk = (double[])src.Walk.Clone();
            pedClr = (double[])src.PedClr.Clone();
            startUp = (bool[])src.StartUp.Clone();
            minRecall = (bool[])src.MinRecall.Clone();
            maxRecall = (bool[])src.MaxRecall.Clone();
            pedRecalls = (bool[])src.PedRecalls.Clone();
            softRecall = (bool[])src.SoftRecall.Clone();
            nseMaxRecall = (bool[])src.NSEMaxRecall.Clone();
            dualEntry = (bool[])src.DualEntry.Clone();
            balMaxSpeed = (int[])src.BalMaxSpeed.Clone();
        }

        #region Properties

        /// <summary>
        /// Getters return the live arrays, not copies. A setter swaps the whole array and may
        /// change its length, and the loops below follow that length because they use Length.
        /// </summary>
        public int[] SigGrNum { get { return sgNum; } set { sgNum = value; } }
        public string[] SignalGroupName { get { return sgName; } set { sgName = value; } }
        public double[] MinGreen { get { return minGreen; } set { minGreen = value; } }
        public double[] VehExt { get { return vehExt; } set { vehExt = value; } }
        public double[] Max1 { get { return max1; } set { max1 = value; } }
        public double[] Yellow { get { return yellow; } set { yellow = value; } }
        public double[] RedClr { get { return redClr; } set { redClr = value; } }
        public int[] PedPhase { get { return pedPhase; } set { pedPhase = value; } }
        public double[] Walk { get { return walk; } set { walk = value; } }
        public double[] PedClr { get { return pedClr; } set { pedClr = value; } }
        public bool[] StartUp { get { return startUp; } set { startUp = value; } }
        public bool[] MinRecall { get { return minRecall; } set { minRecall = value; } }
        public bool[] MaxRecall { get { return maxRecall; } set { maxRecall = value; } }
        public bool[] PedRecalls { get { return pedRecalls; } set { pedRecalls = value; } }
        public bool[] SoftRecall { get { return softRecall; } set { softRecall = value; } }
        public bool[] NSEMaxRecall { get { return nseMaxRecall; } set { nseMaxRecall = value; } }
        public bool[] DualEntry { get { return dualEntry; } set { dualEntry = value; } }
        public int[] BalMaxSpeed { get { return balMaxSpeed; } set { balMaxSpeed = value; } }

        #endregion

        /// <summary>
        /// Yellow plus red clearance of the phase at index idx.
        /// </summary>
        public double getClearance(int idx)
        {
            // idx is the slot index, which is the phase number minus one. An index outside the
            // arrays throws IndexOutOfRangeException. For example, yellow 3.5 and red clearance
            // 1.0 give 4.5.
            return yellow[idx] + redClr[idx];
        }

        /// <summary>
        /// Number of slots that hold a signal group number above zero.
        /// </summary>
        public int GetNumberOfSGs()
        {
            // For example, SigGrNum {1,2,0,4,0,...} counts 3. Gaps between used slots don't
            // matter, and negative numbers are not counted.
            int count = 0;
            for (int i = 0; i < sgNum.Length; i++)
            {
                if (sgNum[i] > 0)
                {
                    count++;
                }
            }
            return count;
        }

        /// <summary>
        /// The phase number (slot index plus one) holding signal group sgNumber, or -1 when sgNumber
        /// is 0 or not found.
        /// </summary>
        public int GetPhaseIndexFromSignalGroupNumber(int sgNumber)
        {
            // Zero is rejected up front because unused slots hold zero; otherwise it would match
            // the first empty slot.
            if (sgNumber == 0)
            {
                return -1;
            }
            for (int i = 0; i < sgNum.Length; i++)
            {
                // If a group number appears twice, the first matching slot wins. For example, with
                // SigGrNum {5,2,...}, group 2 is in slot 1, so the result is 2.
                if (sgNum[i] == sgNumber)
                {
                    return i + 1;
                }
            }
            return -1;
        }

        public override void readFromFile(Reader reader)
        {
            // clear runs first so that slots the file doesn't mention are reset instead of keeping
            // the earlier contents.
            clear();
            reader.read(this);
        }

        public override bool writeToFile(Writer writer)
        {
            writer.write(this);
            return true;
        }

        public override void clear()
        {
            // Clears in place, keeping the same array objects and lengths, so references handed
            // out by the properties still see the reset values.
            Array.Clear(sgNum, 0, sgNum.Length);
            Array.Clear(minGreen, 0, minGreen.Length);
            Array.Clear(vehExt, 0, vehExt.Length);
            Array.Clear(max1, 0, max1.Length);
            Array.Clear(yellow, 0, yellow.Length);
            Array.Clear(redClr, 0, redClr.Length);
            Array.Clear(pedPhase, 0, pedPhase.Length);
            Array.Clear(walk, 0, walk.Length);
            Array.Clear(pedClr, 0, pedClr.Length);
            Array.Clear(startUp, 0, startUp.Length);
            Array.Clear(minRecall, 0, minRecall.Length);
            Array.Clear(maxRecall, 0, maxRecall.Length);
            Array.Clear(pedRecalls, 0, pedRecalls.Length);
            Array.Clear(softRecall, 0, softRecall.Length);
            Array.Clear(nseMaxRecall, 0, nseMaxRecall.Length);
            Array.Clear(dualEntry, 0, dualEntry.Length);
            Array.Clear(balMaxSpeed, 0, balMaxSpeed.Length);
            // Names are reset to empty strings, not to the null that Array.Clear would leave,
            // which matches the constructor.
            for (int i = 0; i < sgName.Length; i++)
            {
                sgName[i] = "";
            }
        }
    }
}
