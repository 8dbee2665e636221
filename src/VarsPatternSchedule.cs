using System;
using System.Linq;
using System.Windows.Forms;

namespace RenreTor
{
    public class VarsPatternSchedule : Vars
    {
        //Contains a 2x8 array which indicates what the patterns involved in the simulation are scheduled to be
        //Only 1 row per pattern is possible, though there must be a pattern associated with the 0 sec time.
        //Row 0 = the pattern number
        //Row 1 = Tspan (pattern usage time)
        private int[,] patternSched;
        
        //Allocates an empty schedule.
        public VarsPatternSchedule() { patternSched = new int[2,8]; }
        /// <summary>
        /// The array is cloned so that editing the copy never changes the source schedule.
        /// </summary>
        public void Copy(VarsPatternSchedule src) { patternSched = (int[,])src.Schedule.Clone(); }
        //Gets and sets the pattern schedule.
        public int[,] Schedule { get { return patternSched; } set { patternSched = value; } }

        //Reads the values from the XML file.
        public override void readFromFile(Reader reader) { clear(); reader.read(this); }
        //Saves the values to the XML file (The pattern schedule is a non-node table).
        public override bool writeToFile(Writer writer) { writer.write(this); return true; }
        //Resets the values to zero.
        public override void clear() { Array.Clear(patternSched, 0, patternSched.Length); }
    }
}
