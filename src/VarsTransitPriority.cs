/*
 * Holds eight transit priority entries. Each has a signal-group use, minimum green, yellow, red
 * clearance, advanced call time, extension, call mode, priority and reservice values, plus three
 * lists of 16 per-phase flags. Call mode defaults to 2 both at construction and after clear; the
 * other values default to zero. readFromFile clears before the Reader fills the object, and
 * writeToFile passes the phase lists to fillList with 8 rows of 16 before writing.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace RenreTor
{
    public class VarsTransitPriority : Vars
    {
        //PRIORITY
        private int[] useSG;
        /// <summary>
        /// Each list holds one 16-element row per priority entry, with one flag per phase.
        /// </summary>
        private List<bool[]> parPhase, noCallPhase, priPhase;
        private double[] minGreen, yellow, red;
        private int[] advCallTime, ext, callMode, priority, reserviceSame, reserviceAll;

        public VarsTransitPriority()
        {
            useSG = new int[8];

            parPhase = new List<bool[]>();
            noCallPhase = new List<bool[]>();
            priPhase = new List<bool[]>();

            minGreen = new double[8];
            yellow = new double[8];
            red = new double[8];

            advCallTime = new int[8];
            ext = new int[8];
            callMode = new int[8];
            // The loop runs over callMode's eight slots. It adds one row to each phase list and
            // sets that entry's call mode to 2.
            for (int i = 0; i < callMode.Length; i++)
            {
                parPhase.Add(new bool[16]);
                noCallPhase.Add(new bool[16]);
                priPhase.Add(new bool[16]);
                callMode[i] = 2;
            }

            priority = new int[8];
            reserviceSame = new int[8];
            reserviceAll = new int[8];
        }
        /// <summary>
        /// Value arrays and the phase lists' bool[] objects are cloned, so editing a phase flag
        /// later changes only this copy.
        /// </summary>
        public void Copy(VarsTransitPriority src)
        {
            useSG = (int[])src.UseAsSG.Clone();

            minGreen = (double[])src.MinGreen.Clone();
            yellow = (double[])src.Yellow.Clone();
            red = (double[])src.RedClearance.Clone();
            advCallTime = (int[])src.AdvancedCallTime.Clone();
            ext = (int[])src.Extension.Clone();
            callMode = (int[])src.CallMode.Clone();
            priority = (int[])src.Priority.Clone();

            reserviceSame = (int[])src.ReserviceSame.Clone();
            reserviceAll = (int[])src.ReserviceAll.Clone();

            parPhase.Clear();
            noCallPhase.Clear();
            priPhase.Clear();
            // The rows are rebuilt from src's counts, so an emptied src yields empty lists in the
            // copy.
            for (int i = 0; i < src.ParentPhase.Count; i++)
                parPhase.Add((bool[])src.ParentPhase[i].Clone());

            for (int j = 0; j < src.NoCallPhase.Count; j++)
                noCallPhase.Add((bool[])src.NoCallPhase[j].Clone());

            for (int j = 0; j < src.PriorityPhase.Count; j++)
                priPhase.Add((bool[])src.PriorityPhase[j].Clone());
        }

        //PRIORITY
        public int[] UseAsSG { get { return useSG; } set { useSG = value; } }
        public List<bool[]> ParentPhase { get { return parPhase; } set { parPhase = value; } }
        public List<bool[]> NoCallPhase { get { return noCallPhase; } set { noCallPhase = value; } }
        public List<bool[]> PriorityPhase { get { return priPhase; } set { priPhase = value; } }
        public double[] MinGreen { get { return minGreen; } set { minGreen = value; } }
        public double[] Yellow { get { return yellow; } set { yellow = value; } }
        public double[] RedClearance { get { return red; } set { red = value; } }
        public int[] AdvancedCallTime { get { return advCallTime; } set { advCallTime = value; } }
        public int[] Extension { get { return ext; } set { ext = value; } }
        public int[] CallMode { get { return callMode; } set { callMode = value; } }
        public int[] Priority { get { return priority; } set { priority = value; } }

        public int[] ReserviceSame { get { return reserviceSame; } set { reserviceSame = value; } }
        public int[] ReserviceAll { get { return reserviceAll; } set { reserviceAll = value; } }

        public override void readFromFile(Reader reader)
        {
            // Clearing first means call modes the reader leaves unset stay at 2, and the phase
            // lists start empty.
            clear();
            reader.read(this);
        }

        public override bool writeToFile(Writer writer)
        {
            //PRIORITY
            fillList(ref parPhase, 8, 16);
            fillList(ref noCallPhase, 8, 16);
            fillList(ref priPhase, 8, 16);
            writer.write(this);

            return true;
        }

        public override void clear()
        {
            //PRIORITY
            parPhase.Clear();
            noCallPhase.Clear();
            priPhase.Clear();

            Array.Clear(useSG, 0, useSG.Length);

            Array.Clear(minGreen, 0, minGreen.Length);
            Array.Clear(yellow, 0, yellow.Length);
            Array.Clear(red, 0, red.Length);
            Array.Clear(advCallTime, 0, advCallTime.Length);
            Array.Clear(ext, 0, ext.Length);
            // Array.Clear sets the call modes to 0 and the loop then puts 2 back. A cleared object
            // thus matches a new one in call mode, though its phase lists are empty while a new
            // object has eight rows in each.
            Array.Clear(callMode, 0, callMode.Length);
            for (int i = 0; i < callMode.Length; i++)
            {
                callMode[i] = 2;
            }

            Array.Clear(priority, 0, priority.Length);

            Array.Clear(reserviceSame, 0, reserviceSame.Length);
            Array.Clear(reserviceAll, 0, reserviceAll.Length);
        }
    }
}
