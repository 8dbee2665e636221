//REFERENCE: http://support.microsoft.com/kb/313580
// http://support.microsoft.com/kb/813771
namespace RenreTor
{
    /// <summary>
    /// Enumeration of row names for transit globals 
    /// </summary>
    public enum TransitGlobalsRowNames
    {
        /// <summary>
        /// The values are used as row indexes in declaration order.
        /// </summary>
        DetectorSlack, DetectorThreshold, FreeAltSequence, CoordAltSequence
       
    };

}
