namespace Belridor.Gulliver.Infrastructure.DeviceCommandFramework
{
    /// <summary>
    /// Defines the supported delegate prototype that encapsulates the activity of sending a command to an endpoint.
    /// </summary>
    public delegate MessageResult SendMessageDelegate();
}
