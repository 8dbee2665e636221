/*
 * Lets a user edit settings for eight transit detectors in a grid, with one column per detector
 * and one row per setting, and moves those settings between the grid, vars and the file. Loading
 * clears everything, reads vars, gives unset detector numbers defaults, draws the grid with
 * fillGrid and then snapshots vars into bVars. validateCell handles typed cells and
 * grid_CellUpdate applies list selections, and each stores the parsed value straight into vars.
 * writeToFile reads most rows back from the grid before writing. Rows it does not read keep
 * whatever validateCell stored, and revert redraws the grid from the snapshot.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace RenreTor
{
    /// <summary>
    /// Grid editor for eight transit detector inputs, one column per detector; grid edits are
    /// copied into vars, and bVars keeps the last loaded or saved state that revert restores.
    /// </summary>
    public class TransitDetectorNodeTable : DropDownNodeTable
    {
        /// <summary>
        /// Every property below hands back or replaces the member of vars itself. Writing an
        /// element through one of them changes vars at once and leaves bVars alone. Call holds one
        /// bool[] per detector column, filled from the signal-group list that setListBox offers for
        /// the Call row.
        /// </summary>
        public List<bool[]> Call
        {
            set { vars.Call = value; }
            get { return vars.Call; }
        }
        /// <summary>
        /// One bool[8] per column, where slot j stands for input 301 + j, as GetPedValue and
        /// setPedValue map it.
        /// </summary>
        public List<bool[]> CallLRV
        {
            set { vars.CallLRV = value; }
            get { return vars.CallLRV; }
        }
        /// <summary>
        /// One bool[8] per column, where slot j stands for checkout detector j + 1, as GetOVLValue
        /// and setOVLValue map it.
        /// </summary>
        public List<bool[]> CheckOut
        {
            set { vars.CheckOut = value; }
            get { return vars.CheckOut; }
        }
        /// <summary>
        /// validateCell stores the result of getDoubleValue(typed, 25.5) here, and 0 is shown as an
        /// empty cell.
        /// </summary>
        public double[] DelayTime
        {
            set { vars.DelayTime = value; }
            get { return vars.DelayTime; }
        }
        public double[] ExtendTime
        {
            set { vars.ExtendTime = value; }
            get { return vars.ExtendTime; }
        }
        /// <summary>
        /// validateCell stores getIntValue(typed, 255) here; the same bound is used for the slack
        /// and adjust rows.
        /// </summary>
        public int[] TravelTime
        {
            set { vars.TravelTime = value; }
            get { return vars.TravelTime; }
        }
        public int[] TravelTimeSlack
        {
            set { vars.TravelTimeSlack = value; }
            get { return vars.TravelTimeSlack; }
        }
        /// <summary>
        /// validateCell stores getIntValue(typed, 65535) here.
        /// </summary>
        public int[] CheckoutLimit
        {
            set { vars.CheckoutLimit = value; }
            get { return vars.CheckoutLimit; }
        }
        /// <summary>
        /// 0 is shown as "Normal" and 1 as "StopBar"; ParseCheckoutMode converts in both
        /// directions.
        /// </summary>
        public int[] CheckoutMode
        {
            set { vars.CheckoutMode = value; }
            get { return vars.CheckoutMode; }
        }
        /// <summary>
        /// 0 means Presence and 1 means Checkin / Checkout. The value decides which number rows
        /// fillGrid and validateCell fill for the column.
        /// </summary>
        public int[] DetectorType
        {
            set { vars.DetectorType = value; }
            get { return vars.DetectorType; }
        }
        public int[] AdjustStep
        {
            set { vars.AdjustStep = value; }
            get { return vars.AdjustStep; }
        }
        public int[] AdjustMax
        {
            set { vars.AdjustMax = value; }
            get { return vars.AdjustMax; }
        }
        /// <summary>
        /// Kept in -600..600 by validateCell, and taken from the cell only while CallingPoint is
        /// set for that column.
        /// </summary>
        public int[] Lateness
        {
            set { vars.Lateness = value; }
            get { return vars.Lateness; }
        }
        /// <summary>
        /// A value of 0 read from the file becomes 301 + column index in readFromFile.
        /// </summary>
        public int[] PresenceNumber
        {
            set { vars.PresenceNumber = value; }
            get { return vars.PresenceNumber; }
        }
        /// <summary>
        /// A value of 0 read from the file becomes 311 + column index. validateCell lets the user
        /// change it, but only to a number not already in detNums.
        /// </summary>
        public int[] CheckinNumber
        {
            set { vars.CheckinNumber = value; }
            get { return vars.CheckinNumber; }
        }
        /// <summary>
        /// A value of 0 read from the file becomes 321 + column index.
        /// </summary>
        public int[] CheckoutNumber
        {
            set { vars.CheckoutNumber = value; }
            get { return vars.CheckoutNumber; }
        }
        public bool[] CallingPoint
        {
            set { vars.CallingPoint = value; }
            get { return vars.CallingPoint; }
        }
        /// <summary>
        /// The list readFromFile fills with three numbers per detector, 24 in all. validateCell
        /// checks it to turn away a check-in number that is already taken.
        /// </summary>
        public List<int> DetectorNumber { get { return vars.detNums; } }

        /// <summary>
        /// Holds the eight columns built in addColumns. Column index i is detector i + 1 and the
        /// index into every array above.
        /// </summary>
        private ExtendedDGVColumn[] phases = new ExtendedDGVColumn[8]; //store phase columns

        /// <summary>
        /// The live values that the grid edits and that writeToFile sends to the writer.
        /// </summary>
        public VarsTransitDetectors vars = new VarsTransitDetectors();
        /// <summary>
        /// Snapshot taken on load and write and restored by revert; GetStoredValueAsString reads it
        /// when ver is false.
        /// </summary>
        private VarsTransitDetectors bVars = new VarsTransitDetectors();

        public TransitDetectorNodeTable(Panel p, RBCGUI mParent)
            : base(p, mParent)
        {
            // sgList is the shared choice list; setListBox refills it for whichever row is being
            // edited.
            setupListBox(p, sgList);
            //initialize the header
            gridLabel.Text = "Transit Inputs";
            grid.Name = "priorityDetectorGrid";
            grid.TopLeftHeaderCell.Value = "Inputs";

            //add in any grid events:
            grid.CellClick += new DataGridViewCellEventHandler(grid_CellClick);
            grid.CellEnter += new DataGridViewCellEventHandler(grid_CellEnter);
            // Columns size to their cells but not below the 38-pixel MinimumWidth that addColumns
            // sets.
            grid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCellsExceptHeader;
        }
        /// <summary>
        /// Fills sgList with the choices for the row whose header is given; colIdx is not used.
        /// Mode and type are single choice. Checkout detectors offer 1..8 and transit calls offer
        /// 301..308. Any other row gets the signal groups in sgNums.
        /// </summary>
        protected override void setListBox(string rowHeader, int colIdx)
        {
            sgList.Items.Clear();
            // Reset on every call so a multi-select mode left from an earlier row does not carry
            // over to the single-choice rows.
            sgList.SelectionMode = SelectionMode.One;
            switch (rowHeader)
            {

                case "Detector Type":
                    {
                        sgList.Width = 120;
                        sgList.Items.Add("Presence");
                        sgList.Items.Add("Checkin / Checkout");
                        return;
                    }
                case "Check Out Mode":
                    {
                        sgList.Width = 80;
                        sgList.Items.Add("Normal");
                        sgList.Items.Add("StopBar");
                        return;
                    }
                // Checkout detector choices are shown as 1..8, which GetOVLValue maps back to
                // indexes 0..7.
                case "Checkout Detectors":
                    {
                        sgList.SelectionMode = SelectionMode.MultiExtended;
                        for (int i = 1; i <= 8; i++)
                        {
                            sgList.Items.Add(i + "");
                        }
                        return;
                    }
                case "Call Transit SGs":
                    {
                        sgList.SelectionMode = SelectionMode.MultiExtended;
                        for (int i = 1; i <= 8; i++)
                        {
                            sgList.Items.Add((300 + i) + "");
                        }
                        return;
                    }
                default:
                    {
                        sgList.SelectionMode = SelectionMode.MultiExtended;
                        // Positive entries are listed by number and entries of -1 as "D" plus
                        // position, so sgNums[2] == -1 shows as "D3". Zero and other negative
                        // entries are left out.
                        for (int i = 0; i < 16; i++)
                        {
                            if (sgNums[i] > 0)
                            {
                                sgList.Items.Add(sgNums[i] + "");
                            }
                            else if (sgNums[i] == -1)
                            {
                                sgList.Items.Add("D" + (i + 1));
                            }
                        }
                        break;
                    }
            }
            // Only the default case reaches this point, because every other case returns. Only the
            // signal-group list gets the sgNums map.
            sgList.CollectionMap = sgNums;
        }

        /// <summary>
        /// Copies the choices picked in sgListCopy into the cell and then into vars. Nothing
        /// happens unless isScheduledForUpdate is set.
        /// </summary>
        protected override void grid_CellUpdate(
            int rowIndex,
            int colIndex)
        {
            //update the cell if it is scheduled for update
            if (!isScheduledForUpdate)
            {
                return;
            }
            // Returns inside this try still run the finally block, so a scheduled update is used
            // up even when it fails or is out of range. The early return above leaves the flag
            // unchanged.
            try
            {
                if (rowIndex < 0 || colIndex < 0 || rowIndex >= grid.Rows.Count || colIndex >= grid.Columns.Count)
                {
                    return;
                }
                // The exact-type test means only ExtendedDGVCell itself is updated, not checkbox
                // or plain text cells.
                if (grid.Rows[rowIndex].Cells[colIndex].GetType() == typeof(ExtendedDGVCell))
                {
                    // Mode and type rows hold one text choice, so they use SetTextSelected. The
                    // other list rows keep a set of selections.
                    if (rowIndex == (int)TransDetectRowNames.TransDetectCOMode || rowIndex == (int)TransDetectRowNames.TransDetectType)
                    {
                        ((ExtendedDGVCell)grid.Rows[rowIndex].Cells[colIndex]).SetTextSelected(
                            sgListCopy.SelectedItems,
                            sgListCopy.Items);
                    }
                    else
                    {
                        ((ExtendedDGVCell)grid.Rows[rowIndex].Cells[colIndex]).SetSelected(
                            sgListCopy.SelectedItems,
                            sgListCopy.Items);
                    }
                    string str = "";
                    switch ((TransDetectRowNames)rowIndex)
                    {
                        case TransDetectRowNames.TransDetectCall:
                            {
                                Call[colIndex] = GetCellValue(rowIndex, colIndex, grid);
                                break;
                            }
                        case TransDetectRowNames.TransDetectCallLRV:
                            {
                                CallLRV[colIndex] = GetPedCellValue(rowIndex, colIndex, grid);
                                break;
                            }
                        case TransDetectRowNames.TransDetect:
                            {
                                // Read as writeToFile reads it: detectors 1..8, not overlap numbers.
                                CheckOut[colIndex] = GetOVLValue(rowIndex, colIndex + 1)[colIndex];
                                break;
                            }
                        case TransDetectRowNames.TransDetectCOMode:
                            {
                                getCell(rowIndex, colIndex, ref str);
                                // Unknown or empty text parses to 0, which is Normal.
                                CheckoutMode[colIndex] = ParseCheckoutMode(str);
                                break;
                            }
                        case TransDetectRowNames.TransDetectType:
                            {
                                getCell(rowIndex, colIndex, ref str);
                                // Unknown or empty text parses to 0, which is Presence.
                                DetectorType[colIndex] = ParseDetectorType(str);
                                break;
                            }
                    }
                }
                //make sure list has nothing in it left
                sgList.SelectedItems.Clear();
            }//end try
            catch
            {
                return;
            }
            finally
            {
                isScheduledForUpdate = false;
            }
        }
        public override void readFromFile(Reader reader)
        {
            // clear empties vars and bVars before the read, so nothing from the previous
            // configuration is left behind.
            clear();
            vars.readFromFile(reader);
            vars.detNums.Clear();
            // For detector 3 (i = 2), zero numbers become 303, 313 and 323. All three numbers of
            // every detector are then recorded as taken, whatever the detector type.
            for (int i = 0; i < 8; i++)
            {
                if (PresenceNumber[i] == 0)
                {
                    PresenceNumber[i] = 301 + i;
                }
                if (CheckinNumber[i] == 0)
                {
                    CheckinNumber[i] = 311 + i;
                }
                if (CheckoutNumber[i] == 0)
                {
                    CheckoutNumber[i] = 321 + i;
                }
                // The numbers read are in use, as validateCell records typed ones.
                vars.detNums.AddRange(new int[] { PresenceNumber[i], CheckinNumber[i], CheckoutNumber[i] });
            }
            fillGrid();
            // Taken after fillGrid, so revert and GetStoredValueAsString(false) see exactly what
            // was loaded.
            bVars.Copy(vars);
        }

        /// <summary>
        /// Writes every cell from vars, the inverse of what writeToFile reads back from the grid.
        /// </summary>
        private void fillGrid()
        {
            Lock();
            // The three list rows are turned into comma-separated text. setPedValue and
            // setOVLValue also append their choices to sgList.
            setValue((int)TransDetectRowNames.TransDetectCall, Call, 8);
            setPedValue((int)TransDetectRowNames.TransDetectCallLRV, CallLRV, 8);
            setOVLValue((int)TransDetectRowNames.TransDetect, CheckOut, 8);
            for (int i = 0; i < 8; i++)
            {
                // The number rows are shown as validateCell shows them: 0 as an empty cell.
                grid.Rows[(int)TransDetectRowNames.TransDetectDelay].Cells[i].Value = (DelayTime[i] != 0) ? DelayTime[i] + "" : "";
                grid.Rows[(int)TransDetectRowNames.TransDetectExtend].Cells[i].Value = (ExtendTime[i] != 0) ? ExtendTime[i] + "" : "";
                grid.Rows[(int)TransDetectRowNames.TransDetectTravel].Cells[i].Value = (TravelTime[i] != 0) ? TravelTime[i] + "" : "";
                grid.Rows[(int)TransDetectRowNames.TransDetectSlack].Cells[i].Value = (TravelTimeSlack[i] != 0) ? TravelTimeSlack[i] + "" : "";
                grid.Rows[(int)TransDetectRowNames.TransDetectAdStep].Cells[i].Value = (AdjustStep[i] != 0) ? AdjustStep[i] + "" : "";
                grid.Rows[(int)TransDetectRowNames.TransDetectAdMax].Cells[i].Value = (AdjustMax[i] != 0) ? AdjustMax[i] + "" : "";
                // This row was added with addRow rather than addTextRow and holds a bool, not
                // text.
                grid.Rows[(int)TransDetectRowNames.TransDetectCallingPoint].Cells[i].Value = CallingPoint[i];
                // Lateness shows 0 as "0" once the calling point is on, as validateCell does.
                grid.Rows[(int)TransDetectRowNames.TransDetectLateness].Cells[i].Value = (CallingPoint[i] || Lateness[i] != 0) ? Lateness[i] + "" : "";
                grid.Rows[(int)TransDetectRowNames.TransDetectCOLimit].Cells[i].Value = (CheckoutLimit[i] != 0) ? CheckoutLimit[i] + "" : "";
                // A stored mode or type other than 0 or 1 is shown as an empty cell.
                grid.Rows[(int)TransDetectRowNames.TransDetectCOMode].Cells[i].Value = ParseCheckoutMode(CheckoutMode[i]);
                grid.Rows[(int)TransDetectRowNames.TransDetectType].Cells[i].Value = ParseDetectorType(DetectorType[i]);
                // The number rows follow the type as validateCell sets them; writeToFile does not
                // read them back.
                if (DetectorType[i] == 0)
                {
                    grid.Rows[(int)TransDetectRowNames.TransDetectPresence].Cells[i].Value = PresenceNumber[i] + "";
                    grid.Rows[(int)TransDetectRowNames.TransDetectCheckin].Cells[i].Value = "";
                    grid.Rows[(int)TransDetectRowNames.TransDetectCheckout].Cells[i].Value = "";
                }
                else
                {
                    grid.Rows[(int)TransDetectRowNames.TransDetectPresence].Cells[i].Value = "";
                    grid.Rows[(int)TransDetectRowNames.TransDetectCheckin].Cells[i].Value = CheckinNumber[i] + "";
                    grid.Rows[(int)TransDetectRowNames.TransDetectCheckout].Cells[i].Value = CheckoutNumber[i] + "";
                }
            }
            UnLock();
        }

        public override bool writeToFile(Writer writer)
        {
            // vars is snapshotted before the grid is read, and again after writing, so bVars ends
            // up equal to what was written.
            bVars.Copy(vars);
            // Commits any cell still being edited so the getCell calls below see its text.
            grid.EndEdit();
            for (int i = 0; i < 8; i++)
            {
                string cell = "";
                string mode = "";
                // Row indexes follow TransDetectRowNames. If the order in addRows changes, the
                // enum must change with it.
                getCell((int)TransDetectRowNames.TransDetectType, i, ref cell);
                getCell((int)TransDetectRowNames.TransDetectCOMode, i, ref mode);
                // The ref arguments point into the arrays of vars, so getCell writes the numbers
                // straight into the values that get saved.
                getCell((int)TransDetectRowNames.TransDetectDelay, i, ref DelayTime[i]);
                getCell((int)TransDetectRowNames.TransDetectExtend, i, ref ExtendTime[i]);
                getCell((int)TransDetectRowNames.TransDetectTravel, i, ref TravelTime[i]);
                getCell((int)TransDetectRowNames.TransDetectSlack, i, ref TravelTimeSlack[i]);
                getCell((int)TransDetectRowNames.TransDetectAdStep, i, ref AdjustStep[i]);
                getCell((int)TransDetectRowNames.TransDetectAdMax, i, ref AdjustMax[i]);
                getCell((int)TransDetectRowNames.TransDetectLateness, i, ref Lateness[i]);
                getCell((int)TransDetectRowNames.TransDetectCOLimit, i, ref CheckoutLimit[i]);
                getCell((int)TransDetectRowNames.TransDetectCallingPoint, i, ref CallingPoint[i]);
                // An empty or unknown type cell is saved as 0 (Presence), and an empty mode cell
                // as 0 (Normal).
                DetectorType[i] = ParseDetectorType(cell);
                CheckoutMode[i] = ParseCheckoutMode(mode);
            }
            // The three list rows are rebuilt for all eight columns from the cell selections,
            // replacing the lists in vars.
            Call = GetValue((int)TransDetectRowNames.TransDetectCall, 8);
            CallLRV = GetPedValue((int)TransDetectRowNames.TransDetectCallLRV, 8);
            CheckOut = GetOVLValue((int)TransDetectRowNames.TransDetect, 8);
            vars.writeToFile(writer);
            bVars.Copy(vars);
            return true;
        }
        /// <summary>
        /// Writes vars as they stand. It does not read the grid and does not refresh bVars.
        /// </summary>
        public override bool writeDirectToFile(Writer writer)
        {
            vars.writeToFile(writer);
            return true;
        }
        protected override void addColumns()
        {
            // Columns are headed 1..8 and named Detector1..Detector8; column i belongs to detector
            // i + 1.
            for (int i = 0; i < 8; i++)
            {
                phases[i] = new ExtendedDGVColumn();
                phases[i].HeaderText = (i + 1) + "";
                phases[i].Name = "Detector" + (i + 1);
                phases[i].SortMode = DataGridViewColumnSortMode.NotSortable;
                phases[i].Width = 38;
                phases[i].MinimumWidth = 38;
                phases[i].Resizable = DataGridViewTriState.False;
                columnsDisplayed++;
            }
            grid.Columns.AddRange(phases);
        }
        protected override void addRows()
        {
            // Rows are added in the order TransDetectRowNames expects. The rows passed false are
            // the ones setListBox offers lists for, and Calling Pt. Detector is the only checkbox
            // row.
            addTextRow("Call", false);
            addTextRow("Call Transit SGs", false);
            addTextRow("Checkout Detectors", false);
            addTextRow("Delay Time", true);
            addTextRow("Extend Time", true);
            addTextRow("Travel Time", true);
            addTextRow("Travel Time Slack", true);
            addTextRow("Adjust Step", true);
            addTextRow("Adjust Max", true);
            addRow("Calling Pt. Detector", true);
            addTextRow("Lateness", true);
            // lockRow is called after the Lateness, Presence and Check Out rows; validateCell
            // later locks or unlocks Lateness cell by cell as the calling point changes.
            lockRow();
            addTextRow("Check Out Limit", true);
            addTextRow("Check Out Mode", false);
            addTextRow("Detector Type", false);
            addTextRow("Presence", true);
            lockRow();
            addTextRow("Check In", true);
            addTextRow("Check Out", true);
            lockRow();
            // Each column starts as Checkin / Checkout and shows the check-in and check-out
            // numbers vars holds at this point. This relies on those arrays having at least one
            // entry per column.
            for (int i = 0; i < grid.Columns.Count; i++)
            {
                grid.Rows[(int)TransDetectRowNames.TransDetectType].Cells[i].Value = "Checkin / Checkout";
                grid.Rows[(int)TransDetectRowNames.TransDetectCheckin].Cells[i].Value = CheckinNumber[i];
                grid.Rows[(int)TransDetectRowNames.TransDetectCheckout].Cells[i].Value = CheckoutNumber[i];
            }
        }
        public override void clear()
        {
            // When the table is already locked the grid is left as it is, but vars and bVars below
            // are still cleared.
            if (!locked)
            {
                Lock();
                clear(grid);
                // The numbers shown are read from vars before vars.clear runs below.
                for (int i = 0; i < grid.Columns.Count; i++)
                {
                    grid.Rows[(int)TransDetectRowNames.TransDetectType].Cells[i].Value = "Checkin / Checkout";
                    grid.Rows[(int)TransDetectRowNames.TransDetectCheckin].Cells[i].Value = CheckinNumber[i];
                    grid.Rows[(int)TransDetectRowNames.TransDetectCheckout].Cells[i].Value = CheckoutNumber[i];
                    grid.Rows[(int)TransDetectRowNames.TransDetectPresence].Cells[i].Value = "";
                }
                UnLock();
            }

            vars.clear();
            bVars.clear();
        }
        /// <summary>
        /// The exact-type tests blank text and ExtendedDGVCell cells and uncheck checkboxes, so a
        /// subclass of those cell types keeps its value. The three detector-number rows are skipped
        /// here and reset afterwards.
        /// </summary>
        public override void clear(DataGridViewExt g)
        {
            for (int r = 0; r < g.Rows.Count; r++)
            {
                if (r != (int)TransDetectRowNames.TransDetectPresence && r != (int)TransDetectRowNames.TransDetectCheckin && r != (int)TransDetectRowNames.TransDetectCheckout)
                {
                    for (int c = 0; c < g.Columns.Count; c++)
                    {
                        Type mType = g.Rows[r].Cells[c].GetType();
                        if (mType == typeof(DataGridViewTextBoxCell) || mType == typeof(ExtendedDGVCell))
                        {
                            g.Rows[r].Cells[c].Value = "";
                        }
                        else if (mType == typeof(DataGridViewCheckBoxCell))
                        {
                            g.Rows[r].Cells[c].Value = false;
                        }
                    }
                }
            }
            // This reset always writes to grid, whichever grid was passed in as g.
            for (int i = 0; i < grid.Columns.Count; i++)
            {
                grid.Rows[(int)TransDetectRowNames.TransDetectType].Cells[i].Value = "Checkin / Checkout";
                grid.Rows[(int)TransDetectRowNames.TransDetectCheckin].Cells[i].Value = CheckinNumber[i];
                grid.Rows[(int)TransDetectRowNames.TransDetectCheckout].Cells[i].Value = CheckoutNumber[i];
                grid.Rows[(int)TransDetectRowNames.TransDetectPresence].Cells[i].Value = "";
            }
        }
        /// <summary>
        /// Restores the values from the last load, write or clear and shows them in the grid, which
        /// writeToFile reads back.
        /// </summary>
        public override void revert()
        {
            // The snapshot is copied into vars before fillGrid draws it. The grid then matches
            // what writeToFile would read back.
            vars.Copy(bVars);
            fillGrid();
        }
        public override void updateSG(int index, int SG)
        {
            // The old number is kept so each Call cell can swap an old selection of tSG for the
            // new SG at position index.
            int tSG = sgNums[index];
            sgNums[index] = SG;
            // Emptied so the next setListBox rebuilds it from the updated sgNums.
            sgList.Items.Clear();
            // Only the Call row is told, because it is the one row whose list comes from sgNums.
            for (int i = 0; i < grid.Columns.Count; i++)
            {
                ((ExtendedDGVCell)grid.Rows[(int)TransDetectRowNames.TransDetectCall].Cells[i]).validate(tSG, SG, index);
            }
        }
        /// <summary>
        /// Any value other than 0 or 1 yields "", and the string overload turns that back into 0,
        /// so 5 round-trips to Presence.
        /// </summary>
        public string ParseDetectorType(int i)
        {
            switch (i)
            {
                case 0:
                    return "Presence";
                case 1:
                    return "Checkin / Checkout";
                default:
                    return "";
            }
        }
        /// <summary>
        /// Unknown or empty text gives 0 (Presence), the same result as "Presence".
        /// </summary>
        public int ParseDetectorType(string i)
        {
            switch (i)
            {
                case "Presence":
                    return 0;
                case "Checkin / Checkout":
                    return 1;
                default:
                    return 0;
            }
        }
        public string ParseCheckoutMode(int i)
        {
            switch (i)
            {
                case 0:
                    return "Normal";
                case 1:
                    return "StopBar";
                default:
                    return "";
            }
        }
        /// <summary>
        /// Unknown or empty text gives 0 (Normal), the same result as "Normal".
        /// </summary>
        public int ParseCheckoutMode(string i)
        {
            switch (i)
            {
                case "Normal":
                    return 0;
                case "StopBar":
                    return 1;
                default:
                    return 0;
            }
        }
        /// <summary>
        /// Parses the edited cell, stores the value in vars and shows the normalized text.
        /// Out-of-range positions are ignored. Every other path re-runs the warning and error
        /// checks at the end.
        /// </summary>
        protected override void validateCell(
             int rowIndex,
             int colIndex,
             DataGridViewExt gr)
        {
            //validate the cell changed
            if (rowIndex < 0 || rowIndex >= gr.Rows.Count || colIndex < 0 || colIndex >= gr.Columns.Count)
            {
                return;
            }
            string val = "";
            switch (rowIndex)
            {
                case (int)TransDetectRowNames.TransDetectDelay: //real
                case (int)TransDetectRowNames.TransDetectExtend: //real
                    {
                        double dVal = 0.0;
                        getCell(rowIndex, colIndex, ref dVal);
                        double dbl = getDoubleValue(dVal, 25.5);
                        // A value of 0 leaves val as "", so zero shows as an empty cell, matching
                        // fillGrid.
                        if (dbl != 0) //populate empty cells
                        {
                            val = dbl + "";
                        }
                        switch (rowIndex)
                        {
                            case (int)TransDetectRowNames.TransDetectDelay:
                                DelayTime[colIndex] = dbl;
                                break;
                            case (int)TransDetectRowNames.TransDetectExtend:
                                ExtendTime[colIndex] = dbl;
                                break;

                        }
                        setMultipleCells(rowIndex, colIndex, val, gr);
                        break;
                    }
                case (int)TransDetectRowNames.TransDetectTravel: //integer
                case (int)TransDetectRowNames.TransDetectSlack:
                case (int)TransDetectRowNames.TransDetectAdStep:
                case (int)TransDetectRowNames.TransDetectAdMax:
                    {
                        double dVal = 0.0;
                        getCell(rowIndex, colIndex, ref dVal);
                        // As with the real rows, 0 is shown as an empty cell and the integer is
                        // stored in the matching array.
                        int iVal = getIntValue(dVal, 255);
                        if (iVal != 0) //populate empty cells
                        {
                            val = iVal + "";
                        }
                        switch (rowIndex)
                        {
                            case (int)TransDetectRowNames.TransDetectTravel:
                                TravelTime[colIndex] = iVal;
                                break;
                            case (int)TransDetectRowNames.TransDetectSlack:
                                TravelTimeSlack[colIndex] = iVal;
                                break;
                            case (int)TransDetectRowNames.TransDetectAdStep:
                                AdjustStep[colIndex] = iVal;
                                break;
                            case (int)TransDetectRowNames.TransDetectAdMax:
                                AdjustMax[colIndex] = iVal;
                                break;

                        }
                        setMultipleCells(rowIndex, colIndex, val, gr);
                        break;
                    }
                case (int)TransDetectRowNames.TransDetectCallingPoint: //boolean
                    {
                        // The checkbox value controls whether the Lateness cell in the same column
                        // can be edited.
                        bool boolVal = false;
                        getCell(rowIndex, colIndex, ref boolVal);
                        CallingPoint[colIndex] = boolVal;
                        if (!boolVal)
                        {
                            lockCell((int)TransDetectRowNames.TransDetectLateness, colIndex);
                        }
                        else
                        {
                            unLockCell((int)TransDetectRowNames.TransDetectLateness, colIndex);
                        }
                        setMultipleCells(rowIndex, colIndex, gr.Rows[rowIndex].Cells[colIndex].Value, gr);
                        break;
                    }
                case (int)TransDetectRowNames.TransDetectLateness: //integer -600 - 600
                    {
                        double dVal = 0.0;
                        // With no calling point, the cell is neither parsed nor copied, and
                        // Lateness keeps its stored value.
                        if (!CallingPoint[colIndex])
                        {
                            val = Lateness[colIndex] + "";
                        }
                        else
                        {
                            getCell(rowIndex, colIndex, ref dVal);
                            // Values are kept in -600..600, and unlike the other number rows, 0 is
                            // shown as "0".
                            int iVal = getIntRange(dVal, -600, 600);
                            Lateness[colIndex] = iVal;
                            val = iVal + "";
                            setMultipleCells(rowIndex, colIndex, val, gr);
                        }

                        break;
                    }
                case (int)TransDetectRowNames.TransDetectCOLimit: //integer
                    {
                        double dVal = 0.0;
                        getCell(rowIndex, colIndex, ref dVal);
                        int iVal = getIntValue(dVal, 65535);
                        if (iVal != 0) //populate empty cells
                        {
                            val = iVal + "";
                        }
                        CheckoutLimit[colIndex] = iVal;
                        setMultipleCells(rowIndex, colIndex, val, gr);
                        break;
                    }
                // Switches which number rows are filled for the column. Presence shows
                // PresenceNumber; Checkin / Checkout shows the check-in and check-out numbers. The
                // number rows remember their values while hidden.
                case (int)TransDetectRowNames.TransDetectType://set the text to int such that everything is consistent
                    {
                        string strVal = "";
                        getCell(rowIndex, colIndex, ref strVal);
                        // An empty type cell stores 0 (Presence) without changing the number rows
                        // or the other cells.
                        if (strVal == "")
                        {
                            DetectorType[colIndex] = ParseDetectorType(strVal);
                        }
                        else
                        {
                            getCell(rowIndex, colIndex, ref val);
                            if (ParseDetectorType(val) == 0)
                            {
                                grid.Rows[(int)TransDetectRowNames.TransDetectPresence].Cells[colIndex].Value = PresenceNumber[colIndex] + "";
                                grid.Rows[(int)TransDetectRowNames.TransDetectCheckin].Cells[colIndex].Value = "";
                                grid.Rows[(int)TransDetectRowNames.TransDetectCheckout].Cells[colIndex].Value = "";
                            }
                            if (ParseDetectorType(val) == 1)
                            {
                                grid.Rows[(int)TransDetectRowNames.TransDetectPresence].Cells[colIndex].Value = "";
                                grid.Rows[(int)TransDetectRowNames.TransDetectCheckin].Cells[colIndex].Value = CheckinNumber[colIndex] + "";
                                grid.Rows[(int)TransDetectRowNames.TransDetectCheckout].Cells[colIndex].Value = CheckoutNumber[colIndex] + "";
                            }
                            DetectorType[colIndex] = ParseDetectorType(val);
                            setMultipleCells(rowIndex, colIndex, val, gr);
                        }
                        break;
                    }
                case (int)TransDetectRowNames.TransDetectPresence:
                    {
                        // The typed presence number is only copied across cells. PresenceNumber is
                        // not changed here.
                        getCell(rowIndex, colIndex, ref val);
                        setMultipleCells(rowIndex, colIndex, val, gr);
                        break;
                    }
                case (int)TransDetectRowNames.TransDetectCheckin: //should only be active if in Checkin/Checkout
                    {
                        double dVal = 0.0;
                        // After a load with default numbers, typing 304 into column 0 is turned
                        // away because 304 is taken, and the cell goes back to 311. Typing 400 is
                        // accepted: 311 is removed from detNums and 400 is added. Presence columns
                        // ignore the edit.
                        getCell(rowIndex, colIndex, ref dVal);
                        int iVal = getIntValue(dVal, 65535);
                        getCell((int)TransDetectRowNames.TransDetectType, colIndex, ref val);
                        if (ParseDetectorType(val) == 1)
                        {
                            if (vars.detNums.Contains(iVal))
                            {
                                iVal = CheckinNumber[colIndex];
                            }
                            else
                            {
                                // If the current number is not in detNums, the new number is still
                                // stored but is not recorded as taken.
                                if (vars.detNums.Contains(CheckinNumber[colIndex]))
                                {
                                    vars.detNums.Remove(CheckinNumber[colIndex]);
                                    vars.detNums.Add(iVal);
                                }
                            }
                            CheckinNumber[colIndex] = iVal;
                            val = iVal + "";
                            setMultipleCells(rowIndex, colIndex, val, gr);
                        }
                        break;
                    }
                case (int)TransDetectRowNames.TransDetectCheckout:
                    {
                        // As with presence, the text is only copied and CheckoutNumber is left as
                        // it is.
                        getCell(rowIndex, colIndex, ref val);
                        setMultipleCells(rowIndex, colIndex, val, gr);
                        break;
                    }
                default: //these values are just text fields
                    {
                        // Reaches the list rows (Call, Call Transit SGs, Checkout Detectors,
                        // mode); their vars values are set by grid_CellUpdate, not here.
                        setMultipleCells(rowIndex, colIndex, gr.Rows[rowIndex].Cells[colIndex].Value, gr);
                        break;
                    }
            }

            // The location names the cell, for example "TransitDetectors::validateCell(3, 0)" for
            // delay time in detector 1.
            string location = "TransitDetectors::validateCell(" + rowIndex + ", " + colIndex + ")";
            GUI.MessageContainer.WarningsList.CheckForAnyWarnings(location);
            GUI.MessageContainer.ErrorsList.CheckForAnyErrors(location);
        }

        /// <summary>
        /// Reads currentGrid. For each column, selections 301..308 set slots 0..7, so "302" and
        /// "305" set slots 1 and 4. Empty text and numbers outside the range are skipped.
        /// </summary>
        protected override List<bool[]> GetPedValue(int param, int columns)
        {
            List<bool[]> ret = new List<bool[]>();
            for (int i = 0; i < columns; i++)
            {
                bool[] inner = new bool[8];
                foreach (Object mCol in ((ExtendedDGVCell)currentGrid.Rows[param].Cells[i]).GetSelected())
                {
                    int idx = mCol.ToString().Length > 0 ? int.Parse(mCol.ToString()) : -1;
                    if (idx >= 0)
                    {
                        for (int j = 0; j < 8; j++)
                        {
                            if (idx == j + 301)
                            {
                                inner[j] = true;
                                break;
                            }
                        }
                    }
                }
                ret.Add(inner);
            }
            return ret;
        }

        protected override void setPedValue(int param, List<bool[]> setValues, int columns)
        {
            // Appends the 301..308 choices to sgList without clearing it first; setListBox clears
            // the list before it fills it again.
            for (int i = 301; i <= 308; i++)
            {
                sgList.Items.Add(i + "");
            }
            for (int i = 0; i < columns; i++)
            {
                string vals = "";
                List<Int32> temp = new List<int>();
                for (int j = 0; j < 8; j++)
                {
                    if (setValues[i][j])
                    {
                        temp.Add(j + 301);
                    }
                }
                // Joins the chosen inputs with commas, so slots 0 and 3 give "301,304". A column
                // with nothing set gets "".
                for (int j = 0; j < temp.Count; j++)
                {
                    if (j == temp.Count - 1)
                    {
                        vals += temp[j];
                    }
                    else
                    {
                        vals += temp[j] + ",";
                    }
                }
                currentGrid.Rows[param].Cells[i].Value = vals;
            }
        }

        /// <summary>
        /// Maps each selected detector 1..8 to slots 0..7 in the bool[8] for its column.
        /// </summary>
        protected override List<bool[]> GetOVLValue(int param, int columns)
        {
            List<bool[]> ret = new List<bool[]>();
            for (int i = 0; i < columns; i++)
            {
                bool[] inner = new bool[8];
                foreach (Object mCol in ((ExtendedDGVCell)currentGrid.Rows[param].Cells[i]).GetSelected())
                {
                    // Empty selections become -1 and are skipped. Numbers outside 1..8 match no
                    // slot and are dropped.
                    int idx = mCol.ToString().Length > 0 ? int.Parse(mCol.ToString()) : -1;
                    if (idx >= 0)
                    {
                        for (int j = 0; j < 8; j++)
                        {
                            if (idx == j + 1)
                            {
                                inner[j] = true;
                                break;
                            }
                        }
                    }
                }
                ret.Add(inner);
            }
            return ret;
        }

        /// <summary>
        /// Writes the detector numbers: slots 0 and 2 set become "1,3", the 1..8 numbering offered
        /// in setListBox.
        /// </summary>
        protected override void setOVLValue(int param, List<bool[]> setValues, int columns)
        {
            // Appends 1..8 to sgList, as setPedValue does with its range.
            for (int i = 1; i <= 8; i++)
            {
                sgList.Items.Add(i + "");
            }
            for (int i = 0; i < columns; i++)
            {
                string vals = "";
                List<Int32> temp = new List<int>();
                for (int j = 0; j < 8; j++)
                {
                    if (setValues[i][j])
                    {
                        temp.Add(j + 1);
                    }
                }
                for (int j = 0; j < temp.Count; j++)
                {
                    if (j == temp.Count - 1)
                    {
                        vals += temp[j];
                    }
                    else
                    {
                        vals += temp[j] + ",";
                    }
                }
                currentGrid.Rows[param].Cells[i].Value = vals;
            }
        }

        /// <summary>
        /// ver true reads the live values and false reads the snapshot. Rows with no case, such as
        /// Calling Pt. Detector, give "".
        /// </summary>
        public override string GetStoredValueAsString(int row, int col, bool ver)
        {
            string val = "";
            VarsTransitDetectors vd = ver ? vars : bVars;
            switch (row)
            {
                case (int)TransDetectRowNames.TransDetectCall:
                    {
                        // The list rows return "" for a column past the end of the list. The array
                        // rows below index directly.
                        if (vd.Call.Count > col)
                        {
                            val = ConvertValToString(vd.Call[col]);
                        }
                        break;
                    }
                case (int)TransDetectRowNames.TransDetectCallLRV:
                    {
                        if (vd.CallLRV.Count > col)
                        {
                            val = ConvertValToString(vd.CallLRV[col]);
                        }
                        break;
                    }
                case (int)TransDetectRowNames.TransDetect:
                    {
                        if (vd.CheckOut.Count > col)
                        {
                            val = ConvertValToString(vd.CheckOut[col]);
                        }
                        break;
                    }
                case (int)TransDetectRowNames.TransDetectDelay:
                    {
                        val = ConvertValToString(vd.DelayTime[col]);
                        break;
                    }
                case (int)TransDetectRowNames.TransDetectExtend:
                    {
                        val = ConvertValToString(vd.ExtendTime[col]);
                        break;
                    }
                case (int)TransDetectRowNames.TransDetectTravel:
                    {
                        val = ConvertValToString(vd.TravelTime[col]);
                        break;
                    }
                case (int)TransDetectRowNames.TransDetectSlack:
                    {
                        val = ConvertValToString(vd.TravelTimeSlack[col]);
                        break;
                    }
                case (int)TransDetectRowNames.TransDetectAdStep:
                    {
                        val = ConvertValToString(vd.AdjustStep[col]);
                        break;
                    }
                case (int)TransDetectRowNames.TransDetectAdMax:
                    {
                        val = ConvertValToString(vd.AdjustMax[col]);
                        break;
                    }
                case (int)TransDetectRowNames.TransDetectLateness:
                    {
                        val = ConvertValToString(vd.Lateness[col]);
                        break;
                    }
                case (int)TransDetectRowNames.TransDetectCOLimit:
                    {
                        val = ConvertValToString(vd.CheckoutLimit[col]);
                        break;
                    }
                case (int)TransDetectRowNames.TransDetectCOMode:
                    {
                        // Mode and type return the stored number through ConvertValToString, not
                        // the text shown in the grid.
                        val = ConvertValToString(vd.CheckoutMode[col]);
                        break;
                    }
                case (int)TransDetectRowNames.TransDetectType:
                    {
                        val = ConvertValToString(vd.DetectorType[col]);
                        break;
                    }
                case (int)TransDetectRowNames.TransDetectPresence:
                    {
                        // The three detector numbers are returned whatever the detector type,
                        // including numbers the grid is not showing.
                        val = ConvertValToString(vd.PresenceNumber[col]);
                        break;
                    }
                case (int)TransDetectRowNames.TransDetectCheckin:
                    {
                        val = ConvertValToString(vd.CheckinNumber[col]);
                        break;
                    }
                case (int)TransDetectRowNames.TransDetectCheckout:
                    {
                        val = ConvertValToString(vd.CheckoutNumber[col]);
                        break;
                    }
            }
            return val;
        }
    }
}
