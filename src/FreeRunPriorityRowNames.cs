//REFERENCE: http://support.microsoft.com/kb/313580
// http://support.microsoft.com/kb/813771

namespace RenreTor
{
    /// <summary>
    /// Enumeration of row names for priority sequence
    /// </summary>
    public enum FreeRunPriorityRowNames {FreeRunVehPhaseRow, FreeRunPedPhaseRow, FreeRunPriorityRow, FreeRecovery, FreeRunExtendLimit};
   
}
