/*
 * Handles a pick from the drop-down menu. It writes the chosen text into the grid's current cell,
 * runs the cell-update handler for that cell, and returns focus to the grid.
 */
using System.Windows.Forms;
using RenreTor;

namespace RenreTor {
    /// <summary>
    /// Generic Custom node table
    /// incorporates various drop down menu to determine cell specifics
    /// </summary>
    public partial class DropDownNodeTable {
        protected DropDownMenu ddMenu;
        DropDownNodeTable mSelf;

        protected override void dropDown_Selected(string s) {
            // An RBCDataGridView takes the value through its own SetValue; other grids get the
            // cell value set directly.
            if (currentGrid.GetType() == typeof(RBCDataGridView)) {
                ((RBCDataGridView)currentGrid).SetValue(currentGrid.CurrentCell.RowIndex, currentGrid.CurrentCell.ColumnIndex, s);
            }
            else {
                currentGrid.CurrentCell.Value = s;
            }
            // The flag must be set first: grid_CellUpdate overrides such as
            // TransitPriorityNodeTable's return at once without it.
            this.isScheduledForUpdate = true;
            grid_CellUpdate(this.currentGrid.CurrentCell.RowIndex, this.currentGrid.CurrentCell.ColumnIndex);
            currentGrid.Focus();
        }
    }
}
