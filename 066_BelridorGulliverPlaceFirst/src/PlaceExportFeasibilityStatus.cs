/*
 * Outcome of an export feasibility check: feasible, or one blocking reason.
 */
namespace Belridor.Gulliver.PlaceFirst
{
    public enum PlaceExportFeasibilityStatus
    {
        InternetNotAvailable,
        ChannelNotAvailable,
        Feasible
    }
}
