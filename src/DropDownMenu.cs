using System.Windows.Forms;

namespace RenreTor
{
    /// <summary>
    /// The menu a drop-down table offers for a cell.
    /// </summary>
    public class DropDownMenu : ContextMenuStrip
    {
    }
}
