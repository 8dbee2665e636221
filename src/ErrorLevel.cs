//REFERENCE: http://support.microsoft.com/kb/313580
// http://support.microsoft.com/kb/813771
namespace RenreTor
{
    /// <summary>
    /// Designation for levels of error checking
    /// </summary>
    public enum ErrorLevel
    {
        /// <summary>
        /// Levels in rising order from Success to Fatal; SkipTrace is the last value.
        /// </summary>
        Success,
        Info,
        Warning,
        Error,
        Critical,
        Fatal,
        SkipTrace
    }
}
