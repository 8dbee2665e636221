//REFERENCE: http://support.microsoft.com/kb/313580
// http://support.microsoft.com/kb/813771
namespace RenreTor
{
    /// <summary>
    /// callback type
    /// </summary>
    public delegate void CustomVoidCallbackType(RBCGUI ref_dlg_object);
}
