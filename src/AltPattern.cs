/*
 * Declares nine values: None at 0, then Pattern1 to Pattern8 at 1 to 8.
 */
namespace RenreTor
{
    public enum AltPattern { None, Pattern1, Pattern2, Pattern3, Pattern4, Pattern5, Pattern6, Pattern7, Pattern8 };
}
