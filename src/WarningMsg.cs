/*
 * Collects warnings about the signal controller setup and shows them on the parent's WarningsTab.
 * CheckForAnyWarnings snapshots the current list, clears it, then runs thirteen checks in a fixed
 * order; each reads tables from the parent's GUI, reports every problem it finds through Add, and
 * returns true if it added a warning or caught an exception. Afterwards, messages matching an
 * earlier one get back their earlier location and time, and MergeRetainedMessages is called on the
 * tab. Every message uses the caller's location string, or "---" when that is empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace RenreTor
{
    public class WarningMsg : MessageList
    {

        //Defines the class with a few overridden methods of MessageList to assist with updating, and adding messages.

        public WarningMsg(MessageContainer parent) : base(parent) { }

        /// <summary>
        /// Stores the item first, then, only when a parent exists, appends the same location and
        /// text as a grid row and refreshes the warnings grid.
        /// </summary>
        public override void Add(String logLoc, String msg, ClearLevel level) 
        {
            mList.Add(new LogItem(logLoc, msg, level));
            if (mParent == null) return;
            mParent.WarningsTab.push_row(logLoc, msg);
            mParent.WarningsTab.updateGrid(false);
        }

        //Coordinates the calls to the method which check for various 'warnings'.
        public Boolean CheckForAnyWarnings(String entryString)
        {
            
            // Returns false without running any check or clearing anything when there is no parent
            // or GUI, while a file is being opened, or while the form is not visible.
            if (mParent == null || mParent.GUI == null || mParent.GUI.OpeningFile || !mParent.GUI.FormVisible)
                return false;

            Boolean retVal = false;
            List<LogItem> prevList = new List<LogItem>();
            // The snapshot is taken before Clear, since it is the only source of the earlier
            // locations and timestamps restored below.
            for (int i = 0; i < mList.Count;i++)  prevList.Add(new LogItem(mList[i]));
            // Every message the checks add uses ClearLevel.Always, the same level passed to Clear
            // here before they run.
            Clear(ClearLevel.Always, mParent.WarningsTab);

            //Remove redundant messages before calling all other checks
            Boolean tempBool = CheckForInvalidCoordinationAmongRBDiagram(entryString) || retVal;
            // Each check is written on the left of ||, so it always runs even after an earlier one
            // returned true; with the operands swapped, short-circuiting would skip every check
            // after the first true result.
            tempBool = CheckForInvalidWalkRestCoordination(entryString) || tempBool;
            tempBool = CheckForInitialEnabledInconsistency(entryString) || tempBool;
            tempBool = CheckForNonStandardFrequency(entryString) || tempBool;
            tempBool = CheckForSurpassedMinGreenLength(entryString) || tempBool;
            tempBool = CheckForZeroSplits(entryString) || tempBool;
            tempBool = CheckForPedPhaseOOB(entryString) || tempBool;
            tempBool = CheckForAmbiguouslyScheduledPattern(entryString) || tempBool;
            tempBool = CheckForInconsistentSGLocs(entryString) || tempBool;
            tempBool = CheckForConflictOOB(entryString) || tempBool;
            tempBool = CheckLicensing(entryString) || tempBool;
            tempBool = CheckSaveModeConflicts(entryString) || tempBool;
            tempBool = Check64DetectorConflicts(entryString) || tempBool;
            //Retain old timestamps.
            for (int i = 0; i < prevList.Count; i++)
                for (int j = 0; j < mList.Count; j++)
                    if (prevList[i].LogMessage.Equals(mList[j].LogMessage))
                    {
                        mList[j].LogLocation = prevList[i].LogLocation;
                        mList[j].TimeOccurred = prevList[i].TimeOccurred;
                        // The row index counts back from the end of the list: with five messages,
                        // j = 1 updates row 3. A reappearing message keeps its first location and
                        // time, and the break limits each old message to one match.
                        mParent.WarningsTab.update_row(mList.Count - (j+1), prevList[i].LogLocation, prevList[i].LogMessage);
                        break;
                    }
            MergeRetainedMessages(mParent.WarningsTab);
            return tempBool;
        }

        //Warning if the user set a signal group as 'coordinated', but it is the only signal group in that barrier that is coordinated.
        public Boolean CheckForInvalidCoordinationAmongRBDiagram(String loc)
        {
            Boolean retVal = false;
            try{
                if (mParent == null || mParent.GUI == null || mParent.GUI.SequenceTable == null || mParent.GUI.BasicTable == null || mParent.GUI.PatternScheduleTable == null)
                    return retVal;
                List<int> coordSGs = new List<int>();
                // Patterns are numbered 1 to 8; only those the schedule contains are checked.
                for (int i = 0; i < 8; i++)//Check each pattern that might be in use
                {
                    if(mParent.GUI.PatternScheduleTable.ScheduleContainsPattern(i+1))
                    {
                        coordSGs.Clear();
                        PatternNodeTable pnt = mParent.GUI.GetPattern(i + 1);//Get the table
                        if (pnt != null)
                        {
                            // Coordinated is indexed by zero-based phase, so index j maps to phase
                            // j + 1 before it is turned into a signal group; the list is cleared
                            // and rebuilt for each scheduled pattern.
                            for (int j = 0; j < pnt.Coordinated.Length; j++)
                                if (pnt.Coordinated[j])
                                {
                                    int tempSG = mParent.GUI.BasicTable.GetSignalGroupFromPhaseNumber(j+1);
                                    coordSGs.Add(tempSG);//Put all coordinated SGs from that pattern in the list.
                                }
                            // ring and barrier are set once and kept across iterations; their
                            // values only matter after getRingBarrierPos returns true.
                            int ring = 0;
                            int barrier = 0;
                            // A signal group getRingBarrierPos cannot place is skipped. For each
                            // placed group, rings 0 to 3 other than its own are checked in the
                            // same barrier, and a ring counts as lacking coordination only when it
                            // is not empty yet has no coordinated phase in this pattern. The break
                            // gives at most one warning per coordinated group per pattern.
                            for (int j = 0; j < coordSGs.Count; j++)
                                if (mParent.GUI.SequenceTable.getRingBarrierPos(coordSGs[j], ref ring, ref barrier))
                                    for (int k = 0; k < 4; k++)
                                        if (k != ring && !mParent.GUI.SequenceTable.ringBarrierHasCoordinatedPhase(k, barrier, i + 1) && !mParent.GUI.SequenceTable.ringBarrierIsEmpty(k, barrier))
                                        {
                                            Add(loc.Length > 0 ? loc : "---", "SG:" + coordSGs[j] + " has been marked as coordinated, and was placed in ring:" + ring + ", barrier:" + barrier + ".  However ring:" + k + " does not contain any other SG in barrier:" + barrier + " that is also coordinated.  The signal will run in free mode unless at least one coordinated SG exists in each ring.", ClearLevel.Always);
                                            retVal = true;
                                            break;
                                        }
                        }
                    }
                }
            } catch { Console.WriteLine("Bad Catch in CheckForInvalidCoordinationAmongRBDiagram"); return true;}
            return retVal;
        }
        //Warning if the user set a signal group as 'walkRest', but it is not coordinated.
        public Boolean CheckForInvalidWalkRestCoordination(String loc)
        {
            Boolean retVal = false;
            if (mParent == null || mParent.GUI == null) return false;
            if (mParent.GUI.PatternScheduleTable == null) return false;
            try
            {
                for (int i = 0; i < 8; i++)//Check each pattern that might be in use
                {
                    if (mParent.GUI.PatternScheduleTable.ScheduleContainsPattern(i + 1))
                    {
                        PatternNodeTable pnt = mParent.GUI.GetPattern(i + 1);//Get the table
                        // pnt != null in the loop condition skips a missing pattern. One warning
                        // is added for every column that has WalkRest set without Coordinated, in
                        // each scheduled pattern.
                        for (int j = 0; pnt != null && j < pnt.GridColumns; j++)
                        {
                            if (pnt.WalkRest[j] && !pnt.Coordinated[j])
                            {
                                Add(loc.Length > 0 ? loc : "---", "Walk Rest Mode is only possible for coordinated SG's, however the SG:" + mParent.GUI.BasicTable.GetSignalGroupFromPhaseNumber(j + 1) + " has been checked for WalkRest, but not for coordinated.  WalkRest will be ignored unless the coordinated box is checked.", ClearLevel.Always);
                                retVal = true;
                            }
                        }
                    }
                }
            }
            catch { Console.WriteLine("Bad Catch in CheckForInvalidWalkRestCoordination"); return true; }
            return retVal;
        }
        //Warning if the user set a SG as detecting both Added Initial and Max Initial, but didnt enable both in the list of modes. (only one can be active)
        public Boolean CheckForInitialEnabledInconsistency(String loc)
        {
            Boolean retVal = false;
            try{
                // Returns false without checking when the basic, advanced or vehicle detector
                // table is missing.
                if (mParent == null || mParent.GUI == null || mParent.GUI.BasicTable == null || mParent.GUI.AdvancedTable == null || mParent.GUI.VehDetectorsTable == null)
                    return retVal;
                BasicNodeTable basicTable = mParent.GUI.BasicTable;
                AdvancedNodeTable advancedTable = mParent.GUI.AdvancedTable;
                for(int i = 0; i < basicTable.GridColumns; i++)
                {
                    double addOne = 0;
                    double addTwo = 0; 
                    // Rows 5 and 6 of the advanced table are the values the message below calls
                    // Added Initial and Max Initial; the check only goes on when either is
                    // positive, and the message names Added Initial whenever row 5 is positive.
                    advancedTable.getCell(5, i, ref addOne);
                    advancedTable.getCell(6, i, ref addTwo);
                    
                    if (addOne > 0 || addTwo > 0)
                    {
                        int sigGrNum = basicTable.SigGrNum[i];
                        VehDetectorsNodeTable vehDetectorsTable = mParent.GUI.VehDetectorsTable;
                        for(int j = 0; j < vehDetectorsTable.GridColumns; j++)//Parse the string describing which SigGr's the vehicle detectors are set for.
                        {
                            string sigGroupString = "", detectTypeString = "";
                            vehDetectorsTable.getCell(7, j, ref sigGroupString);
                            // Row 7 of a detector column holds comma-separated signal group
                            // numbers; empty pieces such as the middle of "3,,5" are skipped,
                            // while a piece that is not a number makes int.Parse throw, which ends
                            // the check with true.
                            String[] groupStrings = sigGroupString.Split(new Char[] { ',' });
                            for (int k = 0; k < groupStrings.Length; k++)
                                if (groupStrings[k].Length > 0 && int.Parse(groupStrings[k]) == sigGrNum)
                                {
                                    vehDetectorsTable.getCell(6, j, ref detectTypeString);
                                    // For a detector that lists this signal group, ParseInitial of
                                    // its row 6 text must return 1; any other result adds one
                                    // warning per matching detector.
                                    if (vehDetectorsTable.ParseInitial(detectTypeString) != 1)
                                    {
                                        Add(loc.Length > 0 ? loc : "---", (addOne > 0 ? "Added Initial" : "Max Initial") + " has been set for SG:" + sigGrNum + ", but vehDetector:" + (j + 1) + " uses that SG, and does not have AddedInitial enabled.  The mode must be enabled in order to work as added initial.", ClearLevel.Always);
                                        retVal = true;
                                    }
                                }
                        }
                    }
                }
            } catch { Console.WriteLine("Bad Catch in CheckForInitialEnabledInconsistency"); return true;}
            return retVal;
        }
        //Warning if the user set the signal resolution in the VISSIM simulation to be larger than the signal controller.
        public Boolean CheckForNonStandardFrequency(String loc)
        {
            Boolean retVal = false;
            try
            {
                if (mParent == null || mParent.GUI == null)
                    return retVal;
                // Any frequency other than 1 adds the warning, and the message quotes the current
                // frequency as the minimum resolution.
                if (mParent.GUI.Frequency == 1)
                    return retVal;
                else
                {
                    Add(loc.Length > 0 ? loc : "---", "The simulation resolution in VISSIM must be greater than or equal to the controller frequency in order for the simulation to run.  Make sure you set it to at least " + mParent.GUI.Frequency + " before you run it.", ClearLevel.Always);
                    retVal = true;
                }
            } catch { Console.WriteLine("Bad Catch in CheckForNonStandardFrequency"); return true;}
            return retVal;
        }
        //Warning if the MaxGreen is less than the MinGreen, or if the MinGreen is less than the splitTime across all in use patterns.
        public Boolean CheckForSurpassedMinGreenLength(String loc)
        {
            Boolean retVal = false;
            try{
                if (mParent == null || mParent.GUI == null || mParent.GUI.SequenceTable == null || mParent.GUI.SequenceTable.RingBarrier == null || mParent.GUI.PatternScheduleTable == null)
                    return retVal;
                // Every cell of the sequence grid holds a signal group number; a signal group
                // placed in more than one cell is checked, and reported, once per cell.
                for (int i = 0; i < mParent.GUI.SequenceTable.Control.Rows.Count; i++)
                {
                    for (int j = 0; j < mParent.GUI.SequenceTable.Control.Rows[i].Cells.Count; j++)
                    {
                        int tempSG = 0;
                        mParent.GUI.SequenceTable.getCell(i, j, ref tempSG);
                        // The minus 1 turns the returned number into an index for the basic table
                        // arrays; indexes outside Max1 are skipped.
                        int phase = mParent.GUI.BasicTable.GetPhaseIndexFromSignalGroupNumber(tempSG) - 1;
                        if (phase < 0 || phase >= mParent.GUI.BasicTable.Max1.Length)
                            continue;
                        int minGrn = (int)mParent.GUI.BasicTable.MinGreen[phase];
                        int maxGrn = (int)mParent.GUI.BasicTable.Max1[phase];
                        // This first comparison uses only the basic table's Max1 and MinGreen,
                        // independent of any pattern.
                        if (maxGrn < minGrn)
                        {
                            Add(loc.Length > 0 ? loc : "---", "SG:" + tempSG + " has a MaxGreen of " + maxGrn + "s, but a MinGreen of " + minGrn + "s.  The MinGreen will supersede the Max.", ClearLevel.Always);
                            retVal = true;
                        }
                        for (int k = 0; k < 8; k++)//Check each pattern that might be in use
                        {
                            if (mParent.GUI.PatternScheduleTable.ScheduleContainsPattern(k + 1))
                            {
                                PatternNodeTable pnt = mParent.GUI.GetPattern(k + 1);//Get the table
                                if (pnt != null)
                                {
                                    // With a cycle length of 0 the maximum is chosen by priority:
                                    // a nonzero AlternativeMax, else advanced Max3 if the pattern
                                    // flags Max3, else advanced Max2 if it flags Max2, else basic
                                    // Max1. In both branches a pattern MinGreen of 0 falls back to
                                    // the basic MinGreen.
                                    if (pnt.Globals.cyLen == 0)                      //For DiY
                                    {
                                        int usedMinGrn = (int)pnt.MinGreen[phase];
                                        if (usedMinGrn == 0)
                                            usedMinGrn = (int)mParent.GUI.BasicTable.MinGreen[phase];
                                        int usedMax = (int)pnt.AlternativeMax[phase];
                                        if (usedMax == 0)
                                            usedMax = pnt.Max3[phase] ? (int)mParent.GUI.AdvancedTable.Max3[phase] : pnt.Max2[phase] ? (int)mParent.GUI.AdvancedTable.Max2[phase] : (int)mParent.GUI.BasicTable.Max1[phase];
                                        if (usedMax < usedMinGrn)
                                        {
                                            // The message includes the pattern number k + 1, so
                                            // the same signal group can be reported once per
                                            // pattern.
                                            Add(loc.Length > 0 ? loc : "---", "Pattern:" + (k + 1) + " uses SG:" + tempSG + " with a MaxGreen of " + usedMax + "s, but a MinGreen of " + usedMinGrn + "s.  The MinGreen will supersede the Max.", ClearLevel.Always);
                                            retVal = true;
                                        }
                                    }
                                    else                                              //For sequential
                                    {
                                        int usedMinGrn = (int)pnt.MinGreen[phase];
                                        if (usedMinGrn == 0)
                                            usedMinGrn = (int)mParent.GUI.BasicTable.MinGreen[phase];
                                        int tempSplit = (int)pnt.Splits[phase];
                                        int yellowClr = (int)mParent.GUI.BasicTable.Yellow[phase];
                                        int redClr = (int)mParent.GUI.BasicTable.RedClr[phase];
                                        // Green available inside a split is the split minus yellow
                                        // and red clearance: split 20, yellow 4, red 2 gives 14,
                                        // so a MinGreen of 15 adds a warning.
                                        int availTime = tempSplit - (yellowClr + redClr);
                                        if (availTime < usedMinGrn)
                                        {
                                            Add(loc.Length > 0 ? loc : "---", "Pattern:" + (k + 1) + " uses SG:" + tempSG + " with a Split of " + tempSplit + "s, and available green time of " + availTime + "s, but its MinGreen is " + usedMinGrn + "s.  The MinGreen will supersede the allotted green time.", ClearLevel.Always);
                                            retVal = true;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            } catch { Console.WriteLine("Bad Catch in CheckForSurpassedMinGreenLength"); return true;}
            return retVal;
        }
        //Warning if the splitTime is zero for any SG that is coordinated
        public Boolean CheckForZeroSplits(String loc)
        {
            Boolean retVal = false;
            try{
                if (mParent == null || mParent.GUI == null || mParent.GUI.SequenceTable == null || mParent.GUI.SequenceTable.RingBarrier == null || mParent.GUI.PatternScheduleTable == null)
                    return retVal;
                for (int i = 0; i < 8; i++)//Check each pattern that might be in use
                {
                    if (mParent.GUI.PatternScheduleTable.ScheduleContainsPattern(i + 1))
                    {
                        PatternNodeTable pnt = mParent.GUI.GetPattern(i + 1);//Get the table
                        // Patterns with a cycle length of 0 are skipped here.
                        if (pnt != null && pnt.Globals.cyLen != 0)
                        {
                            for (int j = 0; j < mParent.GUI.SequenceTable.Control.Rows.Count; j++)
                                for (int k = 0; k < mParent.GUI.SequenceTable.Control.Rows[j].Cells.Count; k++)
                                {
                                    int tempSG = 0;
                                    mParent.GUI.SequenceTable.getCell(j, k, ref tempSG);
                                    int phase = mParent.GUI.BasicTable.GetPhaseIndexFromSignalGroupNumber(tempSG) - 1;
                                    // The phase index is bounds-checked against Splits before use;
                                    // a warning needs both a split of exactly 0 and the
                                    // coordinated flag, and is repeated for each grid cell holding
                                    // that signal group.
                                    if (phase >= 0 && phase < pnt.Splits.Length && pnt.Splits[phase] == 0 && pnt.Coordinated[phase])
                                    {
                                        Add(loc.Length > 0 ? loc : "---", "Pattern:" + (i + 1) + " uses SG:" + tempSG + ", which is coordinated, but has a split of 0.  The controller will determine the split time automatically, but it may not be what is desired, or expected.", ClearLevel.Always);
                                        retVal = true;
                                    }
                                }
                        }
                    }
                }
            } catch { Console.WriteLine("Bad Catch in CheckForZeroSplits"); return true;}
            return retVal;
        }
        //Warning if the split is less than the pedPhase length
        public Boolean CheckForPedPhaseOOB(String loc)
        {
            Boolean retVal = false;
            try
            {
                if (mParent == null || mParent.GUI == null || mParent.GUI.SequenceTable == null || mParent.GUI.SequenceTable.RingBarrier == null || mParent.GUI.PatternScheduleTable == null)
                    return retVal;
                int tempSG = 0;
                // For each grid cell whose phase has an attached ped phase, the free-running check
                // runs once, then every scheduled pattern from 1 to 8 is checked.
                for (int i = 0; i < mParent.GUI.SequenceTable.Control.Rows.Count; i++)
                    for (int j = 0; j < mParent.GUI.SequenceTable.Control.Rows[i].Cells.Count; j++)
                    {
                        mParent.GUI.SequenceTable.getCell(i, j, ref tempSG);
                        int phase = mParent.GUI.BasicTable.GetPhaseIndexFromSignalGroupNumber(tempSG) - 1;
                        if (phase < 0 || phase >= mParent.GUI.BasicTable.PedPhase.Length)
                            continue;
                        // A PedPhase of zero or below skips both the free-running and the pattern
                        // checks for this cell.
                        int pedPhase = mParent.GUI.BasicTable.PedPhase[phase];
                        if (pedPhase > 0)
                        {
                            // Ped length is walk plus ped clearance, compared first with basic
                            // Max1 for free running with no pattern.
                            int pedLen = (int)(mParent.GUI.BasicTable.Walk[phase] + mParent.GUI.BasicTable.PedClr[phase]);
                            int maxTime = (int)mParent.GUI.BasicTable.Max1[phase];
                            if (pedLen > maxTime)
                            {
                                Add(loc.Length > 0 ? loc : "---", "In Free Running Mode with no pattern defined, PedPhase:" + pedPhase + " has a length of " + pedLen + "s, but the SG:" + tempSG + " that it is attached to has a green time of " + maxTime + "s.  The ped phase cannot exceed that limit.", ClearLevel.Always);
                                retVal = true;
                            }
                            for (int k = 0; k < 8; k++)//Check each pattern that might be in use
                            {
                                if (mParent.GUI.PatternScheduleTable.ScheduleContainsPattern(k + 1))
                                {
                                    PatternNodeTable pnt = mParent.GUI.GetPattern(k + 1);//Get the table
                                    if (pnt != null)
                                    {
                                        // With a cycle length the limit is split minus yellow and
                                        // red clearance; otherwise it follows the same maximum
                                        // chain as the min-green check, taking AlternativeMax only
                                        // when positive. Example: walk 7 plus ped clearance 12
                                        // gives 19; a split of 25 with yellow 4 and red 2 also
                                        // gives 19, which is not exceeded, so no warning.
                                        int usedMin = pnt.Globals.cyLen != 0 ? ((int)pnt.Splits[phase] - (int)(mParent.GUI.BasicTable.Yellow[phase] + mParent.GUI.BasicTable.RedClr[phase])) : pnt.AlternativeMax[phase] > 0 ? (int)pnt.AlternativeMax[phase] : pnt.Max3[phase] ? (int)mParent.GUI.AdvancedTable.Max3[phase] : pnt.Max2[phase] ? (int)mParent.GUI.AdvancedTable.Max2[phase] : (int)mParent.GUI.BasicTable.Max1[phase];
                                        if (pedLen > usedMin)
                                        {
                                            Add(loc.Length > 0 ? loc : "---", "Pattern:" + (k + 1) + " uses PedPhase:" + pedPhase + ", which has a length of " + pedLen + "s, but the SG:" + tempSG + " that it is attached to has a green time of " + usedMin + "s.  The ped phase cannot exceed that limit.", ClearLevel.Always);
                                            retVal = true;
                                        }
                                    }
                                }
                            }
                        }
                    }
            } catch { Console.WriteLine("Bad Catch in CheckForPedPhaseOOB"); return true;}
            return retVal;
        }
        //Warning if a pattern is defined for the same time as two or more other rows.
        public Boolean CheckForAmbiguouslyScheduledPattern(String loc)
        {
            Boolean retVal = false;
            try
            {
                if (mParent == null || mParent.GUI == null || mParent.GUI.PatternScheduleTable == null) return retVal;
                int tempVal1 = 0, tempVal2 = 0;
                String tempString = "";
                // usedTimes makes each start time get handled once, by the first non-empty row
                // that has it.
                List<int> usedTimes = new List<int>();
                usedTimes.Clear();
                for (int i = 0; i < mParent.GUI.PatternScheduleTable.Control.Rows.Count; i++)
                {
                    // Rows whose column 0 is empty are ignored; column 1 holds the start time in
                    // seconds.
                    mParent.GUI.PatternScheduleTable.getCell(i, 0, ref tempString);
                    if (tempString == null || tempString.Length == 0)
                        continue;
                    mParent.GUI.PatternScheduleTable.getCell(i, 1, ref tempVal1);
                    // A time already seen is skipped entirely, so later rows sharing it are not
                    // reported again as starting points.
                    if (!usedTimes.Contains(tempVal1))
                    {
                        usedTimes.Add(tempVal1);
                        Boolean isRedundant = false;
                        String tempString2 = "";
                        int memLoc = i;
                        for (int j = i + 1; j < mParent.GUI.PatternScheduleTable.Control.Rows.Count; j++)
                        {
                            // tempString is reused for the inner scan; the outer loop reads column
                            // 0 again on its next pass, so this does not affect it.
                            mParent.GUI.PatternScheduleTable.getCell(j, 0, ref tempString);
                            if (tempString == null || tempString.Length == 0)
                                continue;
                            mParent.GUI.PatternScheduleTable.getCell(j, 1, ref tempVal2);
                            if (tempVal1 == tempVal2)//assumes that the user can never reuse a time row. (Jurisdictions not allowed to break into two time zones)
                            {
                                // Trace for rows 0, 2 and 5 all at t=0: at j = 2 the list becomes
                                // "0" and memLoc 2, at j = 5 it becomes "0, 2" and memLoc 5, and
                                // the message then lists rows {0, 2, 5}, which are zero-based grid
                                // rows.
                                tempString2 += (isRedundant ? ", " : "") + (memLoc >= 0 ? "" + memLoc : "");
                                isRedundant = true;
                                memLoc = j;
                            }
                        }
                        if (isRedundant)
                        {
                            Add(loc.Length > 0 ? loc : "---", "Pattern Schedule has overlapping start times (t=" + tempVal1 + "sec) for rows {" + tempString2 + ", " + memLoc + "}.  Only the last one will take effect.", ClearLevel.Always);
                            retVal = true;
                        }
                    }
                }
            } catch { Console.WriteLine("Bad Catch in CheckForAmbiguouslyScheduledPattern"); return true;}
            return retVal;
        }
        //Warning if there is more than one phaseIdx associated with a vissimSG
        public Boolean CheckForInconsistentSGLocs(String loc)
        {
            Boolean retVal = false;
            try
            {
                if (mParent == null || mParent.GUI == null || mParent.GUI.BasicTable == null)
                    return retVal;
                for (int i = 0; i < mParent.GUI.BasicTable.SigGrNum.Length; i++)
                {
                    // For column i, GetSignalGroupFromPhaseNumber gives the current signal group;
                    // a warning needs FindVissimSGIdx to return something other than -1 and other
                    // than i + 1, and FindVissimSGFromPhaseIdx(i) to return a value other than -1,
                    // which the message shows as the earlier group.
                    int curSig = mParent.GUI.BasicTable.GetSignalGroupFromPhaseNumber(i+1);
                    int sigAsPhase = mParent.GUI.FindVissimSGIdx(curSig);
                    if (sigAsPhase != (i + 1) && sigAsPhase != -1)
                    {
                        int phase = mParent.GUI.FindVissimSGFromPhaseIdx(i);
                        if (phase != -1)
                        {
                            Add(loc.Length > 0 ? loc : "---", "Signal Group Column " + (i + 1) + " had its SG changed from " + phase + " to " + curSig + ".  This will update any signal group associations to signal heads, stop signs, etc. for the original signal group number to the new number within VISSIM.", ClearLevel.Always);
                            retVal = true;
                        }
                    }
                }
            } catch { Console.WriteLine("Bad Catch in CheckForSwappedSGs"); return true;}
            return retVal;
        }
        //Warning that a signal group has been left blank, but is marked as conflicting with another one.
        public Boolean CheckForConflictOOB(String loc)
        {
            Boolean retVal = false;
            try
            {
                if (mParent == null || mParent.GUI == null || mParent.GUI.BasicTable == null || mParent.GUI.ConflictPhasesTable == null)
                    return retVal;
                // Columns are visited by SigGrNum index i, with i + 1 passed as the phase number.
                for (int i = 0; i < mParent.GUI.BasicTable.SigGrNum.Length; i++)
                {
                    int curSig = mParent.GUI.BasicTable.GetSignalGroupFromPhaseNumber(i+1);
                    // Only columns whose signal group is 0 or below are checked. Conflicts[i, j]
                    // links column i + 1 with column j + 1, and each conflicting row adds one
                    // message, worded by whether column j + 1 also lacks a signal group.
                    if (curSig <= 0)
                        for (int j = 0; j < mParent.GUI.ConflictPhasesTable.Control.RowCount; j++)
                            if (mParent.GUI.ConflictPhasesTable.Conflicts[i, j])
                            {
                                int phase = mParent.GUI.BasicTable.GetSignalGroupFromPhaseNumber(j+1);
                                String loc2 = loc.Length > 0 ? loc : "---";
                                if (phase <= 0)
                                    Add(loc2, "No Signal Groups have been defined for columns " + (i + 1) + " or " + (j + 1) + ", but these are set as conflicting.", ClearLevel.Always);
                                else
                                    Add(loc2, "No Signal Group has been defined for column: " + (i + 1) + ", but it is set as conflicting with SG:" + phase + ".", ClearLevel.Always);
                                retVal = true;
                            }
                }
            } catch { Console.WriteLine("Bad Catch in CheckForConflictOOB"); return true;}
            return retVal;
        }
        //Warning if the license level does not support a feature that the user is trying to use.
        public Boolean CheckLicensing(String loc)
        {
            Boolean retVal = false;
            try
            {
                if (mParent == null || mParent.GUI == null)
                    return false;
                // Level 3 is the only value that adds no message; 0, 1 and 2 each name what will
                // be ignored, and any other value gets the unrecognised-level message.
                switch (mParent.GUI.Level)
                {
                    case 0:
                        Add(loc.Length > 0 ? loc : "---", "Your license level does not support any functionality.", ClearLevel.Always);
                        retVal = true;
                        break;
                    case 1:
                        Add(loc.Length > 0 ? loc : "---", "Your license level does not support Preempts or Transit Priority.  Values set in these tables will be ignored during simulation.", ClearLevel.Always);
                        retVal = true;
                        break;
                    case 2:
                        Add(loc.Length > 0 ? loc : "---", "Your license level does not support Transit Priority.  Values set in this table will be ignored during simulation.", ClearLevel.Always);
                        retVal = true;
                        break;
                    case 3:
                        break;
                    default:
                        Add(loc.Length > 0 ? loc : "---", "Your license level has somehow become corrupted, and is not recognized as being valid.", ClearLevel.Always);
                        retVal = true;
                        break;
                }
            } catch { Console.WriteLine("Bad Catch in CheckLicensing"); return true;}
            return retVal;
        }
        //Warning if the user is trying to save in the wrong directory.
        public Boolean CheckSaveModeConflicts(String loc)
        {
            Boolean retVal = false;
            try
            {
                if (mParent == null || mParent.GUI == null || mParent.GUI.AllowSaveToAnywhere)
                    return false;
                // Paths are compared after ToLower, so a difference in letter case alone gives no
                // warning; the check is skipped when AllowSaveToAnywhere is set, and a null path
                // throws into the catch, which returns true.
                if (!mParent.GUI.DefaultPath.ToLower().Equals(mParent.GUI.PathName.ToLower()))
                {
                    Add(loc.Length > 0 ? loc : "---", "Your file is not in the correct path: " + mParent.GUI.DefaultPath, ClearLevel.Always);
                    retVal = true;
                }
            }
            catch { Console.WriteLine("Bad Catch in CheckLicensing"); return true; }
            return retVal;
        }
        //Warning if more detectors are selected to be stored in the XML file than it can accommodate (length varies due to CDATA tags)
        public Boolean Check64DetectorConflicts(String loc)
        {
            Boolean retVal = false;
            try
            {
                if (mParent == null || mParent.GUI == null || mParent.GUI.VehDetectorsTable == null)
                    return false;
                // The limit applies once the controller name reaches 78 characters or the notes
                // reach 94; then any positive detector number from index 32 onward adds a single
                // warning and stops the scan.
                if (mParent.GUI.SCName.Length >= 78 || mParent.GUI.NoteBox.Length >= 94)
                    for(int i = 32; i < mParent.GUI.VehDetectorsTable.DetectorNumber.Length; i++)
                        if (mParent.GUI.VehDetectorsTable.DetectorNumber[i] > 0) 
                        {
                            Add(loc.Length > 0 ? loc : "---", "RBC cannot retain more than 32 detector numbers if the notes field exceeds 93 characters (currently "+mParent.GUI.NoteBox.Length+"), or if the signal controller name exceeds 77 characters (currently "+mParent.GUI.SCName.Length+").", ClearLevel.Always);
                            retVal = true;
                            break;
                        }
            }
            catch { Console.WriteLine("Bad Catch in Check64DetectorConflicts"); return true; }
            return retVal;
        }
    }
}
