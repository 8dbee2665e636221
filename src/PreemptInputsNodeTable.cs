/*
 * Edits the settings of ten preempt inputs in a grid, with one column per input and one row per
 * setting. The values live in a VarsPreemptInput (vars), and the public array properties expose
 * it. readFromFile loads vars, gives unset detector numbers their defaults, fills the grid and
 * copies vars into bVars. Cell edits reach vars in two ways: validateCell stores typed values, and
 * grid_CellUpdate stores list-box picks. writeToFile reads every cell back into vars before
 * writing, and revert copies bVars over vars and redraws the grid. The Parse pairs convert between
 * the list-box labels and the stored integer codes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Diagnostics;
using System.Drawing;

namespace RenreTor
{
    // This is the control for the Preempt Inputs
    public class PreemptInputsNodeTable : DropDownNodeTable
    {
        /// <summary>
        /// Each property forwards to the same-named member of vars, so reads and writes act on the
        /// working values and never on the bVars snapshot.
        /// </summary>
        public int[] Presence { get { return vars.Presence; } set { vars.Presence = value; } }
        public int[] CheckIn { get { return vars.CheckIn; } set { vars.CheckIn = value; } }
        public int[] CheckOut { get { return vars.CheckOut; } set { vars.CheckOut = value; } }
        public int[] DetectorType { get { return vars.DetectorType; } set { vars.DetectorType = value; } }
        public int[] DelayCallTime { get { return vars.DelayCallTime; } set { vars.DelayCallTime = value; } }
        public int[] CheckOutLimitTime { get { return vars.CheckOutLimitTime; } set { vars.CheckOutLimitTime = value; } }
        public int[] LockedCall { get { return vars.LockedCall; } set { vars.LockedCall = value; } }
        public int[] Lateness { get { return vars.Lateness; } set { vars.Lateness = value; } }
        public bool[] CallingPoint { get { return vars.CallingPoint; } set { vars.CallingPoint = value; } }
        /// <summary>
        /// Getter only. It is the list of detector numbers counted as in use, which readFromFile
        /// rebuilds and the check-in case of validateCell consults to refuse duplicates.
        /// </summary>
        public List<int> DetectorNumbers { get { return vars.detNums; } }

        /// <summary>
        /// Holds the ten columns that addColumns creates; the loops bounded by 10 in readFromFile
        /// and writeToFile rely on this count.
        /// </summary>
        ExtendedDGVColumn[] phases = new ExtendedDGVColumn[10];
        VarsPreemptInput vars = new VarsPreemptInput();
        /// <summary>
        /// bVars is the snapshot from the last load or save, which revert() restores and
        /// GetStoredValueAsString reads when ver is false.
        /// </summary>
        VarsPreemptInput bVars = new VarsPreemptInput();


        /// <summary>
        /// Sets up the drop-down list, names and titles the grid, and subscribes the click and
        /// enter handlers that drive the list box. Columns are then sized to their cell contents,
        /// ignoring the header text.
        /// </summary>
        public PreemptInputsNodeTable(Panel p, RBCGUI mParent) : base(p, mParent)
        {
            setupListBox(p, sgList);

            gridLabel.Text = "Preempt Inputs";
            grid.Name = "preemptInputGrid";

            grid.TopLeftHeaderCell.Value = "Inputs";
            grid.CellClick += new DataGridViewCellEventHandler(grid_CellClick);
            grid.CellEnter += new DataGridViewCellEventHandler(grid_CellEnter);

            grid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCellsExceptHeader;
        }

        /// <summary>
        /// Fills sgList with the choices for the clicked row, and those three fixed label rows
        /// allow one pick. The labels must match the Parse string cases exactly, because
        /// grid_CellUpdate parses the picked text back into a code. Any other row gets a
        /// multi-select list of signal groups.
        /// </summary>
        protected override void setListBox(string rowHeader, int colIdx)
        {
            sgList.Items.Clear();
            sgList.SelectionMode = SelectionMode.One;
            switch (rowHeader)
            {
                case "Detector Type":
                    sgList.Width = 120;
                    sgList.Items.Add("Presence");
                    sgList.Items.Add("Checkin / Checkout");
                    break;
                case "Input Pri. Mode":
                    sgList.Width = 50;
                    sgList.Items.Add("All");
                    sgList.Items.Add("High");
                    sgList.Items.Add("Low");
                    break;
                case "Locked Call":
                    sgList.Width = 50;
                    sgList.Items.Add("Yes");
                    sgList.Items.Add("No");
                    break;
                default:
                    sgList.SelectionMode = SelectionMode.MultiExtended;
                    // Each of the 16 sgNums slots is shown as its number when positive, or as "D"
                    // plus its one-based slot when it is -1; zero and other negatives are skipped.
                    // For example, sgNums[2] == -1 shows "D3".
                    for (int i = 0; i < 16; i++)
                    {
                        if (sgNums[i] > 0)
                            sgList.Items.Add("" + sgNums[i]);
                        else if (sgNums[i] == -1)
                            sgList.Items.Add("D" + (i + 1));
                    }
                    break;
            }
        }

        /// <summary>
        /// Does nothing unless an update was scheduled. The finally block clears the flag, so each
        /// scheduled update runs at most once, even when the work below throws; any exception
        /// inside is caught and ignored.
        /// </summary>
        protected override void grid_CellUpdate(int rowIndex, int colIndex)
        {
            if (!isScheduledForUpdate)
                return;

            try
            {
                if (rowIndex >= 0 && colIndex >= 0 && rowIndex < grid.Rows.Count && colIndex < grid.Columns.Count)
                {
                    // Only ExtendedDGVCell cells take the list selection. Detector type and locked
                    // call keep the picked text itself, while other rows use SetSelected with the
                    // picked items.
                    if (grid.Rows[rowIndex].Cells[colIndex].GetType() == typeof(ExtendedDGVCell))
                    {
                        if (rowIndex == (int)PreemptInputRowNames.DetectorType || rowIndex == (int)PreemptInputRowNames.LockedCall)
                        {
                            ((ExtendedDGVCell)grid.Rows[rowIndex].Cells[colIndex]).
                            SetTextSelected(sgListCopy.SelectedItems, sgListCopy.Items);
                        }
                        else
                        {
                            ((ExtendedDGVCell)grid.Rows[rowIndex].Cells[colIndex]).
                            SetSelected(sgListCopy.SelectedItems, sgListCopy.Items);
                        }

                        string val = "";
                        // Only the two coded rows are stored into vars here. For instance, picking
                        // "No" on Locked Call for input 3 sets LockedCall[2] to 1.
                        switch (rowIndex)
                        {
                            case (int)PreemptInputRowNames.DetectorType:
                                getCell(rowIndex, colIndex, ref val);
                                DetectorType[colIndex] = ParseDetectorType(val);
                                break;
                            case (int)PreemptInputRowNames.LockedCall:
                                getCell(rowIndex, colIndex, ref val);
                                LockedCall[colIndex] = ParseLockedCall(val);
                                break;
                        }
                    }
                    // Empties the copy's selection so that the next scheduled update does not
                    // reuse the old picks.
                    sgListCopy.SelectedItems.Clear();
                }
            }
            catch
            {

            } //Most likely called outside the bounds of index
            finally
            {
                isScheduledForUpdate = false;
            }

        }

        /// <summary>
        /// clear runs first, so that the grid and both vars objects start from defaults before the
        /// reader fills vars.
        /// </summary>
        public override void readFromFile(Reader reader)
        {
            clear();
            vars.readFromFile(reader);

            // set the default detector numbers where none are assigned
            vars.detNums.Clear();
            for (int i = 0; i < 10; i++)
            {
                // For input i, a zero presence number becomes 401+i, a zero check-in 411+i and a
                // zero check-out 421+i. Input 1 thus gets 401/411/421, and input 10 gets
                // 410/420/430.
                if (Presence[i] == 0)
                    Presence[i] = 401 + i;
                if (CheckIn[i] == 0)
                    CheckIn[i] = 411 + i;
                if (CheckOut[i] == 0)
                    CheckOut[i] = 421 + i;
                // The numbers read are in use, as validateCell records typed ones.
                vars.detNums.AddRange(new int[] { Presence[i], CheckIn[i], CheckOut[i] });
            }
            fillGrid();
            // The snapshot is taken after the defaults are applied, so revert restores the
            // defaulted numbers rather than the zeros read from the file.
            bVars.Copy(vars);
        }

        /// <summary>Writes the stored input values into the grid, shown as grid_CellUpdate and validateCell show them.</summary>
        private void fillGrid()
        {
            // The cell writes are wrapped in Lock and UnLock, the same pairing that clear uses
            // around its grid writes.
            Lock();
            for (int c = 0; c < grid.Columns.Count; c++)
            {
                // As validateCell does for the type: presence shows row 1, check-in/check-out rows 2 and 3.
                bool checkInOut = DetectorType[c] == (int)PreemptInputDetectorTableTypes.CheckinCheckout;
                grid.Rows[(int)PreemptInputRowNames.DetectorType].Cells[c].Value = ParseDetectorType(DetectorType[c]);
                grid.Rows[(int)PreemptInputRowNames.Presence].Cells[c].Value = checkInOut ? "" : "" + Presence[c];
                grid.Rows[(int)PreemptInputRowNames.CheckIn].Cells[c].Value = checkInOut ? "" + CheckIn[c] : "";
                grid.Rows[(int)PreemptInputRowNames.CheckOut].Cells[c].Value = checkInOut ? "" + CheckOut[c] : "";
                grid.Rows[(int)PreemptInputRowNames.CallingPoint].Cells[c].Value = CallingPoint[c];
                // Lateness shows when a calling point is set or its value is nonzero. For example,
                // CallingPoint false with Lateness 0 gives a blank cell, while Lateness -30 shows
                // "-30".
                grid.Rows[(int)PreemptInputRowNames.Lateness].Cells[c].Value = (CallingPoint[c] || Lateness[c] != 0) ? "" + Lateness[c] : "";
                // Zero delay and zero check-out limit show as blank, which matches validateCell
                // writing "" for zero.
                grid.Rows[(int)PreemptInputRowNames.DelayCallTime].Cells[c].Value = (DelayCallTime[c] != 0) ? "" + DelayCallTime[c] : "";
                grid.Rows[(int)PreemptInputRowNames.CheckoutLimTime].Cells[c].Value = (CheckOutLimitTime[c] != 0) ? "" + CheckOutLimitTime[c] : "";
                grid.Rows[(int)PreemptInputRowNames.LockedCall].Cells[c].Value = ParseLockedCall(LockedCall[c]);
            }
            UnLock();
        }

        public override bool writeToFile(Writer writer)
        {
            bVars.Copy(vars);
            // EndEdit commits any cell still being edited, so its text is in the cell's Value
            // before the getCell reads below.
            grid.EndEdit();

            #region TypeCheck
            for (int c = 0; c < 10; c++)
            {
                string t = "";
                string l = "";
                // Every row of every column is read back into vars, including the presence,
                // check-out and lateness numbers that validateCell does not always store.
                getCell((int)PreemptInputRowNames.Presence, c, ref Presence[c]);
                getCell((int)PreemptInputRowNames.CheckIn, c, ref CheckIn[c]);
                getCell((int)PreemptInputRowNames.CheckOut, c, ref CheckOut[c]);
                getCell((int)PreemptInputRowNames.DetectorType, c, ref t);
                getCell((int)PreemptInputRowNames.DelayCallTime, c, ref DelayCallTime[c]);
                getCell((int)PreemptInputRowNames.CheckoutLimTime, c, ref CheckOutLimitTime[c]);
                getCell((int)PreemptInputRowNames.LockedCall, c, ref l);
                getCell((int)PreemptInputRowNames.Lateness, c, ref Lateness[c]);
                getCell((int)PreemptInputRowNames.CallingPoint, c, ref CallingPoint[c]);
                // Detector type and locked call are read as text and parsed. Text that is
                // unrecognised or blank parses to 0, which is stored as Presence and Yes.
                DetectorType[c] = ParseDetectorType(t);
                LockedCall[c] = ParseLockedCall(l);
            }
            #endregion

            vars.writeToFile(writer);
            // Copying again after the write makes a later revert return to the values just saved.
            bVars.Copy(vars);

            return true;
        }
        /// <summary>
        /// Writes vars as it stands, without reading the grid or updating bVars.
        /// </summary>
        public override bool writeDirectToFile(Writer writer)
        {
            vars.writeToFile(writer);
            return true;
        }

        /// <summary>
        /// Adds ten non-sortable columns headed "1" to "10" and named "Input1" to "Input10", each
        /// with a fixed width of 38, and counts each one in columnsDisplayed.
        /// </summary>
        protected override void addColumns()
        {
            for (int i = 0; i < 10; i++)
            {
                phases[i] = new ExtendedDGVColumn();

                phases[i].HeaderText = "" + (i + 1);
                phases[i].Name = "Input" + (i + 1);
                phases[i].SortMode = DataGridViewColumnSortMode.NotSortable;

                phases[i].Width = 38;
                phases[i].MinimumWidth = 38;
                phases[i].Resizable = DataGridViewTriState.False;
                columnsDisplayed++;
            }


            grid.Columns.AddRange(phases);
        }

        /// <summary>
        /// The row order must match PreemptInputRowNames, which writeToFile, clear and
        /// GetStoredValueAsString use, so moving a row means changing the enum too.
        /// </summary>
        protected override void addRows()
        {
            addTextRow("Detector Type", false); // Detector Type Assignment
            addTextRow("Presence", true); // Presence
            lockRow();
            addTextRow("Check In", true); // Checkin Detector Number
            addTextRow("Check Out", true); // Checkout Detector Number
            lockRow();
            // This row is added with addRow rather than addTextRow. clear sets check-box cells to
            // false, and validateCell and writeToFile read this row as a bool.
            addRow("Calling Point Detector", true);
            addTextRow("Lateness", true);
            lockRow();
            addTextRow("Delay Call Time", true); // Delay call time (seconds)
            addTextRow("CheckOut Lim. Time", true); // Maximum time allowed in bus bypass lane after exiting queue jumper lane (seconds)
            addTextRow("Locked Call", false); // Should the call be manually cleared Yes or No (once the queue jumper has exited the bus bypass lane)

            // Initial cell values: type Presence, blank check-in and check-out, the current
            // presence number, and locked call Yes.
            for (int c = 0; c < grid.Columns.Count; c++)
            {
                grid.Rows[(int)PreemptInputRowNames.DetectorType].Cells[c].Value = "Presence";
                grid.Rows[(int)PreemptInputRowNames.CheckIn].Cells[c].Value = "";
                grid.Rows[(int)PreemptInputRowNames.CheckOut].Cells[c].Value = "";
                grid.Rows[(int)PreemptInputRowNames.Presence].Cells[c].Value = "" + Presence[c];
                grid.Rows[(int)PreemptInputRowNames.LockedCall].Cells[c].Value = "Yes";
            }
        }

        /// <summary>
        /// The grid is reset only when the table is not locked. vars and bVars are cleared either
        /// way.
        /// </summary>
        public override void clear()
        {
            if (!locked)
            {
                Lock();
                clear(grid);
                for (int c = 0; c < grid.Columns.Count; c++)
                {
                    grid.Rows[(int)PreemptInputRowNames.DetectorType].Cells[c].Value = "Presence";
                    grid.Rows[(int)PreemptInputRowNames.CheckIn].Cells[c].Value = "";
                    grid.Rows[(int)PreemptInputRowNames.CheckOut].Cells[c].Value = "";
                    grid.Rows[(int)PreemptInputRowNames.Presence].Cells[c].Value = "" + Presence[c];
                    grid.Rows[(int)PreemptInputRowNames.LockedCall].Cells[c].Value = "Yes";
                }
                UnLock();
            }

            vars.clear();
            bVars.clear();
        }
        /// <summary>
        /// Blanks every row except the three detector-number rows: text and extended cells become
        /// "", check-box cells become false, and cells of other types keep their value. The default
        /// type, detector-number and locked-call values are then written again.
        /// </summary>
        public override void clear(DataGridViewExt g)
        {
            for (int r = 0; r < g.Rows.Count; r++)
            {
                if (r != (int)PreemptInputRowNames.Presence && r != (int)PreemptInputRowNames.CheckIn && r != (int)PreemptInputRowNames.CheckOut)
                {
                    for (int c = 0; c < g.Columns.Count; c++)
                    {
                        Type cellType = g.Rows[r].Cells[c].GetType();
                        if (cellType == typeof(DataGridViewTextBoxCell) ||
                            cellType == typeof(ExtendedDGVCell))
                            g.Rows[r].Cells[c].Value = "";
                        else if (cellType == typeof(DataGridViewCheckBoxCell))
                            g.Rows[r].Cells[c].Value = false;
                    }
                }
            }

            for (int c = 0; c < grid.Columns.Count; c++)
            {
                grid.Rows[(int)PreemptInputRowNames.DetectorType].Cells[c].Value = "Presence";
                grid.Rows[(int)PreemptInputRowNames.CheckIn].Cells[c].Value = "";
                grid.Rows[(int)PreemptInputRowNames.CheckOut].Cells[c].Value = "";
                grid.Rows[(int)PreemptInputRowNames.Presence].Cells[c].Value = Presence[c];
                grid.Rows[(int)PreemptInputRowNames.LockedCall].Cells[c].Value = "Yes";
            }
        }

        /// <summary>
        /// Copies the snapshot back over the working values and redraws every cell from them.
        /// </summary>
        public override void revert()
        {
            vars.Copy(bVars);
            fillGrid();
        }

        /// <summary>
        /// Stores the signal group in its slot and rebuilds sgList with the same rule as
        /// setListBox. For example, updateSG(4, -1) lists "D5". The list's selection mode is left
        /// unchanged.
        /// </summary>
        public override void updateSG(int index, int SG)
        {
            sgNums[index] = SG;
            sgList.Items.Clear();
            for (int i = 0; i < 16; i++)
            {
                if (sgNums[i] > 0)
                    sgList.Items.Add("" + sgNums[i]);
                else if (sgNums[i] == -1)
                    sgList.Items.Add("D" + (i + 1));
            }
        }


        #region Parsers
        /// <summary>
        /// The int-to-text direction returns "" for an unknown code, and the text-to-int direction
        /// returns 0 for unknown text. So code 7 shows as "", and that "" reads back as 0.
        /// </summary>
        public string ParseDetectorType(int i)
        {
            switch (i)
            {
                case 0: return "Presence";
                case 1: return "Checkin / Checkout";
                default: return "";
            }
        }
        public int ParseDetectorType(string i)
        {
            switch (i)
            {
                case "Presence": return 0;
                case "Checkin / Checkout": return 1;
                default: return 0;
            }
        }

        /// <summary>
        /// Code 0 is "Yes" and code 1 is "No", the reverse of a true/false reading.
        /// </summary>
        public string ParseLockedCall(int i)
        {
            switch (i)
            {
                case 0: return "Yes";
                case 1: return "No";
                default: return "";
            }
        }
        public int ParseLockedCall(string i)
        {
            switch (i)
            {
                case "Yes": return 0;
                case "No": return 1;
                default: return 0;
            }
        }

        /// <summary>
        /// Maps 0, 1 and 2 to "All", "High" and "Low", the same labels that setListBox offers for
        /// "Input Pri. Mode".
        /// </summary>
        public string ParseInputPriorityMode(int i)
        {
            switch (i)
            {
                case 0: return "All";
                case 1: return "High";
                case 2: return "Low";
                default: return "";
            }
        }
        public int ParseInputPriorityMode(string i)
        {
            switch (i)
            {
                case "All": return 0;
                case "High": return 1;
                case "Low": return 2;
                default: return 0;
            }
        }
        #endregion Parsers

        /// <summary>
        /// Indexes outside the grid are ignored. Each row case decides what to store in vars and
        /// what text setMultipleCells receives; the warning and error lists are then checked for
        /// this cell.
        /// </summary>
        protected override void validateCell(int rowIndex, int colIndex, DataGridViewExt gr)
        {
            if (rowIndex < 0 || rowIndex >= gr.Rows.Count || colIndex < 0 || colIndex >= gr.Columns.Count)
                return;

            string firstArg = "";
            switch (rowIndex) // Switch by row name
            {
                //DETECTOR TYPE
                case (int)PreemptInputRowNames.DetectorType:
                    getCell(rowIndex, colIndex, ref firstArg);
                    // Choosing Presence shows the stored presence number and blanks check-in and
                    // check-out, and choosing check-in/check-out does the reverse. The type code
                    // itself is stored by grid_CellUpdate or writeToFile, not here.
                    if (ParseDetectorType(firstArg) == (int)PreemptInputDetectorTableTypes.Presence)
                    {
                        grid.Rows[(int)PreemptInputRowNames.Presence].Cells[colIndex].Value = "" + Presence[colIndex];
                        grid.Rows[(int)PreemptInputRowNames.CheckIn].Cells[colIndex].Value = "";
                        grid.Rows[(int)PreemptInputRowNames.CheckOut].Cells[colIndex].Value = "";
                    }
                    if (ParseDetectorType(firstArg) == (int)PreemptInputDetectorTableTypes.CheckinCheckout)
                    {
                        grid.Rows[(int)PreemptInputRowNames.Presence].Cells[colIndex].Value = "";
                        grid.Rows[(int)PreemptInputRowNames.CheckIn].Cells[colIndex].Value = "" + CheckIn[colIndex];
                        grid.Rows[(int)PreemptInputRowNames.CheckOut].Cells[colIndex].Value = "" + CheckOut[colIndex];
                    }
                    setMultipleCells(rowIndex, colIndex, firstArg, gr);
                    break;
                //DET#
                case (int)PreemptInputRowNames.Presence:
                case (int)PreemptInputRowNames.CheckOut:
                    // Presence and check-out only pass the cell text on, so vars and detNums keep
                    // their old numbers until writeToFile reads the cells.
                    getCell(rowIndex, colIndex, ref firstArg);
                    setMultipleCells(rowIndex, colIndex, firstArg, gr);
                    break;

                    //DET#
                case (int)PreemptInputRowNames.CheckIn:
                    // The typed check-in is read as a double and passed through getIntValue with a
                    // limit of 65535. With CheckIn[0] = 411, typing 450 replaces 411 with 450 in
                    // detNums, while typing 401, which input 1's presence already holds, keeps
                    // 411. When the column's type is Presence, nothing is stored.
                    double tmpA = 0;
                    getCell(rowIndex, colIndex, ref tmpA);
                    int detNumA = getIntValue(tmpA, 65535);
                    getCell((int)PreemptInputRowNames.DetectorType, colIndex, ref firstArg);
                    if (ParseDetectorType(firstArg) == (int)PreemptInputDetectorTableTypes.CheckinCheckout)
                    {
                        // A number that is already in detNums is refused and the old check-in is
                        // kept, and shown again in the cell. Otherwise the old number in the list
                        // is swapped for the new one, so the list keeps no duplicates. The value is
                        // saved only when the column type is check-in/check-out.
                        if (vars.detNums.Contains(detNumA))
                            detNumA = CheckIn[colIndex];
                        else if (vars.detNums.Contains(CheckIn[colIndex]))
                        {
                            vars.detNums.Remove(CheckIn[colIndex]);
                            vars.detNums.Add(detNumA);
                        }
                        CheckIn[colIndex] = detNumA;
                        setMultipleCells(rowIndex, colIndex, "" + detNumA, gr);
                    }
                    break;
                case (int)PreemptInputRowNames.CallingPoint:
                    bool cBool = false;
                    getCell(rowIndex, colIndex, ref cBool);
                    CallingPoint[colIndex] = cBool;
                    // Clearing the calling point locks that column's lateness cell and setting it
                    // unlocks the cell, which keeps lateness editable only while a calling point
                    // exists.
                    if (!cBool)
                        lockCell((int)PreemptInputRowNames.Lateness, colIndex);
                    else
                        unLockCell((int)PreemptInputRowNames.Lateness, colIndex);
                    setMultipleCells(rowIndex, colIndex, gr.Rows[rowIndex].Cells[colIndex].Value, gr);
                    break;
                case (int)PreemptInputRowNames.Lateness:
                    double tmpC = 0;
                    // Lateness edits are stored only while the column's calling point is set, and
                    // otherwise leave Lateness unchanged.
                    if (CallingPoint[colIndex])
                    {
                        // getIntRange is given the bounds -600 to 600, and the stored value is the
                        // one shown back in the cell.
                        getCell(rowIndex, colIndex, ref tmpC); int LateVal = getIntRange(tmpC, -600, 600);

                        Lateness[colIndex] = LateVal;
                        string t = "" + LateVal;
                        setMultipleCells(rowIndex, colIndex, t, gr);
                    }
                    break;

                //SEC
                case (int)PreemptInputRowNames.DelayCallTime:
                case (int)PreemptInputRowNames.CheckoutLimTime:
                    //get the value
                    double tmpD = 0;
                    getCell(rowIndex, colIndex, ref tmpD);
                    // Both time rows go through getIntValue with a limit of 255. A result of zero
                    // leaves firstArg as "", so the cell shows blank while 0 is stored.
                    int numD = getIntValue(tmpD, 255); // sec
                    if (numD != 0)
                        firstArg = "" + numD;
                    switch (rowIndex)
                    {
                        case (int)PreemptInputRowNames.DelayCallTime: DelayCallTime[colIndex] = numD; break;
                        case (int)PreemptInputRowNames.CheckoutLimTime: CheckOutLimitTime[colIndex] = numD; break;
                    }
                    setMultipleCells(rowIndex, colIndex, firstArg, gr);
                    break;

                default:
                    // Rows without a case here, such as Locked Call, pass their raw cell value to
                    // setMultipleCells.
                    setMultipleCells(rowIndex, colIndex, gr.Rows[rowIndex].Cells[colIndex].Value, gr);
                    break;
            }

            // The location tag names the cell, for example "PreemptInputs::validateCell(5, 2)" for
            // row 5, column 2.
            string where = "PreemptInputs::validateCell(" + rowIndex + ", " + colIndex + ")";
            GUI.MessageContainer.WarningsList.CheckForAnyWarnings(where);
            GUI.MessageContainer.ErrorsList.CheckForAnyErrors(where);
        }

        /// <summary>
        /// Reads from vars when ver is true. Values come back as stored codes, not list labels, and
        /// a row outside the nine cases returns "".
        /// </summary>
        public override string GetStoredValueAsString(int row, int col, bool ver)
        {
            string val = "";
            VarsPreemptInput v = ver ? vars : bVars;
            switch (row)
            {
                case (int)PreemptInputRowNames.DetectorType: val = ConvertValToString(v.DetectorType[col]); break;
                case (int)PreemptInputRowNames.Presence: val = ConvertValToString(v.Presence[col]); break;
                case (int)PreemptInputRowNames.CheckIn: val = ConvertValToString(v.CheckIn[col]); break;
                case (int)PreemptInputRowNames.CheckOut: val = ConvertValToString(v.CheckOut[col]); break;
                case (int)PreemptInputRowNames.CallingPoint: val = ConvertValToString(v.CallingPoint[col]); break;
                case (int)PreemptInputRowNames.Lateness: val = ConvertValToString(v.Lateness[col]); break;
                case (int)PreemptInputRowNames.DelayCallTime: val = ConvertValToString(v.DelayCallTime[col]); break;
                case (int)PreemptInputRowNames.CheckoutLimTime: val = ConvertValToString(v.CheckOutLimitTime[col]); break;
                case (int)PreemptInputRowNames.LockedCall: val = ConvertValToString(v.LockedCall[col]); break;
            }
            return val;
        }
    }
}
