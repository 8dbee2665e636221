/*
 * Holds two track clearance tables for ten preempts. Each table has an int per preempt and three
 * lists of bool[16] rows, one row per preempt. Copy clones the arrays and rows. clear zeroes the
 * arrays in place and empties the lists. The reader runs only after clear, and the lists are
 * padded before the writer runs, so the arrays always keep their entries while the lists can be
 * empty between those steps.
 */
using System;
using System.Collections.Generic;

namespace RenreTor
{
    /// <summary>
    /// Two track clearance tables, one column per preempt (PreemptSize, 10): a clearance time and
    /// the vehicle, pedestrian and overlap signal groups, as one 16-flag array per preempt.
    /// </summary>
    public class VarsTrackClearance : Vars
    {
        /// <summary>
        /// This sets the length of tc1 and tc2 and the number of rows built per list.
        /// </summary>
        private const int preemptSize = 10;

        private int[] tc1, tc2;
        private List<bool[]> tc1Veh, tc1Ped, tc1Ovl;
        private List<bool[]> tc2Veh, tc2Ped, tc2Ovl;

        public VarsTrackClearance()
            : base()
        {
            tc1 = new int[preemptSize];
            tc2 = new int[preemptSize];
            tc1Veh = new List<bool[]>();
            tc1Ped = new List<bool[]>();
            tc1Ovl = new List<bool[]>();
            tc2Veh = new List<bool[]>();
            tc2Ped = new List<bool[]>();
            tc2Ovl = new List<bool[]>();
            // Six lists get ten fresh false rows each, so TC1 and TC2 never share a row.
            for (int i = 0; i < preemptSize; ++i)
            {
                tc1Veh.Add(new bool[16]);
                tc1Ped.Add(new bool[16]);
                tc1Ovl.Add(new bool[16]);
                tc2Veh.Add(new bool[16]);
                tc2Ped.Add(new bool[16]);
                tc2Ovl.Add(new bool[16]);
            }
        }

        /// <summary>
        /// Arrays and the list rows are cloned.
        /// </summary>
        public void Copy(VarsTrackClearance src)
        {
            // The arrays are replaced with clones, so their length follows the source's arrays
            // rather than preemptSize.
            tc1 = (int[])src.TrackClearance1.Clone();
            tc2 = (int[])src.TrackClearance2.Clone();
            // The list objects are kept and emptied. Their new row counts come from the source,
            // one loop per list.
            tc1Veh.Clear();
            tc1Ped.Clear();
            tc1Ovl.Clear();
            tc2Veh.Clear();
            tc2Ped.Clear();
            tc2Ovl.Clear();
            // Each row is cloned, so a flag changed in the copy does not appear in the source.
            for (int i = 0; i < src.TC1VehPermit.Count; ++i)
            {
                tc1Veh.Add((bool[])src.TC1VehPermit[i].Clone());
            }
            for (int i = 0; i < src.TC1PedPermit.Count; ++i)
            {
                tc1Ped.Add((bool[])src.TC1PedPermit[i].Clone());
            }
            for (int i = 0; i < src.TC1OvlPermit.Count; ++i)
            {
                tc1Ovl.Add((bool[])src.TC1OvlPermit[i].Clone());
            }
            for (int i = 0; i < src.TC2VehPermit.Count; ++i)
            {
                tc2Veh.Add((bool[])src.TC2VehPermit[i].Clone());
            }
            for (int i = 0; i < src.TC2PedPermit.Count; ++i)
            {
                tc2Ped.Add((bool[])src.TC2PedPermit[i].Clone());
            }
            for (int i = 0; i < src.TC2OvlPermit.Count; ++i)
            {
                tc2Ovl.Add((bool[])src.TC2OvlPermit[i].Clone());
            }
        }

        /// <summary>
        /// Getters hand out the live array or list, and setters store the given reference, so edits
        /// through them change this instance directly.
        /// </summary>
        public int[] TrackClearance1 { get { return tc1; } set { tc1 = value; } }
        public List<bool[]> TC1VehPermit { get { return tc1Veh; } set { tc1Veh = value; } }
        public List<bool[]> TC1PedPermit { get { return tc1Ped; } set { tc1Ped = value; } }
        public List<bool[]> TC1OvlPermit { get { return tc1Ovl; } set { tc1Ovl = value; } }
        public int[] TrackClearance2 { get { return tc2; } set { tc2 = value; } }
        public List<bool[]> TC2VehPermit { get { return tc2Veh; } set { tc2Veh = value; } }
        public List<bool[]> TC2PedPermit { get { return tc2Ped; } set { tc2Ped = value; } }
        public List<bool[]> TC2OvlPermit { get { return tc2Ovl; } set { tc2Ovl = value; } }

        /// <summary>
        /// Number of preempts (table columns).
        /// </summary>
        public int PreemptSize { get { return preemptSize; } }

        #region crud
        public override void readFromFile(Reader reader)
        {
            clear();
            reader.read(this);
        }

        /// <summary>
        /// clear leaves the lists empty, so they are padded to one row of 16 flags per preempt
        /// first.
        /// </summary>
        public override bool writeToFile(Writer writer)
        {
            // Only the six lists are padded. tc1 and tc2 keep their length through clear.
            fillList(ref tc1Veh, preemptSize, 16);
            fillList(ref tc1Ped, preemptSize, 16);
            fillList(ref tc1Ovl, preemptSize, 16);
            fillList(ref tc2Veh, preemptSize, 16);
            fillList(ref tc2Ped, preemptSize, 16);
            fillList(ref tc2Ovl, preemptSize, 16);
            writer.write(this);
            return true;
        }
        #endregion

        public override void clear()
        {
            // Zeroing in place keeps ten entries, so TrackClearance1[i] stays valid after clear,
            // unlike the list rows, which are removed.
            Array.Clear(tc1, 0, tc1.Length);
            Array.Clear(tc2, 0, tc2.Length);
            tc1Veh.Clear();
            tc1Ped.Clear();
            tc1Ovl.Clear();
            tc2Veh.Clear();
            tc2Ped.Clear();
            tc2Ovl.Clear();
        }
    }
}
