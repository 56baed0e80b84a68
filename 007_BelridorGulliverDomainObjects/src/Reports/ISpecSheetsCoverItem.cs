/*
 * Flags for a spec sheet cover entry: sheet unavailable, custom device.
 */
namespace Belridor.Gulliver.DomainObjects.Reports
{
    public interface ISpecSheetsCoverItem
    {
        bool IsSpecSheetUnavailable { get; }
        bool IsCustomDevice { get; }
    }
}
