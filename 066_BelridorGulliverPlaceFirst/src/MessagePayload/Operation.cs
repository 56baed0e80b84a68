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
        ExportPlace
    }
}
