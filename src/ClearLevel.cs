//REFERENCE: http://support.microsoft.com/kb/313580
// http://support.microsoft.com/kb/813771
namespace RenreTor
{
    /// <summary>
    /// Designation for levels at which messages should be cleared
    /// </summary>
    public enum ClearLevel
    {
        /// <summary>
        /// Each value sets when the messages at that level are cleared.
        /// </summary>
        Always, //exe new file, cleared when user saves, closes, or creates
        OnSave, //exe saved, append or overwrite, cleared when writing to file
        OnNewFile, //exe new file, saved when writing to file
        OnExit //exe opened, closed, saved, or created, cleared when appending
    }
}
