/*
 * Shows log entries in tabbed grids and writes a plain-text log file that keeps earlier sessions.
 * MessageLog.Add appends a LogItem and pushes a matching row to the top of its tab, so the newest
 * entry is first and a "Total" row stays at the bottom. updateGrid then refreshes the count in the
 * tab title and in that row, and rebuilds the grid when its size and the list disagree.
 * MessageList.Clear keeps copies of items above a level and empties both list and grid, and
 * MergeRetainedMessages must follow to put those copies back in time order. LogFileWriter starts
 * each file with a dated three-line header, appends one line per write, and MergeLogFile folds
 * earlier sessions in from a sibling file.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System;

namespace RenreTor {
    /// <summary>
    /// A tab page holding one three-column, read-only grid: a row number, a location and a message,
    /// with rows kept newest-first above a total row.
    /// </summary>
    public class MessageTab : TabPage {
        /// <summary>
        /// The grid is created with the tab and docked to fill it, so it scrolls on its own.
        /// </summary>
        protected DataGridViewExt grid = new DataGridViewExt();

        /// <summary>
        /// cellHeader styles the column headers, cellHeader2 styles the number cells and the total
        /// row, and the odd and even styles alternate the data row backgrounds.
        /// </summary>
        protected DataGridViewCellStyle cellHeader = new DataGridViewCellStyle();
        protected DataGridViewCellStyle cellEvenRow = new DataGridViewCellStyle();
        protected DataGridViewCellStyle cellOddRow = new DataGridViewCellStyle();
        protected DataGridViewCellStyle cellHeader2 = new DataGridViewCellStyle();

        /// <summary>
        /// Supplies the three lists that updateGrid reads; updateGrid uses it without a null check,
        /// so a tab expecting refreshes needs a non-null parent.
        /// </summary>
        protected MessageContainer mParent = null;

        public DataGridViewExt Grid {
            get { return grid; }
        }

        /// <summary>
        /// Returns null when the tab has no parent, instead of throwing.
        /// </summary>
        public WarningMsg Warnings {
            get {
                if (mParent == null) return null;
                return mParent.WarningsList;
            }
        }

        public ErrorMsg Errors {
            get {
                if (mParent == null) return null;
                return mParent.ErrorsList;
            }
        }

        public MessageLog Messages {
            get {
                if (mParent == null) return null;
                return mParent.MessageList;
            }
        }

        /// <summary>
        /// text becomes both the tab caption and the key updateGrid uses to pick a list, so it
        /// should be "Warnings", "Errors" or any other name, which selects the general message
        /// list.
        /// </summary>
        public MessageTab(MessageContainer parent, string text) :
            base() {
            mParent = parent;

            this.Name = "Tab" + text;
            this.Text = text;
            this.Controls.Add(grid);
            this.Resize += MessageTab_Resize;

            // No VScroll here: the grid scrolls itself, and under Mono a forced scroll bar on a page
            // whose only child is docked throws when the page is shown or hidden.

            grid.Location = new System.Drawing.Point(2, 0);
            // Docking fills the page, so the Location set just above has no lasting effect on the
            // layout.
            grid.Dock = System.Windows.Forms.DockStyle.Fill;
            grid.RowHeadersWidth = 40;
            grid.ScrollBars = System.Windows.Forms.ScrollBars.Both;

            cellHeader.BackColor = Color.FromArgb(215, 215, 220);
            cellHeader.ForeColor = System.Drawing.SystemColors.ControlText; // Mono draws no text without one
            cellHeader.Alignment = DataGridViewContentAlignment.MiddleCenter;
            cellHeader.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, 0);
            cellHeader.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            cellHeader.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            cellHeader.WrapMode = DataGridViewTriState.True;

            cellHeader2.BackColor = Color.FromArgb(245, 245, 255);
            cellHeader2.ForeColor = System.Drawing.SystemColors.ControlText;
            cellHeader2.Alignment = DataGridViewContentAlignment.MiddleLeft;
            cellHeader2.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, 0);
            cellHeader2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            cellHeader2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            cellHeader2.WrapMode = DataGridViewTriState.True;

            cellOddRow.BackColor = Color.FromArgb(245, 245, 255);
            cellOddRow.ForeColor = System.Drawing.SystemColors.ControlText;
            cellOddRow.Alignment = DataGridViewContentAlignment.MiddleLeft;
            cellOddRow.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            cellOddRow.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            cellOddRow.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            cellOddRow.WrapMode = DataGridViewTriState.True;

            cellEvenRow.BackColor = System.Drawing.SystemColors.Window;
            cellEvenRow.ForeColor = System.Drawing.SystemColors.ControlText;
            cellEvenRow.Alignment = DataGridViewContentAlignment.MiddleLeft;
            cellEvenRow.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            cellEvenRow.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            cellEvenRow.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            cellEvenRow.WrapMode = DataGridViewTriState.True;

            grid.RowHeadersVisible = false;
            grid.RowHeadersDefaultCellStyle = cellHeader;
            grid.ColumnHeadersDefaultCellStyle = cellHeader;
            grid.DefaultCellStyle = cellEvenRow;
            grid.AlternatingRowsDefaultCellStyle = cellOddRow;

            // With wrapping on in every style, only rows on screen grow to fit their wrapped text,
            // which keeps long logs cheap to display.
            grid.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.DisplayedCells;
            grid.ColumnWidthChanged += grid_ColumnWidthChanged;  // force the 3rd column to auto resize itself

            DataGridViewTextBoxColumn[] c = {
                new DataGridViewTextBoxColumn(),
                new DataGridViewTextBoxColumn(),
                new DataGridViewTextBoxColumn(),
            };
            c[0].HeaderText = "";
            c[1].HeaderText = "Location";
            c[2].HeaderText = "Message";

            // Column 2 starts with the space left after the first two columns and a 20-pixel
            // margin; the resize handlers keep recomputing it the same way.
            c[0].Width = 60;
            c[1].Width = 120;
            c[2].Width = Math.Max(c[2].MinimumWidth, grid.Width - (c[0].Width + c[1].Width + 20));

            for (int i = 0; i < 3; i++) {
                // The columns are named "message1" to "message3"; all three are sortable and
                // resizable but not editable.
                c[i].Name = "message" + (i + 1);
                c[i].SortMode = DataGridViewColumnSortMode.Automatic;
                c[i].Resizable = DataGridViewTriState.True;
                c[i].ReadOnly = true;
            }
            grid.Columns.AddRange(c);

            // The first call rebuilds fully, which adds the total row even when the list is empty.
            this.updateGrid(true);
        }

        /// <summary>
        /// Refreshes the grid from the list the tab caption selects. It rebuilds everything when
        /// asked to, or when grid rows minus one (the total row) differ from the list count;
        /// otherwise it only rewrites the count in the caption and in the last row.
        /// </summary>
        public void updateGrid(bool withClear) {
            LogItem li;
            string str = this.Text;

            // Strips the " (n)" suffix added on earlier calls; for "Warnings (3)" the '(' sits at
            // index 9, so Substring(0, 8) gives "Warnings". A '(' at index 0 is left in place.
            if (this.Text.IndexOf("(") > 0) {
                str = str.Substring(0, this.Text.IndexOf("(") - 1);
            }

            bool changed;
            switch (str) {
                case "Warnings":
                    // Example: a grid of 4 rows over a list of 3 items counts as unchanged, and
                    // only the count is refreshed.
                    changed = grid.Rows.Count - 1 != mParent.WarningsList.Data.Count;
                    break;
                case "Errors":
                    changed = grid.Rows.Count - 1 != mParent.ErrorsList.Data.Count;
                    break;
                default:
                    changed = grid.Rows.Count - 1 != mParent.MessageList.Data.Count;
                    break;
            }

            if (withClear || changed) {
                grid.Rows.Clear();

                // If rows survive Clear, the last one is relabelled as the total row in place;
                // otherwise add_row appends it. In both cases it comes before any entries.
                if (str.Equals("Warnings")) {
                    if ((grid.Rows.Count > 0) && (grid.Columns.Count >= 3)) {
                        grid.Rows[grid.Rows.Count - 1].Cells[1].Value = "Total Warnings:";
                        grid.Rows[grid.Rows.Count - 1].Cells[2].Value = "" + mParent.WarningsList.Data.Count;
                        grid.Rows[grid.Rows.Count - 1].DefaultCellStyle = cellHeader2;
                    }
                    else {
                        add_row("Total Warnings:", "" + mParent.WarningsList.Data.Count);
                    }

                    // Each item is pushed to the top, so after the loop the last list item is row
                    // 0 and the first is just above the total row. Null items are skipped but
                    // still counted in the total.
                    for (int i = 0; i < mParent.WarningsList.Data.Count; i++) {
                        li = mParent.WarningsList.Data[i];
                        if (li != null) {
                            push_row(li.LogLocation, li.LogMessage);
                        }
                    }
                    // The caption gets its count suffix back, which the next call strips again.
                    this.Text = "Warnings (" + mParent.WarningsList.Data.Count + ")";
                }
                else if (str.Equals("Errors")) {
                    if ((grid.Rows.Count > 0) && (grid.Columns.Count >= 3)) {
                        grid.Rows[grid.Rows.Count - 1].Cells[1].Value = "Total Errors:";
                        grid.Rows[grid.Rows.Count - 1].Cells[2].Value = "" + mParent.ErrorsList.Data.Count;
                        grid.Rows[grid.Rows.Count - 1].DefaultCellStyle = cellHeader2;
                    }
                    else {
                        add_row("Total Errors:", "" + mParent.ErrorsList.Data.Count);
                    }

                    for (int i = 0; i < mParent.ErrorsList.Data.Count; i++) {
                        li = mParent.ErrorsList.Data[i];
                        if (li != null) {
                            push_row(li.LogLocation, li.LogMessage);
                        }
                    }
                    this.Text = "Errors (" + mParent.ErrorsList.Data.Count + ")";
                }
                else {
                    if ((grid.Rows.Count > 0) && (grid.Columns.Count >= 3)) {
                        grid.Rows[grid.Rows.Count - 1].Cells[1].Value = "Total Messages:";
                        grid.Rows[grid.Rows.Count - 1].Cells[2].Value = "" + mParent.MessageList.Data.Count;
                        grid.Rows[grid.Rows.Count - 1].DefaultCellStyle = cellHeader2;
                    }
                    else {
                        add_row("Total Messages:", "" + mParent.MessageList.Data.Count);
                    }

                    for (int i = 0; i < mParent.MessageList.Data.Count; i++) {
                        li = mParent.MessageList.Data[i];
                        if (li != null)
                            push_row(li.LogLocation, li.LogMessage);
                    }
                    this.Text = "Messages (" + mParent.MessageList.Data.Count + ")";
                }
            }
            else {
                // The light path needs an existing row to hold the count, so an empty or narrower
                // grid is left untouched.
                if (grid.Rows.Count <= 0)
                    return;

                if (grid.Columns.Count < 3)
                    return;

                string tc;
                switch (str) {
                    case "Warnings":
                        tc = "" + mParent.WarningsList.Data.Count;
                        this.Text = "Warnings (" + tc + ")";
                        break;
                    case "Errors":
                        tc = "" + mParent.ErrorsList.Data.Count;
                        this.Text = "Errors (" + tc + ")";
                        break;
                    default:
                        tc = "" + mParent.MessageList.Data.Count;
                        this.Text = "Messages (" + tc + ")";
                        break;
                }

                // This is very strange, this is the last row because the add row doesn't occur until after the row info is set
                grid.Rows[grid.Rows.Count - 1].Cells[2].Value = tc;  //update count
            }
        }

        /// <summary>
        /// Inserts a blank row at the top. The number Count-1 goes to the row just above the last
        /// one, not to the new top row.
        /// </summary>
        public void push_row() {
            grid.Rows.Insert(0, 1);
            
            if (grid.Rows.Count <= 1)
                return;

            grid.Rows[grid.Rows.Count - 2].Cells[0].Value = "" + (grid.Rows.Count - 1);
            grid.Rows[grid.Rows.Count - 2].Cells[0].Style = cellHeader2;
        }
        /// <summary>
        /// Appends a blank row. The number Count-1 goes to row 0, so the top row's label tracks the
        /// grid size.
        /// </summary>
        public void add_row() {
            grid.Rows.Add(1);

            if (grid.Rows.Count <= 1)
                return;

            grid.Rows[0].Cells[0].Value = "" + (grid.Rows.Count - 1);
            grid.Rows[0].Cells[0].Style = cellHeader2;
        }        
        /// <summary>
        /// Inserts a message-only row at the top, leaving the location blank. It is numbered
        /// Count-1, so with 3 rows beforehand it reads "3".
        /// </summary>
        public void push_row(string msg) {
            grid.Rows.Insert(0, 1);
            if (grid.Rows.Count <= 1)
                return;

            if (grid.Rows[0].Cells.Count < 3)
                return;

            grid.Rows[0].Cells[0].Value = "" + (grid.Rows.Count - 1);
            grid.Rows[0].Cells[2].Value = msg;
            grid.Rows[0].Cells[0].Style = cellHeader2;
        }
        /// <summary>
        /// Appends a row, then writes the number and message into the row just above the last one.
        /// With a single row there is nothing above the last, so it stops after adding.
        /// </summary>
        public void add_row(string msg) {
            grid.Rows.Add(1);

            if (grid.Rows.Count <= 1)
                return;

            if (grid.Rows[grid.Rows.Count - 2].Cells.Count < 3)
                return;

            grid.Rows[grid.Rows.Count - 2].Cells[0].Value = "" + (grid.Rows.Count - 1);
            grid.Rows[grid.Rows.Count - 2].Cells[2].Value = msg;
            grid.Rows[grid.Rows.Count - 2].Cells[0].Style = cellHeader2;
        }
        /// <summary>
        /// Main way entries enter the grid: a new top row numbered Count-1, holding location and
        /// message, so numbers fall from the top down to 1 just above the last row.
        /// </summary>
        public void push_row(string loc, string msg) {
            grid.Rows.Insert(0, 1);
            if (grid.Rows.Count <= 1)
                return;

            if (grid.Rows[0].Cells.Count < 3)
                return;

            grid.Rows[0].Cells[0].Value = "" + (grid.Rows.Count - 1);
            grid.Rows[0].Cells[1].Value = loc;
            grid.Rows[0].Cells[2].Value = msg;
            grid.Rows[0].Cells[0].Style = cellHeader2;
        }
        /// <summary>
        /// Puts an entry at grid position pos and keeps the top-down numbering. Positions at or
        /// past the last row are handed to add_row, and negative positions to push_row.
        /// </summary>
        public void insert_row(string loc, string msg, int pos) {
            if (pos >= grid.Rows.Count - 1) {
                add_row(loc, msg);
                return;
            }
            if (pos < 0) { 
                push_row(loc, msg);
                return;
            }

            grid.Rows.Insert(pos, 1);
            if (grid.Rows.Count > pos) {
                if (grid.Rows[pos].Cells.Count >= 3) {
                    // Row i is numbered Count-(1+i). With 5 rows after the insert and pos 1, the
                    // new row gets 3, the loop below gives row 2 the number 2 and row 3 the number
                    // 1, and the last row is not renumbered.
                    grid.Rows[pos].Cells[0].Value = "" + (grid.Rows.Count - (1+pos));
                    grid.Rows[pos].Cells[1].Value = loc;
                    grid.Rows[pos].Cells[2].Value = msg;
                    grid.Rows[pos].Cells[0].Style = cellHeader2;

                    for (int i = pos + 1; i < grid.Rows.Count-1; i++) {
                        grid.Rows[i].Cells[0].Value = "" + (grid.Rows.Count - (1+i));
                    }

                }
            }
        }
        /// <summary>
        /// Appends a row and fills the one just above the last, numbered Count-1. Unlike the other
        /// add_row overloads, this one only stops early on an empty grid.
        /// </summary>
        public void add_row(string loc, string msg) {
            grid.Rows.Add(1);

            if (grid.Rows.Count <= 0)
                return;

            if (grid.Rows[grid.Rows.Count - 2].Cells.Count < 3)
                return;

            grid.Rows[grid.Rows.Count - 2].Cells[0].Value = "" + (grid.Rows.Count - 1);
            grid.Rows[grid.Rows.Count - 2].Cells[1].Value = loc;
            grid.Rows[grid.Rows.Count - 2].Cells[2].Value = msg;
            grid.Rows[grid.Rows.Count - 2].Cells[0].Style = cellHeader2;
        }

        /// <summary>
        /// Removes rows from the top until one is left, which stays as the total row.
        /// updateGrid(false) then resets its count and the caption; when the list was emptied
        /// first, both show 0.
        /// </summary>
        public void clear_rows() {
            while (grid.Rows.Count > 1) {
                grid.Rows.RemoveAt(0);
            }
            updateGrid(false);
        }

        /// <summary>
        /// Rewrites location and message of an existing row without changing its number. Rows out
        /// of range or narrower than three columns are ignored.
        /// </summary>
        public void update_row(int row, string newLoc, string newMsg) {
            if (row < 0 || grid.Rows.Count <= row)
                return;

            if (grid.Rows[row].Cells.Count < 3)
                return;

            grid.Rows[row].Cells[1].Value = newLoc;
            grid.Rows[row].Cells[2].Value = newMsg;
        }

        /// <summary>
        /// Keeps the message column filling the width. For a 600-pixel grid with columns of 60 and
        /// 120, it becomes 600 - (60 + 120 + 20) = 400, unless its minimum is larger.
        /// </summary>
        private void MessageTab_Resize(object sender, System.EventArgs e) {
            if (grid.Columns.Count < 3)
                return;

            // adjust the 3rd column to fill the entire current width, but never below its minimum
            grid.Columns[2].Width = Math.Max(grid.Columns[2].MinimumWidth, grid.Width - (grid.Columns[0].Width + grid.Columns[1].Width + 20));
        }

        /// <summary>
        /// Recomputes the third column the same way whenever any column width changes, including
        /// when the user drags the first two.
        /// </summary>
        private void grid_ColumnWidthChanged(object sender, DataGridViewColumnEventArgs e) {
            if (grid.Columns.Count < 3)
                return;

            // adjust the 3rd column to fill the entire current width, but never below its minimum
            grid.Columns[2].Width = Math.Max(grid.Columns[2].MinimumWidth, grid.Width - (grid.Columns[0].Width + grid.Columns[1].Width + 20));
        }
    }


    // does not need to be a message log object, just a standard list base that has a consistent functionality
    public class MessageList {
        /// <summary>
        /// Entries in the order the subclass adds them; MergeRetainedMessages inserts by
        /// TimeOccurred.
        /// </summary>
        protected List<LogItem> mList = new List<LogItem>();

        // messages to be retained after a Clear call with an Error State level
        protected List<LogItem> mRetained = new List<LogItem>();

        /// <summary>
        /// Can be null; the three accessors below return null in that case.
        /// </summary>
        protected MessageContainer mParent = null;

        /// <summary>
        /// Returns the live list, so callers that change it also change what updateGrid counts.
        /// </summary>
        public List<LogItem> Data{
            get { return mList;  }
        }

        public MessageContainer Parent {
            get { return mParent; }
        }

        public WarningMsg Warnings {
            get {
                if (mParent == null)
                    return null;
                return mParent.WarningsList;
            }
        }

        public ErrorMsg Errors {
            get {
                if (mParent == null)
                    return null;
                return mParent.ErrorsList;
            }
        }

        public MessageLog Messages {
            get {
                if (mParent == null)
                    return null;
                return mParent.MessageList;
            }
        }

        /// <summary>
        /// parent may be null; MessageLog.Add then stores items without touching any grid.
        /// </summary>
        public MessageList(MessageContainer parent) {
            mParent = parent;
        }

        // ClearLevel passed in is from a call to Clear, not our list containment purpose
        public virtual void Add(string logLoc, string msg, ClearLevel level) {            
        }

        // Clear all messages below the given level
        public virtual void Clear(ClearLevel level, MessageTab tab) {
            // collect a list of all the messages that should be retained
            mRetained.Clear();
            // Only items whose ClearLevel is strictly greater than level survive, and they are
            // kept as copies. An item at exactly level is dropped.
            foreach (var li in mList) {
                // Example: with level 1, an item at level 2 is kept and items at levels 0 and 1
                // are dropped.
                if (li.ClearLevel > level) {
                    mRetained.Add( new LogItem(li) );
                }                
            }

            // clear the list
            mList.Clear();

            // clear the display tables
            tab.clear_rows();
        }

        /// <summary>
        /// Retained items go before the first entry that is strictly later, or at the end when
        /// none is.
        /// </summary>
        public virtual void MergeRetainedMessages(MessageTab tab) {
            //loop through the retained items
            foreach (var li in mRetained) {        
                // find the insertion point
                for (int i = 0; i <= mList.Count; i++) {
                    // The comparison is strictly later, so an item with the same time as existing
                    // entries goes after them. An empty list takes it at index 0.
                    if (i == mList.Count || mList[i].TimeOccurred.CompareTo(li.TimeOccurred) > 0) {                        
                        // insert the new item
                        mList.Insert(i, li);
                        // Rows are pushed to the top, newest first, so list index i is grid row
                        // Count - (i + 1).
                        tab.insert_row(li.LogLocation, li.LogMessage, mList.Count - (i + 1));
                        // The break moves on to the next retained item, so each one is inserted
                        // once.
                        break;
                    }
                }
            }
            // Emptied here, and also at the start of Clear. Calling Clear twice before a merge
            // loses the first set of kept items.
            mRetained.Clear(); 
        }
    }



    /// <summary>
    /// The general message list: each Add updates both the stored list and the log tab.
    /// </summary>
    public class MessageLog : MessageList {
        public MessageLog(MessageContainer parent)
            : base(parent) {
        }

        /// <summary>
        /// Stores the entry, pushes it to the top of the log tab, then refreshes the count. Because
        /// list and grid each grew by one, updateGrid normally takes its light path.
        /// </summary>
        public override void Add(string logLoc, string msg, ClearLevel level) {
            mList.Add(new LogItem(logLoc, msg, level));

            if (mParent != null) {
                // Uses LogTab without a null check, so a parent needs its log tab before the first
                // Add.
                mParent.LogTab.push_row(logLoc, msg);
                mParent.LogTab.updateGrid(false);
            }
        }
    }

    /// <summary>
    /// Writes a header-stamped log file and appends one line per call, opening and closing the file
    /// each time so no handle stays open between writes.
    /// </summary>
    public class LogFileWriter {
        private string fName = "";
        /// <summary>
        /// Stored and exposed through DebugMode only; no write path reads it.
        /// </summary>
        private bool debug;

        public bool DebugMode {
            get { return debug; }
            set { debug = value; }
        }

        public string FileName {
            get { return fName; }
        }
        /// <summary>
        /// Tries fileName, then fileName_0 up to fileName_99, stopping at the first name whose
        /// header write does not throw. If all 101 attempts fail, fName stays at the last name
        /// tried.
        /// </summary>
        public LogFileWriter(string fileName)
        {
            int count = 0;            
            
            fName = fileName;
            while ( !InitLogFile(fName) && count < 100) {
                // file already exists, so we need to create a new log file name
                fName = fileName + "_" + count;
                count++;
            }
        }

        /// <summary>
        /// The prior log is the path formed by dropping fName's first character. Up to nSessions-1
        /// earlier sessions are appended from it after the current one, then the current file
        /// replaces the prior one and is deleted. Any exception ends the merge silently.
        /// </summary>
        public void MergeLogFile(int nSessions) {
            try {
                // if the prior log file exists copy it to this new log file, and add the new text into the prior log file
                if (File.Exists(fName.Substring(1))) {

                    // open this log file to continue writing into it
                    StreamWriter cHandle = new StreamWriter(fName, true);
                    if (null == cHandle) {
                        return;
                    }

                    // open up the last log file, to copy the information from it into this log file
                    StreamReader lHandle = new StreamReader(fName.Substring(1));
                    if (null == lHandle) {
                        cHandle.Close();
                        return;
                    }

                    // copy the log file entries until we reach the n previous sessions
                    String nextLine = null;
                    // With nSessions 3, at most two earlier blocks are copied; with 1 or less,
                    // none are, and the prior file is still overwritten with the current session
                    // only.
                    for (int i = 1; i < nSessions && CopyLogBlock(lHandle, cHandle, ref nextLine); i++) {
                    }

                    cHandle.Close();
                    lHandle.Close();
                }

                // always update the prior log file to be the existing log file
                File.Copy(this.fName, fName.Substring(1), true);
                // After this, fName no longer exists; the next append write creates it again
                // without a header.
                File.Delete(fName);
            }
            catch (System.Exception) {
                // ignore this error since we are only trying to merge logs, and not critical
            }
        }

        // copy a single log record to a new log, containing everything up to the next session marker
        // return false if the end of the log file is reached during the copying process
        // nextLine holds the next session's first marker line, read by the call before, for this call to start with
        private bool CopyLogBlock(StreamReader r, StreamWriter w, ref String nextLine) {
            // Copies one session: its first three lines, which are the header InitLogFile writes,
            // are written without being tested. The next line starting with eight dashes ends the
            // block.
            int skipCount = 0;

            String s;
            do {
                // A marker saved by the previous call is used before reading further, so it opens
                // this block and is written as its first line.
                s = nextLine ?? r.ReadLine();
                nextLine = null;
                if (null == s) {
                    if (r.EndOfStream) {
                        return false;
                    }
                    continue;
                }

                // skip the 3 line header record, if it is there
                if (skipCount < 3) {
                    // The header lines are still written below. Skipping the marker test here
                    // keeps a block's own opening dash line from ending it at once.
                    skipCount++;                    
                }
                else if (s.StartsWith("--------", StringComparison.OrdinalIgnoreCase) ) {
                    // beginning of previous session stamp, kept for the next call
                    nextLine = s;
                    // True means another session follows. The last session is copied too, but it
                    // ends with false, which stops the caller's loop.
                    return true;
                }
                
                w.WriteLine(s);
                
            } while (!r.EndOfStream);
            
            return false;
        }

        /// <summary>
        /// Overwrites the file with a three-line header stamped with the current date and time. It
        /// returns false only when creating or writing throws; an empty name returns true without
        /// writing anything.
        /// </summary>
        private bool InitLogFile(string fileName) {
            bool isInit = true;
            StreamWriter fw = null;

            if (fileName != "") {                
                try {
                    fw = new StreamWriter(fileName, false);
                    fw.WriteLine("-----------------------------------------------------------------");
                    fw.WriteLine("### ("+DateTime.Now.ToLongDateString() +" -- "+DateTime.Now.ToLongTimeString() +") ###");
                    fw.WriteLine("-----------------------------------------------------------------");
                    fw.Close();
                }
                catch (Exception) {
                    if (fw != null) {
                        fw.Close();
                    }
                    isInit = false;
                }
            }

            return isInit;
        }

        /// <summary>
        /// Appends one line such as "[ERROR]  : Main --&gt; disk" for level Error, location "Main"
        /// and message "disk". The double space comes from the tag's own trailing space. Failures
        /// to write are swallowed.
        /// </summary>
        public void WriteError(ErrorLevel errorLevel, string message, string location) {
            StreamWriter fw = null;

            string text = parseErrorLevel(errorLevel) + " : " + location + " --> "
                + message;

            try {
                fw = new StreamWriter(fName, true);
                fw.WriteLine(text);
                fw.Close();
            }
            catch (Exception) {
                // Disk is full, or can't get access to it
                if (fw != null) {
                    fw.Close();
                }
            }
        }

        public void WriteSuccess(ErrorLevel errorLevel, string message) {
            StreamWriter fw = null;

            // Any level other than Success is not written as given; a warning naming this method
            // is logged through WriteError instead.
            if (errorLevel != ErrorLevel.Success ) {
                WriteError(ErrorLevel.Warning, 
                    "Call Does not match Error Level, Log not Recorded", 
                    "LogFileWriter::WriteSuccess()");
                return;
            }
            
            // "[SUCCESS]" carries no trailing space, so this gives "[SUCCESS] done" for the
            // message "done".
            string text = parseErrorLevel(errorLevel) + " " + message;
            
            try {
                fw = new StreamWriter(fName, true);
                fw.WriteLine(text);
                fw.Close();
            }
            catch (Exception) {
                // Disk is full, or can't get access to it
                if (fw != null) {
                    fw.Close();
                }
            }
        }


        /// <summary>
        /// Maps each level to its bracketed tag; every tag except the success one ends in a space,
        /// and unlisted values give an empty string.
        /// </summary>
        public string parseErrorLevel(ErrorLevel er) {
            switch (er) {
                case ErrorLevel.Success:
                    return "[SUCCESS]";

                case ErrorLevel.Info:
                    return "[Info] ";

                case ErrorLevel.Warning:
                    return "[Warning] ";

                case ErrorLevel.Error:
                    return "[ERROR] ";

                case ErrorLevel.Critical:
                    return "[CRITICAL ERROR] ";

                case ErrorLevel.Fatal:
                    return "[FATAL ERROR] ";

                default:
                    return "";
            }
        }
    }
}
