/*
 * Keeps one transit minimum green per signal group in a double array of 16 entries. Copy clones
 * it, and clear zeroes it in place before each read.
 */
using System;

namespace RenreTor
{
    /// <summary>
    /// Transit minimum green per signal group, a 16-entry array indexed by phase number minus one.
    /// </summary>
    public class VarsTransitGreenTime : Vars
    {
        private double[] transMinGreen;

        public VarsTransitGreenTime()
            : base()
        {
            transMinGreen = new double[16];
        }

        public void Copy(VarsTransitGreenTime src)
        {
            // The array is cloned, so the copy's length follows the source and edits to either
            // array stay separate.
            transMinGreen = (double[])src.TransMinGreen.Clone();
        }

        public double[] TransMinGreen { get { return transMinGreen; } set { transMinGreen = value; } }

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

        public override void clear()
        {
            // The array object and its length are kept; only the values become 0.
            Array.Clear(transMinGreen, 0, transMinGreen.Length);
        }
    }
}
