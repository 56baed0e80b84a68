/*
 * Placeholder device-group entry for adding a device location; its drag predicate always returns
 * false, so it never drags.
 */
using Belridor.Gulliver.UIFramework.WpfCore.DragDropFramework;

namespace Belridor.Gulliver.ModelViews;

public class AddNewDeviceLocationModelView : DeviceGroupModelViewBase
{
    public AddNewDeviceLocationModelView()
    {
        CanDragObject = CanDrag;
    }

    private bool CanDrag(object obj)
    {
        return false;
    }
}
