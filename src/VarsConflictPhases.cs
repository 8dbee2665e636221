#region

using System;

#endregion

namespace RenreTor
{
    /// <summary>
    /// Holds a 16 by 16 matrix of phase conflicts; the file format is handled by Reader and Writer.
    /// </summary>
    public class VarsConflictPhases : Vars
    {
        private bool[,] conflicts;

        public bool[,] Conflicts
        {
            get { return conflicts; }
            set { conflicts = value; }
        }

        public VarsConflictPhases()
        {
            conflicts = new bool[16, 16];
            clear();
        }

        /// <summary>
        /// Copy logic for fields.
        /// </summary>
        /// <param name="src">Source Object</param>
        public void Copy(VarsConflictPhases src)
        {
            // Clone gives the target its own matrix, so edits to one object never show in the
            // other.
            conflicts = (bool[,]) src.Conflicts.Clone();
        }

        public override void readFromFile(Reader reader)
        {
            reader.read(this); //read Vars Out of the Network File
        }

        public override bool writeToFile(Writer writer)
        {
            writer.write(this); //write Vars To the Network File
            return true;
        }

        public override void clear()
        {
            // Clears in place, so any outside reference to the same array sees the change.
            for (int i = 0; i < 16; i++)
                for (int j = 0; j < 16; j++)
                    conflicts[i, j] = false;
        }
    }
}
