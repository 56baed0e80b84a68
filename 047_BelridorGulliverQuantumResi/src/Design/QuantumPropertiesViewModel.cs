/*
 * View model variant that always shows the backlight level change options.
 */
namespace Belridor.Gulliver.QuantumResi.Design;

public class QuantumPropertiesViewModel : PropertiesViewModel
{
    public override bool BacklightLevelChangeOptionsVisible
    {
        get
        {
            return true;
        }
    }
}
