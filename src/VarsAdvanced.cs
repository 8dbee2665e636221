/*
 * Holds advanced per-index settings as 21 arrays of 16 entries each, 10 bool and 11 double,
 * exposed through matching properties. readFromFile clears every array and then hands the whole
 * object to the Reader, and writeToFile hands it to the Writer, so what is read or written is
 * decided by those classes. Copy makes this object an independent duplicate of another. clear
 * restores defaults, where every entry is 0 or false except NoMinYel, which is true.
 */
#region

using System;

#endregion

namespace RenreTor
{
    public class VarsAdvanced : Vars
    {
        /// <summary>
        /// Every array holds 16 entries, for indexes 0 to 15.
        /// </summary>
        private double[] max2;
        private double[] max3;
        private double[] maxExt;
        private bool[] walkEx;
        /// <summary>
        /// init backs AddedInitial and revert backs RedRevert; the other fields back the properties
        /// of matching names.
        /// </summary>
        private double[] init;
        private double[] maxInit;
        private double[] minGap;
        private double[] redAfter;
        private double[] ttReduce;
        private double[] delaywalk;
        private bool[] walkrest;
        private bool[] pedRec;
        private bool[] pedScr;
        private bool[] yelLock;
        private bool[] redLock;
        private double[] revert;
        private bool[] noTerm;
        private bool[] condSer;
        private double[] csMinGreen;
        private bool[] noMinYel;
        private bool[] cna;

        public VarsAdvanced()
        {
            max2 = new double[16];
            max3 = new double[16];
            maxExt = new double[16];
            walkEx = new bool[16];

            init = new double[16];
            maxInit = new double[16];
            minGap = new double[16];
            redAfter = new double[16];
            ttReduce = new double[16];
            delaywalk = new double[16];

            walkrest = new bool[16];
            pedRec = new bool[16];
            pedScr = new bool[16];

            yelLock = new bool[16];
            redLock = new bool[16];
            revert = new double[16];

            noTerm = new bool[16];
            condSer = new bool[16];
            csMinGreen = new double[16];
            noMinYel = new bool[16];
            // NoMinYel starts all true, unlike every other array, and clear restores that default.
            for (int i = 0; i < noMinYel.Length; i++)
            {
                noMinYel[i] = true;
            }
            cna = new bool[16];
        }

        /// <summary>
        /// Copy logic for fields.
        /// </summary>
        /// <param name="src">Source Object</param>
        public void Copy(VarsAdvanced src)
        {
            // Each array is replaced by a Clone of the source's. Since the elements are bool or
            // double, this object shares no array with src afterward, and arrays taken from this
            // object before the call are no longer the ones it holds.
            max2 = (double[]) src.Max2.Clone();
            max3 = (double[]) src.Max3.Clone();
            maxExt = (double[]) src.MaxExt.Clone();
            walkEx = (bool[]) src.WalkExpand.Clone();
            init = (double[]) src.AddedInitial.Clone();
            maxInit = (double[]) src.MaxInitial.Clone();
            minGap = (double[]) src.MinGap.Clone();
            redAfter = (double[]) src.ReduceAfter.Clone();
            ttReduce = (double[]) src.TTReduce.Clone();
            delaywalk = (double[]) src.DelayWalk.Clone();
            walkrest = (bool[]) src.WalkRest.Clone();
            pedRec = (bool[]) src.PedRecycle.Clone();
            pedScr = (bool[]) src.PedScramble.Clone();
            yelLock = (bool[]) src.YelLock.Clone();
            redLock = (bool[]) src.RedLock.Clone();
            revert = (double[]) src.RedRevert.Clone();
            noTerm = (bool[]) src.NoTermCall.Clone();
            condSer = (bool[]) src.CondService.Clone();
            csMinGreen = (double[]) src.CSMinGreen.Clone();
            noMinYel = (bool[]) src.NoMinYel.Clone();
            cna = (bool[]) src.CNA.Clone();
        }

        #region Properties

        /// <summary>
        /// Setters store the given array itself, not a copy, and accept any length or null; clear
        /// and Copy need every array non-null.
        /// </summary>
        public double[] Max2
        {
            get { return max2; }
            set { max2 = value; }
        }

        public double[] Max3
        {
            get { return max3; }
            set { max3 = value; }
        }

        public double[] MaxExt
        {
            get { return maxExt; }
            set { maxExt = value; }
        }

        public bool[] WalkExpand
        {
            get { return walkEx; }
            set { walkEx = value; }
        }

        public double[] AddedInitial
        {
            get { return init; }
            set { init = value; }
        }

        public double[] MaxInitial
        {
            get { return maxInit; }
            set { maxInit = value; }
        }

        public double[] MinGap
        {
            get { return minGap; }
            set { minGap = value; }
        }

        public double[] ReduceAfter
        {
            get { return redAfter; }
            set { redAfter = value; }
        }

        public double[] TTReduce
        {
            get { return ttReduce; }
            set { ttReduce = value; }
        }

        public double[] DelayWalk
        {
            get { return delaywalk; }
            set { delaywalk = value; }
        }

        public bool[] WalkRest
        {
            get { return walkrest; }
            set { walkrest = value; }
        }

        public bool[] PedRecycle
        {
            get { return pedRec; }
            set { pedRec = value; }
        }

        public bool[] PedScramble
        {
            get { return pedScr; }
            set { pedScr = value; }
        }

        public bool[] YelLock
        {
            get { return yelLock; }
            set { yelLock = value; }
        }

        public bool[] RedLock
        {
            get { return redLock; }
            set { redLock = value; }
        }

        public double[] RedRevert
        {
            get { return revert; }
            set { revert = value; }
        }

        public bool[] NoTermCall
        {
            get { return noTerm; }
            set { noTerm = value; }
        }

        public bool[] CondService
        {
            get { return condSer; }
            set { condSer = value; }
        }

        public double[] CSMinGreen
        {
            get { return csMinGreen; }
            set { csMinGreen = value; }
        }

        public bool[] NoMinYel
        {
            get { return noMinYel; }
            set { noMinYel = value; }
        }

        public bool[] CNA
        {
            get { return cna; }
            set { cna = value; }
        }

        #endregion

        /// <summary>
        /// Read from file.
        /// <BR>FROM RBC_File</BR>
        /// </summary>
        /// <param name="reader">Reader used to read file.</param>
        public override void readFromFile(Reader reader)
        {
            // Clearing first means any field the reader does not set keeps its default, with
            // NoMinYel true.
            clear();
            reader.read(this); //read Vars Out of the Network File
        }

        /// <summary>
        /// Write to file.
        /// <BR>TO RBC_File</BR>
        /// </summary>
        /// <param name="writer">Writer used to write the file.</param>
        public override bool writeToFile(Writer writer)
        {
            writer.write(this); //write Vars To the Network File
            return true;
        }

        public override void clear()
        {
            // Arrays are cleared in place, so an array already handed out through a property sees
            // the reset.
            Array.Clear(max2, 0, max2.Length);
            Array.Clear(max3, 0, max3.Length);
            Array.Clear(maxExt, 0, maxExt.Length);
            Array.Clear(walkEx, 0, walkEx.Length);
            Array.Clear(init, 0, init.Length);
            Array.Clear(maxInit, 0, maxInit.Length);
            Array.Clear(minGap, 0, minGap.Length);
            Array.Clear(redAfter, 0, redAfter.Length);
            Array.Clear(ttReduce, 0, ttReduce.Length);
            Array.Clear(delaywalk, 0, delaywalk.Length);
            Array.Clear(walkrest, 0, walkrest.Length);
            Array.Clear(pedRec, 0, pedRec.Length);
            Array.Clear(pedScr, 0, pedScr.Length);
            Array.Clear(yelLock, 0, yelLock.Length);
            Array.Clear(redLock, 0, redLock.Length);
            Array.Clear(revert, 0, revert.Length);
            Array.Clear(noTerm, 0, noTerm.Length);
            Array.Clear(condSer, 0, condSer.Length);
            Array.Clear(csMinGreen, 0, csMinGreen.Length);
            Array.Clear(noMinYel, 0, noMinYel.Length);
            // Array.Clear set NoMinYel to false, so this loop puts back its true default.
            for (int i = 0; i < noMinYel.Length; i++)
            {
                noMinYel[i] = true;
            }
            Array.Clear(cna, 0, cna.Length);
        }
    }
}
