/*
 * Classifies physical button types with stateless extension methods, each a pure membership test
 * on the enum value. The tests cover which types need default programming (with Pico types tested
 * separately), which are raise or lower buttons, which are Sunnata load controller buttons, and
 * which are the two Aviena toggle buttons.
 */
namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    using System;
    using System.Linq;

    public static class PhysicalButtonTypeExtensions
    {
        /// <summary>
        /// True for the eight listed types and for the Sunnata load controller on/off types. A new
        /// array is built on every call, and no Pico type is included; those are tested by
        /// IsPicoDefaultProgrammingRequiredForButtonType.
        /// </summary>
        public static bool IsDefaultProgrammingRequiredForButtonType(this PhysicalButtonType buttonType)
        {
            return new[] { 
                PhysicalButtonType.seeTouch, 
                PhysicalButtonType.QSseeTouchButton, 
                PhysicalButtonType.seeTouchOn, 
                PhysicalButtonType.seeTouchOff, 
                PhysicalButtonType.AlisseKeypadButton, 
                PhysicalButtonType.PuckButton,
                PhysicalButtonType.AvienaToggleUpButton,
                PhysicalButtonType.AvienaToggleDownButton}.Contains(buttonType)
                || IsSunnataLoadControllerButtonType(buttonType);
        }

        public static bool IsSunnataLoadControllerButtonType(this PhysicalButtonType buttonType)
        {
            return buttonType == PhysicalButtonType.SunnataLoadControllerOnButton
                || buttonType == PhysicalButtonType.SunnataLoadControllerOffButton;
        }

        /// <summary>
        /// A separate list that shares no value with IsDefaultProgrammingRequiredForButtonType, so
        /// callers needing both groups must test each.
        /// </summary>
        public static bool IsPicoDefaultProgrammingRequiredForButtonType(this PhysicalButtonType buttonType)
        {
            return buttonType == PhysicalButtonType.PICOseeTouchOn ||
                   buttonType == PhysicalButtonType.PICOseeTouchOff ||
                   buttonType == PhysicalButtonType.PICOseeTouchFavorite ||
                   buttonType == PhysicalButtonType.PICOseeTouchFavorite2 ||
                   buttonType == PhysicalButtonType.Pico2BOn ||
                   buttonType == PhysicalButtonType.Pico2BOff ||
                   buttonType == PhysicalButtonType.Pico3BFavorite ||
                   buttonType == PhysicalButtonType.PICOseeTouchToggle;
        }

        /// <summary>
        /// True only for the four raise types from different product lines; every other value,
        /// including the lower types, gives false.
        /// </summary>
        public static bool IsRaiseButtonType(this PhysicalButtonType buttonType)
        {
            switch (buttonType)
            {
                case PhysicalButtonType.seeTouchRaise:
                case PhysicalButtonType.Grx8ITRaise:
                case PhysicalButtonType.PICOseeTouchRaise:
                case PhysicalButtonType.PalladiomseeTouchRaise:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Mirror of IsRaiseButtonType: true only for the four matching lower types.
        /// </summary>
        public static bool IsLowerButtonType(this PhysicalButtonType buttonType)
        {
            switch (buttonType)
            {
                case PhysicalButtonType.seeTouchLower:
                case PhysicalButtonType.Grx8ITLower:
                case PhysicalButtonType.PICOseeTouchLower:
                case PhysicalButtonType.PalladiomseeTouchLower:
                    return true;
                default:
                    return false;
            }
        }
        /// <summary>
        /// True for the Aviena up and down toggles, the same two values that also count as needing
        /// default programming.
        /// </summary>
        public static bool IsGreatHOrnedOwlToggleButtonType(this PhysicalButtonType buttonType)
        {
            return buttonType == PhysicalButtonType.AvienaToggleUpButton
                || buttonType == PhysicalButtonType.AvienaToggleDownButton;
        }
    }
}
