//REFERENCE: http://support.microsoft.com/kb/313580
// http://support.microsoft.com/kb/813771
namespace RenreTor
{
    /// <summary>
    /// Enumeration of row names for page table
    /// </summary>
    public enum OVLTimingRowNames
        { Overlaps, DelayGreen, TrailGreen, YellowClearance, RedClearance, Parent, NegativeGreen, DelayEnable, TrailEnable, NegativeVehicle, NegativeOverlap};
    }
