/*
 * Holds the preempt settings block for ten preempts as nine int arrays, with one value per
 * preempt, and six lists of bool[16] rows, with one row per preempt. The constructor sizes all of
 * it. Copy gives this instance its own copies of another block's data. readFromFile zeroes the
 * arrays and empties the lists before the reader runs, and writeToFile pads the lists before the
 * writer runs. Because clear empties the lists instead of refilling them, code that indexes a row
 * between a clear and the next read or write finds no rows.
 */
using System;
using System.Collections.Generic;

namespace RenreTor
{
    /// <summary>
    /// Preempt settings for PreemptSize (10) preempts: the Preempt1RowNames and Preempt2RowNames
    /// rows, with one 16-flag array per preempt for each selection row.
    /// </summary>
    public class VarsPreempt : Vars
    {
        /// <summary>
        /// This sets the length of every int array and the number of rows built per list. The row
        /// width of 16 is a separate literal used throughout.
        /// </summary>
        private const int preemptSize = 10;

        private int[] enabled, exitMode, changeNext;
        /// <summary>
        /// Copy and clear empty and refill these lists in place rather than replacing them, so a
        /// caller holding one of the lists sees those changes.
        /// </summary>
        private List<bool[]> enablePhases, inputs;
        private int[] startGreen, startWalk, startPedClr;
        private List<bool[]> zeroWalk, zeroClear, zeroGreen, zeroOvlGreen;
        private int[] reserviceSame, reserviceAll, servicePriority;

        public VarsPreempt()
            : base()
        {
            // The arrays start zeroed at ten entries. clear later zeroes them in place, so their
            // length only changes when a setter or Copy stores another array.
            enabled = new int[preemptSize];
            exitMode = new int[preemptSize];
            changeNext = new int[preemptSize];
            startGreen = new int[preemptSize];
            startWalk = new int[preemptSize];
            startPedClr = new int[preemptSize];
            reserviceSame = new int[preemptSize];
            reserviceAll = new int[preemptSize];
            servicePriority = new int[preemptSize];

            enablePhases = new List<bool[]>();
            inputs = new List<bool[]>();
            zeroWalk = new List<bool[]>();
            zeroClear = new List<bool[]>();
            zeroGreen = new List<bool[]>();
            zeroOvlGreen = new List<bool[]>();
            // Every list gets ten separate all-false rows, so list[preempt][flag] can be indexed
            // on a new instance straight away.
            for (int i = 0; i < preemptSize; ++i)
            {
                enablePhases.Add(new bool[16]);
                inputs.Add(new bool[16]);
                zeroWalk.Add(new bool[16]);
                zeroClear.Add(new bool[16]);
                zeroGreen.Add(new bool[16]);
                zeroOvlGreen.Add(new bool[16]);
            }
        }

        /// <summary>
        /// Arrays and the list rows are cloned.
        /// </summary>
        public void Copy(VarsPreempt src)
        {
            // Each array is replaced with a clone, so later edits to the source's arrays do not
            // reach this instance, and the length now follows the source.
            enabled = (int[])src.Enabled.Clone();
            exitMode = (int[])src.ExitMode.Clone();
            changeNext = (int[])src.ChangePhaseNext.Clone();
            startGreen = (int[])src.StartGreen.Clone();
            startWalk = (int[])src.StartWalk.Clone();
            startPedClr = (int[])src.StartPedClr.Clone();
            reserviceSame = (int[])src.ReserviceInSame.Clone();
            reserviceAll = (int[])src.ReserviceInAll.Clone();
            servicePriority = (int[])src.ServicePriority.Clone();

            // The lists are kept and refilled, so the row count follows the source. If the source
            // was just cleared and has no rows, this instance ends with none as well.
            enablePhases.Clear();
            inputs.Clear();
            zeroWalk.Clear();
            zeroClear.Clear();
            zeroGreen.Clear();
            zeroOvlGreen.Clear();
            // Each row is cloned, so flipping a flag in one instance leaves the other unchanged.
            // Each loop uses its own list's count.
            for (int i = 0; i < src.EnablePhases.Count; ++i)
            {
                enablePhases.Add((bool[])src.EnablePhases[i].Clone());
            }
            for (int i = 0; i < src.PreemptInputs.Count; ++i)
            {
                inputs.Add((bool[])src.PreemptInputs[i].Clone());
            }
            for (int i = 0; i < src.ZeroPhaseWalk.Count; ++i)
            {
                zeroWalk.Add((bool[])src.ZeroPhaseWalk[i].Clone());
            }
            for (int i = 0; i < src.ZeroPhaseClear.Count; ++i)
            {
                zeroClear.Add((bool[])src.ZeroPhaseClear[i].Clone());
            }
            for (int i = 0; i < src.ZeroPhaseGreen.Count; ++i)
            {
                zeroGreen.Add((bool[])src.ZeroPhaseGreen[i].Clone());
            }
            for (int i = 0; i < src.ZeroOvlGreen.Count; ++i)
            {
                zeroOvlGreen.Add((bool[])src.ZeroOvlGreen[i].Clone());
            }
        }

        /// <summary>
        /// Setters store the given reference without copying, so an array or list passed in stays
        /// shared with the caller. Only Copy makes independent data.
        /// </summary>
        public int[] Enabled { get { return enabled; } set { enabled = value; } }
        public int[] ExitMode { get { return exitMode; } set { exitMode = value; } }
        public int[] ChangePhaseNext { get { return changeNext; } set { changeNext = value; } }
        public List<bool[]> EnablePhases { get { return enablePhases; } set { enablePhases = value; } }
        public List<bool[]> PreemptInputs { get { return inputs; } set { inputs = value; } }
        public int[] StartGreen { get { return startGreen; } set { startGreen = value; } }
        public int[] StartWalk { get { return startWalk; } set { startWalk = value; } }
        public int[] StartPedClr { get { return startPedClr; } set { startPedClr = value; } }
        public List<bool[]> ZeroPhaseWalk { get { return zeroWalk; } set { zeroWalk = value; } }
        public List<bool[]> ZeroPhaseClear { get { return zeroClear; } set { zeroClear = value; } }
        public List<bool[]> ZeroPhaseGreen { get { return zeroGreen; } set { zeroGreen = value; } }
        public List<bool[]> ZeroOvlGreen { get { return zeroOvlGreen; } set { zeroOvlGreen = value; } }
        public int[] ReserviceInSame { get { return reserviceSame; } set { reserviceSame = value; } }
        public int[] ReserviceInAll { get { return reserviceAll; } set { reserviceAll = value; } }
        public int[] ServicePriority { get { return servicePriority; } set { servicePriority = value; } }

        /// <summary>
        /// Number of preempts (table columns).
        /// </summary>
        public int PreemptSize { get { return preemptSize; } }

        #region crud
        public override void readFromFile(Reader reader)
        {
            // clear runs first, so no value from an earlier read or edit survives. The arrays are
            // zero and the lists are empty when reader.read(this) runs.
            clear();
            reader.read(this);
        }

        /// <summary>
        /// clear leaves the lists empty, so they are padded to one row of 16 flags per preempt
        /// first.
        /// </summary>
        public override bool writeToFile(Writer writer)
        {
            // fillList takes each field by ref, so the field may be given a new list here. The
            // arrays need no padding because clear never shrinks them.
            fillList(ref enablePhases, preemptSize, 16);
            fillList(ref inputs, preemptSize, 16);
            fillList(ref zeroWalk, preemptSize, 16);
            fillList(ref zeroClear, preemptSize, 16);
            fillList(ref zeroGreen, preemptSize, 16);
            fillList(ref zeroOvlGreen, preemptSize, 16);
            writer.write(this);
            // The result is always true, so a caller cannot tell a failed write from it.
            return true;
        }
        #endregion

        public override void clear()
        {
            // Array.Clear zeroes each array in place, so a reference taken earlier from a getter
            // sees the zeros.
            Array.Clear(enabled, 0, enabled.Length);
            Array.Clear(exitMode, 0, exitMode.Length);
            Array.Clear(changeNext, 0, changeNext.Length);
            Array.Clear(startGreen, 0, startGreen.Length);
            Array.Clear(startWalk, 0, startWalk.Length);
            Array.Clear(startPedClr, 0, startPedClr.Length);
            Array.Clear(reserviceSame, 0, reserviceSame.Length);
            Array.Clear(reserviceAll, 0, reserviceAll.Length);
            Array.Clear(servicePriority, 0, servicePriority.Length);
            // After this, EnablePhases[0] and the like throw until rows are added again by a read
            // or by the padding in writeToFile.
            enablePhases.Clear();
            inputs.Clear();
            zeroWalk.Clear();
            zeroClear.Clear();
            zeroGreen.Clear();
            zeroOvlGreen.Clear();
        }
    }
}
