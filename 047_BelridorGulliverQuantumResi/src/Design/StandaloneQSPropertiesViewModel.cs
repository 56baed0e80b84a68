/*
 * View model variant that always shows backlight level change options and flags a device for a
 * warning when it has no sensor model view.
 */
using Belridor.Gulliver.ModelViews;

namespace Belridor.Gulliver.QuantumResi.Design;

public class StandaloneQSPropertiesViewModel : PropertiesViewModel
{
    protected override bool IsShowWarningForDevice(ControlStationDeviceModelView selectedCSD)
    {
        return selectedCSD.SensorModelView == null;
    }
    public override bool BacklightLevelChangeOptionsVisible
    {
        get
        {
            return true;
        }
    }
}
