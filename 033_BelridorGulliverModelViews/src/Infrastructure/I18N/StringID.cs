/*
 * String table StringID: the generated table is absent from the first commit, so it is written here in its
 * plainest working form (as 029 and 007 wrote theirs): each member is a string key equal to its own name.
 * Only the members that the callers name are listed.
 */
namespace Belridor.Gulliver.Infrastructure.I18N
{
    public static class StringID
    {
        public const string Completed = "Completed";
        public const string FailedStatus = "FailedStatus";
        public const string FailedToTransferFile = "FailedToTransferFile";
        public const string FileSentSuccessFully = "FileSentSuccessFully";
        public const string ProcessorRebootWaitMessage = "ProcessorRebootWaitMessage";
        public const string SavingMyProject = "SavingMyProject";
        public const string TransferFailedNotScheduled = "TransferFailedNotScheduled";
        public const string TransferSuccessfulComplete = "TransferSuccessfulComplete";
    }
}
