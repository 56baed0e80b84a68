using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;

using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// An interface to reprsent any domain object that participates in Link communication and
    /// performs link related actions like power draw across links, providing communication-
    /// assignment services etc.
    /// </summary>
    public interface ILinkAssignable : IDomainObject, IActivatableObject
    {
        /// <summary>
        /// Gets the main LinkNode in this ILinkAssignable.
        /// This takes duplicates into account (for remote assignments and assignments in General Area folder)
        /// We always try to get the node whose parent is a Link
        /// </summary>
        LinkNode LinkNodeToCommunicationsMasterDevice { get; }

        /// <summary>
        /// A list of LinkNodes that are children of this LinkAssignable
        /// </summary>
        BelridorObservableReadOnlyCollection<LinkNode> ObservableLinkNodes { get; }

        /// <summary>
        /// Order on Communications Link
        /// </summary>
        int OrderOnCommunicationLink { get; set; }

        /// <summary>
        /// Gets the LinkNodeOnCommunicationsMasterDevice.
        /// This assumes that a LinkAssignable device and a processor are directly connected.
        /// This will give an IncorrectDataException if there is not direct link between the processor and this ILinkAssignable.
        /// </summary>
        LinkNode LinkNodeOnCommunicationsMasterDevice { get; }

        /// <summary>
        /// Gets the LinkNodeOnControllingProcessor.
        /// This assumes that a LinkAssignable device (a zonable), the zone assigned to it (to be able to get the
        /// zone controlling processor) and the processor controlling the zone are directly connected by a link.
        /// This will give an IncorrectDataException if there is not direct link between the device's zone and the zone's controlling processor.
        /// </summary>
        LinkNode LinkNodeOnControllingProcessor { get; }

        /// <summary>
        /// Gets the model info for this connectable object
        /// </summary>
        ModelInfo ModelInfo { get; }

        /// <summary>
        /// Gets power supply output on Communications Master if this ILinkAssignabel is MainRepeater or DryContactIO, null if otherwise.
        /// </summary>
        PowerSupplyOutput PowerSupplyOutputAssignedTo { get; }

        /// <summary>
        /// Gets a Booolean which indicates if the ILinkAssignable device is a Processor device.
        /// </summary>
        bool IsProcessor { get; }

        /// <summary>
        /// Gets a list of OrderOnLink from top to bottom
        /// </summary>
        List<int> AncestorSortOrderList { get; }

        /// <summary>
        /// Gets or sets the default assigned graphical object for this ILinkAssignable device.
        /// This default assignment gets used for Link and PowerConsumption Link reports etc.
        /// CAUTION: do not use in other programming situations.
        /// </summary>
        GraphicalDomainObjectBase DefaultAssignedGraphicalObject { get; set; }

        /// <summary>
        /// Link parent used in Connection Editor
        /// </summary>
        DomainObjectBase BelridorParent { get; }

        /// <summary>
        /// True if this device is DMX Output device OR
        /// is Panel component where ParentPanel is DMX Output device;
        /// otherwise false.
        /// </summary>
        bool IsDMXOutputDevice { get; }

        /// <summary>
        /// Gets a value indicating whether this ILinkAssignable is a Shade Power Supply
        /// </summary>
        bool IsQSShadePowerSupply { get; }

        /// <summary>
        /// Gets the Communications Link between this device and the Communications Master.
        /// If the device is a processor, this will return null.
        /// ASSUMING there is no device between the communications master and this device;
        /// This is only a shortcut to get the Link of the first LinkNode of this ILinkAssignable
        /// </summary>
        Link LinkToCommunicationsMasterDevice { get; }

        /// <summary>
        /// the power that this device draws from its link
        /// </summary>
        double PowerDrawFromLink { get; }

        /// <summary>
        /// Returns list of LinkNodes under this ILinkAssginable
        /// </summary>
        /// <returns>ReadOnlyCollection of LinkNodes</returns>
        ReadOnlyCollection<LinkNode> GetLinkNodes();

        /// <summary>
        /// Create a child LinkNode of this ILinkAssignable
        /// </summary>
        void CreateChildLinkNode(ModelInfo modelInfo);

        /// <summary>
        /// Returns true if this object is a device that shades light, otherwise false.
        /// </summary>
        bool IsShadeEnclosureDevice();

        /// <summary>
        /// Gets Link Order of the device on its Communications Link
        /// This only works when the LinkNodes of the ILinkAssignable are already persisted.
        /// </summary>
        int? GetLinkOrder();

        /// <summary>
        /// this method compares the passed in ILinkAssignable with 'this' one by their physical order
        /// on the communications master (first) and then by their baud rate (second) specified by USER and then by their CurrentDrawn
        /// </summary>
        int CompareDeviceByCalculatedSortOrder(ILinkAssignable deviceToCompare);

        /// <summary>
        /// Check sensor requirmennts
        /// </summary>
        bool HasAssignedIncompatibleSensorsWithLink(LinkInfo linkInfo);

        /// <summary>
        /// Return Power Supply Status device 
        /// </summary>
        /// <returns></returns>
        bool IsPowerSupplyDevice();

        /// <summary>
        /// Get Ancestor Device Object
        /// </summary>
        /// <param name="objectTypeOfAncestor"></param>
        /// <returns></returns>
        DomainObjectBase GetAncestorObject(ObjectType objectTypeOfAncestor);

        /// <summary>
        /// This Method returns True,If device is not Projectwide assignment
        /// (Device is not on same links of processor and is in RACS assignment) Otherwise False
        /// </summary>
        bool IsDeviceHasAcrossAreaAssignment();

        /// <summary>
        /// ReadOnly collection of PowerSupplyOutput part of communications master
        /// </summary>
        /// <returns></returns>
        ReadOnlyCollection<PowerSupplyOutput> GetChildPowerSupplyOutput();

        /// <summary>
        ///  Overloaded method for ReadOnly collection of PowerSupplyOutput part of communications master to get power supply output available for selected link
        /// </summary>
        /// <param name="link"></param>
        /// <returns></returns>
        ReadOnlyCollection<PowerSupplyOutput> GetChildPowerSupplyOutput(Link link);

        /// <summary>
        /// Checks whether device is compatibility with power supply
        /// </summary>
        /// <param name="linkAssignable"></param>
        /// <returns></returns>
        bool IsDeviceCompatibleWithPowerSupply(ILinkAssignable linkAssignable);

        /// <summary>
        /// Used for deleting device to reset the assignment of a device
        /// </summary>
        /// <returns></returns>
        IList<ILinkAssignable> GetRemotelyAssignedDevices();

        /// <summary>
        /// Checks whether serial number needs to be calculated 
        /// </summary>
        /// <returns></returns>
        bool IsSerialNumberCalculationRequired();

        /// <summary>
        /// Returns True if the device is Shade Power Supply/Driver OR supplies power drive to a shade
        /// </summary>
        bool IsShadePowerSupplyOrSupplyingPowerToShade { get; }

        
    }
}
