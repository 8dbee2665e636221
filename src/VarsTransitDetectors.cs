using System;
using System.Collections.Generic;

namespace RenreTor
{
    /// <summary>
    /// Settings of the 8 transit detector inputs, one entry per input. Call holds 16 signal group
    /// flags per input, CallLRV (transit SGs 301-308) and CheckOut (checkout detectors) 8 flags.
    /// Inputs default to check-in/check-out detectors numbered presence 301+i, check-in 311+i and
    /// check-out 321+i for input i (from 0).
    /// </summary>
    public class VarsTransitDetectors : Vars
    {
        private List<bool[]> call, callLRV, checkOut;
        private double[] delay, extend;
        private int[] travel, slack, adjStep, adjMax, lateness, coLimit, coMode, detType;
        private int[] presenceNum, checkinNum, checkoutNum;
        private bool[] callingPoint;

        /// <summary>
        /// Detector numbers in use, checked by the table so two inputs do not share a number. It
        /// starts with the default numbers and is not stored in the file.
        /// </summary>
        public List<int> detNums;

        public VarsTransitDetectors()
            : base()
        {
            call = new List<bool[]>();
            callLRV = new List<bool[]>();
            checkOut = new List<bool[]>();
            delay = new double[8];
            extend = new double[8];
            travel = new int[8];
            slack = new int[8];
            adjStep = new int[8];
            adjMax = new int[8];
            callingPoint = new bool[8];
            lateness = new int[8];
            coLimit = new int[8];
            coMode = new int[8];
            detType = new int[8];
            presenceNum = new int[8];
            checkinNum = new int[8];
            checkoutNum = new int[8];
            detNums = new List<int>();
            for (int i = 0; i < 8; ++i)
            {
                call.Add(new bool[16]);
                callLRV.Add(new bool[8]);
                checkOut.Add(new bool[8]);
            }
            setDefaults();
        }

        /// <summary>
        /// Arrays, the detector number list and the list rows are copied.
        /// </summary>
        public void Copy(VarsTransitDetectors src)
        {
            delay = (double[])src.DelayTime.Clone();
            extend = (double[])src.ExtendTime.Clone();
            travel = (int[])src.TravelTime.Clone();
            slack = (int[])src.TravelTimeSlack.Clone();
            adjStep = (int[])src.AdjustStep.Clone();
            adjMax = (int[])src.AdjustMax.Clone();
            callingPoint = (bool[])src.CallingPoint.Clone();
            lateness = (int[])src.Lateness.Clone();
            coLimit = (int[])src.CheckoutLimit.Clone();
            coMode = (int[])src.CheckoutMode.Clone();
            detType = (int[])src.DetectorType.Clone();
            presenceNum = (int[])src.PresenceNumber.Clone();
            checkinNum = (int[])src.CheckinNumber.Clone();
            checkoutNum = (int[])src.CheckoutNumber.Clone();
            detNums = new List<int>(src.detNums);
            call.Clear();
            callLRV.Clear();
            checkOut.Clear();
            for (int i = 0; i < src.Call.Count; ++i)
            {
                call.Add((bool[])src.Call[i].Clone());
            }
            for (int i = 0; i < src.CallLRV.Count; ++i)
            {
                callLRV.Add((bool[])src.CallLRV[i].Clone());
            }
            for (int i = 0; i < src.CheckOut.Count; ++i)
            {
                checkOut.Add((bool[])src.CheckOut[i].Clone());
            }
        }

        public List<bool[]> Call { get { return call; } set { call = value; } }
        public List<bool[]> CallLRV { get { return callLRV; } set { callLRV = value; } }
        public List<bool[]> CheckOut { get { return checkOut; } set { checkOut = value; } }
        public double[] DelayTime { get { return delay; } set { delay = value; } }
        public double[] ExtendTime { get { return extend; } set { extend = value; } }
        public int[] TravelTime { get { return travel; } set { travel = value; } }
        public int[] TravelTimeSlack { get { return slack; } set { slack = value; } }
        public int[] AdjustStep { get { return adjStep; } set { adjStep = value; } }
        public int[] AdjustMax { get { return adjMax; } set { adjMax = value; } }
        public bool[] CallingPoint { get { return callingPoint; } set { callingPoint = value; } }
        public int[] Lateness { get { return lateness; } set { lateness = value; } }
        public int[] CheckoutLimit { get { return coLimit; } set { coLimit = value; } }
        public int[] CheckoutMode { get { return coMode; } set { coMode = value; } }
        public int[] DetectorType { get { return detType; } set { detType = value; } }
        public int[] PresenceNumber { get { return presenceNum; } set { presenceNum = value; } }
        public int[] CheckinNumber { get { return checkinNum; } set { checkinNum = value; } }
        public int[] CheckoutNumber { get { return checkoutNum; } set { checkoutNum = value; } }

        #region crud
        /// <summary>
        /// clear leaves the lists at 8 rows, which the reader replaces, so the table can show all 8
        /// rows of each even when the file has no block for them.
        /// </summary>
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
        #endregion

        /// <summary>
        /// Detector type and numbers, and the number list, go back to the defaults; everything
        /// else to 0.
        /// </summary>
        public override void clear()
        {
            call.Clear();
            callLRV.Clear();
            checkOut.Clear();
            // Back to 8 empty rows, as the constructor makes them and the table shows them.
            fillList(ref call, 8, 16);
            fillList(ref callLRV, 8, 8);
            fillList(ref checkOut, 8, 8);
            Array.Clear(delay, 0, delay.Length);
            Array.Clear(extend, 0, extend.Length);
            Array.Clear(travel, 0, travel.Length);
            Array.Clear(slack, 0, slack.Length);
            Array.Clear(adjStep, 0, adjStep.Length);
            Array.Clear(adjMax, 0, adjMax.Length);
            Array.Clear(callingPoint, 0, callingPoint.Length);
            Array.Clear(lateness, 0, lateness.Length);
            Array.Clear(coLimit, 0, coLimit.Length);
            Array.Clear(coMode, 0, coMode.Length);
            setDefaults();
        }

        private void setDefaults()
        {
            detNums.Clear();
            for (int i = 0; i < detType.Length; ++i)
            {
                // 1 is Checkin / Checkout, the type the table shows for a new input.
                detType[i] = 1;
                presenceNum[i] = 301 + i;
                checkinNum[i] = 311 + i;
                checkoutNum[i] = 321 + i;
                detNums.Add(presenceNum[i]);
                detNums.Add(checkinNum[i]);
                detNums.Add(checkoutNum[i]);
            }
        }
    }
}
