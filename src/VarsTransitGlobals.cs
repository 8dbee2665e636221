/*
 * Holds four transit global integers. It copies them by value, clear sets all four to 0, and read
 * and write pass the whole block to the reader or the writer.
 */
namespace RenreTor
{
    /// <summary>
    /// Transit global values, one per TransitGlobalsRowNames row. The alternate sequences hold a
    /// pattern number, 0 for none.
    /// </summary>
    public class VarsTransitGlobals : Vars
    {
        private int detSlack, detThreshold, freeAltSeq, coordAltSeq;

        /// <summary>
        /// This is a plain int copy, so nothing is shared with src afterwards.
        /// </summary>
        public void Copy(VarsTransitGlobals src)
        {
            detSlack = src.DetectorSlack;
            detThreshold = src.DetectorThreshold;
            freeAltSeq = src.FreeAltSequence;
            coordAltSeq = src.CoordAltSequence;
        }

        public int DetectorSlack { get { return detSlack; } set { detSlack = value; } }
        public int DetectorThreshold { get { return detThreshold; } set { detThreshold = value; } }
        public int FreeAltSequence { get { return freeAltSeq; } set { freeAltSeq = value; } }
        public int CoordAltSequence { get { return coordAltSeq; } set { coordAltSeq = value; } }

        public override void readFromFile(Reader reader)
        {
            // Zeroing first means that if the reader sets nothing, all four values stay 0. For the
            // alternate sequences, 0 means none.
            clear();
            reader.read(this);
        }

        public override bool writeToFile(Writer writer)
        {
            writer.write(this);
            return true;
        }

        public override void clear()
        {
            detSlack = 0;
            detThreshold = 0;
            freeAltSeq = 0;
            coordAltSeq = 0;
        }
    }
}
