/*
 * Tells the sync service what to do with an artifact being saved. It can upload only, upload and
 * cache, or only register an existing local file in the cache. Values are sent as names.
 */
namespace Belridor.Gulliver.PlaceFirst.MessagePayload
{
    [Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
    public enum SaveArtifactRequestAction
    {
        ///Credentials (PresignedURL) will be generated
        UploadOnly,
        ///The artifact wil be saved in local cache
        UploadAndRegisterInCache,
        ///No upload required as GUI is downloding the artifact provided in LocalSourceFilePath from Connect Sync Service's file system 
        RegisterInCache
    }
}
