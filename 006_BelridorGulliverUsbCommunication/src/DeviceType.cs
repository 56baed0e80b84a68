/*
 * Device platform: iOS, or MTP for devices handled by MTPDevice.
 */
namespace Belridor.Gulliver.UsbCommunicationFramework;

public enum DeviceType
{
    iOS,
    MTP
}
