using System;
using System.Collections.Generic;

namespace RenreTor
{
    /// <summary>
    /// Pedestrian detectors: 16 detector numbers, each with 16 flags for the ped signal groups it
    /// calls.
    /// </summary>
    public class VarsPedDetectors : Vars
    {
        private int[] detectorNum;
        private List<bool[]> callPeds;

        public VarsPedDetectors()
            : base()
        {
            detectorNum = new int[16];
            callPeds = new List<bool[]>();
            for (int i = 0; i < detectorNum.Length; ++i)
            {
                callPeds.Add(new bool[16]);
            }
        }

        /// <summary>
        /// The numbers and the rows of CallPeds are cloned.
        /// </summary>
        public void Copy(VarsPedDetectors src)
        {
            detectorNum = (int[])src.DetectorNumber.Clone();
            callPeds.Clear();
            for (int i = 0; i < src.CallPeds.Count; ++i)
            {
                callPeds.Add((bool[])src.CallPeds[i].Clone());
            }
        }

        public int[] DetectorNumber { get { return detectorNum; } set { detectorNum = value; } }
        public List<bool[]> CallPeds { get { return callPeds; } set { callPeds = value; } }

        #region crud
        public override void readFromFile(Reader reader)
        {
            clear();
            reader.read(this);
        }

        /// <summary>
        /// clear leaves CallPeds empty, so it is padded to 16 rows of 16 flags first.
        /// </summary>
        public override bool writeToFile(Writer writer)
        {
            fillList(ref callPeds, 16, 16);
            writer.write(this);
            return true;
        }
        #endregion

        public override void clear()
        {
            Array.Clear(detectorNum, 0, detectorNum.Length);
            callPeds.Clear();
        }
    }
}
