using System.Windows.Forms;

namespace RenreTor
{
    /// <summary>
    /// The "Status" window RBCGUI.startStatus shows; it is given nothing to show.
    /// </summary>
    public class StatusDialog : Form
    {
        public StatusDialog()
        {
            this.Text = "Status";
        }
    }
}
