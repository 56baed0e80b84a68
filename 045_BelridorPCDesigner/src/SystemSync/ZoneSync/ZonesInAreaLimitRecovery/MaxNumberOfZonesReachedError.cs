/*
 * Describes the recoverable error raised when a staged zone cannot go into its area because the
 * area already holds its maximum number of zones. It writes a log entry with the area's name and
 * id and the zone's id. It also builds a localized message from the zone name, the area's display
 * path and the limit of 100.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.PCDesigner.StagedDomainObjects;
using Belridor.PCDesigner.SystemSyncCommon;
using Microsoft.Extensions.Logging;

namespace Belridor.PCDesigner.SystemSync.ZoneSync.ZonesInAreaLimitRecovery;

/// <summary>
/// /Determines if a Zone cannot be created (parent area already has 100 zones)
/// </summary>
/// <param name="StagedZone">The Zone which we attempted to sync</param>
/// <param name="ParentArea">The area that already contains 100 zones. This is the eventual parent of the StagedZone</param>
[BelridorLogging]
public record MaxNumberOfZonesReachedError(StagedZone StagedZone, Area ParentArea) : IRecoverableError
{
    private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
    private class LogT { }
    /// <summary>
    /// The localized string reader is fetched once, when the record is created.
    /// </summary>
    private readonly IBelridorI18NReaderInstance stringReader = BelridorI18NReader.GetReader().GetInstance();
    /// <summary>
    /// The report option starts as LogAndPopup. The internal setter lets MaxZonesInAreaAutoFix
    /// lower it once its remedy has run.
    /// </summary>
    public UserReportOptions UserReport { get; internal set; } = UserReportOptions.ShowAsNeedsUserAction;

    public void LogErrorMessage()
    {
        Log.LogInformation("Max number of zones exceeded in area with name {AreaName} and id {AreaId}. So, could not add a new zone with id {ZoneId} in that parent.",
            ParentArea.Name, ParentArea.Id, StagedZone.ObjectId);
    }

    public string UserFacingErrorDescription()
    {
        // The three values fill the localized template, and 100u is passed as the zone limit.
        return stringReader.GetString(I18NStringKey.MaxNumberOfZonesReachedError,
                StagedZone.Name,
            ParentArea.GraphicalFullPathWithoutRootAreaAndProcessorSystemNameWithAngleSeparator,
            100u);
    }
}
