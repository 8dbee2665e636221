/*
 * Declares five reference points, from LagFO 0 to LagCoordGreen 4.
 */
namespace RenreTor
{
    public enum Reference { LagFO, LeadGreen, LagEnd, CoordEnd, LagCoordGreen };
}
