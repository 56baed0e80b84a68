/*
 * Extends the advanced device tab composer with a button properties view. The base constructor
 * registers and names the button type, preset selection, tree-and-grid and conditional programming
 * composers. This constructor then adds one more region. The base region switching is inherited
 * unchanged, and no override here switches ButtonPropertiesRegion.
 */
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    /// <summary>
    /// ViewComposer to compose the DevicePresetView contained Views, Region.
    /// </summary>
    public class DevicePresetViewComposer : DevicePresetBaseViewComposer
    {
        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="DevicePresetViewComposer"/> class.
        /// </summary>
        /// <param name="devicePresetViewModel">The Device Preset View Model.</param>
        /// <param name="buttonPropertiesViewComposer">
        /// Composite View to display Programming Device Button Properties. 
        /// Contents of a Tab Page of the Advanced Device Data Controls
        /// </param>
        /// <param name="devicePresetSelectionViewComposer">
        /// Composite View to display Programming Device Button Group Properties. 
        /// Contents of a Tab Page of the Advanced Device Data Controls
        /// </param>
        /// <param name="presetAssignmentTreeAndGridViewComposer">
        /// Composite View to display a View Composer for Preset Assignment. 
        /// Contents of a Tab Page of the Advanced Device Data Controls
        /// </param>
        /// <param name="deviceAdvancedConditionalProgrammingViewComposer">
        /// Composite View to display a View Composer for Advanced Conditional Programming. 
        /// Contents of a Tab Page of the Advanced Device Data Controls
        /// </param>
        /// <param name="advancedConditionalTriggerSelectorViewComposer">
        /// Composite View to display a View Composer for Advanced Conditional Trigger. 
        /// Contents of a Tab Page of the Advanced Device Data Controls
        /// </param>
        public DevicePresetViewComposer(DevicePresetViewModel devicePresetViewModel,
                                        ButtonPropertiesViewComposer buttonPropertiesViewComposer,
                                        ButtonTypeViewComposer buttonTypeProgrammingViewComposer,
                                        PresetSelectionViewComposer devicePresetSelectionViewComposer,
                                        DevicePresetTreeAndGridViewComposer presetAssignmentTreeAndGridViewComposer,
                                        AdvancedConditionalProgrammingViewComposer deviceAdvancedConditionalProgrammingViewComposer,
                                        AdvancedConditionalTriggerSelectorViewComposer advancedConditionalTriggerSelectorViewComposer)
            : base(devicePresetViewModel, buttonTypeProgrammingViewComposer, devicePresetSelectionViewComposer, presetAssignmentTreeAndGridViewComposer, deviceAdvancedConditionalProgrammingViewComposer, advancedConditionalTriggerSelectorViewComposer)
        {
            // Runs after the base constructor, so ButtonPropertiesRegion is added after the three
            // base regions are in place.
            this.AddViewComposerToRegion("ButtonPropertiesRegion", new ViewComposer[] { buttonPropertiesViewComposer });

            // Reuses the name given to the preset selector and tree-and-grid composers; it is the
            // only view registered in its region.
            buttonPropertiesViewComposer.ViewName = "DevicePresetAssignmentTreeAndGridViewRegion";
        }
        #endregion
    }
}
