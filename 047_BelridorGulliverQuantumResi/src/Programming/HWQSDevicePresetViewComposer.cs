/*
 * The HWQS variant of the device preset composer, which the HWQS and RadioRA 3 application contexts register over
 * DevicePresetBaseViewComposer: the button properties (ButtonPropertiesViewComposer, over HWQSButtonPropertiesViewModel)
 * in their region, as DevicePresetViewComposer places them; the first commit gives it nothing else of its own.
 */
namespace Belridor.Gulliver.QuantumResi.Programming
{
    public class HWQSDevicePresetViewComposer : DevicePresetViewComposer
    {
        public HWQSDevicePresetViewComposer(DevicePresetViewModel devicePresetViewModel,
                                            ButtonPropertiesViewComposer buttonPropertiesViewComposer,
                                            ButtonTypeViewComposer buttonTypeProgrammingViewComposer,
                                            PresetSelectionViewComposer devicePresetSelectionViewComposer,
                                            DevicePresetTreeAndGridViewComposer presetAssignmentTreeAndGridViewComposer,
                                            AdvancedConditionalProgrammingViewComposer deviceAdvancedConditionalProgrammingViewComposer,
                                            AdvancedConditionalTriggerSelectorViewComposer advancedConditionalTriggerSelectorViewComposer)
            : base(devicePresetViewModel, buttonPropertiesViewComposer, buttonTypeProgrammingViewComposer, devicePresetSelectionViewComposer, presetAssignmentTreeAndGridViewComposer, deviceAdvancedConditionalProgrammingViewComposer, advancedConditionalTriggerSelectorViewComposer)
        {
        }
    }
}
