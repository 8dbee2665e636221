//REFERENCE: http://support.microsoft.com/kb/313580
// http://support.microsoft.com/kb/813771

namespace RenreTor
{
    /// <summary>
    /// Enumeration of row names for Track Clearance 
    /// </summary>
    public enum TrackClearance2RowNames
    {
        /// <summary>
        /// The values are used as row indexes in declaration order.
        /// </summary>
        TrackClearance,
        TCVehSGs,
        TCPedSGs,
        TCOvlSGs
    };
}
