/*
 * Describes a device model view that can sit on a communication link. It covers model and class,
 * parent and area, order on the link, power supply output, switch legs, link nodes, and the links
 * to the communications master and controlling processor. It combines the domain object,
 * activation and context-aware contracts, so one object serves link assignment, activation and
 * display. GetLinkAssignableObject returns the domain object behind the view, and the power supply
 * outputs linked to a given link can be queried.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.UIFramework.WpfCore;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace Belridor.Gulliver.ModelViews
{
    /// <summary>
    /// This interface provides all the linkassignable model view functionality.
    /// </summary>
    public interface ILinkAssignableModelView : IDomainObjectModelView, INotifyPropertyChanged, IActivatableObjectModelView, IContextAware
    {
        ObjectType ObjectType { get; }

        bool IsProcessor { get; }

        ModelInfo ModelInfo { get; }

        DeviceClass DeviceClassType { get; }

        DomainObjectModelViewBase ParentModelView { get; }

        AreaModelView AreaModelView
        {
            get;
        }

        int OrderOnCommunicationLink { get; }

        PowerSupplyOutputModelView PowerSupplyOutputAssignedTo { get; }

        LinkNodeModelView LinkNodeResponsibleForLinkAssignment { get; }

        ReadOnlyCollection<SwitchLegModelView> AssignedSwitchLegs { get; }

        LinkNodeModelViewCollection LinkNodeModelViewCollection { get; }

        LinkModelView LinkToCommunicationsMasterDevice { get; }

        ProcessorModelView ControllingProcessor { get; }

        LinkNodeModelView LinkNodeOnControllingProcessor { get; }

        /// <summary>
        /// Typed as Enum, so the concrete device type enumeration varies with the link and callers
        /// must cast.
        /// </summary>
        Enum LinkDeviceType { get; }

        /// <summary>
        /// This method returns the fullpath i.e. Surface.Engravedname or Surface.Name, without root area if it is F-Area.
        /// </summary>
        string DisplayName { get; }

        /// <summary>
        /// Returns the Engravedname or name of the device.
        /// </summary>
        string DeviceName { get; }

        ILinkAssignable GetLinkAssignableObject();

        ReadOnlyCollection<PowerSupplyOutputModelView> GetAssociatedPowerSupplyOutputModelViewCollection(LinkModelView linkModelView);

        // named by 047's diagnostics, transfer and activation views through LinkNodeModelView.DeviceModelView;
        // the device model view (the one class that implements this) has them
        DeviceResponseStateEnum DeviceResponseState { get; set; }

        DeviceResponseStateEnum DeviceResponseStateWithoutBallasts { get; }

        string GetFullPath();

        string GetFullPathWithoutRootArea();
    }
}
