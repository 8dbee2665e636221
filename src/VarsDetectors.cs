/*
 * Holds the settings of up to maxDetectors detectors: a number, delay, extend, carry-over, queue
 * limit, mode, added initial mode and two balance call IDs for each, plus five lists of 16
 * per-phase flags each. Loading and saving pass the whole object to Reader and Writer, and
 * readFromFile clears it first. clear empties the phase lists, so writeToFile refills them with
 * fillList before writing. Copy builds an independent copy of every array and phase row.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;


namespace RenreTor
{
    public class VarsDetectors : Vars
    {
        //Detectors
        private int[] detectorNum;
        /// <summary>
        /// Sets the length of every per-detector array at construction and the row count used by
        /// writeToFile. Because it is a mutable static, a new value affects later instances and
        /// writes but not arrays that already exist.
        /// </summary>
        public static int maxDetectors = 64;
        private double[] delayVal, extendVal, carryOver;
        private int[] queueLim, detMode, initMode;
        /// <summary>
        /// Each list holds one 16-element row per detector, with one flag per phase.
        /// </summary>
        private List<bool[]> callPhases, yellow, red, ext, xSwitch;
        private int[] balCallID;
        private int[] balSubCallID;
        /// <summary>
        /// Only rises: it starts at 0 and changes only through the MaxColumn setter.
        /// </summary>
        private int maxCol;

        public VarsDetectors()
        {
            //Detectors
            detectorNum = new int[VarsDetectors.maxDetectors];

            delayVal = new double[VarsDetectors.maxDetectors];
            extendVal = new double[VarsDetectors.maxDetectors];
            carryOver = new double[VarsDetectors.maxDetectors];

            queueLim = new int[VarsDetectors.maxDetectors];
            detMode = new int[VarsDetectors.maxDetectors];
            initMode = new int[VarsDetectors.maxDetectors];

            callPhases = new List<bool[]>();
            yellow = new List<bool[]>();
            red = new List<bool[]>();
            ext = new List<bool[]>();
            xSwitch = new List<bool[]>();

            //Balance Call IDs
            balCallID = new int[VarsDetectors.maxDetectors];
            balSubCallID = new int[VarsDetectors.maxDetectors];

            // Each list starts with one row of 16 false flags per detector, so phase indexes are
            // valid before any load.
            for (int i = 0; i < VarsDetectors.maxDetectors; i++)
            {
                callPhases.Add(new bool[16]);
                yellow.Add(new bool[16]);
                red.Add(new bool[16]);
                ext.Add(new bool[16]);
                xSwitch.Add(new bool[16]);
            }
            maxCol = 0;
        }
        /// <summary>
        /// As in the other Copy, the arrays and the phase rows' bool[] objects are cloned. maxCol
        /// is not copied.
        /// </summary>
        public void Copy(VarsDetectors src)
        {
            //Detectors
            detectorNum = (int[])src.DetectorNumber.Clone();
            delayVal = (double[])src.Delay.Clone();
            extendVal = (double[])src.Extend.Clone();
            detMode = (int[])src.DetectorMode.Clone();
            initMode = (int[])src.AddedInitialMode.Clone();
            carryOver = (double[])src.CarryOver.Clone();
            queueLim = (int[])src.QueueLimit.Clone();

            balCallID = (int[])src.BalanceCallID.Clone();
            balSubCallID = (int[])src.BalanceSubCallID.Clone();

            callPhases.Clear();
            yellow.Clear();
            red.Clear();
            ext.Clear();
            xSwitch.Clear();

            // The rows are rebuilt from src's own counts, so the copy has as many rows as src
            // does. After src.clear, for example, the copy's lists are empty.
            for (int i = 0; i < src.Call.Count; i++)
                callPhases.Add((bool[])src.Call[i].Clone());

            for (int i = 0; i < src.YellowLock.Count; i++)
                yellow.Add((bool[])src.YellowLock[i].Clone());

            for (int i = 0; i < src.RedLock.Count; i++)
                red.Add((bool[])src.RedLock[i].Clone());

            for (int i = 0; i < src.ExtendPhases.Count; i++)
                ext.Add((bool[])src.ExtendPhases[i].Clone());

            for (int i = 0; i < src.XSwitchPhases.Count; i++)
                xSwitch.Add((bool[])src.XSwitchPhases[i].Clone());
        }


        public int[] DetectorNumber { get { return detectorNum; } set { detectorNum = value; } }

        public double[] Delay { get { return delayVal; } set { delayVal = value; } }
        public double[] Extend { get { return extendVal; } set { extendVal = value; } }
        public double[] CarryOver { get { return carryOver; } set { carryOver = value; } }

        public int[] QueueLimit { get { return queueLim; } set { queueLim = value; } }
        public int[] DetectorMode { get { return detMode; } set { detMode = value; } }
        public int[] AddedInitialMode { get { return initMode; } set { initMode = value; } }

        public List<bool[]> Call { get { return callPhases; } set { callPhases = value; } }
        public List<bool[]> YellowLock { get { return yellow; } set { yellow = value; } }
        public List<bool[]> RedLock { get { return red; } set { red = value; } }
        public List<bool[]> ExtendPhases { get { return ext; } set { ext = value; } }
        public List<bool[]> XSwitchPhases { get { return xSwitch; } set { xSwitch = value; } }

        public int[] BalanceCallID { get { return balCallID; } set { balCallID = value; } }
        public int[] BalanceSubCallID { get { return balSubCallID; } set { balSubCallID = value; } }
        /// <summary>
        /// The setter ignores values that are not larger: setting 5 and then 3 leaves 5. clear does
        /// not reset it.
        /// </summary>
        public int MaxColumn { get { return maxCol; } set { if (value > maxCol) maxCol = value; } }


        public override void readFromFile(Reader reader)
        {
            // Clearing first means any field the reader does not set stays zero, and the phase
            // lists start empty.
            clear();
            reader.read(this);
        }
        /// <summary>
        /// Reads the extended detector data on top of the current values without clearing, so it
        /// belongs after readFromFile.
        /// </summary>
        public void readExtFromFile(Reader reader)
        {
            reader.readDetectorsExt(this);
        }

        public override bool writeToFile(Writer writer)
        {
            // clear leaves the phase lists empty, so each list is passed to fillList with
            // maxDetectors rows and 16 phases before the Writer sees the object.
            fillList(ref callPhases, VarsDetectors.maxDetectors, 16); // 64 detectors 16 phases
            fillList(ref yellow, VarsDetectors.maxDetectors, 16); // 64 detectors 16 phases
            fillList(ref red, VarsDetectors.maxDetectors, 16); // 64 detectors 16 phases
            fillList(ref ext, VarsDetectors.maxDetectors, 16); // 64 detectors 16 phases
            fillList(ref xSwitch, VarsDetectors.maxDetectors, 16); // 64 detectors 16 phases
            writer.write(this);
            return true;
        }
        public void writeExtToFile(Writer writer)
        {
            writer.writeDetectorsExt(this);
        }

        /// <summary>
        /// Zeroes every per-detector array in place and empties the five phase lists. maxCol is
        /// left as it is.
        /// </summary>
        public override void clear()
        {
            //Detectors
            Array.Clear(detectorNum, 0, detectorNum.Length);

            Array.Clear(delayVal, 0, delayVal.Length);
            Array.Clear(extendVal, 0, extendVal.Length);
            Array.Clear(detMode, 0, detMode.Length);
            Array.Clear(initMode, 0, initMode.Length);
            Array.Clear(carryOver, 0, carryOver.Length);
            Array.Clear(queueLim, 0, queueLim.Length);

            Array.Clear(balCallID, 0, balCallID.Length);
            Array.Clear(balSubCallID, 0, balSubCallID.Length);

            callPhases.Clear();
            yellow.Clear();
            red.Clear();
            ext.Clear();
            xSwitch.Clear();
        }
    }
}
