/*
 * Holds six parallel int arrays of detector settings, where one index is one entry across all of
 * them. The block is read, written, copied and cleared as a whole.
 */
using System;

namespace RenreTor
{
    public class VarsQueueDetection : Vars
    {
        private int[] detectorNum;
        private int[] delayOn;
        private int[] delayOff;
        private int[] controlType;
        private int[] action;
        private int[] actionIdx;

        public VarsQueueDetection()
        {
            // Each array starts with 16 entries.
            detectorNum = new int[16];
            delayOn = new int[16];
            delayOff = new int[16];
            controlType = new int[16];
            action = new int[16];
            actionIdx = new int[16];
        }

        public void Copy(VarsQueueDetection src)
        {
            // Clones each array, so later changes to src do not reach this block.
            detectorNum = (int[])src.DetectorNumber.Clone();
            delayOn = (int[])src.DelayOn.Clone();
            delayOff = (int[])src.DelayOff.Clone();
            controlType = (int[])src.ControlType.Clone();
            action = (int[])src.Action.Clone();
            actionIdx = (int[])src.ActionIndex.Clone();
        }

        public int[] DetectorNumber
        {
            set { detectorNum = value; }
            get { return detectorNum; }
        }

        public int[] DelayOn
        {
            set { delayOn = value; }
            get { return delayOn; }
        }

        public int[] DelayOff
        {
            set { delayOff = value; }
            get { return delayOff; }
        }

        public int[] ControlType
        {
            set { controlType = value; }
            get { return controlType; }
        }

        public int[] Action
        {
            set { action = value; }
            get { return action; }
        }

        public int[] ActionIndex
        {
            set { actionIdx = value; }
            get { return actionIdx; }
        }

        public override void readFromFile(Reader reader)
        {
            // Cleared first so any value the reader does not set stays 0.
            clear();
            reader.read(this);
        }

        public override Boolean writeToFile(Writer writer)
        {
            writer.write(this);
            return true;
        }

        public override void clear()
        {
            // Zeroes in place, keeping each array's length, including arrays that were set through
            // the properties.
            Array.Clear(detectorNum, 0, detectorNum.Length);
            Array.Clear(delayOn, 0, delayOn.Length);
            Array.Clear(delayOff, 0, delayOff.Length);
            Array.Clear(controlType, 0, controlType.Length);
            Array.Clear(action, 0, action.Length);
            Array.Clear(actionIdx, 0, actionIdx.Length);
        }
    }
}
