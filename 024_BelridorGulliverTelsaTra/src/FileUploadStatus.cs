/*
 * Records whether a file was uploaded. NoFile is 0 and is the default value.
 */
namespace Belridor.Gulliver.TelsaTra
{
    public enum FileUploadStatus
    {
        NoFile,
        FileUploaded,
        // A version row that 056 writes into a local package before its file is uploaded.
        InProgress,
        // members named by 047, written here; numbers not in the first commit
        Completed = 3,
        FinishedButDoesntExist = 4,
        NotStarted = 5
    }
}
