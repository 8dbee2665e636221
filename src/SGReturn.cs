namespace RenreTor
{
    /// <summary>
    /// One entry of RBCGUI.getSGs: an RBC signal-group number, its simulation index (-1 when the
    /// simulation does not have it) and a name.
    /// </summary>
    public class SGReturn
    {
        public int sgNumber;
        public int index;
        public string name;

        public SGReturn(int sgNumber, int index, string name)
        {
            this.sgNumber = sgNumber;
            this.index = index;
            this.name = name;
        }
    }
}
