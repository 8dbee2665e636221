using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace RenreTor
{
	/// <summary>
	/// Alternate sequence whose phase grid can be built from, and flattened back to, a custom
	/// subsequence byte array.
	/// </summary>
	public class VarsSequenceAlt : VarsSequence
	{
        /// <summary>
        /// Sequence Number for Alternate Sequence
        /// </summary>
        protected int altSeqNo;
        
        /// <summary>
        /// Sequence Number for Alternate Sequence
        /// </summary>
        public int AltSequenceNumber
        {
            get { return altSeqNo; }
            set { altSeqNo = value; }
        }
		/// <summary>
		/// The array that represents the Phases
		/// </summary>
		public override int[,] Cell
		{
			get {return Phases;}
			set {Phases = value;}
		}
		
		/// <summary>
		/// The array that represents the Barriers
		/// </summary>
		public override bool[] Barriers
		{
			get {return barriers;}
			set {barriers = value;}
		}
		
		/// <summary>
		/// Variables that apply to pretty much all phases
		/// generally things like green minimum, passage time ... which the controller
		/// may not be able to use.
		/// </summary>
		public override VarsBasic Basic
		{
			get{return basic;}
			set{basic = value;}
		}

        public VarsSequenceAlt()
        {
            altSeqNo = 0;
        }

        /// <summary>
        /// Copies a cell array and a bool array to current cell and barriers
        /// </summary>
        public void Copy(VarsSequenceAlt src)
        {
            Phases = (int[,])src.Phases.Clone();
            barriers = (Boolean[])src.Barriers.Clone();
        }

        /// <summary>
        /// Reads barriers and cells from file
        /// </summary>
        public void readFromFile(Reader reader, VarsSequence par)
        {
            reader.read(this, par);
        }

        /// <summary>
        /// Writes barriers and cells to file
        /// </summary>
        public override bool writeToFile(Writer writer)
        {
            writer.write(this);
            return true;
        }

        /// <summary>
        /// Populates the current cell from the corresponding byte array
        /// </summary>
        /// <param name="cSeq">The byte array holding the custom subsequence</param>
        public void PopulateCustomSubSequence(VarsSequence par, byte[] cSeq)
        {
            // Returns without changes if either basic or par is null.
            if (basic == null || par == null)
                return;

            // Barriers are taken from the parent so the layout matches where the phases are
            // placed.
            barriers = (Boolean[])par.Barriers.Clone();

            int k = 0;
            int j = 0;
            int barrier = 0;
            int cRing, cBarrier;
            cRing = cBarrier = 0;
            int firstCol = 0;

            for (int i = 0; i < cSeq.Length; i++)
            {
                if (cSeq[i] > 0 && par.FindRingAndBarrierLoc(cSeq[i], ref cRing, ref cBarrier, ref firstCol))
                {
                    if (cBarrier != barrier)
                    {
                        barrier = cBarrier;
                        k = firstCol;
                    }
                    if (cRing != j)
                    {
                        j = cRing;
                        k = firstCol;
                    }
                    Phases[j, k] = cSeq[i];
                    k++;
                }
            }
        }

        /// <summary>
        /// Converts CUSTOM_SUBSEQUENCE data in the current cell to the cSeq byte array
        /// </summary>
        /// <param name="cSeq">Custom subsequence</param>
        public void MakeCustomSubSequence(ref byte[] cSeq)
        {
            if (basic == null)
                return;

            // The length argument is one less than the array size, so the last byte is not cleared
            // here.
            Array.Clear(cSeq, 0, cSeq.Length - 1);
            List<int> iSeq = new List<int>();

            int absVal;
            for (int j = 0; j < PhaseHeight; j++)
            {
                for (int i = 0; i < PhaseWidth; i++)
                {
                    absVal = Math.Abs(Phases[j, i]);
                    if (absVal > 0 && absVal < 17)
                        iSeq.Add(absVal);
                }
            }
            // If there are more phases than the upper bound, the array is left cleared apart from
            // its last byte and nothing is written. For example, with 32 bytes at most 31 phases
            // fit.
            if (iSeq.Count > cSeq.GetUpperBound(0))
                return;

            for (int i = 0; i < iSeq.Count; i++)
                cSeq[i] = (byte)iSeq[i];
        }

	}
}
