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
        // members named by 030's TemplatedSystemMessageProcessingService, written here; numbers not in the first commit
        TemplatedSystemUpdateChecks = 11,
        // members named by 047, written here; numbers not in the first commit
        NoEditDownload = 15,
        ProjectLoaded = 16
    }
}
