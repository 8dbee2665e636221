/*
 * Records error messages and reruns the error checks for the open controller setup. Add,
 * AddCritical and AddFatal each append a LogItem to the inherited list and, when a parent
 * container exists, push the same text as a row to its ErrorsTab and refresh it. CheckForAnyErrors
 * snapshots the list, clears it, reruns CheckForInconsistentCycleLength, which reports through
 * Add, then gives any message that reappears its earlier location and time before merging retained
 * messages.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace RenreTor
{
    public class ErrorMsg : MessageList
    {
        public ErrorMsg(MessageContainer parent) : base(parent) { }

        /// <summary>
        /// The item is stored even without a parent; the grid is only touched when mParent is set,
        /// so a parentless list still collects messages.
        /// </summary>
        public override void Add(String logLoc, String msg, ClearLevel level) 
        {
            mList.Add(new LogItem(logLoc, msg, level));
            if (mParent == null) return;
            mParent.ErrorsTab.push_row(logLoc, msg);
            mParent.ErrorsTab.updateGrid(false);
        }

        /// <summary>
        /// Same flow as Add, but the stored text and the grid row both carry the CRITICAL prefix,
        /// so they stay equal when messages are later matched by text.
        /// </summary>
        public void AddCritical(String logLoc, String msg, ClearLevel level)
        {
            mList.Add(new LogItem(logLoc, "CRITICAL!!! "+msg, level));
            if (mParent == null) return;
            mParent.ErrorsTab.push_row(logLoc, "CRITICAL!!! " + msg);
            mParent.ErrorsTab.updateGrid(false);
        }

        /// <summary>
        /// Like AddCritical, with the FATAL prefix.
        /// </summary>
        public void AddFatal(String logLoc, String msg, ClearLevel level)
        {
            mList.Add(new LogItem(logLoc, "FATAL!!! " + msg, level));
            if (mParent == null) return;
            mParent.ErrorsTab.push_row(logLoc, "FATAL!!! " + msg);
            mParent.ErrorsTab.updateGrid(false);
        }

        public Boolean CheckForAnyErrors(String entryString)
        {
            // Nothing runs while a file is opening or the form is hidden; the list and grid are
            // left as they are and the result is false.
            if (mParent == null || mParent.GUI == null || mParent.GUI.OpeningFile || !mParent.GUI.FormVisible)
                return false;
            
            Boolean retVal = false;
            List<LogItem> prevList = new List<LogItem>();
            // Copies are taken before Clear so the old locations and timestamps survive the reset.
            for (int i = 0; i < mList.Count;i++)  prevList.Add(new LogItem(mList[i]));
            Clear(ClearLevel.Always, mParent.ErrorsTab);

            Boolean tempBool = CheckForInconsistentCycleLength(entryString) || retVal;

            for (int i = 0; i < prevList.Count;i++)
            {
                for (int j = 0; j < mList.Count; j++)
                    if (prevList[i].LogMessage.Equals(mList[j].LogMessage))
                    {
                        mList[j].LogLocation = prevList[i].LogLocation;
                        mList[j].TimeOccurred = prevList[i].TimeOccurred;
                        // The grid row index counts from the end of the list: with three items, j
                        // = 0 updates row 2 and j = 2 updates row 0. The break limits each old
                        // message to its first match.
                        mParent.ErrorsTab.update_row(mList.Count-(j + 1), prevList[i].LogLocation, prevList[i].LogMessage);
                        break;
                    }
            }
            MergeRetainedMessages(mParent.ErrorsTab);
            return tempBool;
        }

        //Warning if the cycle time is different than the accumulated splitTime 
        public Boolean CheckForInconsistentCycleLength(String loc)
        {
            Boolean retVal = false;
            try{
                if (mParent == null || mParent.GUI == null || mParent.GUI.SequenceTable == null || mParent.GUI.SequenceTable.RingBarrier == null || mParent.GUI.PatternScheduleTable == null)
                    return retVal;
                for (int i = 0; i < 8; i++)//Check each pattern that might be in use
                {
                    if(mParent.GUI.PatternScheduleTable.ScheduleContainsPattern(i+1))
                    {
                        PatternNodeTable pnt = mParent.GUI.GetPattern(i + 1);//Get the table
                        if (pnt != null)
                        {
                            int cycleLength = pnt.Globals.cyLen;
                            // A zero cycle length skips the pattern; otherwise a mismatch with
                            // GetTotalPhaseLength adds one warning for that pattern, and any
                            // exception makes the method return true.
                            if (cycleLength != 0)
                            {
                                int splitLength = mParent.GUI.SequenceTable.RingBarrier.GetTotalPhaseLength(pnt);

                                if (splitLength != cycleLength)
                                {
                                    Add(loc.Length > 0 ? loc : "---", "The cycle length:" + cycleLength + " for Pattern:" + (i + 1) + " does not match the accumulated split length:" + splitLength + ".  This may cause problems in the simulation.", ClearLevel.Always);
                                    retVal = true;
                                }
                            }
                        }
                    }
                }
            } catch { Console.WriteLine("Bad Catch in CheckForInconsistantCycleLength"); return true;}
            return retVal;
        }
    }
}
