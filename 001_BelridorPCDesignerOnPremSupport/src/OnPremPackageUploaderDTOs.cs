/*
 * Request and response shapes for the upload link, the completion notice and status polling,
 * serialized by Newtonsoft.Json under the snake_case names in their JsonProperty attributes.
 */
using Newtonsoft.Json;

namespace Belridor.PCDesigner.OnPremSupport;

public class PreSignedUrlRequest
{
    [JsonProperty("bucket")]
    public string bucket { get; set; }

    [JsonProperty("filename")]
    public string filename { get; set; }

    [JsonProperty("expires_in")]
    public int expires_in { get; set; }
}

public class PreSignedUrlResponse
{
    [JsonProperty("file_path")]
    public string file_path { get; set; }

    [JsonProperty("upload_url")]
    public string upload_url { get; set; }
}

public class UploadNotificationRequest
{
    [JsonProperty("file_name")]
    public string FileName { get; set; }

    [JsonProperty("file_path")]
    public string FilePath { get; set; }
}

/// <summary>
/// Token is the only field the uploader acts on; a blank token ends the flow as a failed notice.
/// </summary>
public class UploadNotificationResponse
{
    [JsonProperty("status")]
    public string Status { get; set; }

    [JsonProperty("message")]
    public string Message { get; set; }

    [JsonProperty("token")]
    public string Token { get; set; }
}

/// <summary>
/// StatusDisplay decides the polling result; CreatedAtFormatted is only logged.
/// </summary>
public class UploadStatusResponse
{
    [JsonProperty("status_display")]
    public string StatusDisplay { get; set; }

    [JsonProperty("created_at_formatted")]
    public string CreatedAtFormatted { get; set; }
}
