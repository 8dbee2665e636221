//REFERENCE: http://support.microsoft.com/kb/313580
// http://support.microsoft.com/kb/813771
namespace RenreTor
{
    public enum TransitionMode
    { Best, 
        LongMode,       // phases and overlaps must meet optimal cycle length and offset to switch plans
        BestIgnorePed,  // only phases and overlaps must meet optimal cycle length and offset to switch plans
        Best2           // phases and overlaps must meet optimal cycle length and offset to switch plans
    };
}
