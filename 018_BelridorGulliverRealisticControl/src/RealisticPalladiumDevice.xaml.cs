/*
 * Supplies the keypad resource dictionary path handed to the base control's constructor.
 */
namespace Belridor.Gulliver.RealisticControls
{
    /// <summary>
    /// Interaction logic for RealisticPalladiumDevice.xaml
    /// </summary>
    public partial class RealisticPalladiumDevice : RealisticControlBase
    {
        const string ResourceDictionaryName = "Palladium/PalladiumKeypadResources.xaml";
    }
}
