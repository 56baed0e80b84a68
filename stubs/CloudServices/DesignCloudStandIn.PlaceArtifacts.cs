/*
 * Stand-in for the design cloud (see DesignCloudStandIn): the file of a place's artifact, as 056's place
 * upload and open reach it. Updating the artifact (PUT) keeps it and answers it with an upload address of
 * the file storage stand-in as its blob reference; reading it (GET) answers its tags (none yet: an empty
 * set) and, once its file is in the storage, a download address as its blob reference. An artifact the
 * cloud does not hold is 404, as the store answers.
 */
using System.Net;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

namespace CloudServices
{
    public sealed partial class DesignCloudStandIn
    {
        private bool AnswerPlaceArtifact(HttpListenerContext context, string method, string key, JsonNode body)
        {
            if (!Regex.IsMatch(key, "^place/[^/]+/artifact/[^/]+$") || !resources.TryGetValue(key, out JsonNode artifact))
            {
                return false;
            }

            switch (method)
            {
                case "PUT" when body is JsonObject:
                    resources[key] = body;
                    JsonNode updated = body.DeepClone();
                    updated["ArtifactBlobReference"] = storage.PreSign("PUT", key);
                    Send(context, 200, updated);
                    return true;
                case "GET":
                    JsonNode read = artifact.DeepClone();
                    read["ArtifactTags"] ??= new JsonObject();
                    if (storage.File(key) != null)
                    {
                        read["ArtifactBlobReference"] = storage.PreSign("GET", key);
                        read["fileUploadStatus"] = "FileUploaded";
                    }
                    Send(context, 200, read);
                    return true;
                default:
                    return false;
            }
        }
    }
}
