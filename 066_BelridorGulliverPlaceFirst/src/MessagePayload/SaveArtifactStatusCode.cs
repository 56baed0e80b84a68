/*
 * Reports an artifact upload as failed, successful or not requested.
 */
namespace Belridor.Gulliver.PlaceFirst.MessagePayload
{
    public enum SaveArtifactStatusCode
    {
        UploadFailed,
        UploadSuccessful,
        UploadNotRequested,
        // named by 056's templated-system upload (no outcome yet); number not in the first commit
        None = 3
    }
}
