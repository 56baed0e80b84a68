/*
 * Reports an artifact upload as failed, successful or not requested.
 */
namespace Belridor.Gulliver.PlaceFirst.MessagePayload
{
    public enum SaveArtifactStatusCode
    {
        UploadFailed,
        UploadSuccessful,
        UploadNotRequested
    }
}
