using System;
using System.Windows.Forms;

namespace RenreTor
{
    /// <summary>
    /// The drop-down list of a table's cells: a ListBox with focus events of its own, like
    /// DataGridViewExt, and the slot numbers its entries stand for.
    /// </summary>
    public class ListBoxExt : ListBox
    {
        public event EventHandler OnLeaveExt;
        public event EventHandler OnLostFocusExt;
        public event EventHandler OnGotFocusExt;

        /// <summary>
        /// The signal group numbers by slot that the entries were made from.
        /// </summary>
        public int[] CollectionMap;

        protected override void OnLeave(EventArgs e) { base.OnLeave(e); if (OnLeaveExt != null) OnLeaveExt(this, e); }
        // Under Mono a hidden list keeps the focus and loses it only after its table has stored its
        // pick and cleared its selection; .NET moves the focus away while the list is still visible.
        protected override void OnLostFocus(EventArgs e) { base.OnLostFocus(e); if (OnLostFocusExt != null && Visible) OnLostFocusExt(this, e); }
        protected override void OnGotFocus(EventArgs e) { base.OnGotFocus(e); if (OnGotFocusExt != null) OnGotFocusExt(this, e); }
    }
}
