//REFERENCE: http://support.microsoft.com/kb/313580
// http://support.microsoft.com/kb/813771

namespace RenreTor
{
    /// <summary>
    /// Enumeration of row names for vehicle detector test
    /// </summary>
    public enum VehDetectorRows { DetectorRow, DelayRow, ExtendRow, CarryOverRow, QueueLimitRow, DetectorModeRow, AddedInitialModeRow, CallRow, YellowLockRow, RedLockRow, ExtendPhasesRow, XSwitchPhasesRow, BalCallID, BalSubCallID};
    /// <summary>
    /// Enumeration of row names for pedestrian detector test
    /// </summary>
    public enum PedDetectorRows { DetectorRow, PedsRow};
}
