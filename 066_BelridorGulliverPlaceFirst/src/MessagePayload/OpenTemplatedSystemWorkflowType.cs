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
        ReassignTemplateOnTemplatedSystem
    }
}
