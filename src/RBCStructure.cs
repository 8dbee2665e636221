/*
 * Builds one object per settings block of a controller file and wires them together. All eight
 * pattern blocks and the sequence block share the same basic block, and the patterns also share
 * one sequence block. Global settings are kept apart from the other blocks: Clear skips them, and
 * Write emits them first through a separate writer call. Every other block goes through vList, so
 * Clear resets them and Write saves them in the order the constructor adds them. Write closes the
 * writer even when a block fails or throws.
 */
using System;
using System.Collections.Generic;

namespace RenreTor
{
    /// <summary>
    /// Holds every settings block of one controller file. vList sets the order for Clear and Write;
    /// a block set through a property takes the old block's place in it.
    /// </summary>
    public class RBCStructure
    {
        /// <summary>
        /// Held outside vList, so Clear leaves it untouched and Write hands it to writeGlobals
        /// instead of looping over it.
        /// </summary>
        private Globals globals;
        private VarsBasic basic;
        private VarsAdvanced advanced;
        private VarsCoordinationPriority coord;
        private VarsDetectors detect;
        private VarsFreeRunPriority free;
        private VarsOverlap ovl;
        private VarsPattern patt1, patt2, patt3, patt4, patt5, patt6, patt7, patt8;
        private VarsPatternSchedule pSched;
        private VarsPedDetectors pedDetect;
        private VarsPreempt preempt;
        private VarsPreemptExit preExit;
        private VarsPreemptInput preInput;
        private VarsSequence seq;
        private VarsTrackClearance tc;
        private VarsTransitDetectors transDetect;
        private VarsTransitGreenTime transGT;
        private VarsTransitPriority transPri;

        /// <summary>
        /// Each entry is the same object as its field. The setters rely on that to find the slot to
        /// replace, and the list order is the order blocks are written.
        /// </summary>
        private List<Vars> vList;

        public RBCStructure()
        {
            this.basic = new VarsBasic();
            this.globals = new Globals();
            this.advanced = new VarsAdvanced();
            this.coord = new VarsCoordinationPriority();
            this.detect = new VarsDetectors();
            this.free = new VarsFreeRunPriority();
            this.ovl = new VarsOverlap();
            // Each pattern block gets its number right after creation; this number is the only
            // difference the constructor makes between the eight pattern blocks.
            this.patt1 = new VarsPattern();
            this.patt1.PatternNumber = 1;
            this.patt2 = new VarsPattern();
            this.patt2.PatternNumber = 2;
            this.patt3 = new VarsPattern();
            this.patt3.PatternNumber = 3;
            this.patt4 = new VarsPattern();
            this.patt4.PatternNumber = 4;
            this.patt5 = new VarsPattern();
            this.patt5.PatternNumber = 5;
            this.patt6 = new VarsPattern();
            this.patt6.PatternNumber = 6;
            this.patt7 = new VarsPattern();
            this.patt7.PatternNumber = 7;
            this.patt8 = new VarsPattern();
            this.patt8.PatternNumber = 8;
            this.pSched = new VarsPatternSchedule();
            this.pedDetect = new VarsPedDetectors();
            this.preempt = new VarsPreempt();
            this.preExit = new VarsPreemptExit();
            this.preInput = new VarsPreemptInput();
            this.seq = new VarsSequence();
            this.tc = new VarsTrackClearance();
            this.transDetect = new VarsTransitDetectors();
            this.transGT = new VarsTransitGreenTime();
            this.transPri = new VarsTransitPriority();

            this.vList = new List<Vars>();
            // The sequence block reads from the same basic block object that the patterns are
            // given below.
            this.seq.Basic = basic;
            // The order of these Add calls fixes the write order: basic first, then the other
            // blocks in alphabetical order of their type names.
            vList.Add(this.basic);
            vList.Add(this.advanced);
            vList.Add(this.coord);
            vList.Add(this.detect);
            vList.Add(this.free);
            vList.Add(this.ovl);
            vList.Add(this.patt1);
            vList.Add(this.patt2);
            vList.Add(this.patt3);
            vList.Add(this.patt4);
            vList.Add(this.patt5);
            vList.Add(this.patt6);
            vList.Add(this.patt7);
            vList.Add(this.patt8);
            vList.Add(this.pSched);
            vList.Add(this.pedDetect);
            vList.Add(this.preempt);
            vList.Add(this.preExit);
            vList.Add(this.preInput);
            vList.Add(this.seq);
            vList.Add(this.tc);
            vList.Add(this.transDetect);
            vList.Add(this.transGT);
            vList.Add(this.transPri);

            // Patterns hold references, not copies, so a change made to the sequence or basic
            // block is seen by all eight patterns.
            this.patt1.Sequence = this.seq;
            this.patt2.Sequence = this.seq;
            this.patt3.Sequence = this.seq;
            this.patt4.Sequence = this.seq;
            this.patt5.Sequence = this.seq;
            this.patt6.Sequence = this.seq;
            this.patt7.Sequence = this.seq;
            this.patt8.Sequence = this.seq;
            this.patt1.Basic = this.basic;
            this.patt2.Basic = this.basic;
            this.patt3.Basic = this.basic;
            this.patt4.Basic = this.basic;
            this.patt5.Basic = this.basic;
            this.patt6.Basic = this.basic;
            this.patt7.Basic = this.basic;
            this.patt8.Basic = this.basic;
        }

        public Globals Globals
        {
            set { globals = value; }
            get { return globals; }
        }

        public VarsBasic Basic
        {
            // C# evaluates the indexer argument before the assignment, so IndexOf still finds the
            // old block's slot. The new block then takes both that slot and the field in one
            // statement, keeping vList's order. Example: replacing basic puts the new object at
            // index 0.
            set { vList[vList.IndexOf(basic)] = basic = value; }
            get { return basic; }
        }

        public VarsAdvanced Advanced
        {
            set { vList[vList.IndexOf(advanced)] = advanced = value; }
            get { return advanced; }
        }

        public VarsCoordinationPriority CoordinationPriority
        {
            set { vList[vList.IndexOf(coord)] = coord = value; }
            get { return coord; }
        }

        public VarsDetectors Detectors
        {
            set { vList[vList.IndexOf(detect)] = detect = value; }
            get { return detect; }
        }

        public VarsFreeRunPriority FreeRunPriority
        {
            set { vList[vList.IndexOf(free)] = free = value; }
            get { return free; }
        }

        public VarsOverlap Overlap
        {
            set { vList[vList.IndexOf(ovl)] = ovl = value; }
            get { return ovl; }
        }

        public VarsPattern Pattern1
        {
            // Same slot swap as Basic: the write position follows the slot, while the new block's
            // PatternNumber is whatever the caller gave it.
            set { vList[vList.IndexOf(patt1)] = patt1 = value; }
            get { return patt1; }
        }

        public VarsPattern Pattern2
        {
            set { vList[vList.IndexOf(patt2)] = patt2 = value; }
            get { return patt2; }
        }

        public VarsPattern Pattern3
        {
            set { vList[vList.IndexOf(patt3)] = patt3 = value; }
            get { return patt3; }
        }

        public VarsPattern Pattern4
        {
            get { return patt4; }
        }

        public VarsPattern Pattern5
        {
            get { return patt5; }
        }

        public VarsPattern Pattern6
        {
            get { return patt6; }
        }

        public VarsPattern Pattern7
        {
            get { return patt7; }
        }

        public VarsPattern Pattern8
        {
            get { return patt8; }
        }

        public VarsPatternSchedule PatternSchedule
        {
            set { vList[vList.IndexOf(pSched)] = pSched = value; }
            get { return pSched; }
        }

        public VarsPedDetectors PedDetectors
        {
            set { vList[vList.IndexOf(pedDetect)] = pedDetect = value; }
            get { return pedDetect; }
        }

        public VarsPreempt Preempt
        {
            set { vList[vList.IndexOf(preempt)] = preempt = value; }
            get { return preempt; }
        }

        public VarsPreemptExit PreemptExit
        {
            set { vList[vList.IndexOf(preExit)] = preExit = value; }
            get { return preExit; }
        }

        public VarsPreemptInput PreemptInput
        {
            set { vList[vList.IndexOf(preInput)] = preInput = value; }
            get { return preInput; }
        }

        public VarsSequence Sequence
        {
            set { vList[vList.IndexOf(seq)] = seq = value; }
            get { return seq; }
        }

        public VarsTrackClearance TrackClearance
        {
            set { vList[vList.IndexOf(tc)] = tc = value; }
            get { return tc; }
        }

        public VarsTransitDetectors TransitDetectors
        {
            set { vList[vList.IndexOf(transDetect)] = transDetect = value; }
            get { return transDetect; }
        }

        public VarsTransitGreenTime TransitGreenTime
        {
            set { vList[vList.IndexOf(transGT)] = transGT = value; }
            get { return transGT; }
        }

        public VarsTransitPriority TransitPriority
        {
            set { vList[vList.IndexOf(transPri)] = transPri = value; }
            get { return transPri; }
        }

        /// <summary>
        /// Resets each block in vList in list order; Globals is not in the list and keeps its
        /// values.
        /// </summary>
        public void Clear()
        {
            foreach (Vars v in vList)
                v.clear();
        }

        /// <summary>
        /// Passes a fixed default message for the global header to the two-argument overload.
        /// </summary>
        public Boolean Write(Writer writer)
        {
            return Write(writer, "Converted from NEMA");
        }

        public Boolean Write(Writer writer, string globalMsg)
        {
            // Stays true only if every block reports success; a failing block does not stop the
            // later ones from being written.
            Boolean ret = true;

            try
            {
                // The global header goes first, before any block; only its message comes from the
                // caller, and the other arguments are fixed.
                writer.writeGlobals(globalMsg, "01.60.00", "", 1, 0, Globals);

                foreach (Vars v in this.vList)
                {
                    if (!v.writeToFile(writer))
                        ret = false;
                }
            }
            finally
            {
                // Runs even when a block throws, so the file gets closed; the exception itself is
                // not caught and reaches the caller.
                writer.CloseFile();
            }

            return ret;
        }
    }
}
