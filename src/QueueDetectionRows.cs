/*
 * Declares six row indexes, from DetectorNum 0 to ActionIdx 5.
 */
using System;
namespace RenreTor
{
    
    public enum QueueDetectionRows { DetectorNum, DelayOn, DelayOff, Control, Action, ActionIdx};
}
