using System.Windows.Forms;

namespace RenreTor
{
    /// <summary>
    /// A grid column whose cells are drop-down list cells.
    /// </summary>
    public class ExtendedDGVColumn : DataGridViewColumn
    {
        public ExtendedDGVColumn()
            : base(new ExtendedDGVCell())
        {
        }
    }
}
