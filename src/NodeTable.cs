using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace RenreTor
{
    /// <summary>
    /// Base of every table: a labelled grid placed on the tables panel, its layout, cell access,
    /// the signal group numbers its lists offer, change tracking and printing. Subclasses give the
    /// columns, rows, stored values and file blocks.
    /// </summary>
    public class NodeTable
    {
        protected DataGridViewExt grid = new DataGridViewExt();
        protected Label gridLabel = new Label();
        /// <summary>
        /// The grid being edited; DualNodeTable switches it between grid and grid2.
        /// </summary>
        protected DataGridViewExt currentGrid;
        protected Panel parentPanel;
        protected int panelWidth = 0;
        protected Size labelSize = new Size(140, 18);
        protected int listBoxWidth = 60;
        protected bool horizShowing = false;
        protected int columnsDisplayed = 0;
        /// <summary>
        /// Set by end edit for the cell at updRow, updCol; the next cell update applies it once.
        /// </summary>
        protected bool isScheduledForUpdate = false;
        protected bool isCopyingCell = false;
        protected int updRow = -1, updCol = -1;
        /// <summary>
        /// While locked the cell handlers do nothing, so code can write cells without edits firing.
        /// </summary>
        protected bool locked = false;
        protected int[] sgNums = new int[16];
        protected int[] pedsgNums = new int[16];
        protected int[] overlapNums = new int[16];
        protected RBCGUI rbc;
        protected RingBarrier rb;
        public string tableName = "";
        /// <summary>
        /// One entry per row added, kept in step with the row count.
        /// </summary>
        protected List<bool> rowSelected = new List<bool>();
        protected bool headerAdded = false;
        protected DataGridViewCellStyle cellStyle1 = new DataGridViewCellStyle();
        protected DataGridViewCellStyle cellStyle2 = new DataGridViewCellStyle();
        protected DataGridViewCellStyle cellStyle3 = new DataGridViewCellStyle();
        /// <summary>
        /// Rows whose cells are read only; lockRow adds the last row added.
        /// </summary>
        private List<int> lockedRows = new List<int>();

        public NodeTable(Panel p, RBCGUI mParent)
        {
            parentPanel = p;
            rbc = mParent;
            GUI = mParent;
            currentGrid = grid;
            panelWidth = p.Width;

            this.gridLabel.AutoSize = false;
            this.gridLabel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(245)))), ((int)(((byte)(245)))), ((int)(((byte)(255)))));
            this.gridLabel.BorderStyle = BorderStyle.FixedSingle;
            this.gridLabel.Font = new Font(gridLabel.Font, FontStyle.Bold);
            this.gridLabel.Size = labelSize;
            this.gridLabel.Visible = false;

            this.grid.ClipboardCopyMode = System.Windows.Forms.DataGridViewClipboardCopyMode.EnableWithoutHeaderText;
            this.grid.AllowUserToAddRows = false;
            this.grid.AllowUserToDeleteRows = false;
            this.grid.AllowUserToResizeRows = false;
            this.cellStyle1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(245)))), ((int)(((byte)(245)))), ((int)(((byte)(255)))));
            this.grid.AlternatingRowsDefaultCellStyle = cellStyle1;
            this.grid.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left;
            this.grid.BackgroundColor = System.Drawing.SystemColors.Control;
            this.cellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            this.cellStyle2.BackColor = System.Drawing.SystemColors.Control;
            this.cellStyle2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cellStyle2.ForeColor = System.Drawing.SystemColors.WindowText;
            this.cellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.grid.ColumnHeadersDefaultCellStyle = cellStyle2;
            this.grid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.cellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            this.cellStyle3.BackColor = System.Drawing.SystemColors.Window;
            this.cellStyle3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cellStyle3.ForeColor = System.Drawing.SystemColors.ControlText;
            this.cellStyle3.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            this.cellStyle3.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            this.cellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.grid.DefaultCellStyle = cellStyle3;
            this.grid.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.grid.RowHeadersWidth = 140;
            this.grid.RowTemplate.Height = 22;
            this.grid.Visible = false;
            addColumns();
            addRows();
            // Starts at no height like DualNodeTable's grid2, since its Height keeps the gap between
            // the two grids; the tree gives the height before Show. The width stays, as Transit
            // Globals' Show gives none and Mono shows a 0 wide grid 1 wide, behind scroll bars.
            this.grid.Height = 0;

            this.grid.CellEndEdit += new DataGridViewCellEventHandler(this.grid_CellEndEdit);
            this.grid.CellPainting += new DataGridViewCellPaintingEventHandler(this.grid_CellPainting);
            this.grid.OnLostFocusExt += new EventHandler(this.grid_OnLostFocus);
            this.grid.OnGotFocusExt += new EventHandler(this.grid_OnGotFocus);
            this.grid.OnLeaveExt += new EventHandler(this.grid_OnLeave);
            this.grid.OnMouseDoubleClickExt += new MouseEventHandler(this.grid_OnMouseDoubleClick);
            p.Controls.Add(gridLabel);
            p.Controls.Add(grid);
        }

        public RBCGUI GUI { get; set; }
        public Panel Parent { get { return parentPanel; } }
        public DataGridViewExt Control { get { return grid; } }
        public DataGridViewExt Grid { get { return grid; } }
        public int GridColumns { get { return grid.ColumnCount; } }

        #region layout
        public virtual int Height
        {
            get
            {
                if (!grid.Visible)
                    return 0;
                return gridLabel.Height + 6 + grid.Height;
            }
            set { grid.Height = value; }
        }

        /// <summary>
        /// The label sits at value + 2 and the grid right under it.
        /// </summary>
        public virtual int yLoc
        {
            get { return gridLabel.Location.Y - 2; }
            set
            {
                gridLabel.Location = new Point(2, value + 2);
                grid.Location = new Point(2, value + gridLabel.Height + 4);
            }
        }

        public virtual int PanelSize
        {
            get { return panelWidth; }
            set
            {
                panelWidth = value - 4;
                checkHoriz();
            }
        }

        /// <summary>
        /// Rows at 22 pixels, the header, a 3 pixel border and 18 more for a horizontal scrollbar.
        /// </summary>
        public virtual int CalculateHeight()
        {
            return grid.Rows.Count * 22 + grid.ColumnHeadersHeight + 3 + ((horizShowing) ? 18 : 0);
        }

        public virtual int HiddenHeight()
        {
            return NumRowsHidden(grid.Rows.Count) * 22;
        }

        /// <summary>
        /// How many rows above row are hidden.
        /// </summary>
        public virtual int NumRowsHidden(int row)
        {
            int n = 0;
            for (int i = 0; i < row && i < grid.Rows.Count; i++)
            {
                if (!grid.Rows[i].Visible)
                    n++;
            }
            return n;
        }

        /// <summary>
        /// Panel y of the bottom of the current cell, for scrolling it into view.
        /// </summary>
        public virtual int ActiveCellPos()
        {
            int v = grid.CurrentCellAddress.Y;
            return yLoc + (v + 1 - NumRowsHidden(v)) * 22 + grid.ColumnHeadersHeight + gridLabel.Height + 6;
        }

        public virtual void Show()
        {
            gridLabel.Size = labelSize;
            gridLabel.Show();
            grid.Show();
            checkHoriz();
        }

        public virtual void Hide()
        {
            gridLabel.Hide();
            grid.Hide();
        }

        /// <summary>
        /// The grid takes its columns' width, up to the panel's; wider, it scrolls and grows by the
        /// scrollbar's height. A new height restacks the tables below.
        /// </summary>
        public virtual void checkHoriz()
        {
            if (!grid.Visible) return;
            int width = grid.RowHeadersWidth + 4;
            foreach (DataGridViewColumn dgvc in grid.Columns)
            {
                if (dgvc.Visible)
                    width += dgvc.Width;
            }
            horizShowing = width > panelWidth;
            grid.Width = horizShowing ? panelWidth : width;
            int nh = CalculateHeight();
            if (nh != grid.Height)
            {
                Height = nh;
                if (GUI != null)
                    GUI.UpdateTablePositionsAfterNode(GUI.GetNodeFromTable(this));
            }
        }

        /// <summary>
        /// Scrolls the tables panel so this table is at its top, and focuses the grid.
        /// </summary>
        public virtual void focus()
        {
            VScrollBar bar = rbc.PanelScrollBar;
            if (bar.Visible)
                bar.Value = Math.Max(bar.Minimum, Math.Min(bar.Maximum - bar.LargeChange + 1, bar.Value + yLoc));
            grid.Focus();
        }

        public virtual void Lock() { locked = true; }
        public virtual void UnLock() { locked = false; }

        /// <summary>
        /// Marks the table as beyond the user's level and disables it.
        /// </summary>
        public virtual void Disable()
        {
            Label label = new Label();
            label.Text = "Your license does not support this feature.";
            label.TextAlign = ContentAlignment.MiddleCenter;
            label.Width = 75;
            label.Dock = DockStyle.Right;
            label.BorderStyle = BorderStyle.FixedSingle;
            label.BackColor = Color.LightPink;
            grid.Controls.Add(label);
            grid.Enabled = false;
        }
        #endregion

        #region rows and cells
        /// <summary>
        /// A row of check boxes when isBool, else of text cells.
        /// </summary>
        protected void addRow(string header, bool isBool)
        {
            DataGridViewRow row = new DataGridViewRow();
            row.HeaderCell.Value = header;
            for (int i = 0; i < grid.Columns.Count; i++)
            {
                if (isBool)
                {
                    row.Cells.Add(new DataGridViewCheckBoxCell());
                    row.Cells[i].ValueType = typeof(bool);
                    row.Cells[i].Value = false;
                }
                else
                {
                    row.Cells.Add(new DataGridViewTextBoxCell());
                    row.Cells[i].ValueType = typeof(string);
                    row.Cells[i].Value = "";
                }
            }
            grid.Rows.Add(row);
            rowSelected.Add(true);
        }

        /// <summary>
        /// A row of text cells when text, else of the columns' own cells (drop-down lists for
        /// ExtendedDGVColumn).
        /// </summary>
        protected void addTextRow(string header, bool text)
        {
            if (text)
            {
                addRow(header, false);
                return;
            }
            int idx = grid.Rows.Add();
            grid.Rows[idx].HeaderCell.Value = header;
            foreach (DataGridViewCell cell in grid.Rows[idx].Cells)
                cell.Value = "";
            rowSelected.Add(true);
        }

        /// <summary>
        /// Makes the last row added read only.
        /// </summary>
        protected void lockRow()
        {
            lockedRows.Add(grid.Rows.Count - 1);
            grid.Rows[grid.Rows.Count - 1].ReadOnly = true;
            grid.Rows[grid.Rows.Count - 1].DefaultCellStyle.BackColor = SystemColors.Control;
        }

        protected void lockCell(int row, int col)
        {
            grid.Rows[row].Cells[col].ReadOnly = true;
            grid.Rows[row].Cells[col].Style.BackColor = SystemColors.Control;
        }

        protected void unLockCell(int row, int col)
        {
            grid.Rows[row].Cells[col].ReadOnly = lockedRows.Contains(row);
            grid.Rows[row].Cells[col].Style.BackColor = Color.Empty;
        }

        private string cellText(int row, int col, DataGridViewExt g)
        {
            object v = (g ?? grid).Rows[row].Cells[col].Value;
            return (v == null) ? "" : v.ToString();
        }

        public void getCell(int row, int col, ref int val, DataGridViewExt g = null)
        {
            double d;
            if (Double.TryParse(cellText(row, col, g), out d))
                val = (int)Math.Round(d);
            else
                val = 0;
        }

        public void getCell(int row, int col, ref double val, DataGridViewExt g = null)
        {
            if (!Double.TryParse(cellText(row, col, g), out val))
                val = 0;
        }

        public void getCell(int row, int col, ref bool val, DataGridViewExt g = null)
        {
            object v = (g ?? grid).Rows[row].Cells[col].Value;
            val = (v is bool) ? (bool)v : cellText(row, col, g).Equals("True", StringComparison.OrdinalIgnoreCase);
        }

        public void getCell(int row, int col, ref string val, DataGridViewExt g = null)
        {
            val = cellText(row, col, g);
        }

        /// <summary>
        /// Rounds to a whole number from 0 to max.
        /// </summary>
        protected int getIntValue(double val, int max)
        {
            return getIntRange(val, 0, max);
        }

        protected int getIntRange(double val, int min, int max)
        {
            return (int)Math.Max(min, Math.Min(max, Math.Round(val, MidpointRounding.AwayFromZero)));
        }

        /// <summary>
        /// Rounds to tenths, from 0 to max.
        /// </summary>
        protected double getDoubleValue(double val, double max)
        {
            return Math.Max(0, Math.Min(max, Math.Round(val, 1, MidpointRounding.AwayFromZero)));
        }

        protected string ConvertValToString(int val) { return val.ToString(); }
        protected string ConvertValToString(double val) { return val.ToString(); }
        protected string ConvertValToString(bool val) { return val.ToString(); }
        protected string ConvertValToString(string val) { return val ?? ""; }

        /// <summary>
        /// The signal groups of the true slots, as a list cell shows them: "2,6".
        /// </summary>
        protected string ConvertValToString(bool[] val)
        {
            List<string> sgs = new List<string>();
            for (int i = 0; i < val.Length && i < sgNums.Length; i++)
            {
                if (val[i])
                    sgs.Add("" + sgNums[i]);
            }
            return String.Join(",", sgs.ToArray());
        }

        /// <summary>
        /// Empties every cell: check boxes to false, the rest to "".
        /// </summary>
        public virtual void clear(DataGridViewExt g)
        {
            foreach (DataGridViewRow r in g.Rows)
            {
                foreach (DataGridViewCell c in r.Cells)
                    c.Value = (c.ValueType == typeof(bool)) ? (object)false : "";
            }
        }

        /// <summary>
        /// Puts every stored value into its cell, as GetStoredValueAsString gives it: check boxes
        /// as bools, 0 as an empty cell.
        /// </summary>
        protected void showValues()
        {
            for (int r = 0; r < grid.Rows.Count; r++)
            {
                for (int i = 0; i < grid.Columns.Count; i++)
                {
                    string value = GetStoredValueAsString(r, i, true);
                    if (grid.Rows[r].Cells[i] is DataGridViewCheckBoxCell)
                        grid.Rows[r].Cells[i].Value = (value == bool.TrueString);
                    else
                        grid.Rows[r].Cells[i].Value = (value != "0") ? value : "";
                }
            }
        }

        protected virtual void setMultipleCells(int rowIdx, int colIdx, object srcVal, DataGridViewExt gr)
        {
            gr.Rows[rowIdx].Cells[colIdx].Value = srcVal;
        }
        #endregion

        #region edits
        /// <summary>
        /// A typed cell is checked and stored when its edit ends; list cells are stored by the
        /// drop-down tables.
        /// </summary>
        protected virtual void grid_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            if (locked || e.RowIndex < 0 || e.ColumnIndex < 0 || e.RowIndex >= grid.Rows.Count || e.ColumnIndex >= grid.Columns.Count)
                return;
            if (grid.Rows[e.RowIndex].Cells[e.ColumnIndex].GetType() != typeof(ExtendedDGVCell))
                validateCell(e.RowIndex, e.ColumnIndex, grid);
        }

        protected virtual void grid_CellPainting(object sender, DataGridViewCellPaintingEventArgs e) { }

        protected virtual void grid_OnLostFocus(object sender, EventArgs e) { }

        protected virtual void grid_OnGotFocus(object sender, EventArgs e)
        {
            if (GUI != null)
                GUI.CurrentTable = this;
        }

        protected virtual void grid_OnLeave(object sender, EventArgs e) { }

        protected virtual void grid_OnMouseDoubleClick(object sender, MouseEventArgs e) { }

        protected virtual void dropDown_Selected(string s) { }

        protected virtual void validateCell(int rowIndex, int colIndex, DataGridViewExt gr) { }

        /// <summary>
        /// Ends the edit in progress so its value is stored.
        /// </summary>
        public virtual void updateGrid()
        {
            grid.EndEdit();
        }

        public void updateGrid(object sender, EventArgs e)
        {
            updateGrid();
        }

        /// <summary>
        /// Hides whatever the table shows over its grid while editing.
        /// </summary>
        public virtual void grid_cleanup() { }
        #endregion

        #region data
        protected virtual void addColumns() { }
        protected virtual void addRows() { }
        public virtual void readFromFile(Reader reader) { }
        public virtual bool writeToFile(Writer writer) { return true; }
        public virtual bool writeDirectToFile(Writer writer) { return true; }
        public virtual void clear() { clear(grid); }
        public virtual void revert() { }

        /// <summary>
        /// Signal group slot index now has number SG.
        /// </summary>
        public virtual void updateSG(int index, int SG)
        {
            sgNums[index] = SG;
        }

        /// <summary>
        /// A cell's stored value (ver true) or its saved backup (ver false), as text.
        /// </summary>
        public virtual string GetStoredValueAsString(int row, int col, bool ver) { return ""; }
        public virtual string GetStoredValueAsString(int row, int col) { return GetStoredValueAsString(row, col, true); }
        public virtual string GetBackupValueAsString(int row, int col) { return GetStoredValueAsString(row, col, false); }

        public virtual bool CheckForChanges(int row, int col)
        {
            string original = GetStoredValueAsString(row, col), modified = GetBackupValueAsString(row, col);
            return modified.Length != original.Length || (modified.Length > 0 && !original.ToLower().Equals(modified.ToLower()));
        }

        /// <summary>
        /// Every cell whose stored value differs from its backup: "table[row,col] : now -> saved; ".
        /// </summary>
        public virtual string FindChanges()
        {
            string res = "";
            for (int i = 0; i < grid.RowCount; i++)
            {
                for (int j = 0; j < grid.ColumnCount; j++)
                {
                    if (CheckForChanges(i, j))
                        res += tableName + "[" + i + "," + j + "] : " + GetStoredValueAsString(i, j) + " -> " + GetBackupValueAsString(i, j) + "; ";
                }
            }
            return res;
        }
        #endregion

        /// <summary>
        /// Prints the title, the column headers and each visible row; returns the y for the next
        /// table. pd.Offset is set when the table crossed a page.
        /// </summary>
        public virtual float Print(PrintDocumentExt pd, Graphics g, float row, float lastLocation)
        {
            int x = (int)(g.ClipBounds.Left);
            bool isNew = pd.DrawText(this.tableName, row + 15, x, g, new Font(grid.Font, FontStyle.Bold));
            float newRow = row + 15;
            if (pd.DrawLine(new Point(x, (int)newRow + 16), new Point((int)(g.ClipBounds.Right), (int)newRow + 16), g))
                isNew = true;
            x += grid.RowHeadersWidth;
            foreach (DataGridViewColumn c in grid.Columns)
            {
                if (c.Visible && c.HeaderCell.Value != null)
                    pd.DrawText(c.HeaderCell.Value.ToString(), newRow, x, g, grid.Font);
                x += c.Visible ? c.Width : 0;
            }
            foreach (DataGridViewRow r in grid.Rows)
            {
                if (!r.Visible)
                    continue;
                x = (int)(g.ClipBounds.Left);
                if (r.HeaderCell.Value != null && pd.DrawText(r.HeaderCell.Value.ToString(), newRow + 15, x, g, grid.Font))
                    isNew = true;
                x += grid.RowHeadersWidth;
                foreach (DataGridViewColumn c in grid.Columns)
                {
                    if (!c.Visible)
                        continue;
                    object v = r.Cells[c.Index].Value;
                    if (v is bool)
                    {
                        if ((bool)v ? pd.FillRectangle(newRow + 15, x, 10, 10, g) : pd.DrawRectangle(newRow + 15, x, 10, 10, g))
                            isNew = true;
                    }
                    else if (pd.DrawText((v == null) ? "" : v.ToString(), newRow + 15, x, g, grid.Font))
                        isNew = true;
                    x += c.Width;
                }
                newRow += 15;
            }
            float newLocation = newRow + 15;
            if (pd.DrawLine(new Point((int)(g.ClipBounds.Left), (int)newLocation + 15), new Point((int)(g.ClipBounds.Right), (int)newLocation + 15), g))
                isNew = true;
            if (isNew && row < g.ClipBounds.Bottom && row > g.ClipBounds.Top)
                pd.Offset = 15;
            headerAdded = false;
            return newLocation;
        }
    }
}
