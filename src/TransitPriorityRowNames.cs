using System;

//REFERENCE: http://support.microsoft.com/kb/313580
// http://support.microsoft.com/kb/813771

namespace RenreTor
{
    /// <summary>
    /// Enum of transit priority table row names
    /// </summary>
    public enum TransitPriorityRowNames {UseAsSG, PriorityParent, NoCallPriority, PriorityPhases, PriotityMinGreen, PriorityYellow, PriorityClearance, AdvCallTime, PriorityExtension, PriorityCallMode, Priority, ReserviceSame, ReserviceAll };
}
