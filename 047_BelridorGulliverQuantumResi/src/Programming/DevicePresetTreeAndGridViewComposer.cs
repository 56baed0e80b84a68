/*
 * Wires the device assignable-object tree and the device preset assignment grid into the shared
 * tree-and-grid composer. Both child composers get the view name
 * "DevicePresetAssignmentTreeAndGridViewRegion". DevicePresetBaseViewComposer gives this composer
 * the same name.
 */
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    /// <summary>
    /// Composer of the presentation layer components for the composite DevicePresetAssignmentTreeAndGridView.
    /// This class will create the DevicePresetTreeViewComposer and DevicePresetAssignmentGridViewComposer to
    /// arrange Device specific programming view layout
    /// </summary>
    public class DevicePresetTreeAndGridViewComposer : PresetAssignmentTreeAndGridViewComposer<DevicePresetAssignmentGridViewModel, DevicePresetAssignmentGridView>
    {
        #region Constructors and Destructors

        public DevicePresetTreeAndGridViewComposer(PresetAssignmentTreeAndGridViewModel presetAssignmentTreeAndGridViewModel,
            DevicePresetTreeViewComposer assignableObjectTreeViewComposer,
            ViewComposer<DevicePresetAssignmentGridViewModel, DevicePresetAssignmentGridView> presetAssignmentGridViewComposer)
            : base(presetAssignmentTreeAndGridViewModel, assignableObjectTreeViewComposer,presetAssignmentGridViewComposer)
        {
            // The base constructor has already received both composers; the names are set
            // afterwards on those same instances.
            assignableObjectTreeViewComposer.ViewName = "DevicePresetAssignmentTreeAndGridViewRegion";
            presetAssignmentGridViewComposer.ViewName = "DevicePresetAssignmentTreeAndGridViewRegion";
        }
        #endregion
    }
}
