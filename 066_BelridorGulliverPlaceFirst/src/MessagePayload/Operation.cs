/*
 * Names the cloud operations a message can request. StringEnumConverter writes them to JSON by
 * name, and None is the default value 0.
 */
using Newtonsoft.Json;


namespace Belridor.Gulliver.PlaceFirst.MessagePayload
{
    /// <summary>
    /// Describes the operations that can be perfomed with Cloud
    /// </summary>
    [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
    public enum Operation
    {
        None,
        GetCloudEntities,
        GetPresignedURL,
        UploadArtifact,
        CreatePlaceFirstEntities,
        DownloadArtifact,
        ExportPlace,
        // members named by 056, 015 and 030, written here; numbers not in the first commit
        GetCache = 7,
        UploadFile = 8,
        Upload = 9,
        FileDownloading = 10,
        UpdateArtifact = 11,
        TemplatedSystemUpdate = 12,
        SaveTemplate = 13,
        LoadingTemplateDetail = 14,
        LoadingTemplateArtifactVersion = 15,
        GetTemplatedSystemFromCloud = 16,
        GetTemplatedArtifactVersion = 17,
        GetArtifact = 18,
        FileUploadBegin = 19,
        FileOperation = 20,
        DownloadTemplatedSystem = 21,
        DatabaseOperation = 22,
        ArtifactAcquisition = 23
    }
}
