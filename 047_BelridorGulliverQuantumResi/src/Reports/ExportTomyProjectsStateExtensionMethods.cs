/*
 * Turns an export state, or a count of projects still to export, into localized progress text for
 * the export dialog. Both methods map their input to a fixed string key, look it up through
 * BelridorI18NReader and return the text, so callers only choose which state or count to show.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.I18N;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.QuantumResi.Reports;

[BelridorLogging]
public static class ExportTomyProjectsStateExtensionMethods
{
    /// <summary>
    /// Get the message for the Export To My Projects dialog based on the current state
    /// </summary>
    public static string GetMessage(this ExportTomyProjectsState exportTomyProjectsState, string projectId = "")
    {
        // Starts empty, so None and any state value not listed in the switch return an empty
        // string.
        var message = string.Empty;
        switch (exportTomyProjectsState)
        {
            case ExportTomyProjectsState.None:
                message = string.Empty;
                break;
            case ExportTomyProjectsState.InQueue:
                message = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Busy_ProgressMessageExportInQueue);
                break;
            case ExportTomyProjectsState.InProgress:
                message = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Busy_ProgressMessageExportInProgress);
                break;
            case ExportTomyProjectsState.Completed:
                // Only the Completed text is formatted with projectId; when the caller omits it,
                // the default empty string is passed in.
                message = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Busy_ProgressMessageExportCompleted, projectId);
                break;
            case ExportTomyProjectsState.Failed:
                message = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Busy_ProgressMessageExportFailed);
                break;
        }
        return message;
    }
    /// <summary>
    /// Get the message for the Export To My Projects dialog based on the number of projects left
    /// </summary>
    public static string GetSubMessage(this ExportTomyProjectsState exportTomyProjectsState, int count)
    {
        var message = string.Empty;
        // Counts 0 to 3 have their own keys. Any other value, negative or above three, falls to
        // the default branch, which reads the same key as case 3, so a count of 7 shows the
        // three-projects-left text.
        switch (count)
        {
            case 0:
                message = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Busy_ProgressSubMessageExportZeroProjectLeft);
                break;
            case 1:
                message = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Busy_ProgressSubMessageExportOneProjectLeft);
                break;
            case 2:
                message = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Busy_ProgressSubMessageExportTwoProjectLeft);
                break;
            case 3:
                message = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Busy_ProgressSubMessageExportThreeProjectLeft);
                break;
            default:
                message = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Busy_ProgressSubMessageExportThreeProjectLeft);
                break;
        }
        return message;
    }
}
