/*
 * Declares four max green modes, from MaxInhibit at 0 to Max3 at 3.
 */
namespace RenreTor
{
    public enum MaxGreenMode { MaxInhibit, Max1, Max2, Max3 };
}
