/*
 * Plain holder for a device activation outcome, its optional status code and a handled flag.
 */
namespace Belridor.Gulliver.QuantumResi.Activation
{
  public class DeviceResponseInfo
  {
    public bool IsDeviceActivated { get; set; }

    public DeviceActivationStatusCode? StatusCode { get; set; }
    public bool LeapExceptionAlreadyHandled { get; set; }
  }
}
