/*
 * Builds keypad button names in the form "<base name> <number>". The base name is either passed in
 * or looked up as a localized string. Physical buttons take their number from the three-argument
 * GetButtonNumber overload, which combines the LEAP button number, the component number and the
 * owning device. Other button types use their component number unchanged.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects;

public static partial class KeypadButtonNameGenerator
{
    public static string GenerateButtonName(I18NStringKey stringId, KeypadButton button)
    {
        // The base name is looked up through the current I18N reader, so the result follows the
        // active language.
        var baseName = BelridorI18NReader.GetReader().GetInstance().GetString(stringId);

        return GenerateButtonName(baseName, button);
    }

    public static string GenerateButtonName(string baseName, KeypadButton button)
    {
        var buttonNumber = GetButtonNumber(button);

        return BuildButtonName(baseName, buttonNumber);
    }

    public static string GenerateButtonName(string baseName, Belridor.Gulliver.InfoObjects.ModelInfo.ButtonInfo buttonInfo, DomainDeviceBase device)
    {
        var buttonNumber = GetButtonNumber(buttonInfo.LEAPButtonNumber, buttonInfo.ComponentNumber, device);
        return BuildButtonName(baseName, buttonNumber);
    }

    public static string GetButtonNumberForName(KeypadButton button)
    {
        return GetButtonNumber(button).ToString();
    }

    public static string GetButtonNumberForName(uint keypadButtonId)
    {
        // Fetches the button by its id. Only the number is returned, not the full name.
        var keypadButton = KeypadButton.Fetch(keypadButtonId);

        return KeypadButtonNameGenerator.GetButtonNumberForName(keypadButton);
    }

    private static uint GetButtonNumber(KeypadButton button)
    {    
        // Physical buttons cast their parent to DomainDeviceBase, and that cast throws if the
        // parent is some other type. All other button types skip the device and use
        // ComponentNumber directly.
        uint buttonNumber = button.ButtonType == ButtonType.PhysicalButton ? 
                GetButtonNumber(button.LEAPButtonNumber, (uint)button.ComponentNumber, (DomainDeviceBase)button.BelridorParent) :
                button.ComponentNumber;

        return buttonNumber;
    }

    private static string BuildButtonName(string baseName, uint buttonNumber)
    {
        // For example, base name "Button" and number 3 give "Button 3".
        var buttonName = $"{baseName} {buttonNumber}";

        return buttonName;
    }
}
