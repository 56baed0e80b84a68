/*
 * The HWQS variant of the device preset composer, which the HWQS and RadioRA 3 application contexts register over
 * DevicePresetBaseViewComposer: the HWQS button properties (HWQSButtonPropertiesViewComposer, the view those contexts
 * register as "DevicePresetAssignmentTreeAndGridViewRegion") in ButtonPropertiesRegion, as DevicePresetViewComposer
 * places the Quantum ones and as the first commit's HWQS time clock composer derives from its base; the first commit
 * gives it nothing else of its own.
 */
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    public class HWQSDevicePresetViewComposer : DevicePresetBaseViewComposer
    {
        public HWQSDevicePresetViewComposer(DevicePresetViewModel devicePresetViewModel,
                                            HWQSButtonPropertiesViewComposer buttonPropertiesViewComposer,
                                            ButtonTypeViewComposer buttonTypeProgrammingViewComposer,
                                            PresetSelectionViewComposer devicePresetSelectionViewComposer,
                                            DevicePresetTreeAndGridViewComposer presetAssignmentTreeAndGridViewComposer,
                                            AdvancedConditionalProgrammingViewComposer deviceAdvancedConditionalProgrammingViewComposer,
                                            AdvancedConditionalTriggerSelectorViewComposer advancedConditionalTriggerSelectorViewComposer)
            : base(devicePresetViewModel, buttonTypeProgrammingViewComposer, devicePresetSelectionViewComposer, presetAssignmentTreeAndGridViewComposer, deviceAdvancedConditionalProgrammingViewComposer, advancedConditionalTriggerSelectorViewComposer)
        {
            this.AddViewComposerToRegion("ButtonPropertiesRegion", new ViewComposer[] { buttonPropertiesViewComposer });
            buttonPropertiesViewComposer.ViewName = "DevicePresetAssignmentTreeAndGridViewRegion";
        }
    }
}
