/*
 * Builds an edit toolbox panel by placing child view composers into named regions of an
 * EditToolBoxView. The abstract base registers a toolbox composer and a picker composer, plus a
 * canvas device panel composer when one is given. Each concrete subclass fixes the child composer
 * types and assigns each child a view name after the base constructor has placed it in its region.
 */
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.QuantumResi.FloorPlan;

namespace Belridor.Gulliver.QuantumResi.Design
{
    public abstract class EditToolBoxViewComposer : CompositeViewComposer<EditToolBoxView>
    {
        /// <summary>
        /// Three-region form: toolbox, picker and the canvas device panel content region.
        /// </summary>
        public EditToolBoxViewComposer(ViewComposer toolBoxViewComposer, ViewComposer devicePickerViewComposer, ViewComposer devicePanelViewComposer)
        {
            this.AddViewComposerToRegion("ToolBoxRegion", toolBoxViewComposer);
            this.AddViewComposerToRegion("DevicePickerRegion", devicePickerViewComposer);
            this.AddViewComposerToRegion("CanvasDevicePanelContentRegion", devicePanelViewComposer);
        }

        /// <summary>
        /// Two-region form: toolbox and picker only, with no canvas device panel region.
        /// </summary>
        public EditToolBoxViewComposer(ViewComposer toolBoxViewComposer, ViewComposer devicePickerViewComposer)
        {
            this.AddViewComposerToRegion("ToolBoxRegion", toolBoxViewComposer);
            this.AddViewComposerToRegion("DevicePickerRegion", devicePickerViewComposer);
        }
    }

    /// <summary>
    /// Device variant: a device toolbox with a DevicePickerViewModel-backed picker.
    /// </summary>
    public class EditDeviceToolBoxViewComposer : EditToolBoxViewComposer
    {
        public EditDeviceToolBoxViewComposer(ToolBoxViewComposer deviceToolBoxViewComposer, ViewComposer<DevicePickerViewModel, DevicePickerView> devicePickerViewComposer)
            : base(deviceToolBoxViewComposer, devicePickerViewComposer)
        {
            ((ViewComposer)deviceToolBoxViewComposer).ViewName = "ToolBoxView";
            ((ViewComposer)devicePickerViewComposer).ViewName = "DevicePickerView";
        }
    }

    /// <summary>
    /// Equipment variant: an equipment toolbox with an EquipmentPickerViewModel-backed picker, both
    /// shown in DevicePickerView.
    /// </summary>
    public class EditEquipmentToolBoxViewComposer : EditToolBoxViewComposer
    {
        public EditEquipmentToolBoxViewComposer(EquipmentToolBoxViewComposer equipmentToolBoxViewComposer, ViewComposer<EquipmentPickerViewModel, DevicePickerView> equipmentPickerViewComposer)
            : base(equipmentToolBoxViewComposer, equipmentPickerViewComposer)
        {
            ((ViewComposer)equipmentToolBoxViewComposer).ViewName = "EquipmentToolBoxView";
            ((ViewComposer)equipmentPickerViewComposer).ViewName = "EquipmentPickerView";
        }
    }

    /// <summary>
    /// Canvas variant: the only one that fills the device panel region, and it names its
    /// CombinedDevicePickerViewModel picker "EquipmentPickerView", the same name the equipment
    /// variant uses.
    /// </summary>
    public class EditCanvasToolBoxViewComposer : EditToolBoxViewComposer
    {
        public EditCanvasToolBoxViewComposer(EquipmentToolBoxViewComposer equipmentToolBoxViewComposer, ViewComposer<CombinedDevicePickerViewModel, DevicePickerView> floorplanToolboxPickerViewComposer, ViewComposer<FloorPlanDevicePanelViewModel, FloorPlanDevicePanelContentView> devicePanelViewComposer)
            : base(equipmentToolBoxViewComposer, floorplanToolboxPickerViewComposer, devicePanelViewComposer)
        {
            ((ViewComposer)equipmentToolBoxViewComposer).ViewName = "EquipmentToolBoxView";
            ((ViewComposer)floorplanToolboxPickerViewComposer).ViewName = "EquipmentPickerView";
            ((ViewComposer)devicePanelViewComposer).ViewName = "FloorPlanDevicePanelContentView";
        }
    }
}
