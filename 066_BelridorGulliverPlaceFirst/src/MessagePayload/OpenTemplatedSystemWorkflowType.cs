/*
 * Kinds of workflow for opening a templated system; Unknown is the default value 0.
 */
namespace Belridor.Gulliver.PlaceFirst.MessagePayload
{
    public enum OpenTemplatedSystemWorkflowType
    {
        Unknown,
        OpenTemplatedSystem,
        CreateTemplatedSystem,
        ApplyUpdateOnTemplatedSystem,
        ReassignTemplateOnTemplatedSystem,
        // members named by 056's TemplatedSystemWorkflowService, written here; numbers not in the first commit
        CreateVersionAndDownload = 5,
        DownloadButNoCreateTemplateVersion = 6,
        WorkflowSameVersion = 7,
        UpgradeOrRevertNoChange = 8,
        // members named by 030's TemplatedSystemMessageProcessingService, written here; numbers not in the first commit
        FirstTimeLocalOpen = 9,
        SubsequentLocalOpen = 10,
        TemplatedSystemUpdateChecks = 11,
        TemplatedSystemUpdateMigration = 12,
        // members named by 047, written here; numbers not in the first commit
        DownloadAndLoad = 13,
        DownloadAndLoadWithWarningHandling = 14,
        NoEditDownload = 15,
        ProjectLoaded = 16
    }
}
