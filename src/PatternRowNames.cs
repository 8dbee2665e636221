//REFERENCE: http://support.microsoft.com/kb/313580
// http://support.microsoft.com/kb/813771
namespace RenreTor
{
    /// <summary>
    /// Enumeration of row names for pattern sequence
    /// </summary>
    public enum PatternRowNames
    {
        /// <summary>
        /// Member order sets each row's index, from Splits at 0 to BalWFQueueLen at 29, so adding
        /// or moving a member shifts every later row.
        /// </summary>
        Splits,
        SplitsExtension,
        FloatingGreen,
        PermMinGreen,
        MinGreen,
        AltMax,
        VehExtension,
        TransitionMin,
        TransitionMax,
        ForceOff,
        PermStart,
        PermEnd,
        Max2,
        Max3,
        FloatingForceOff,
        Coordinated,
        WalkRest,
        PedRecall,
        MinRecall,
        MaxRecall,
        NSEMaxRecall,
        VehOmit,
        PedOmit,
        MaxInhibit,
        Lead,
        CNA,
        vehPedPermissive,
        BalWFDelay,
        BalWFNumStops,
        BalWFQueueLen
    }

    /// <summary>
    /// From Splits to MaxInhibit, 0 to 23, each value equals the same-named PatternRowNames value,
    /// so a cast between the two enums keeps the name in that range.
    /// </summary>
    public enum CustomPatternRowNames
    {
        Splits = PatternRowNames.Splits,
        SplitsExtension = PatternRowNames.SplitsExtension,
        FloatingGreen = PatternRowNames.FloatingGreen,
        PermMinGreen = PatternRowNames.PermMinGreen,
        MinGreen = PatternRowNames.MinGreen,
        AltMax = PatternRowNames.AltMax,
        VehExtension = PatternRowNames.VehExtension,
        TransitionMin = PatternRowNames.TransitionMin,
        TransitionMax = PatternRowNames.TransitionMax,
        ForceOff = PatternRowNames.ForceOff,
        PermStart = PatternRowNames.PermStart,
        PermEnd = PatternRowNames.PermEnd,
        Max2 = PatternRowNames.Max2,
        Max3 = PatternRowNames.Max3,
        FloatingForceOff = PatternRowNames.FloatingForceOff,
        Coordinated = PatternRowNames.Coordinated,
        WalkRest = PatternRowNames.WalkRest,
        PedRecall = PatternRowNames.PedRecall,
        MinRecall = PatternRowNames.MinRecall,
        MaxRecall = PatternRowNames.MaxRecall,
        NSEMaxRecall = PatternRowNames.NSEMaxRecall,
        VehOmit = PatternRowNames.VehOmit,
        PedOmit = PatternRowNames.PedOmit,
        MaxInhibit = PatternRowNames.MaxInhibit,
        /// <summary>
        /// This enum has no Lead, so CNA takes 24 and the rest run up to BalWFQueueLen at 28. Each
        /// is one below its PatternRowNames namesake, where Lead is 24 and CNA is 25, so casts from
        /// CNA on land on a different name.
        /// </summary>
        CNA,
        vehPedPermissive,
        BalWFDelay,
        BalWFNumStops,
        BalWFQueueLen
    }
}
