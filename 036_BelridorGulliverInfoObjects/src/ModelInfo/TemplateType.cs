/*
 * Device template kinds, numbered without gaps from Unknown at 0 to ColorablePartDeviceTemplate at
 * 16. No member carries a display-text attribute. Because Unknown is zero, an unset field reads as
 * Unknown.
 */
namespace Belridor.Gulliver.InfoObjects.ModelInfo;

public enum TemplateType
{
    Unknown = 0,
    KeypadDeviceTemplate = 1,
    QSGDeviceTemplate = 2,
    PicoDeviceTemplate = 3,
    SensorDeviceTemplate = 4,
    ColorDeviceTemplate = 5,
    KeyswitchDeviceTemplate = 6,
    PowerPackDeviceTemplate = 7,
    ExternalPowerSupplyDeviceTemplate = 8,
    PowerPanelDeviceTemplate = 9,
    HardwareDeviceTemplate = 10,
    QSPanelDeviceTemplate = 11,
    ThirdPartyPanelDeviceTemplate = 12,
    CustomControlTemplate = 13,
    EnclosureColorDeviceTemplate = 14,
    BacklightDeviceTemplate = 15,
    ColorablePartDeviceTemplate = 16,
    // members named by 007, written here; numbers not in the first commit
    SwitchPositionLabel = 49,
    // members named by 047, written here; numbers not in the first commit
    DeviceSensor = 50
}
