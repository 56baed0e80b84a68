/*
 * Builds a one-off snapshot of remote-services ids, the current user's reference and the version
 * history, but only when the feature flag is on. The snapshot is formatted as localized summary
 * text. Fetch is the only way to get an instance because the constructor is private. Every
 * property is set once in its initializer.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.myBelridorService;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using static Belridor.Gulliver.DomainObjects.VersionHistoryManager;

namespace Belridor.Gulliver.QuantumResi.Main.Support;

public sealed class RemoteServicesSupportInfo
{
    public static bool IsFeatureEnabled => FeatureFlagType.EnableRemoteServicesSessionInfo.IsFeatureFlagEnabled();

    private RemoteServicesSupportInfo()
    {
    }

    /// <returns>Remote Services session info or null if feature is disabled</returns>
    public static RemoteServicesSupportInfo? Fetch()
    {
        if (!IsFeatureEnabled)
        {
            return null;
        }

        var project = Project.Fetch();
        // A null project leaves both ids null and HasAccessCode false, and a null user reference
        // becomes an empty string, so SummaryText never receives a null token.
        var info = new RemoteServicesSupportInfo
        {
            // Remote Services IDs
            PlaceId = project?.PlaceIntegrationDetails?.PlaceId,
            ProjectId = project?.Guid,
            HasAccessCode = project?.GetCloudSyncableObjectDetails()?.AccessCode is not null,

            // Current user availability
            UserReferenceId = UserManager.Instance.GetCurrentUser().UserReferenceId ?? string.Empty,

            // Version history
            VersionHistory = VersionHistoryManager.Instance.GetVersionHistory()
        };
        return info;
    }

    static string GetString(I18NStringKey stringKey, params object[] tokenReplacementValues)
        => VisualIdManager.GetManager().GetString(stringKey, tokenReplacementValues);

    static string GetYesNoString(bool value)
        => GetString((I18NStringKey)(value ? Strings.YesId : Strings.NoId));

    static class Strings
    {
        public const int YesId = 19497;
        public const int NoId = 19498;

        public const int HeaderTextId = 36177;
        public const int SummaryTextId = 36178;
    }

    /// <remarks>English-only</remarks>
    public static string HeaderText => IsFeatureEnabled
        ? GetString((I18NStringKey)Strings.HeaderTextId)
        : "Remote Services Support Summary (disabled)";

    /// <summary>
    /// Token order is header, place id, project id, user reference, yes/no, then the history lines
    /// joined by CRLF; a null Guid interpolates as an empty string. When the flag is off,
    /// HeaderText falls back to fixed English text.
    /// </summary>
    public string SummaryText => GetString((I18NStringKey)Strings.SummaryTextId,
        HeaderText, $"{PlaceId}", $"{ProjectId}", UserReferenceId, GetYesNoString(HasAccessCode),
        string.Join("\r\n", VersionHistory.Select(GetVersionHistoryText)));

    public Guid? PlaceId { get; private set; }
    public Guid? ProjectId { get; private set; }

    public bool HasAccessCode { get; private set; }

    /// <summary>
    /// The null-forgiving initializers hold because Fetch always assigns both.
    /// </summary>
    public string UserReferenceId { get; private set; } = null!;

    public ReadOnlyCollection<VersionHistoryRecord> VersionHistory { get; private set; } = null!;

    static Version GetDBVersion(VersionHistoryRecord record)
        => new Version((int)record.ToDBMajorVersion, (int)record.ToDBMinorVersion, (int)record.ToDBReleaseVersion);
    static Version GetGuiVersion(VersionHistoryRecord record)
        => new Version((int)record.ToGuiMajorVersion, (int)record.ToGuiMinorVersion, (int)record.ToGuiReleaseVersion);
    /// <summary>
    /// Each record becomes one line: the date as yyyy-MM-dd/HH:mm, then product type, operation
    /// type and versions. A record with DB parts 5, 2 and 1 prints "DB:5.2.1".
    /// </summary>
    static string GetVersionHistoryText(VersionHistoryRecord record)
        => $"{record.VersionOperationDate:yyyy-MM-dd'/'HH':'mm}: {record.VersionProductType} {record.OperationType} DB:{GetDBVersion(record)} GUI:{GetGuiVersion(record)}";

    public override string ToString() => SummaryText;
}
