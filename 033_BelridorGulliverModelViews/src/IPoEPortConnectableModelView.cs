/*
 * Describes a model view that can plug into a PoE port: the connectable object, its parent device
 * group and the port it is assigned to.
 */
using Belridor.Gulliver.DomainObjects;
using System.ComponentModel;

namespace Belridor.Gulliver.ModelViews
{
    /// <summary>
    /// This interface provides all the PoE port connectable model view functionality.
    /// </summary>
    public interface IPoEPortConnectableModelView : IDomainObjectModelView, INotifyPropertyChanged
    {
        IPoEPortConnectable PoEPortConnectable { get; }

        DeviceGroupModelViewBase ParentDeviceModelView { get; }

        PoEPortModelView PoEPortAssignedTo { get; }
    }
}
