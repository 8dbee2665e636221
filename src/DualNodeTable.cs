using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;


namespace RenreTor
{
	/**
	 * <summary>DualNodeTable is the class that creates and manages tables
	 * that are represented by a datagridview and a listbox. It also allows 
	 * the user to extend the width of the table to have two tables side by
	 * side.</summary>
	 * 
	 */
	public class DualNodeTable : DropDownNodeTable
	{
		//Datagridview and list box to visualize the Dual Node Tables
		protected DataGridViewExt grid2 = new DataGridViewExt();

		/**
		 * <summary>gridLabel2 is the header for grid2</summary>
		 */
		protected Label gridLabel2 = new Label();

		/// <summary>Width of the two columns when extended</summary>
		protected int columnWidth = 38;


		/// <summary>List boxes for the cells of grid2</summary>
		protected ListBoxExt sgList2 = new ListBoxExt();
		protected ListBoxExt sgListCopy2 = new ListBoxExt();

		protected static int preSize = 10;
		protected Size grid2Size;
		protected int grid2Height = 24;

		protected int currLastColDisplayed = 3;

		/// <summary>Current number of columns, to check against lastcolumndisplayed
		/// for column reflection from left to right</summary>
		protected static int lastColumnDisplayed = 3;

		protected bool horizShowing2, gridChanged;

		/**
		 * <summary>Button that will extend the table width to next two columns</summary>
		 */
		protected Button extendButton;


		/**
		 * <summary>DualNodeTable constructor</summary>
		 * 
		 * @param	p		The panel that the table will be added to
		 * @param	mParent	The parent RenreTor class for control
		 */
		public DualNodeTable(Panel p, RBCGUI mParent) : base(p, mParent)
		{

		}

		/**
		 * <summary>Finds the current cell to draw the listbox to.</summary>
		 * 
		 * <returns>Position of the current cell</returns>
		 */
		public override int ActiveCellPos()
		{
			int v1, v2, gridLoc, grid2Loc;

			v1 = grid.CurrentCellAddress.Y;
			v2 = grid2.CurrentCellAddress.Y;

			// Finds the pixel offset of the current row. Rows above it that NumRowsHidden counts
			// as hidden are left out, and each row is 22 pixels tall. Example: current row 4 with
			// one hidden row gives (4 + 1 - 1) * 22 = 88.
			v1 = (v1 + 1 - NumRowsHidden(v1)) * 22;
			v2 = (v2 + 1 - NumRowsHidden(v2)) * 22;

			gridLoc = yLoc + v1 + grid.ColumnHeadersHeight + gridLabel.Height + 6;
			grid2Loc = yLoc + v2 + grid2.ColumnHeadersHeight + gridLabel.Height + 6;

			// Returns the larger of the two positions, which is the lower one on screen. This
			// keeps the list box below the current cell of whichever grid reaches further down.
			if (gridLoc <= grid2Loc)
				return grid2Loc;

			return gridLoc;
		}

		/**
		 * <summary>Calculates how much vertical space is needed to show the
		 * table completely.</summary>
		 * 
		 * <returns>Height needed to show the table completely</returns>
		 */
		public override int CalculateHeight()
		{
			// Each grid needs its rows at 22 pixels each, plus its header and a 3 pixel border,
			// plus 18 more when its horizontal scrollbar shows. Example: 10 rows and a 40 pixel
			// header give 220 + 40 + 3 = 263, or 281 with the scrollbar.
			int grid1 = grid.Rows.Count * 22 +
							grid.ColumnHeadersHeight + 3 +
							((horizShowing) ? 18 : 0);
			int grid2 = this.grid2.Rows.Count * 22 +
							this.grid2.ColumnHeadersHeight + 3 +
							((horizShowing2) ? 18 : 0);

			if (grid1 > grid2)
				return grid1;
			else
				return grid2;
		}

		/**
		 * <summary>Height of the table</summary>
		 * <value>
		 * <para>The larger of grid and grid2 will control the height of the DualNodeTable</para>
		 * <para>Value cannot be less than zero</para>
		 * </value>
		 */
		public override int Height
		{
			get
			{
				if (!grid.Visible)
					return 0;

				int grid1 = gridLabel.Height + 6 + grid.Height;
				int grid2 = gridLabel.Height + 6 + this.grid2.Height;

				if (grid1 > grid2)
					return grid1;
				else
					return grid2;
			}
			set
			{
				// The taller grid takes the new height, and the shorter grid moves by the same
				// amount, so the gap between them stays the same. Example: grid 200, grid2 150,
				// value 250 gives grid 250 and grid2 200.
				if (grid.Height > this.grid2.Height)
				{
					this.grid2.Height += value - grid.Height;
					grid.Height = value;
				}
				else
				{
					grid.Height += value - this.grid2.Height;
					this.grid2.Height = value;
				}
			}
		}

		/**
		 * <summary>Y location of the table</summary>
		 * <value>The location of the label, grid, and grid2 so that they are properly
		 * placed on top of each other</value>
		 */
		public override int yLoc
		{
			get
			{
				// The setter places the label at value + 2, so subtracting 2 here gives back the
				// value that was set.
				return gridLabel.Location.Y - 2;
			}
			set
			{
				gridLabel.Location = new Point(2, value + 2);
				gridLabel2.Location = new Point(gridLabel2.Location.X, value + 2);
				grid.Location = new Point(2, value + gridLabel.Height + 4);
				this.grid2.Location = new Point(this.grid2.Location.X, value + gridLabel.Height + 4);

				// 9 is the last column index the table can reach. From that point on the extend
				// button has been removed, so it must not be moved.
				if (currLastColDisplayed != 9)
					extendButton.Location = new Point(grid.Location.X + panelWidth, grid.Location.Y);
			}
		}

		/**
		 * <summary>Size of the panel this table resides in limits how wide it can be</summary>
		 * <value>
		 * <para>Display a scroll bar if the table if the panel's width is not large enough</para>
		 * <para>Height is calculated internally, and cannot be set</para>
		 * </value>
		 */
		public override int PanelSize
		{
			get { return panelWidth; }
			set
			{
				if (currLastColDisplayed != 9)
				{
					// Keeps room for the extend button plus a 4 pixel margin to the right of the
					// grid.
					panelWidth = value - extendButton.Width - 4;
					grid.Width = panelWidth;
					extendButton.Location = new Point(grid.Location.X + grid.Width, grid.Location.Y);
					grid2.Width = panelWidth - grid.Width - 2 - (2 * columnWidth);
					grid2Size.Width = panelWidth - grid.Width - 2 - (2 * columnWidth);
				}
				else
				{
					panelWidth = value - 4;
					grid.Width = panelWidth;
					grid2.Width = panelWidth - grid.Width - 2 - (2 * columnWidth);
					grid2Size.Width = panelWidth - grid.Width - 2 - (2 * columnWidth);
				}
			}
		}

		/**
		 * <summary>Extends the width of the table by two columns</summary>
		 */
		protected void extendButton_Click(object sender, EventArgs e)
		{
			// Before widening, the pending edit of the active table is committed and its list
			// boxes are hidden, so no list stays over a cell that moves.
			if (GUI != null)
			{
				if (GUI.CurrentTable == null)
					GUI.CurrentTable = this;
				else
				{
					GUI.CurrentTable.updateGrid(sender, EventArgs.Empty);
					GUI.CurrentTable.grid_cleanup();
				}
			}

			if (currLastColDisplayed != 9)
			{
				// Shows the next two columns. Example: starting at 3, columns 4 and 5 appear and
				// the new last column is 5. Steps of 2 from 3 go 5, 7, 9, which is how they land
				// exactly on the limit of 9.
				for (int i = currLastColDisplayed + 1; i < currLastColDisplayed + 3; i++)
				{
					grid.Columns[i].Visible = true;
					grid2.Columns[i].Visible = true;
				}

				// lastColumnDisplayed is static, so it is shared by every DualNodeTable. It only
				// grows when this table was already as wide as the widest one. Other tables catch
				// up through the loop in grid2_CellPainting.
				if (currLastColDisplayed == lastColumnDisplayed)
					lastColumnDisplayed += 2;
				currLastColDisplayed += 2;
			}

			//if we hit the limit, remove the extend button
			if (currLastColDisplayed == 9)
			{
				// With the button gone, PanelSize takes its second branch, and the grids regain
				// the width the button used.
				parentPanel.Controls.Remove(extendButton);
				PanelSize = parentPanel.Width;
			}

			checkHoriz();

			parentPanel.Refresh();
		}

		/**
		 * <summary>Displays the table</summary>
		 */
		public override void Show()
		{
			gridLabel.Size = labelSize;
			gridLabel2.Size = labelSize;
			gridLabel.Show();
			gridLabel2.Show();
			grid.Show();
			grid2.Show();

			if (currLastColDisplayed != 9)
			{
				extendButton.Visible = true;
				extendButton.Location = new Point(grid.Location.X + panelWidth, grid.Location.Y);
				extendButton.Height = grid.Height;
				extendButton.Width = 20;
			}

			checkHoriz();
		}

		/**
		 * <summary>Hides the table</summary>
		 */
		public override void Hide()
		{
			gridLabel.Hide();
			gridLabel2.Hide();
			grid.Hide();
			grid2.Hide();
			extendButton.Hide();
		}

		/**
		 * <summary>Prints the table, sorted side by side</summary>
		 * 
		 * <returns>Y coordinate to place the next table</returns>
		 */
		public override float Print(PrintDocumentExt pd, Graphics g, float row, float lastLocation)
		{
			float y = row;
			int x = (int)(g.ClipBounds.Left);
			bool isNew = false;
			Font bold = new Font(grid.Font, FontStyle.Bold);

			// Any draw call that returns true sets isNew. Near the end, isNew decides whether
			// pd.Offset is set.
			if (pd.DrawText(this.tableName, row + 15, x, g,
					bold))
				isNew = true;
			// The grid2 title is drawn at x + grid.Width so it sits above the right half of the
			// printout.
			if (gridLabel2.Text != "" && pd.DrawText(gridLabel2.Text, row + 15, x + grid.Width, g,
						bold))
				isNew = true;
			bold.Dispose();

			float newRow = y + 15;
			Point p2 = new Point((int)(g.ClipBounds.Left), (int)(newRow) + (16));
			Point p3 = new Point((int)(g.ClipBounds.Right), ((int)(newRow)) + (16));

			if (pd.DrawLine(p2, p3, g))
				isNew = true;

			if (grid.ColumnHeadersVisible)
			{
				x = (int)(g.ClipBounds.Left) + grid.RowHeadersWidth;
				for (int i = 0; i < grid.Columns.Count; i++)
				{
					if (grid.Columns[i].HeaderCell.Value != null)
						pd.DrawText(grid.Columns[i].HeaderCell.Value.ToString(),
							newRow, x, g, grid.Font);
					x += grid.Columns[i].Width;
				}
			}

			if (grid2.ColumnHeadersVisible)
			{
				// grid2 headers are shifted right by grid.Width so they line up with grid2's
				// printed cells.
				x = (int)(g.ClipBounds.Left) + grid2.RowHeadersWidth + grid.Width;
				for (int i = 0; i < grid2.Columns.Count; i++)
				{
					if (grid2.Columns[i].HeaderCell.Value != null)
						pd.DrawText(grid2.Columns[i].HeaderCell.Value.ToString(),
							newRow, x, g, grid.Font);
					x += grid2.Columns[i].Width;
				}
			}

			for (int i = 0; i < grid.Rows.Count; i++)
			{
				// Rows are printed by grid's row count. A grid2 row with the same index goes
				// beside it, and any extra grid2 rows are not printed.
				DataGridViewRow r = grid.Rows[i];
				DataGridViewRow r2 = null;

				if (i < grid2.Rows.Count)
					r2 = grid2.Rows[i];

				x = (int)(g.ClipBounds.Left);

				if (r.HeaderCell != null && r.HeaderCell.Value != null &&
					pd.DrawText(r.HeaderCell.Value.ToString(), newRow + 15, x, g, grid.Font))
					isNew = true;
				if (r2 != null && r2.HeaderCell != null && r2.HeaderCell.Value != null)
					pd.DrawText(r2.HeaderCell.Value.ToString(), newRow + 15, x + grid.Width, g, grid2.Font);

				x += grid.RowHeadersWidth;

				for (int j = 0; j < grid.Columns.Count; j++)
				{
					DataGridViewColumn cg = grid.Columns[j];
					// grid2 columns are read with grid's column index, so grid2 must have at least
					// as many columns as grid.
					DataGridViewColumn cg2 = grid2.Columns[j];

					// Bool cells print as a 10 by 10 box, filled for true and outlined for false; a
					// cell holding no bool prints no box.
					if (r.Cells[cg.Index].ValueType == typeof(bool) ||
						(r2 != null && r2.Cells[cg2.Index].ValueType == typeof(bool)))
					{
						if (true.Equals(r.Cells[cg.Index].Value))
						{
							if (pd.FillRectangle(newRow + 15, x, 10, 10, g))
								isNew = true;
						}
						else if (false.Equals(r.Cells[cg.Index].Value))
						{
							if (pd.DrawRectangle(newRow + 15, x, 10, 10, g))
								isNew = true;
						}

						if (r2 != null)
						{
							if (true.Equals(r2.Cells[cg2.Index].Value))
							{
								pd.FillRectangle(newRow + 15, x + grid.Width, 10, 10, g);
							}
							else if (false.Equals(r2.Cells[cg2.Index].Value))
							{
								pd.DrawRectangle(newRow + 15, x + grid.Width, 10, 10, g);
							}
						}
					}
					else
					{
						string v1 = "", v2 = "";

						if (r.Cells[cg.Index].Value != null)
							v1 = r.Cells[cg.Index].Value.ToString();

						if (r2 != null && r2.Cells[cg2.Index].Value != null)
							v2 = r2.Cells[cg2.Index].Value.ToString();

						if (cg.DefaultCellStyle.Font != null)
						{
							if (pd.DrawText(v1, newRow + 15, x, g, cg.DefaultCellStyle.Font))
								isNew = true;
						}
						else
						{
							if (pd.DrawText(v1, newRow + 15, x, g, grid.Font))
								isNew = true;
						}
						if (cg2.DefaultCellStyle.Font != null)
							pd.DrawText(v2, newRow + 15, x + grid.Width, g, cg2.DefaultCellStyle.Font);
						else
							pd.DrawText(v2, newRow + 15, x + grid.Width, g, grid.Font);
					}

					x += cg.Width;
				}

				// Every printed row moves down 15 units.
				newRow += 15;
			}

			float newLocation = newRow + 15;

			// Draws the vertical divider between the two halves, at grid.Width from the left edge.
			pd.DrawLine(new Point(grid.Width + (int)(g.ClipBounds.Left), (int)row + 15),
				new Point(grid.Width + (int)(g.ClipBounds.Left), (int)newLocation + 15), g);

			if (pd.DrawLine(new Point((int)(g.ClipBounds.Left), (int)newLocation + 15),
				new Point((int)(g.ClipBounds.Right), (int)newLocation + 15), g))
				isNew = true;

			if (isNew)
			{
				// The offset is only applied when the table started inside the visible clip area.
				if (row < g.ClipBounds.Bottom && row > g.ClipBounds.Top)
					pd.Offset = 15;
			}

			headerAdded = false;

			return newLocation;
		}

		/// <summary>
		/// commits the listbox selection to the active grid when enter is pressed
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected override void sgList_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode != Keys.Return)
				return;

			if (currentGrid.Equals(this.grid))
			{
				// CellEndEdit copies the list box selection and schedules the update, and
				// CellUpdate then applies it. Reversing the order would make CellUpdate return
				// early.
				grid_CellEndEdit(currentGrid, new DataGridViewCellEventArgs(currentGrid.CurrentCell.ColumnIndex, currentGrid.CurrentCell.RowIndex));
				grid_CellUpdate(updRow, updCol);
			}
			else
			{
				grid2_CellEndEdit(currentGrid, new DataGridViewCellEventArgs(currentGrid.CurrentCell.ColumnIndex, currentGrid.CurrentCell.RowIndex));
				grid2_CellUpdate(updRow, updCol);
			}
		}

		/// <summary>
		/// commits the listbox selection to the active grid on a double click
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected override void sgList_DoubleClick(object sender, EventArgs e)
		{
			if (currentGrid.Equals(this.grid))
			{
				grid_CellEndEdit(currentGrid, new DataGridViewCellEventArgs(currentGrid.CurrentCell.ColumnIndex, currentGrid.CurrentCell.RowIndex));
				grid_CellUpdate(updRow, updCol);
			}
			else
			{
				grid2_CellEndEdit(currentGrid, new DataGridViewCellEventArgs(currentGrid.CurrentCell.ColumnIndex, currentGrid.CurrentCell.RowIndex));
				grid2_CellUpdate(updRow, updCol);
			}
		}

		/// <summary>
		/// returns focus to the active grid and commits the listbox selection
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected override void listBox_OnLostFocus(object sender, EventArgs e)
		{
			currentGrid.Focus();

			if (currentGrid.Equals(this.grid))
			{
				// lastLoc stores the row in X and the column in Y. DataGridViewCellEventArgs takes
				// the column first, which is why Y is passed before X.
				grid_CellEndEdit(currentGrid, new DataGridViewCellEventArgs(lastLoc.Y, lastLoc.X));
				grid_CellUpdate(updRow, updCol);
			}
			else
			{
				grid2_CellEndEdit(currentGrid, new DataGridViewCellEventArgs(lastLoc.Y, lastLoc.X));
				grid2_CellUpdate(updRow, updCol);
			}
		}

		/// <summary>
		/// is called whenever a listbox needs to be setup. the panel passed in p, should own the listbox; 
		/// the derived class will decide which listbox to setup
		/// </summary>
		/// <param name="p"></param>
		/// <param name="sgList"></param>
		protected override void setupListBox(Panel p, ListBoxExt sgList)
		{
			sgList.Visible = false;
			sgList.Click += new EventHandler(sgList_Click);
			sgList.DoubleClick += new EventHandler(sgList_DoubleClick);
			sgList.KeyDown += new KeyEventHandler(sgList_KeyDown);
			sgList.OnLostFocusExt += new EventHandler(listBox_OnLostFocus);
			// MultiExtended lets a single cell hold more than one selected list entry.
			sgList.SelectionMode = SelectionMode.MultiExtended;

			p.Controls.Add(sgList);
		}

		/// <summary>
		/// does nothing
		/// </summary>
		/// <param name="row"></param>
		protected virtual void setListBox(Preempt1RowNames row)
		{ }

		/// <summary>
		/// does nothing
		/// </summary>
		/// <param name="row"></param>
		protected virtual void setListBox(Preempt2RowNames row)
		{ }

		/**
		 * <summary>Setup for grid</summary>
		 */
		protected virtual void editGridSetup()
		{
			// Makes the grid wide enough for preSize columns of 38 pixels each, plus a 2 pixel
			// border.
			grid.Width = grid.RowHeadersWidth + (preSize * 38) + 2;
			grid.Anchor = AnchorStyles.Top | AnchorStyles.Left;
		}

		/**
		 * <summary>Setup for grid2</summary>
		 */
		protected virtual void setupDG2(Panel p)
		{
			// 
			// gridLabel2
			// 

			this.gridLabel2.AutoSize = false;
			this.gridLabel2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(245)))), ((int)(((byte)(245)))), ((int)(((byte)(255)))));
			this.gridLabel2.Name = "gridLabel2";
			this.gridLabel2.Size = new System.Drawing.Size(0, 0);
			this.gridLabel2.TabIndex = 0;
			this.gridLabel2.BorderStyle = BorderStyle.FixedSingle;
			gridLabel2.Font = new Font(gridLabel2.Font, FontStyle.Bold);
			this.gridLabel2.Visible = false;

			//
			// grid2
			//
			this.grid2.KeyDown += new System.Windows.Forms.KeyEventHandler(this.grid2_KeyDown);
			this.grid2.LocationChanged += new EventHandler(grid2_LocationChanged);
			this.grid2.ClipboardCopyMode = System.Windows.Forms.DataGridViewClipboardCopyMode.EnableWithoutHeaderText;
			this.grid2.AllowUserToAddRows = false;
			this.grid2.AllowUserToDeleteRows = false;
			this.grid2.AllowUserToResizeRows = false;
			this.cellStyle1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(245)))), ((int)(((byte)(245)))), ((int)(((byte)(255)))));
			this.grid2.AlternatingRowsDefaultCellStyle = cellStyle1;
			this.grid2.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.grid2.BackgroundColor = System.Drawing.SystemColors.Control;
			this.cellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
			this.cellStyle2.BackColor = System.Drawing.SystemColors.Control;
			this.cellStyle2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.cellStyle2.ForeColor = System.Drawing.SystemColors.WindowText;
			this.cellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
			this.cellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
			this.cellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
			this.grid2.ColumnHeadersDefaultCellStyle = cellStyle2;
			this.grid2.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
			addColumns2();
			addRows2();
			this.cellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
			this.cellStyle3.BackColor = System.Drawing.SystemColors.Window;
			this.cellStyle3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.cellStyle3.ForeColor = System.Drawing.SystemColors.ControlText;
			this.cellStyle3.SelectionBackColor = System.Drawing.SystemColors.Highlight;
			this.cellStyle3.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
			this.cellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
			this.grid2.DefaultCellStyle = cellStyle3;
			this.grid2.Location = new System.Drawing.Point(2, 13);
			this.grid2.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
			this.grid2.ColumnHeadersDefaultCellStyle.Font = new Font(this.grid.ColumnHeadersDefaultCellStyle.Font,
				FontStyle.Bold);
			this.grid2.RowHeadersWidth = 140;
			// Places the label directly above grid2, using the label's current height.
			gridLabel2.Location = new Point(grid2.Location.X, grid2.Location.Y - gridLabel2.Height);

			this.grid2.Visible = false;
			this.grid2.Size = new System.Drawing.Size(0, 0);
			// The height comes from grid2Height, which addTextRow2 raised by 22 for each row added
			// in addRows2.
			this.grid2Size = new System.Drawing.Size(panelWidth - grid.Width
														- 2, grid2Height);
			this.grid2.TabIndex = 1;
			this.grid2.TopLeftHeaderCell.Value = "Preempt Number";
			// Requires addRows2 to have added at least one row with one cell.
			this.grid2.Rows[0].Cells[0].Selected = false;
			this.grid2.CellPainting +=
				new System.Windows.Forms.DataGridViewCellPaintingEventHandler(this.grid2_CellPainting);
			this.grid2.ColumnWidthChanged +=
				new System.Windows.Forms.DataGridViewColumnEventHandler(this.grid2_ColumnWidthChanged);
			this.grid2.Resize += new System.EventHandler(this.grid2_Resize);
			p.Controls.Add(grid2);
		}

		/// <summary>
		/// ctrl+c copies the whole columns of the selected cells, ctrl+v pastes clipboard text
		/// into grid2 starting at the top row of the current column
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void grid2_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.Control && e.KeyCode == Keys.C)
			{
				// Copying grows the selection to whole columns, so every row of each selected
				// column goes to the clipboard.
				foreach (DataGridViewCell cell in grid2.SelectedCells)
				{
					for (int i = 0; i < grid2.Rows.Count; i++)
						grid2.Rows[i].Cells[cell.OwningColumn.Index].Selected = true;
				}

				Clipboard.SetDataObject(grid2.GetClipboardContent());
				e.Handled = true;
			}
			else if (e.Control && e.KeyCode == Keys.V)
			{
				// Pasting always starts at the top row of the current column. Lines are split on
				// newlines and each value has its carriage return trimmed. Pasting stops at the
				// first empty line or after the last row, and values beyond the last column, or that
				// do not convert to the cell's value type, are dropped.
				string[] lines = Clipboard.GetText().Split('\n');
				int row = 0;
				int col = grid2.CurrentCell.ColumnIndex;

				foreach (string line in lines)
				{
					if (row >= grid2.RowCount || line.Length <= 0)
						break;

					string[] values = line.Split('\t');
					for (int i = 0; i < values.GetLength(0) && col + i < grid2.ColumnCount; i++)
					{
						values[i] = values[i].Trim('\r');
						try { grid2[col + i, row].Value = Convert.ChangeType(values[i], grid2[col + i, row].ValueType); }
						catch (FormatException) { }
						catch (OverflowException) { }
					}

					row++;
				}
			}
		}

		/// <summary>
		/// keeps gridLabel2 right above grid2
		/// </summary>
		protected void grid2_LocationChanged(object sender, EventArgs e)
		{
			// Keeps a 2 pixel gap between the label and grid2.
			gridLabel2.Location = new Point(gridLabel2.Location.X, grid2.Location.Y - (gridLabel2.Height + 2));
		}

		/// <summary>
		/// adds a row to grid2, filled with empty text cells if text is set
		/// </summary>
		/// <param name="header">row header text</param>
		/// <param name="text">whether to add text cells</param>
		protected void addTextRow2(string header, bool text)
		{
			DataGridViewRow row = new DataGridViewRow();
			row.HeaderCell.Value = header;

			if (text)
			{
				for (int i = 0; i < preSize; i++)
				{
					row.Cells.Add(new DataGridViewTextBoxCell());
					row.Cells[i].ValueType = typeof(string);
					row.Cells[i].Value = "";
				}
			}

			grid2.Rows.Add(row);
			// Every row adds 22 pixels to grid2Height and one entry to rowSelected, so both stay
			// in step with the row count.
			grid2Height += 22;
			rowSelected.Add(true);
		}

		/// <summary>
		/// redirect cell changing/updating events to sub-methods for code readability and encapsulation
		/// </summary>
		/// <param name="sender">reference to this class</param>
		/// <param name="e">arguments passed to the cell changed event</param>
		protected override void grid_CellClick(object sender, DataGridViewCellEventArgs e)
		{
			try
			{
				// A click commits the pending edit of the previous cell. When the user switches
				// grids, the pending edit belongs to grid2, so grid2's update is run instead.
				if ((!e.RowIndex.Equals(updRow) || !e.ColumnIndex.Equals(updCol)) && !gridChanged)
					grid_CellUpdate(updRow, updCol);
				else if (gridChanged)
					grid2_CellUpdate(updRow, updCol);

				gridChanged = false;
				currentGrid = this.grid;
				//mark for update in case user selects the same cell, we still need to update its text
				if (!entering && lastLoc.Equals(new Point(e.RowIndex, e.ColumnIndex)))
				{
					sgList.Visible = false;
				}
				entering = false;
			}
			catch { }

		}

		/// <summary>
		/// handles function needed when a cell is selected/changed in DataGridView
		/// </summary>
		/// <param name="sender">reference to this class</param>
		/// <param name="e">arguments to access the DataGridView.CurrentCell object</param>
		protected override void grid_CellEnter(object sender, DataGridViewCellEventArgs e)
		{
			//NOTE: the CellEnter event is passed the *actual*current cell, not the *new* one
			//take advantage of lastLoc field to update call events                        

			try
			{
				// if our currenttable is not this object, propagate an update event to indicate change
				if (GUI.CurrentTable == null)
				{
					GUI.CurrentTable = this;
					grid_OnGotFocus(sender, EventArgs.Empty);
				}
				else if (!ReferenceEquals(GUI.CurrentTable, this))
					GUI.CurrentTable.updateGrid(sender, EventArgs.Empty);
				
				// True when focus comes from grid2. In that case grid2's list is hidden and grid
				// becomes current.
				gridChanged = !currentGrid.Equals(this.grid);
				
				if (gridChanged)
				{
					sgList2.Hide();
					currentGrid = this.grid;
				}

				//short circuit in case its already active cell
				if (lastLoc.Equals(new Point(e.RowIndex, e.ColumnIndex)) && !gridChanged)
					return;


				if (this.grid.Rows[e.RowIndex].Cells[e.ColumnIndex].GetType() == typeof(ExtendedDGVCell))
				{
					// A row without a header has no list to show.
					if (this.grid.Rows[e.RowIndex].HeaderCell.Value == null) return;

					sgList.Width = listBoxWidth;

					this.setListBox(this.grid.Rows[e.RowIndex].HeaderCell.Value.ToString(), sgList);
					// The entering flag stops the click that follows from hiding the list that was
					// just opened.
					entering = true;	//clears out the listbox first entering a cell that has a list, including clicking on the listbox itself
					List<object> sel = ((ExtendedDGVCell)this.grid.Rows[e.RowIndex].Cells[e.ColumnIndex]).GetSelected();
					sgList.SelectedItems.Clear();

					if (sel.Count > 0)
					{
						foreach (object o in sel)
							sgList.SelectedItems.Add(o);
					}
					sgList.Location = checkListPos(e, sgList, (DataGridViewExt)sender);
					sgList.Visible = true;
					sgList.BringToFront();
				}
				else
				{
					sgList.Hide();
				}
			}
			catch { }
			finally
			{
				// lastLoc is recorded even on early returns, so the next event compares against
				// this cell.
				lastLoc = new Point(e.RowIndex, e.ColumnIndex);
			}
		}

		/**
		 * <summary>
		 * Updates the grid for the datagridview that is active
		 * </summary>
		 */
		public override void updateGrid()
		{
			if (currentGrid.Equals(this.grid))
			{
				base.updateGrid();
			}
			else
			{
				grid2_CellEndEdit(this.grid2, new DataGridViewCellEventArgs(lastLoc.Y, lastLoc.X));
				grid2_CellUpdate(updRow, updCol);
			}
		}

		/// <summary>
		/// redirect cell changing/updating events to sub-methods for code readability and encapsulation
		/// </summary>
		/// <param name="sender">reference to this class</param>
		/// <param name="e">arguments passed to the cell changed event</param>
		protected override void grid_OnLostFocus(object sender, EventArgs e)
		{
			// After a grid switch, the pending update belongs to the grid that is not current.
			if (gridChanged)
			{
				if (currentGrid.Equals(this.grid))
					grid2_CellUpdate(updRow, updCol);
				else
					grid_CellUpdate(updRow, updCol);
			}
			else
			{
				if (currentGrid.Equals(this.grid))
					grid_CellUpdate(updRow, updCol);
				else
					grid2_CellUpdate(updRow, updCol);
			}

		}

		/// <summary>
		/// hides the listbox's
		/// </summary>
		public override void grid_cleanup()
		{
			sgList.Hide();
			sgList2.Hide();
		}

		/**
		 * <summary>Check to see if the datagridview need to display its horizontal scrollbar</summary>
		 */
		public override void checkHoriz()
		{
			if (!grid.Visible) return;

			TreeNode node = GUI.GetNodeFromTable(this);

			int oldHeight = grid.Height;
			int width = grid.RowHeadersWidth + 4;
			int nh;

			foreach (DataGridViewColumn dgvc in grid.Columns)
			{
				width += dgvc.Width;
			}

			// grid is limited to half the panel, and beyond that it scrolls. grid2 fills the rest
			// of the width after a 4 pixel gap.
			horizShowing = width > panelWidth / 2;

			if (horizShowing)
				grid.Width = panelWidth / 2 - 4;
			else
				grid.Width = width;

			grid2.Location = new Point(grid.Location.X + grid.Width + 4, grid.Location.Y);
			gridLabel2.Location = new Point(grid2.Location.X, gridLabel.Location.Y);
			grid2.Width = panelWidth - (grid2.Location.X + 4);
			// The first child control of grid2 is read as its horizontal scrollbar.
			horizShowing2 = grid2.Controls[0].Visible;

			nh = CalculateHeight();
			// Later tables are only moved when the height has actually changed.
			if (nh != oldHeight)
			{
				Height = nh;
				GUI.UpdateTablePositionsAfterNode(node);
			}

			try
			{
				extendButton.Height = CalculateHeight() - HiddenHeight();
			}
			catch { }
		}

		#region grid2_member handlers
		/// <summary>
		/// redirect cell changing/updating events to sub-methods for code readability and encapsulation
		/// </summary>
		/// <param name="sender">reference to this class</param>
		/// <param name="e">arguments passed to the cell changed event</param>
		protected void grid2_CellClick(object sender, DataGridViewCellEventArgs e)
		{
			try
			{
				if ((!e.RowIndex.Equals(updRow) || !e.ColumnIndex.Equals(updCol)) && !gridChanged)
					grid2_CellUpdate(updRow, updCol);
				else if (gridChanged)
					grid_CellUpdate(updRow, updCol);

				gridChanged = false;
				currentGrid = this.grid2;

				//mark for update in case user selects the same cell, we still need to update its text
				if (!entering && lastLoc.Equals(new Point(e.RowIndex, e.ColumnIndex)))
				{
					sgList2.Visible = false;
				}
				entering = false;
			}
			catch
			{
			}
		}

		/// <summary>
		/// handles function needed when a cell is selected/changed in DataGridView
		/// </summary>
		/// <param name="sender">reference to this class</param>
		/// <param name="e">arguments to access the DataGridView.CurrentCell object</param>
		protected virtual void grid2_CellEnter(object sender, DataGridViewCellEventArgs e)
		{
			//NOTE: the CellEnter event is passed the *actual*current cell, not the *new* one
			//take advantage of lastLoc field to update call events                        

			try
			{
				// if our currenttable is not this object, propagate an update event to indicate change
				if (GUI.CurrentTable == null)
				{
					GUI.CurrentTable = this;
					grid_OnGotFocus(sender, EventArgs.Empty);
				}
				else if (!ReferenceEquals(GUI.CurrentTable, this))
					GUI.CurrentTable.updateGrid(sender, EventArgs.Empty);
				
				gridChanged = !currentGrid.Equals(grid2);
				
				if (gridChanged)
				{
					sgList.Hide();
					currentGrid = grid2;
				}

				//short circuit in case its already active cell
				if (lastLoc.Equals(new Point(e.RowIndex, e.ColumnIndex)) && !gridChanged)
					return;

				if (grid2.Rows[e.RowIndex].Cells[e.ColumnIndex].GetType() == typeof(ExtendedDGVCell))
				{
					if (grid2.Rows[e.RowIndex].HeaderCell.Value == null) return;

					sgList2.Width = listBoxWidth;
					setListBox(grid2.Rows[e.RowIndex].HeaderCell.Value.ToString(), sgList2);
					entering = true;	//clears out the listbox first entering a cell that has a list
					List<object> sel = ((ExtendedDGVCell)grid2.Rows[e.RowIndex].Cells[e.ColumnIndex]).GetSelected();
					if (sel.Count > 0)
					{
						foreach (object o in sel)
							sgList2.SelectedItems.Add(o);
					}
					sgList2.Location = checkListPos(e, sgList2, (DataGridViewExt)sender);
					sgList2.Visible = true;
					sgList2.BringToFront();
				}
				else
				{
					sgList2.Hide();
				}
			}
			catch { }
			finally
			{
				lastLoc = new Point(e.RowIndex, e.ColumnIndex);
			}
		}

		/// <summary>
		/// redirect cell changing/updating events to sub-methods for code readability and encapsulation
		/// </summary>
		/// <param name="rowIndex">row of the cell to update</param>
		/// <param name="colIndex">column of the cell to update</param>
		protected virtual void grid2_CellUpdate(int rowIndex, int colIndex)
		{
			// Runs only after grid2_CellEndEdit has scheduled it. The flag is cleared in finally,
			// so each end-edit leads to at most one update.
			if (!isScheduledForUpdate) return;
			try
			{
				if (rowIndex < 0 || colIndex < 0 || rowIndex >= grid2.Rows.Count || colIndex >= grid2.Columns.Count)
					return;

				//we cannot call validatecell on executable gridextendedcell, because it may contain
				//multiple entries, but requires singleton entries from which util methods work off of
				if (grid2.Rows[rowIndex].Cells[colIndex].GetType() == typeof(ExtendedDGVCell))
				{
					((ExtendedDGVCell)grid2.Rows[rowIndex].Cells[colIndex]).SetSelected(
						sgListCopy2.SelectedItems, sgListCopy2.Items);
				}

				validateCell(rowIndex, colIndex, grid2);

				sgList2.SelectedItems.Clear();
			}
			catch
			{ }
			finally
			{
				isScheduledForUpdate = false;

				// Warnings and errors are rechecked even when the update returned early.
				string location = this.tableName + "::grid2_CellUpdate(" + rowIndex + ", " + colIndex + ")";
				GUI.MessageContainer.WarningsList.CheckForAnyWarnings(location);
				GUI.MessageContainer.ErrorsList.CheckForAnyErrors(location);
			}
		}

		/// <summary>
		/// does nothing for listbox. virtual updates to internal data occurs there. nothing for textboxes. 
		/// here, the listbox is copied, for use by grid2_CellUpdate, which validates it. 
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected virtual void grid2_CellEndEdit(object sender, DataGridViewCellEventArgs e)
		{
			try
			{
				currentGrid = grid2;

				//grid stuff is set, now back up the list box
				if (sgList2.Visible)
				{
					// The list is copied because finally hides sgList2, while grid2_CellUpdate
					// still needs its items and selection afterwards.
					isScheduledForUpdate = true;
					updRow = e.RowIndex;
					updCol = e.ColumnIndex;
					sgListCopy2.Items.Clear();
					sgListCopy2.SelectionMode = sgList2.SelectionMode;
					for (int i = 0; i < sgList2.Items.Count; i++)
						sgListCopy2.Items.Add(sgList2.Items[i]);

					sgListCopy2.SelectedItems.Clear();
					for (int i = 0; i < sgList2.SelectedItems.Count; i++)
						sgListCopy2.SelectedItems.Add(sgList2.SelectedItems[i]);
				}
					// the textboxes update automatically 
				else if (e.RowIndex >= 0 && e.ColumnIndex >= 0 &&
					e.RowIndex < grid2.RowCount && e.ColumnIndex < grid2.ColumnCount)
				{
					DataGridViewCell cell = grid2.Rows[e.RowIndex].Cells[e.ColumnIndex];

					//ignore if its not a valid cell
					if (cell.GetType() != typeof(ExtendedDGVCell))
						validateCell(e.RowIndex, e.ColumnIndex, grid2);
				}
			}
			catch
			{ }
			finally
			{
				lastLoc = new Point(e.RowIndex, e.ColumnIndex);
				//close if still open, and the lastselected cell has any unique changes
				sgList2.Visible = false;
			}
		}


		/// <summary>
		/// Scrolling commits the edit of the last cell before the list can drift from it.
		/// </summary>
		protected void grid2_Scroll(object sender, ScrollEventArgs e)
		{
			currentGrid = grid2;
			grid2_CellEndEdit(sender, new DataGridViewCellEventArgs(lastLoc.Y, lastLoc.X));
		}

		protected void grid2_ColumnWidthChanged(object sender, DataGridViewColumnEventArgs e)
		{
			checkHoriz();
		}

		protected void grid2_Resize(object sender, EventArgs e)
		{
			checkHoriz();
		}

		#endregion

		/// <summary>
		/// changes the cells, disable, and adds red labels for users to identify disabled tables
		/// </summary>
		public override void Disable()
		{
			// The labels are docked to the right inside each grid, and both grids are disabled.
			Label label = new Label();
			label.Text = "Your license does not support this feature.";
			label.TextAlign = ContentAlignment.MiddleCenter;
			label.Width = 75;
			label.Anchor = AnchorStyles.Left;
			label.Dock = DockStyle.Right;
			label.BorderStyle = BorderStyle.FixedSingle;
			label.BringToFront();

			Label label2 = new Label();
			label2.Text = "Your license does not support this feature.";
			label2.TextAlign = ContentAlignment.MiddleCenter;
			label2.Width = 75;
			label2.Anchor = AnchorStyles.Left;
			label2.Dock = DockStyle.Right;
			label2.BorderStyle = BorderStyle.FixedSingle;
			label2.BringToFront();

			label.BackColor = Color.LightPink;
			label2.BackColor = Color.LightPink;
			grid.Controls.Add(label);
			grid.Enabled = false;

			grid2.Controls.Add(label2);
			grid2.Enabled = false;
		}

		#region Abstract Methods

		/**
		 * <summary>Adds the datagridview columns for grid2</summary>
		 */
		protected virtual void addColumns2() { }

		/**
		 * <summary>Adds the datagridview rows for grid2</summary>
		 */
		protected virtual void addRows2() { }

		/**
		 * <summary>
		 * grid cell painting event handler
		 * used to update the graphical representation of the cell
		 * </summary>
		 * <param name="sender">reference to widget calling this method</param>
		 * <param name="e">DataGridViewCellPaintingEventArgs object to access cell info</param>
		 */
		protected virtual void grid2_CellPainting(object sender, DataGridViewCellPaintingEventArgs e) 
		{
			// Each paint widens this table until it matches the shared widest table.
			while (currLastColDisplayed < lastColumnDisplayed)
				extendButton_Click(new object(), new EventArgs());
		}

		/**
		 * <summary>Sets up the listbox to the correct state depending on the current cell
		 * the user is in</summary>
		 * 
		 * <param name="rowHeader">header of the row of the current cell</param>
		 * <param name="lb">listbox to set up</param>
		 */
		protected virtual void setListBox(string rowHeader, ListBoxExt lb) { }

		/**
		 * <summary>
		 * Gets a string version of the value found in grid2 at row, col
		 * </summary>
		 * <param name="row">the row of the cell you want to get the value of</param>
		 * <param name="col">the column of the cell you want to get the value of</param>
		 * <returns>the string version of any type of value found there, duration times are given in seconds</returns>
		 */
		public virtual string GetStoredValueAsString2(int row, int col, bool ver) { return ""; }
		/// <summary>
		/// true reads the stored value and false reads the backup value.
		/// </summary>
		public virtual string GetStoredValueAsString2(int row, int col) { return GetStoredValueAsString2(row, col, true); }
		public virtual string GetBackupValueAsString2(int row, int col) { return GetStoredValueAsString2(row, col, false); }

		public virtual bool CheckForChanges2(int row, int col)
		{
			bool res = false;
			try
			{
				string original = GetStoredValueAsString2(row, col), modified = GetBackupValueAsString2(row, col);
				// A cell counts as changed when the lengths differ, or when the text differs
				// without regard to case. Two empty values never count as a change.
				return modified.Length != original.Length || (modified.Length > 0 && !original.ToLower().Equals(modified.ToLower()));
			}
			catch
			{
				Console.WriteLine("  error: " + tableName + "[" + row + ", " + col + "]");
			}

			return res;
		}

		public override string FindChanges()
		{
			string res = "";

			for (int i = 0; i < grid.RowCount; i++)
			{
				for (int j = 0; j < grid.ColumnCount; j++)
				{
					if (CheckForChanges(i, j))
					{
						res += tableName + "[" + i + "," + j + "] : " + GetStoredValueAsString(i, j) +
							" -> " + GetBackupValueAsString(i, j) + "; ";
					}
				}
			}

			for (int i = 0; i < grid2.RowCount; i++)
			{
				for (int j = 0; j < grid2.ColumnCount; j++)
				{
					if (CheckForChanges2(i, j))
					{
						// The "2" after the table name marks grid2 entries in the change list.
						res += tableName + "2[" + i + "," + j + "] : " + GetStoredValueAsString2(i, j) +
							" -> " + GetBackupValueAsString2(i, j) + "; ";
					}
				}
			}

			return res;
		}
		#endregion
	}
}
