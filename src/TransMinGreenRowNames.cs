//REFERENCE: http://support.microsoft.com/kb/313580
// http://support.microsoft.com/kb/813771
namespace RenreTor
{
    /// <summary>
    /// Enumeration of row names for transit min green
    /// </summary>
    public enum TransMinGreenRowNames { TransMinGreen};

}
