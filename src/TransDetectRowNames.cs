//REFERENCE: http://support.microsoft.com/kb/313580
// http://support.microsoft.com/kb/813771

namespace RenreTor
{
    /// <summary>
    /// Enumeration of row names for transit detectors 
    /// </summary>
    public enum TransDetectRowNames
    {
        /// <summary>
        /// Order fixes the indexes: TransDetectCall is 0, TransDetectCallLRV is 1, and so on to
        /// TransDetectCheckout at 16. Inserting or moving a member shifts each later row.
        /// </summary>
        TransDetectCall,
        
        TransDetectCallLRV,
        TransDetect,
        TransDetectDelay,
        TransDetectExtend,
        TransDetectTravel,
        TransDetectSlack,
        TransDetectAdStep,
        TransDetectAdMax,
        TransDetectCallingPoint,
        TransDetectLateness,
        TransDetectCOLimit,
        TransDetectCOMode,
        TransDetectType,
        TransDetectPresence,
        TransDetectCheckin,
        TransDetectCheckout
    };
}
