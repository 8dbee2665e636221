namespace RenreTor
{
    /// <summary>
    /// Enumeration of row names for page tables
    /// </summary>
    public enum AdvancedRowNames { Max2, Max3, MaxExt, RedRevert, CSMinGreen, AddedInitial, MaxInitial, MinGap, ReduceAfter, TimeToReduce,
                                            DelayWalk, WalkExpand, WalkRest, PedRecycle, PedScramble,
                                            YelLock, RedLock, NoTermCall, CondService, CNA 
                                };
}
