//REFERENCE: http://support.microsoft.com/kb/313580
// http://support.microsoft.com/kb/813771
namespace RenreTor
{
    /// <summary>
    /// Enumeration of row names for preempt sequence
    /// </summary>
    public enum Preempt1RowNames
    {
        /// <summary>
        /// The values are used as row indexes, so the order must match the table.
        /// </summary>
        Enabled,
        ExitMode,
        ChangePhaseNext,
        EnablePhases,
        PreemptInputs,
        StartGreen,
        StartWalk,
        StartPedClr
    }

   /// <summary>
   /// Enumeration of row names for Preempt 2 Table
   /// </summary>
    public enum Preempt2RowNames { ZeroPhaseWalk, ZeroPhasePedClr, ZeroPhaseGreen, ZeroOVLGreen, ReserviceInhSame, ReserviceInhAll, ServicePriority};
    
    /// <summary>
    /// Enumeration of row names for Preempt Exit 1 Table
    /// </summary>
    public enum PreemptExit1RowNames {DwellVehSGs, DwellPedSGs, DwellOVLSGs};

    /// <summary>
    /// Enumeration of row names for Preempt Exit 2 Table
    /// </summary>
    public enum PreemptExit2RowNames {ExitVehSGs, ExitPedSGs};

    /// <summary>
    /// Enumeration of row names for Preempt Input Table
    /// </summary>
    public enum PreemptInputRowNames {DetectorType, Presence, CheckIn, CheckOut, CallingPoint, Lateness, DelayCallTime, CheckoutLimTime, LockedCall};
    public enum PreemptInputDetectorTableTypes { Presence, CheckinCheckout };
    }
