/*
 * Device platform: iOS, or MTP for devices handled by MTPDevice.
 */
namespace Belridor.Gulliver.UsbCommunicationFramework;

public enum DeviceType
{
    iOS,
    MTP,

    // The names 047's sync screen gives the two kinds.
    AppleiOS = iOS,
    AndroidOS = MTP
}
