using System;
using System.Collections.Generic;

namespace RenreTor
{
    /// <summary>
    /// Settings of the 10 preempt inputs, one entry per input. Detector numbers default to
    /// presence 401+i, check-in 411+i and check-out 421+i for input i (from 0).
    /// </summary>
    public class VarsPreemptInput : Vars
    {
        private int[] detType, presence, checkIn, checkOut, lateness, delayCall, checkOutLimit, lockedCall;
        private bool[] callingPoint;

        /// <summary>
        /// Detector numbers in use, checked by the table so two inputs do not share a number. It
        /// starts with the default numbers and is not stored in the file.
        /// </summary>
        public List<int> detNums;

        public VarsPreemptInput()
            : base()
        {
            detType = new int[10];
            presence = new int[10];
            checkIn = new int[10];
            checkOut = new int[10];
            callingPoint = new bool[10];
            lateness = new int[10];
            delayCall = new int[10];
            checkOutLimit = new int[10];
            lockedCall = new int[10];
            detNums = new List<int>();
            setDefaultNumbers();
        }

        /// <summary>
        /// Arrays and the detector number list are copied, not shared.
        /// </summary>
        public void Copy(VarsPreemptInput src)
        {
            detType = (int[])src.DetectorType.Clone();
            presence = (int[])src.Presence.Clone();
            checkIn = (int[])src.CheckIn.Clone();
            checkOut = (int[])src.CheckOut.Clone();
            callingPoint = (bool[])src.CallingPoint.Clone();
            lateness = (int[])src.Lateness.Clone();
            delayCall = (int[])src.DelayCallTime.Clone();
            checkOutLimit = (int[])src.CheckOutLimitTime.Clone();
            lockedCall = (int[])src.LockedCall.Clone();
            detNums = new List<int>(src.detNums);
        }

        public int[] DetectorType { get { return detType; } set { detType = value; } }
        public int[] Presence { get { return presence; } set { presence = value; } }
        public int[] CheckIn { get { return checkIn; } set { checkIn = value; } }
        public int[] CheckOut { get { return checkOut; } set { checkOut = value; } }
        public bool[] CallingPoint { get { return callingPoint; } set { callingPoint = value; } }
        public int[] Lateness { get { return lateness; } set { lateness = value; } }
        public int[] DelayCallTime { get { return delayCall; } set { delayCall = value; } }
        public int[] CheckOutLimitTime { get { return checkOutLimit; } set { checkOutLimit = value; } }
        public int[] LockedCall { get { return lockedCall; } set { lockedCall = value; } }

        public override void readFromFile(Reader reader)
        {
            clear();
            reader.read(this);
        }

        public override bool writeToFile(Writer writer)
        {
            writer.write(this);
            return true;
        }

        /// <summary>
        /// The detector numbers and their list go back to the defaults, everything else to 0.
        /// </summary>
        public override void clear()
        {
            Array.Clear(detType, 0, detType.Length);
            Array.Clear(callingPoint, 0, callingPoint.Length);
            Array.Clear(lateness, 0, lateness.Length);
            Array.Clear(delayCall, 0, delayCall.Length);
            Array.Clear(checkOutLimit, 0, checkOutLimit.Length);
            Array.Clear(lockedCall, 0, lockedCall.Length);
            setDefaultNumbers();
        }

        private void setDefaultNumbers()
        {
            detNums.Clear();
            for (int i = 0; i < presence.Length; i++)
            {
                presence[i] = 401 + i;
                checkIn[i] = 411 + i;
                checkOut[i] = 421 + i;
                detNums.Add(presence[i]);
                detNums.Add(checkIn[i]);
                detNums.Add(checkOut[i]);
            }
        }
    }
}
