//REFERENCE: http://support.microsoft.com/kb/313580
// http://support.microsoft.com/kb/813771
namespace RenreTor
{
    /// <summary>
    /// Enumeration of coordinated min green row names
    /// </summary>
    public enum CoordMinGreenRowNames
    {
        /// <summary>
        /// The values are used as row indexes in declaration order.
        /// </summary>
        TransMinGreen, RecovMinGreen, Progression
    }
    
}
