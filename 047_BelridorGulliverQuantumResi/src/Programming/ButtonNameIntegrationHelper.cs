/*
 * Decides, from the keypad type flags on a device model view, whether button names for integration
 * are supported, shown, editable and present. Each check is a pure predicate with no shared state,
 * so callers can use them in any order. Name visibility also depends on the selected programmable
 * item. The editing check adds a model-info test for one PICO variant.
 */
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.ModelViews;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    public static class ButtonNameIntegrationHelper
    {
        /// <summary>
        /// True for the five keypad families listed; every other device yields false.
        /// </summary>
        public static bool IsMultiLineEngraving(DeviceModelViewBase selectedDevice) =>
            selectedDevice.IsRFDartKeypad || selectedDevice.IsAlisseKeypad || selectedDevice.IsPalladiomKeypad || selectedDevice.IsGrafikTHybridKeypad || selectedDevice.IsViertiKeypad;

        /// <summary>
        /// Wider set than the multi-line check: it adds PICO, Grafik (wired and wireless),
        /// SeeTouch, hybrid, Signature Series, table-top and Aviena keypads.
        /// </summary>
        public static bool IsButtonNameForIntegrationSupported(DeviceModelViewBase selectedDevice) =>
            selectedDevice.IsRFDartKeypad || selectedDevice.IsPICO || selectedDevice.IsAlisseKeypad || selectedDevice.IsPalladiomKeypad || selectedDevice.IsGrafikKeypad || selectedDevice.IsSeeTouch || selectedDevice.IsGrafikKeypadWireless || selectedDevice.IsHybridKeypad || selectedDevice.IsSignatureSeriesKeypad || selectedDevice.IsTableTopKeypad || selectedDevice.IsAvienaKeypad || selectedDevice.IsViertiKeypad;

        public static bool IsButtonNameVisibleForLowerAndRaiseButton(DeviceModelViewBase selectedDevice, IProgrammableItemModelView selectedProgrammableItem)
        {
            var parameterVisibility = true;
            // PICO devices and items that are not KeypadButtonModelView keep the default true, so
            // a raise button on a PICO shows its name, while the same button on a Grafik keypad
            // hides it.
            if (!selectedDevice.IsPICO && selectedProgrammableItem is KeypadButtonModelView buttonModelView)
                parameterVisibility = !buttonModelView.IsLowerButton && !buttonModelView.IsRaiseButton;

            return parameterVisibility;
        }

        /// <summary>
        /// Negative list: editing is refused for RFDart, Palladiom, SeeTouch and Vierti keypads and
        /// for the 4-button PICO checked below.
        /// </summary>
        public static bool IsButtonNameAllowedForEditing(DeviceModelViewBase selectedDevice) =>
            !selectedDevice.IsRFDartKeypad && !selectedDevice.IsPalladiomKeypad && !selectedDevice.IsSeeTouch && !selectedDevice.IsViertiKeypad && !IsShade4BPico(selectedDevice);

        private static bool IsShade4BPico(DeviceModelViewBase selectedDevice) =>
            (selectedDevice.Device?.ModelInfo?.ControlStationDeviceInfo?.ControlStationDeviceType ?? default(ControlStationDeviceType)) == ControlStationDeviceType.SwitchPro_4BPICO;

        /// <summary>
        /// To check the button name is supported for integration.
        /// </summary>
        /// <param name="selectedKeypadButtonModelView">keypad Button modelview</param>
        /// <returns>Returns whether button name for integration</returns>
        public static bool IsButtonNameForIntegrationPresent(KeypadButtonModelView selectedKeypadButtonModelView)
        {
            bool isButtonName = false;
            // A null button, or one whose parent is not a ControlStationDeviceModelView, returns
            // false; the flags are read from that parent, not from a separately selected device.
            if (selectedKeypadButtonModelView?.ParentModelView is ControlStationDeviceModelView controlStation)
            {
                isButtonName = controlStation.IsAlisseKeypad || controlStation.IsPICO || controlStation.IsSeeTouch || controlStation.IsGrafikKeypad || controlStation.IsGrafikKeypadWireless || controlStation.IsHybridKeypad || controlStation.IsSignatureSeriesKeypad || controlStation.IsTableTopKeypad || controlStation.IsAvienaKeypad || controlStation.IsViertiKeypad;
            }
            return isButtonName;
        }
    }
}
