namespace RenreTor
{
    /// <summary>
    /// A grid whose cells are set by position.
    /// </summary>
    public class RBCDataGridView : DataGridViewExt
    {
        public void SetValue(int row, int col, object value)
        {
            Rows[row].Cells[col].Value = value;
        }
    }
}
