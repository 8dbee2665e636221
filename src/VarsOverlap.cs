/*
 * Holds timing for 16 overlaps as five 16-slot arrays and six lists, each list having one 16-flag
 * row per overlap. Unlike the arrays, the lists change size: clear empties them, the Reader adds
 * rows back from the file, and writeToFile pads each list to 16 rows before writing. Copy replaces
 * the arrays with clones and rebuilds the lists row by row from the source, so no row is shared
 * between objects. The properties hand out the live arrays and lists, so edits made through them
 * change this object directly.
 */
using System;
using System.Collections.Generic;

namespace RenreTor
{
    /// <summary>
    /// Overlap timing for 16 overlaps: the overlap numbers, four times each, and six lists holding
    /// one 16-flag array per overlap.
    /// </summary>
    public class VarsOverlap : Vars
    {
        private int[] ovlNums;
        private double[] delayGreen, trailGreen, yellowClr, redClr;
        private List<bool[]> parent, negGreen, delayEnable, trailEnable, negVehicle, negOverlap;

        public VarsOverlap()
            : base()
        {
            ovlNums = new int[16];
            delayGreen = new double[16];
            trailGreen = new double[16];
            yellowClr = new double[16];
            redClr = new double[16];

            parent = new List<bool[]>();
            negGreen = new List<bool[]>();
            delayEnable = new List<bool[]>();
            trailEnable = new List<bool[]>();
            negVehicle = new List<bool[]>();
            negOverlap = new List<bool[]>();
            // One row is added per slot of ovlNums, so row k of each list lines up with index k of
            // the arrays.
            for (int i = 0; i < ovlNums.Length; ++i)
            {
                parent.Add(new bool[16]);
                negGreen.Add(new bool[16]);
                delayEnable.Add(new bool[16]);
                trailEnable.Add(new bool[16]);
                negVehicle.Add(new bool[16]);
                negOverlap.Add(new bool[16]);
            }
        }

        /// <summary>
        /// Arrays and the list rows are cloned.
        /// </summary>
        public void Copy(VarsOverlap src)
        {
            // The arrays take src's lengths. The lists here are cleared and refilled rather than
            // replaced, so list objects already handed out by the properties see the copied rows.
            ovlNums = (int[])src.OverlapNumbers.Clone();
            delayGreen = (double[])src.DelayGreen.Clone();
            trailGreen = (double[])src.TrailGreen.Clone();
            yellowClr = (double[])src.YellowClr.Clone();
            redClr = (double[])src.RedClr.Clone();
            parent.Clear();
            negGreen.Clear();
            delayEnable.Clear();
            trailEnable.Clear();
            negVehicle.Clear();
            negOverlap.Clear();
            // Each list follows its own source count, so lists of different lengths in src stay
            // different here. Each row is cloned, so src and this object share no flag arrays.
            for (int i = 0; i < src.ParentPhase.Count; ++i)
            {
                parent.Add((bool[])src.ParentPhase[i].Clone());
            }
            for (int i = 0; i < src.NegativeGreen.Count; ++i)
            {
                negGreen.Add((bool[])src.NegativeGreen[i].Clone());
            }
            for (int i = 0; i < src.DelayEnable.Count; ++i)
            {
                delayEnable.Add((bool[])src.DelayEnable[i].Clone());
            }
            for (int i = 0; i < src.TrailEnable.Count; ++i)
            {
                trailEnable.Add((bool[])src.TrailEnable[i].Clone());
            }
            for (int i = 0; i < src.NegativeVehicle.Count; ++i)
            {
                negVehicle.Add((bool[])src.NegativeVehicle[i].Clone());
            }
            for (int i = 0; i < src.NegativeOverlap.Count; ++i)
            {
                negOverlap.Add((bool[])src.NegativeOverlap[i].Clone());
            }
        }

        public int[] OverlapNumbers { get { return ovlNums; } set { ovlNums = value; } }
        public double[] DelayGreen { get { return delayGreen; } set { delayGreen = value; } }
        public double[] TrailGreen { get { return trailGreen; } set { trailGreen = value; } }
        public double[] YellowClr { get { return yellowClr; } set { yellowClr = value; } }
        public double[] RedClr { get { return redClr; } set { redClr = value; } }
        /// <summary>
        /// Setting a list property replaces the list object itself, unlike Copy, which refills the
        /// existing list.
        /// </summary>
        public List<bool[]> ParentPhase { get { return parent; } set { parent = value; } }
        public List<bool[]> NegativeGreen { get { return negGreen; } set { negGreen = value; } }
        public List<bool[]> DelayEnable { get { return delayEnable; } set { delayEnable = value; } }
        public List<bool[]> TrailEnable { get { return trailEnable; } set { trailEnable = value; } }
        public List<bool[]> NegativeVehicle { get { return negVehicle; } set { negVehicle = value; } }
        public List<bool[]> NegativeOverlap { get { return negOverlap; } set { negOverlap = value; } }

        #region crud
        public override void readFromFile(Reader reader)
        {
            // After clear the lists are empty. Rows come back only for list keys present in the
            // file, so a missing key leaves that list empty until writeToFile pads it.
            clear();
            reader.read(this);
        }

        /// <summary>
        /// clear leaves the lists empty, so they are padded to 16 rows of 16 flags first.
        /// </summary>
        public override bool writeToFile(Writer writer)
        {
            // Padding works on this object's own lists, not a copy, so they stay filled after the
            // write.
            fillList(ref parent, 16, 16);
            fillList(ref negGreen, 16, 16);
            fillList(ref delayEnable, 16, 16);
            fillList(ref trailEnable, 16, 16);
            fillList(ref negVehicle, 16, 16);
            fillList(ref negOverlap, 16, 16);
            writer.write(this);
            return true;
        }
        #endregion

        public override void clear()
        {
            Array.Clear(ovlNums, 0, ovlNums.Length);
            Array.Clear(delayGreen, 0, delayGreen.Length);
            Array.Clear(trailGreen, 0, trailGreen.Length);
            Array.Clear(yellowClr, 0, yellowClr.Length);
            Array.Clear(redClr, 0, redClr.Length);
            // Rows are dropped entirely rather than set to false, so indexing a list such as
            // ParentPhase[k] throws ArgumentOutOfRangeException until reading or padding refills
            // it.
            parent.Clear();
            negGreen.Clear();
            delayEnable.Clear();
            trailEnable.Clear();
            negVehicle.Clear();
            negOverlap.Clear();
        }
    }
}
