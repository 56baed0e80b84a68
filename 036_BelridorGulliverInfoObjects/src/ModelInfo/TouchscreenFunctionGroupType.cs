/*
 * Touchscreen function groups, numbered 0 to 5 in declaration order, each linked to display text
 * resources.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    /// <summary>
    /// The enum of function group types for touchscreens
    /// </summary>
    public enum TouchscreenFunctionGroupType
    {
        /// <summary>
        /// Lights carries two texts: a plural-flavored group name from the general resources and a
        /// default keypad button text from the touchscreen resources.
        /// </summary>
        [I18NInformation(textFlavor: TextFlavor.Plural, resourceId: (int)GeneralLanguageResourceIdInfoObject.TouchscreenFunctionGroupTypeLights),
         I18NInformation(resourceId: (int)TouchscreenLanguageResourceIdInfoObject.KeypadButtonTypeLightsDefaultText)]
        Lights = 0,

        /// <summary>
        /// Shades follows the same two-text pattern as Lights.
        /// </summary>
        [I18NInformation(textFlavor: TextFlavor.Plural, resourceId: (int)GeneralLanguageResourceIdInfoObject.TouchscreenFunctionGroupTypeShades),
         I18NInformation(resourceId: (int)TouchscreenLanguageResourceIdInfoObject.KeypadButtonTypeShadesDefaultText)]
        Shades = 1,

        /// <summary>
        /// Temperature and the members after it have only one text, with no plural flavor and no
        /// default button text.
        /// </summary>
        [I18NInformation(resourceId: (int)GeneralLanguageResourceIdInfoObject.TouchscreenFunctionGroupTypeTemperature)]
        Temperature = 2,

        [I18NInformation(resourceId: (int)GeneralLanguageResourceIdInfoObject.TouchscreenFunctionGroupTypeAudio)]
        Audio = 3,

        [I18NInformation(resourceId: (int)GeneralLanguageResourceIdInfoObject.TouchscreenFunctionGroupTypeEnergy)]
        Energy = 4,

        [I18NInformation(resourceId: (int)GeneralLanguageResourceIdInfoObject.TouchscreenFunctionGroupTypeFavorites)]
        Favorites = 5,
        // members named by 007, written here; numbers not in the first commit
        KeypadSingle = 6,
        KeypadMatrix = 7,
        Basic = 8,
        GlobalScene = 9,
        LightingZone = 10,
        ShadeGroup = 11,
        AdvancedAreaController = 12,
        // named by 033, written here; numbers not in the first commit
        Climate = 13,
        HVAC = 14,
        HVACDisplay = 15,
        Lighting = 16,
        // members named by 047, written here; numbers not in the first commit
        Global = 17,
        PlaceTileFunctionGroup = 18,
        ZoneControl = 19,
        Zones = 20,
        Zoning = 21,
        // named by 047 (the dynamic keypad load control), written here; numbers not in the first commit
        LightingControl = 22
    }
}
