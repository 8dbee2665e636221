using System;
using System.Windows.Forms;

namespace RenreTor
{
    public class DataGridViewExt : DataGridView
    {
        public event EventHandler OnLeaveExt;
        public event EventHandler OnLostFocusExt;
        public event EventHandler OnGotFocusExt;
        public event MouseEventHandler OnMouseDoubleClickExt;
        public event DataGridViewCellMouseEventHandler OnColumnHeaderMouseDoubleClickExt;

        public int rowHeaderHeight;

        /// <summary>
        /// Mono's grid makes cell (0, 0) current whenever it rebinds, when its binding context
        /// changes and when its handle is made, hidden or not, and raises CellEnter for it. That
        /// enter is no user's: it is not passed on while rebinding is true, and the grid is left
        /// with no current cell, so the user's first click on any cell enters it.
        /// </summary>
        private bool rebinding;

        /// <summary>Set when OnColumnHeaderMouseDoubleClick runs, so OnMouseDoubleClick raises it once.</summary>
        private bool headerDoubleClicked;

        public DataGridViewExt()
            : base()
        {
            // Each event gets an empty handler, so the _On methods can raise them without a null
            // check.
            OnLeaveExt += new EventHandler(DataGridViewExt_OnLeaveExt);
            OnLostFocusExt += new EventHandler(DataGridViewExt_OnLostFocusExt);
            OnGotFocusExt += new EventHandler(DataGridViewExt_OnGotFocusExt);
            OnMouseDoubleClickExt += new MouseEventHandler(DataGridViewExt_OnMouseDoubleClickExt);
            OnColumnHeaderMouseDoubleClickExt += new DataGridViewCellMouseEventHandler(DataGridViewExt_OnColumnHeaderMouseDoubleClickExt);
        }

        public void _OnLeave(EventArgs e) { OnLeaveExt(this, e); }
        public void _OnLostFocus(EventArgs e) { OnLostFocusExt(this, e); }
        public void _OnGotFocus(EventArgs e) { OnGotFocusExt(this, e); }
        public void _OnMouseDoubleClick(MouseEventArgs e) { OnMouseDoubleClickExt(this, e); }
        public void _OnColumnHeaderMouseDoubleClick(DataGridViewCellMouseEventArgs e) { OnColumnHeaderMouseDoubleClickExt(this, e); }

        protected override void OnBindingContextChanged(EventArgs e) { rebinding = true; try { base.OnBindingContextChanged(e); CurrentCell = null; } finally { rebinding = false; } }
        protected override void OnHandleCreated(EventArgs e) { rebinding = true; try { base.OnHandleCreated(e); CurrentCell = null; } finally { rebinding = false; } }
        protected override void OnCellEnter(DataGridViewCellEventArgs e) { if (!rebinding) base.OnCellEnter(e); }

        /// <summary>
        /// Mono's grid raises Scroll on every resize. A Scroll handler that repaints would paint it
        /// at a passing size, where Mono shows scroll bars that each keep the other shown once the
        /// grid has its full size; so no Scroll is passed on while resizing is true.
        /// </summary>
        private bool resizing;
        protected override void OnResize(EventArgs e) { resizing = true; try { base.OnResize(e); } finally { resizing = false; } }
        protected override void OnScroll(ScrollEventArgs e) { if (!resizing) base.OnScroll(e); }

        /// <summary>
        /// After a second dialog, Mono's click on a cell no longer gives the grid the keyboard
        /// focus, and typed keys are lost; so the click takes it here. .NET's grid already has it.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e) { if (!ContainsFocus) Focus(); base.OnMouseDown(e); }

        /// <summary>
        /// Leave, LostFocus and GotFocus do not call the base method, so the standard Leave,
        /// LostFocus and GotFocus events of this grid never fire. Only the Ext events do.
        /// </summary>
        protected override void OnLeave(EventArgs e) { _OnLeave(e); }
        protected override void OnLostFocus(EventArgs e) { _OnLostFocus(e); }
        protected override void OnGotFocus(EventArgs e) { _OnGotFocus(e); }
        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            // Unlike the focus overrides, the base runs first, so the normal MouseDoubleClick
            // event still fires before the Ext event.
            headerDoubleClicked = false;
            base.OnMouseDoubleClick(e);
            // Mono's base raises no OnColumnHeaderMouseDoubleClick for a header hit; .NET's does,
            // and then headerDoubleClicked is set and it is not raised again.
            HitTestInfo hit = HitTest(e.X, e.Y);
            if (!headerDoubleClicked && hit.Type == DataGridViewHitTestType.ColumnHeader)
                OnColumnHeaderMouseDoubleClick(new DataGridViewCellMouseEventArgs(hit.ColumnIndex, -1, e.X - hit.ColumnX, e.Y - hit.RowY, e));
            _OnMouseDoubleClick(e);
        }

        /// <summary>
        /// The base method is skipped, so ColumnHeaderMouseDoubleClick handlers on this grid are
        /// never raised.
        /// </summary>
        protected override void OnColumnHeaderMouseDoubleClick(DataGridViewCellMouseEventArgs e) { headerDoubleClicked = true; _OnColumnHeaderMouseDoubleClick(e); }

        protected void DataGridViewExt_OnLeaveExt(object sender, EventArgs e)
        {
        }

        protected void DataGridViewExt_OnLostFocusExt(object sender, EventArgs e)
        {
        }

        protected void DataGridViewExt_OnGotFocusExt(object sender, EventArgs e)
        {
        }

        protected void DataGridViewExt_OnMouseDoubleClickExt(object sender, MouseEventArgs e)
        {
        }

        protected void DataGridViewExt_OnColumnHeaderMouseDoubleClickExt(object sender, DataGridViewCellMouseEventArgs e)
        {
        }
    }
}
