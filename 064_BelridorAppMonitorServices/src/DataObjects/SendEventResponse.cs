namespace Belridor.AppMonitorServices.DataObjects;

/// <summary>
/// Represents response for send analytic event request
/// </summary>
public record SendEventResponse
{
    /// <summary>
    /// Message
    /// </summary>
    public string Message { get; init;}
}
