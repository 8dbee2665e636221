/*
 * Declares two two-valued enums; Off and Yield are each 0.
 */
namespace RenreTor
{
    public enum forceOffMode
    {
        Off,
        On
    }

    public enum WalkMode
    {
        Yield, OpposingCall
    }
}
