/*
 * Declares three values: Yield 0, Partial 1, Omit 2.
 */
namespace RenreTor
{
    public enum PedPermissiveMode { Yield, Partial, Omit };
}
