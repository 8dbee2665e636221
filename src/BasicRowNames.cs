//REFERENCE: http://support.microsoft.com/kb/313580
// http://support.microsoft.com/kb/813771
namespace RenreTor
{
    /// <summary>
    /// Enumeration of row names for basic table
    /// </summary>
    public enum BasicRowNames { SGNumber, SGName, MinGreen, VehExt, Max1, Yellow, RedClr,
                                    PedPhase, Walk, PedClr,
                                    StartUp, MinRecall, MaxRecall, PedRecalls, SoftRecall, NSEMaxRecall, DualEntry, BalMaxSpeed };
}
