namespace RenreTor
{
    /// <summary>
    /// One simulation signal group in RBCGUI.vissimData: its simulation index, the RBC slot it is
    /// linked to (PhaseIndex) and whether that link is set.
    /// </summary>
    public class VData
    {
        /// <summary>
        /// -1 until the group is linked to a slot.
        /// </summary>
        public int PhaseIndex = -1;
        public int index;
        public bool exists;

        public VData(int index, bool exists)
        {
            this.index = index;
            this.exists = exists;
        }
    }
}
