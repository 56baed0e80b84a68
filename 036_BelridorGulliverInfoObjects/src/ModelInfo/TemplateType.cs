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
    QsGraphical = 17,
    Pico = 18,
    Sensor = 19,
    Keypad = 20,
    Backlight = 21,
    ColorablePart = 22,
    Color = 23,
    KeypadOnKeyswitch = 24,
    ExternalPowerSupplyDevice = 25,
    PowerPanel = 26,
    Hardware = 27,
    PowerPack = 28,
    QsPanelModule = 29,
    ThirdPartyPanelModule = 30,
    CustomControl = 31,
    ColorableAssembly = 32,
    CustomControllableDevice = 33,
    QSG = 34,
    KeypadSingle = 35,
    ColorableSingle = 36,
    KeySwitch = 37,
    PowerSupply = 38,
    Network = 39,
    QSPanel = 40,
    ThirdPartyPanel = 41,
    EnclosureColor = 42,
    GrafikEyeDevice = 43,
    Seetouch = 44,
    Phantom = 45,
    ExternalPowerSupply = 46,
    QuantumHardware = 47,
    ElectronicDevice = 48,
    SwitchPositionLabel = 49,
    // members named by 047, written here; numbers not in the first commit
    DeviceSensor = 50
}
