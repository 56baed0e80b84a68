/*
 * Lays out the advanced device programming tab by placing child composers in three regions and
 * switching which one is active. Button type goes to ButtonTypeSelectorRegion.
 * PresetSelectionRegion holds the preset selector and the conditional trigger selector.
 * PresetAssignmentTreeAndGridRegion holds the tree-and-grid and the conditional programming view.
 * Each pair is told apart by the ViewName set in the constructor. The overrides activate the
 * matching name when the programming model changes or a trigger is selected or deselected.
 */
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.QuantumResi.Common;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    /// <summary>
    ///  ViewComposer to compose TDevicePresetView used for composing views for the Programming Advanced Device tab
    /// </summary>
    public class DevicePresetBaseViewComposer : AdvancedProgrammingViewComposer<DevicePresetView>
    {
        #region Constructors and Destructors

        public DevicePresetBaseViewComposer(DevicePresetViewModel devicePresetViewModel,
                                            ButtonTypeViewComposer buttonTypeProgrammingViewComposer,
                                            PresetSelectionViewComposer devicePresetSelectionViewComposer,
                                            DevicePresetTreeAndGridViewComposer presetAssignmentTreeAndGridViewComposer,
                                            AdvancedConditionalProgrammingViewComposer deviceAdvancedConditionalProgrammingViewComposer,
                                            AdvancedConditionalTriggerSelectorViewComposer advancedConditionalTriggerSelectorViewComposer)
            : base(devicePresetViewModel)
        {
            this.AddViewComposerToRegion("ButtonTypeSelectorRegion", new ViewComposer[] { buttonTypeProgrammingViewComposer });
            this.AddViewComposerToRegion("PresetSelectionRegion", new ViewComposer[] { devicePresetSelectionViewComposer, advancedConditionalTriggerSelectorViewComposer });
            this.AddViewComposerToRegion("PresetAssignmentTreeAndGridRegion", new ViewComposer[] { presetAssignmentTreeAndGridViewComposer, deviceAdvancedConditionalProgrammingViewComposer });

            // The preset selector and the tree-and-grid share one name. They do not collide,
            // because they live in different regions and activation always names both region and
            // view.
            devicePresetSelectionViewComposer.ViewName = "DevicePresetAssignmentTreeAndGridViewRegion";
            presetAssignmentTreeAndGridViewComposer.ViewName = "DevicePresetAssignmentTreeAndGridViewRegion";
            deviceAdvancedConditionalProgrammingViewComposer.ViewName = "DevicesAdvancedConditionalProgrammingView";
            advancedConditionalTriggerSelectorViewComposer.ViewName = "DevicesAdvancedConditionalTriggerSelectorView";
        }

        /// <summary>
        /// Advanced conditional programming shows the trigger selector; otherwise the normal preset
        /// selector is shown.
        /// </summary>
        protected override void OnProgrammingModelChanged(bool isAdvancedConditionalProgrammingSelected)
        {
            if (isAdvancedConditionalProgrammingSelected)
            {
                ActivateViewInRegion("PresetSelectionRegion", "DevicesAdvancedConditionalTriggerSelectorView");
            }
            else
            {
                ActivateViewInRegion("PresetSelectionRegion", "DevicePresetAssignmentTreeAndGridViewRegion");
            }
        }

        /// <summary>
        /// Selecting a trigger swaps the tree-and-grid for the conditional programming view.
        /// </summary>
        protected override void OnTriggerSelected()
        {
            ActivateViewInRegion("PresetAssignmentTreeAndGridRegion", "DevicesAdvancedConditionalProgrammingView");
        }

        /// <summary>
        /// Deselecting a trigger brings the tree-and-grid back.
        /// </summary>
        protected override void OnTriggerDESelected()
        {
            ActivateViewInRegion("PresetAssignmentTreeAndGridRegion", "DevicePresetAssignmentTreeAndGridViewRegion");
        }

        #endregion
    }
}
