//REFERENCE: http://support.microsoft.com/kb/313580
// http://support.microsoft.com/kb/813771
namespace RenreTor
{
    /// <summary>
    /// Enumeration of coordinated priority row names
    /// </summary>
    public enum CoordPriorityRowNames
    {
        /// <summary>
        /// The values are used as row indexes in declaration order.
        /// </summary>
        CoordVehPhaseRow, CoordPedPhaseRow, CoordPriorityRow, CoordExtendLimit
    }
    
}
