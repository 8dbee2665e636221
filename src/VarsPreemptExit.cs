/*
 * Keeps five lists of flag rows for preempt dwell and exit, with one bool[16] row per preempt. The
 * constructor builds ten all-false rows per list. Copy refills the lists with cloned rows, and
 * clear empties them. readFromFile clears before the reader runs, and writeToFile pads before the
 * writer runs.
 */
using System.Collections.Generic;

namespace RenreTor
{
    /// <summary>
    /// Preempt dwell and exit signal groups: one 16-flag array per preempt (PreemptSize, 10) in
    /// each list.
    /// </summary>
    public class VarsPreemptExit : Vars
    {
        /// <summary>
        /// This is the number of rows built for each list. The row width of 16 is a separate
        /// literal.
        /// </summary>
        private const int preemptSize = 10;

        private List<bool[]> dwellVeh, dwellPed, dwellOvl;
        private List<bool[]> exitVeh, exitPed;

        public VarsPreemptExit()
            : base()
        {
            dwellVeh = new List<bool[]>();
            dwellPed = new List<bool[]>();
            dwellOvl = new List<bool[]>();
            exitVeh = new List<bool[]>();
            exitPed = new List<bool[]>();
            // Each list gets its own arrays, so no row is shared between lists or preempts.
            for (int i = 0; i < preemptSize; ++i)
            {
                dwellVeh.Add(new bool[16]);
                dwellPed.Add(new bool[16]);
                dwellOvl.Add(new bool[16]);
                exitVeh.Add(new bool[16]);
                exitPed.Add(new bool[16]);
            }
        }

        /// <summary>
        /// The list rows are cloned.
        /// </summary>
        public void Copy(VarsPreemptExit src)
        {
            // The lists are emptied in place and refilled using the source's own counts, so an
            // empty source leaves this instance empty too.
            dwellVeh.Clear();
            dwellPed.Clear();
            dwellOvl.Clear();
            exitVeh.Clear();
            exitPed.Clear();
            // Cloning each bool[16] keeps the flags independent: setting a dwell flag in the copy
            // does not change the source.
            for (int i = 0; i < src.DwellVehPermit.Count; ++i)
            {
                dwellVeh.Add((bool[])src.DwellVehPermit[i].Clone());
            }
            for (int i = 0; i < src.DwellPedPermit.Count; ++i)
            {
                dwellPed.Add((bool[])src.DwellPedPermit[i].Clone());
            }
            for (int i = 0; i < src.DwellOvlPermit.Count; ++i)
            {
                dwellOvl.Add((bool[])src.DwellOvlPermit[i].Clone());
            }
            for (int i = 0; i < src.ExitVehPermit.Count; ++i)
            {
                exitVeh.Add((bool[])src.ExitVehPermit[i].Clone());
            }
            for (int i = 0; i < src.ExitPedPermit.Count; ++i)
            {
                exitPed.Add((bool[])src.ExitPedPermit[i].Clone());
            }
        }

        public List<bool[]> DwellVehPermit { get { return dwellVeh; } set { dwellVeh = value; } }
        public List<bool[]> DwellPedPermit { get { return dwellPed; } set { dwellPed = value; } }
        public List<bool[]> DwellOvlPermit { get { return dwellOvl; } set { dwellOvl = value; } }
        public List<bool[]> ExitVehPermit { get { return exitVeh; } set { exitVeh = value; } }
        public List<bool[]> ExitPedPermit { get { return exitPed; } set { exitPed = value; } }

        /// <summary>
        /// Number of preempts (table columns).
        /// </summary>
        public int PreemptSize { get { return preemptSize; } }

        #region crud
        public override void readFromFile(Reader reader)
        {
            // Every list is empty when reader.read(this) runs, so nothing from the previous
            // contents carries into the read.
            clear();
            reader.read(this);
        }

        /// <summary>
        /// clear leaves the lists empty, so they are padded to one row of 16 flags per preempt
        /// first.
        /// </summary>
        public override bool writeToFile(Writer writer)
        {
            // fillList receives the field by ref and may store a new list. A list reference taken
            // earlier from a getter may then no longer be the one written.
            fillList(ref dwellVeh, preemptSize, 16);
            fillList(ref dwellPed, preemptSize, 16);
            fillList(ref dwellOvl, preemptSize, 16);
            fillList(ref exitVeh, preemptSize, 16);
            fillList(ref exitPed, preemptSize, 16);
            writer.write(this);
            return true;
        }
        #endregion

        public override void clear()
        {
            // This block holds only lists, so clearing leaves no rows at all. DwellVehPermit[0]
            // throws after clear until rows are added again.
            dwellVeh.Clear();
            dwellPed.Clear();
            dwellOvl.Clear();
            exitVeh.Clear();
            exitPed.Clear();
        }
    }
}
