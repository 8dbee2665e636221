/*
 * Holds free-run priority settings for 8 entries: vehicle and pedestrian omit lists, each made of
 * arrays of 16 flags, plus a priority mode, extend limit and free recovery value per entry. Copy
 * takes a deep copy, clear restores defaults, and the reader and writer receive the whole object.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace RenreTor
{
    public class VarsFreeRunPriority : Vars
    {
        List<bool[]> vehPhase;
        List<bool[]> pedPhase;
        int[] priRow, extend, freerecovery;

        public VarsFreeRunPriority()
            : base()
        {
            vehPhase = new List<bool[]>();
            pedPhase = new List<bool[]>();
            priRow = new int[8];
            extend = new int[8];
            freerecovery = new int[8];

            // Each entry starts with all 16 omits off and an extend limit of 1. The loop runs over
            // extend's length, so each list gets one array per entry.
            for (int i = 0; i < extend.Length; ++i)
            {
                vehPhase.Add(new bool[16]);
                pedPhase.Add(new bool[16]);
                extend[i] = 1;
            }
        }

        /// <summary>
        /// Because the arrays are cloned and the lists are refilled in place, later edits to src
        /// leave this object unchanged, and anything holding this object's list references sees the
        /// new contents.
        /// </summary>
        public void Copy(VarsFreeRunPriority src)
        {
            // The integer arrays and the omit lists' bool arrays are cloned.
            this.priRow = (int[])src.PriorityMode.Clone();
            this.extend = (int[])src.ExtendLimit.Clone();
            this.freerecovery = (int[])src.FreeRecovery.Clone();
            this.vehPhase.Clear();
            this.pedPhase.Clear();
            for (int i = 0; i < src.VehiclePhaseOmits.Count; ++i)
            {
                this.vehPhase.Add((bool[])src.VehiclePhaseOmits[i].Clone());
            }
            for (int i = 0; i < src.PedPhaseOmits.Count; ++i)
            {
                this.pedPhase.Add((bool[])src.PedPhaseOmits[i].Clone());
            }
        }

        // small property
        public List<bool[]> VehiclePhaseOmits { get { return vehPhase; } set { vehPhase = value; } }
        public List<bool[]> PedPhaseOmits { get { return pedPhase; } set { pedPhase = value; } }
        public int[] PriorityMode { get { return priRow; } set { priRow = value; } }
        public int[] ExtendLimit { get { return extend; } set { extend = value; } }
        public int[] FreeRecovery { get { return freerecovery; } set { freerecovery = value; } }

        #region crud
        public override void readFromFile(Reader reader)
        {
            clear();
            reader.read(this);
        }

        /// <summary>
        /// clear leaves both lists empty, so before the writer receives the object they are passed
        /// through fillList with 8 and 16, the shape the constructor builds.
        /// </summary>
        public override bool writeToFile(Writer writer)
        {
            fillList(ref vehPhase, 8, 16);
            fillList(ref pedPhase, 8, 16);
            writer.write(this);
            return true;
        }
        #endregion

        public override void clear()
        {
            vehPhase.Clear();
            pedPhase.Clear();
            Array.Clear(priRow, 0, priRow.Length);
            Array.Clear(extend, 0, extend.Length);
            Array.Clear(freerecovery, 0, freerecovery.Length);
            // Extend limits go back to 1 while the other arrays stay 0, as in the constructor. The
            // omit lists, however, stay empty instead of regaining their 8 arrays.
            for (int i = 0; i < extend.Length; ++i)
            {
                extend[i] = 1;
            }
        }
    }
}
