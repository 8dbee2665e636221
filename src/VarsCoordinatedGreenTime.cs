/*
 * Holds three 16-slot time arrays, where slot i is for phase i+1, for coordinated transit green
 * times. The properties expose the live arrays, Copy replaces them with clones of the source's
 * arrays, and readFromFile zeroes every slot before the Reader fills the values the file holds.
 */
using System;

namespace RenreTor
{
    /// <summary>
    /// Coordinated transit green times per signal group, one row of CoordMinGreenRowNames each,
    /// stored as 16-entry arrays indexed by phase number minus one.
    /// </summary>
    public class VarsCoordinatedGreenTime : Vars
    {
        private double[] transMinGreen;
        private double[] recovMinGreen;
        private double[] progression;

        public VarsCoordinatedGreenTime()
            : base()
        {
            transMinGreen = new double[16];
            recovMinGreen = new double[16];
            progression = new double[16];
        }

        public void Copy(VarsCoordinatedGreenTime src)
        {
            // Reads src through its properties, so the clones take src's array lengths.
            transMinGreen = (double[])src.TransMinGreen.Clone();
            recovMinGreen = (double[])src.RecovMinGreen.Clone();
            progression = (double[])src.Progression.Clone();
        }

        public double[] TransMinGreen { get { return transMinGreen; } set { transMinGreen = value; } }
        public double[] RecovMinGreen { get { return recovMinGreen; } set { recovMinGreen = value; } }
        public double[] Progression { get { return progression; } set { progression = value; } }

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
            // Cleared in place, so arrays handed out by the properties see the zeros.
            Array.Clear(transMinGreen, 0, transMinGreen.Length);
            Array.Clear(recovMinGreen, 0, recovMinGreen.Length);
            Array.Clear(progression, 0, progression.Length);
        }
    }
}
