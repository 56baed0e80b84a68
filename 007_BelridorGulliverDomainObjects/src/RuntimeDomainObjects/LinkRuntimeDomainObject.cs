/*
 * Keeps five monitorable runtime properties for one link: worst-case response states for all
 * connected devices, for devices without ballasts and for ballasts, a device failure count, and
 * update progress. Server pushes arrive through Update, which routes each value by property number
 * into the matching property, and the public getters return the last known value without forcing a
 * read. The Refresh methods first hand the work to the runtime object of the owning device or of
 * the first non-owner device, depending on link type. Unless the link is RF, they then force the
 * link's own properties, and finally ask the processor-owned link node for component states.
 * GetCompositeMonitorIdentifier builds the subscription tree whose children are the devices on the
 * link, so the property numbers used there, in Update, GetPropertyName and UnregisterProperty must
 * stay in step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects.RuntimeDomainObjects
{
    /// <Summary>
    /// The DomainObjectFramework DomainObject to which this RuntimeDomainObject
    /// add operation behaviors and/or runtime properties.
    /// </Summary>
    public class LinkRuntimeDomainObject : RuntimeDomainObjectBase, IHasCompositeMonitorableRuntimeProperty
    {
        /// <summary>
        /// Localised string reader; in this class it is used only to build the constructor's
        /// assertion message.
        /// </summary>
        IBelridorI18NReaderInstance stringManager = BelridorI18NReader.GetReader().GetInstance();

        /// <summary>
        /// The three response-state properties and the failure count are created with false as the
        /// isLeafMonitorIdentifier argument, so their monitored value is gathered through the
        /// composite identifiers built in GetCompositeMonitorIdentifier; UpdateProgress uses the
        /// constructor without that flag.
        /// </summary>
        private MonitorableRuntimeProperty<DeviceResponseStateEnum> _responseRecievedForAllConnectedDevices;
        private MonitorableRuntimeProperty<uint> _numberOfDeviceFailure;
        private MonitorableRuntimeProperty<byte> _updateProgress;
        private MonitorableRuntimeProperty<DeviceResponseStateEnum> _responseReceivedForAllConnectedDevicesWithoutBallasts;
        private MonitorableRuntimeProperty<DeviceResponseStateEnum> _responseReceivedForAllConnectedBallasts;

        /// <summary>
        /// Maintains runtime  behaviors for a link.
        /// </summary>
        internal LinkRuntimeDomainObject(Belridor.Gulliver.Infrastructure.DomainObjectFramework.IDomainObject domainObject)
            : base(domainObject)
        {
            // Trace.Assert only reports a mismatch and does not stop construction, so a non-Link
            // domain object would instead fail later at the many casts to Link with an
            // InvalidCastException.
            System.Diagnostics.Trace.Assert(domainObject is Link, this.stringManager.GetString(I18NStringKey.LinkRuntimeDomainObjectConstructorInconsistency, "Link")); // I18N-ignore - assert test

            // The name string keeps the spelling "Recieved" while the property number uses
            // "Received"; the first case label in GetCompositeMonitorIdentifier matches this
            // string, so both must change together.
            _responseRecievedForAllConnectedDevices = new MonitorableRuntimeProperty<DeviceResponseStateEnum>(false, "ResponseRecievedForAllConnectedDevices", RuntimePropertyNumberEnum.ResponseReceivedForAllConnectedDevices, this);
            _responseReceivedForAllConnectedDevicesWithoutBallasts = new MonitorableRuntimeProperty<DeviceResponseStateEnum>(false, "ResponseReceivedForAllConnectedDevicesWithoutBallasts", RuntimePropertyNumberEnum.ResponseReceivedForAllConnectedDevicesWithoutBallasts, this);
            _responseReceivedForAllConnectedBallasts = new MonitorableRuntimeProperty<DeviceResponseStateEnum>(false, "ResponseReceivedForAllConnectedBallasts", RuntimePropertyNumberEnum.ResponseReceivedForAllConnectedBallasts, this);
            _updateProgress = new MonitorableRuntimeProperty<byte>("UpdateProgress", RuntimePropertyNumberEnum.UpdateProgress, this);
            _numberOfDeviceFailure = new MonitorableRuntimeProperty<uint>(false, "NumberOfDeviceFailure", RuntimePropertyNumberEnum.NumberOfDeviceFailure, this);

            // Only the progress property has these two settings changed; the other four properties
            // keep the base class defaults for change events and tolerance.
            _updateProgress.RaisePropertyChangedEventAlways = false;
            _updateProgress.Tolerance = null;
        }

        /// <summary>
        /// Get link states.
        /// </summary>
        public DeviceResponseStateEnum ResponseRecievedForAllConnectedDevices
        {
            // Getters go through PropertyValue, which calls GetRuntimePropertyValue(false) and so
            // returns the current value without forcing a fetch; call a Refresh method to force
            // one.
            get { return _responseRecievedForAllConnectedDevices.PropertyValue; }
        }
        public DeviceResponseStateEnum ResponseReceivedForAllConnectedDevicesWithoutBallasts
        {
            get { return this._responseReceivedForAllConnectedDevicesWithoutBallasts.PropertyValue; }
        }

        public DeviceResponseStateEnum ResponseReceivedForAllConnectedBallasts
        {
            get { return this._responseReceivedForAllConnectedBallasts.PropertyValue; }
        }

        /// <summary>
        /// Only this property carries the attribute, declaring it under the NumberOfDeviceFailure
        /// property number; the other runtime properties here have none.
        /// </summary>
        [MonitorableRuntimeProperty("NumberOfDeviceFailure", true, false, RuntimePropertyNumberEnum.NumberOfDeviceFailure)]
        public uint NumberOfDeviceFailure
        {
            get { return _numberOfDeviceFailure.PropertyValue; }
        }

		public List<DeviceNotInDatabase> DevicesNotInDatabase
		{
			get
			{
				// The collection lives on the link node that owns this link; it is returned only
				// when the owner's parent is a processor or the link type is a ballast type,
				// otherwise a BelridorException is thrown. A parent that is not a DomainDeviceBase
				// makes the cast throw before the check.
				LinkNode node = ((Link)this.DomainObject).GetOwnerLinkNode();
				if (((DomainDeviceBase)node.BelridorParent).IsProcessor || node.LinkType.IsLinkTypeBallast())
				{
					return ((LinkNodeRuntimeDomainObject)node.RuntimeDomainObject).DevicesNotInDatabase;
				}
				throw new BelridorException(I18NStringKey.LinkDoesNotHaveDeviceNotInDatabaseCollection);
			} 
        }

		/// <summary>
		/// This will be useful 
		/// to control the throughput
		/// to the monitoring clients.
		/// 0-255
		/// </summary>
		public byte UpdateProgress
		{
			// A byte, so values run from 0 to 255; Update converts incoming values with
			// Convert.ToByte, which throws OverflowException for anything outside that range.
			get { return _updateProgress.PropertyValue; }
		}

        /// <summary>
        /// Updates monitor values in RuntimeProperty
        /// objects.
        /// </summary>
        public override void Update(MonitorValue value)
        {
            // Values for non-runtime properties are ignored without error; runtime values must
            // carry a WildcardMonitorIdentifier, and a property number not handled below throws
            // InvalidOperationException.
            if (value.MonitorIdentifier.IsRuntimeProperty)
            {
                switch ((RuntimePropertyNumberEnum)((WildcardMonitorIdentifier)value.MonitorIdentifier).PropertyNumber)
                {
                    case RuntimePropertyNumberEnum.ResponseReceivedForAllConnectedDevices:
                        // The boxed parameter is unboxed straight to the enum, so it must be boxed
                        // as DeviceResponseStateEnum or its underlying integer type or the cast
                        // throws.
                        _responseRecievedForAllConnectedDevices.UpdateValueByServer((DeviceResponseStateEnum)value.ParameterValue);
                        break;
                    case RuntimePropertyNumberEnum.ResponseReceivedForAllConnectedDevicesWithoutBallasts:
                        _responseReceivedForAllConnectedDevicesWithoutBallasts.UpdateValueByServer((DeviceResponseStateEnum)value.ParameterValue);
                        break;
                    case RuntimePropertyNumberEnum.ResponseReceivedForAllConnectedBallasts:
                        _responseReceivedForAllConnectedBallasts.UpdateValueByServer((DeviceResponseStateEnum)value.ParameterValue);
                        break;
                    case RuntimePropertyNumberEnum.UpdateProgress:
                        // Convert accepts any convertible numeric type, so a boxed 42L becomes 42,
                        // while 300 or -1 throws OverflowException.
                        _updateProgress.UpdateValueByServer(Convert.ToByte(value.ParameterValue));
                        break;
                    case RuntimePropertyNumberEnum.NumberOfDeviceFailure:
                        // A negative count throws OverflowException here rather than wrapping to a
                        // large unsigned value.
                        _numberOfDeviceFailure.UpdateValueByServer(Convert.ToUInt32(value.ParameterValue));
                        break;
                    default:
                        throw new InvalidOperationException();
                }
            }
        }

        /// <summary>
        /// Maps a property number back to the name given to each property in the constructor; all
        /// five numbers are covered, and unknown numbers or configuration properties throw.
        /// </summary>
        protected override string GetPropertyName(ushort propertyNumber, bool isRuntimeProperty)
        {
            if (isRuntimeProperty)
            {
                switch ((RuntimePropertyNumberEnum)propertyNumber)
                {
                    case RuntimePropertyNumberEnum.ResponseReceivedForAllConnectedDevices:
                        return _responseRecievedForAllConnectedDevices.PropertyName;
                    case RuntimePropertyNumberEnum.ResponseReceivedForAllConnectedDevicesWithoutBallasts:
                        return _responseReceivedForAllConnectedDevicesWithoutBallasts.PropertyName;
                    case RuntimePropertyNumberEnum.ResponseReceivedForAllConnectedBallasts:
                        return _responseReceivedForAllConnectedBallasts.PropertyName;
                    case RuntimePropertyNumberEnum.UpdateProgress:
                        return _updateProgress.PropertyName;
                    case RuntimePropertyNumberEnum.NumberOfDeviceFailure:
                        return _numberOfDeviceFailure.PropertyName;
                    default:
                        throw new InvalidOperationException();
                }
            }

            throw new InvalidOperationException();
        }

        #region Runtime property specific operation

        /// <summary>
        /// For ballast link types the owning device's refresh does all the work and the method
        /// returns early, so the link's own properties and component states are not refreshed here.
        /// For SeeTouchNeo links the first non-owner device is refreshed and the method then
        /// carries on to the link's own properties.
        /// </summary>
        public void RefreshDeviceState()
        {
            Link link = ((Link)this.DomainObject);
            if (link.LinkInfo.LinkType.IsLinkTypeBallast())
            {
                LinkNode ln = ((Link)this.DomainObject).GetOwnerLinkNode();
                // Any owner parent that is not a ControlStationDevice is cast to EnclosureDevice,
                // so another parent type throws InvalidCastException.
                if (ln.BelridorParent is ControlStationDevice)
                {
                    ((ControlStationDeviceRuntimeDomainObject)((ControlStationDevice)ln.BelridorParent).RuntimeDomainObject).RefreshDeviceState(CancellationToken.None);
                    return;
                }
                else
                {
                    ((EnclosureDeviceRuntimeDomainObject)((EnclosureDevice)ln.BelridorParent).RuntimeDomainObject).RefreshDeviceState(CancellationToken.None);
                    return;
                }
            }
            else if (link.LinkInfo.LinkType == LinkType.SeeTouchNeo)
            {
                // Only the first node that does not own the link is refreshed; if every node is an
                // owner, nothing is delegated and the method continues.
                LinkNode ln = link.ObservableAssignedLinkNodes.FirstOrDefault(p => p.LinkNodeInfo.IsLinkOwner != true);
                if (ln != null)
                {
                    ((EnclosureDeviceRuntimeDomainObject)((EnclosureDevice)ln.BelridorParent).RuntimeDomainObject).RefreshDeviceState(CancellationToken.None);
                }
            }
            // RF links skip the forced reads of the response state and failure count but still
            // reach the component-state request below.
            if (link.IsRFLink == false)
            {
                _responseRecievedForAllConnectedDevices.ForceGetPropertyValue();
                _numberOfDeviceFailure.ForceGetPropertyValue();
            }
            // GetDeviceComponentState throws a BelridorException unless the link's owner is a
            // processor, so a non-ballast link with any other owner fails at this step after its
            // properties were already refreshed.
            this.GetDeviceComponentState();
        }

        /// <summary>
        /// Same flow as RefreshDeviceState, but forces the without-ballasts response state and
        /// passes the token through each call. For ballast links a control station owner gets its
        /// RefreshDeviceState, while an enclosure owner gets its without-ballasts variant.
        /// </summary>
        public void RefreshDeviceStateWithoutBallasts(CancellationToken cancellationToken)
        {
            Link link = ((Link)this.DomainObject);
            if (link.LinkInfo.LinkType.IsLinkTypeBallast())
            {
                LinkNode ln = ((Link)this.DomainObject).GetOwnerLinkNode();
                if (ln.BelridorParent is ControlStationDevice)
                {
                    ((ControlStationDeviceRuntimeDomainObject)((ControlStationDevice)ln.BelridorParent).RuntimeDomainObject).RefreshDeviceState(cancellationToken);
                    return;
                }
                else
                {
                    ((EnclosureDeviceRuntimeDomainObject)((EnclosureDevice)ln.BelridorParent).RuntimeDomainObject).RefreshDeviceStateWithoutBallasts(cancellationToken);
                    return;
                }
            }
            else if (link.LinkInfo.LinkType == LinkType.SeeTouchNeo)
            {
                LinkNode ln = link.ObservableAssignedLinkNodes.FirstOrDefault(p => p.LinkNodeInfo.IsLinkOwner != true);
                if (ln != null)
                {
                    ((EnclosureDeviceRuntimeDomainObject)((EnclosureDevice)ln.BelridorParent).RuntimeDomainObject).RefreshDeviceStateWithoutBallasts(cancellationToken);
                }
            }
            if (link.IsRFLink == false)
            {
                // The token is passed on to each forced read; the failure count is refreshed here
                // as well, so both device refreshes update it.
                _responseReceivedForAllConnectedDevicesWithoutBallasts.ForceGetPropertyValue(cancellationToken);
                _numberOfDeviceFailure.ForceGetPropertyValue(cancellationToken);
            }
            this.GetDeviceComponentState(cancellationToken);
        }

        /// <summary>
        /// Same delegation pattern again, but only the ballast response state is forced here; the
        /// failure count is left as it was.
        /// </summary>
        public void RefreshBallastState(CancellationToken cancellationToken)
        {
            Link link = ((Link)this.DomainObject);
            if (link.LinkInfo.LinkType.IsLinkTypeBallast())
            {
                LinkNode ln = ((Link)this.DomainObject).GetOwnerLinkNode();
                if (ln.BelridorParent is ControlStationDevice)
                {
                    ((ControlStationDeviceRuntimeDomainObject)((ControlStationDevice)ln.BelridorParent).RuntimeDomainObject).RefreshDeviceState(cancellationToken);
                    return;
                }
                else
                {
                    ((EnclosureDeviceRuntimeDomainObject)((EnclosureDevice)ln.BelridorParent).RuntimeDomainObject).RefreshBallastState(cancellationToken);
                    return;
                }
            }
            else if (link.LinkInfo.LinkType == LinkType.SeeTouchNeo)
            {
                LinkNode ln = link.ObservableAssignedLinkNodes.FirstOrDefault(p => p.LinkNodeInfo.IsLinkOwner != true);
                if (ln != null)
                {
                    ((EnclosureDeviceRuntimeDomainObject)((EnclosureDevice)ln.BelridorParent).RuntimeDomainObject).RefreshBallastState(cancellationToken);
                }
            }
            if (link.IsRFLink == false)
            {
                _responseReceivedForAllConnectedBallasts.ForceGetPropertyValue(cancellationToken);
            }
            // Cancellation ends the method quietly before the component-state request instead of
            // throwing; the other two refresh methods hand the token on without this check.
            if (cancellationToken.IsCancellationRequested)
            {
                return;
            }
            this.GetDeviceComponentState(cancellationToken);
        }

        /// <summary>
        /// The token defaults to none, which is what RefreshDeviceState relies on. Only a link node
        /// whose parent is a processor can answer, so any other owner raises a BelridorException
        /// instead of returning.
        /// </summary>
        public void GetDeviceComponentState(CancellationToken cancellationToken = default)
        {
            LinkNode ln = ((Link)this.DomainObject).GetOwnerLinkNode();
            if (((DomainDeviceBase)ln.BelridorParent).IsProcessor)
            {
                ((LinkNodeRuntimeDomainObject)ln.RuntimeDomainObject).GetDeviceComponentState(cancellationToken);
            }
            else
            {
                throw new BelridorException(I18NStringKey.CannotGetDeviceComponentStatesFromAnyButPrcLinkOwnLinkNode);
            }
        }

        #endregion

        #region IHasRuntimeProperty Members

        /// <summary>
        /// Forces all four device-related properties with no RF check and no delegation to devices;
        /// UpdateProgress is not refreshed here.
        /// </summary>
        public void RefreshRuntimeProperties()
        {
            _responseRecievedForAllConnectedDevices.ForceGetPropertyValue();
            _numberOfDeviceFailure.ForceGetPropertyValue();
            _responseReceivedForAllConnectedDevicesWithoutBallasts.ForceGetPropertyValue();
            _responseReceivedForAllConnectedBallasts.ForceGetPropertyValue();
        }

        #endregion // I18N-ignore - xml schema docs


        #region IHasUnregisterableRuntimeProperty Members

        /// <summary>
        /// Unregistering the all-devices number releases all three response-state properties
        /// together. The without-ballasts, ballast and failure-count numbers are not accepted and
        /// throw InvalidOperationException, as do configuration properties.
        /// </summary>
        public void UnregisterProperty(ushort propertyNumber, bool isRuntimeProperty)
        {
            if (isRuntimeProperty)
            {
                switch ((RuntimePropertyNumberEnum)propertyNumber)
                {
                    case RuntimePropertyNumberEnum.ResponseReceivedForAllConnectedDevices:
                        _responseRecievedForAllConnectedDevices.Unregister();
                        _responseReceivedForAllConnectedDevicesWithoutBallasts.Unregister();
                        _responseReceivedForAllConnectedBallasts.Unregister();
                        break;
                    case RuntimePropertyNumberEnum.UpdateProgress:
                        _updateProgress.Unregister();
                        break;
                    default:
                        throw new InvalidOperationException();
                }
            }
            else
            {
                throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// Builds a monitor tree rooted at this link for the given property name; each case creates
        /// the root with its combining calculator and then adds one child per non-owner device on
        /// the link.
        /// </summary>
        public CompositeMonitorIdentifier GetCompositeMonitorIdentifier(string propertyName)
        {
            Link link = (Link)DomainObject;
            CompositeMonitorIdentifier idList = null;
            switch (propertyName)
            {
                case "ResponseRecievedForAllConnectedDevices":    
                    // The DeviceStateForConnectedDevices calculator combines the children's response states into the
                    // single state shown for the link.
                    idList = new CompositeMonitorIdentifier(
                        this.ObjectId,
                        this.ObjectType,
                        (ushort)RuntimePropertyNumberEnum.ResponseReceivedForAllConnectedDevices,
                        true,
                        MonitorValueCalculatorType.DeviceStateForConnectedDevices);
                    
                        // The owner node is skipped, and a parent that is not a DomainDeviceBase
                        // or lacks activation support adds nothing. Control stations become leaves
                        // on their own response property, enclosures add their own identifiers,
                        // and other object types are ignored.
                        var links = link.GetAssignedLinkNodes();

                        foreach (var ln in links)
                        {
                            if (!ln.LinkNodeInfo.IsLinkOwner)
                            {
                                var device = ln.BelridorParent as DomainDeviceBase;
                                if (device != null && device.IsActivationSupported)
                                {
                                    switch (device.ObjectType)
                                    {
                                        case ObjectType.ControlStationDevice:
                                            LeafMonitorIdentifier deviceId = new LeafMonitorIdentifier(
                                                device.Id,
                                                device.ObjectType,
                                                (ushort)RuntimePropertyNumberEnum.ResponseRecievedForAllConnectedDevices,
                                                true);
                                            idList.AddChild(deviceId);
                                            break;
                                        case ObjectType.EnclosureDevice:
                                            ((EnclosureDeviceRuntimeDomainObject)device.RuntimeDomainObject).AddResponseRecievedMonitorIdentifer(idList);
                                            break;
                                    }
                                }
                            }
                        }
                       

                    break;
                // Same walk as above, but ballast-type enclosures are left out so that this state
                // covers only the non-ballast devices.
                case "ResponseReceivedForAllConnectedDevicesWithoutBallasts":
                    idList = new CompositeMonitorIdentifier(
                        ObjectId,
                        ObjectType,
                        (ushort)RuntimePropertyNumberEnum.ResponseReceivedForAllConnectedDevicesWithoutBallasts,
                        true,
                        MonitorValueCalculatorType.DeviceStateForConnectedDevices);

                    var assignedLinkNodes = link.GetAssignedLinkNodes();

                    foreach (var ln in assignedLinkNodes)
                    {
                        if (!ln.LinkNodeInfo.IsLinkOwner)
                        {
                            var device = ln.BelridorParent as DomainDeviceBase;
                            if (device != null && device.IsActivationSupported)
                            {
                                switch (device.ObjectType)
                                {
                                    case ObjectType.ControlStationDevice:
                                        LeafMonitorIdentifier deviceId = new LeafMonitorIdentifier(
                                            device.Id,
                                            device.ObjectType,
                                            (ushort)RuntimePropertyNumberEnum.ResponseRecievedForAllConnectedDevices,
                                            true);
                                        idList.AddChild(deviceId);
                                        break;

                                    case ObjectType.EnclosureDevice:


                                        // A device whose ObjectType is EnclosureDevice is assumed
                                        // to be of the EnclosureDevice class; Amber, ThreeAmber
                                        // and FlyingFrog enclosures contribute no child here.
                                        EnclosureDevice eDevice = (EnclosureDevice)device;
                                        if (eDevice.EnclosureDeviceType != EnclosureDeviceType.Amber &&
                                        eDevice.EnclosureDeviceType != EnclosureDeviceType.ThreeAmber
                                        && eDevice.EnclosureDeviceType != EnclosureDeviceType.FlyingFrog)
                                        {
                                            ((EnclosureDeviceRuntimeDomainObject)device.RuntimeDomainObject).
                                                AddResponseRecievedMonitorIdentiferWithoutBallasts(idList);
                                        }
                                        break;
                                }

                            }
                        }
                    }

                    break;
                // Ballast state is gathered only from enclosures that are Amber, ThreeAmber or of
                // a ballast-controlling type; unlike the other cases there is no
                // activation-support check, and control stations are never added.
                case "ResponseReceivedForAllConnectedBallasts":
                    idList = new CompositeMonitorIdentifier(
                        ObjectId,
                        ObjectType,
                        (ushort)RuntimePropertyNumberEnum.ResponseReceivedForAllConnectedBallasts,
                        true,
                        MonitorValueCalculatorType.DeviceStateForConnectedBallasts);

                    var assignedLinkNodesForBallast = link.GetAssignedLinkNodes();

                    foreach (var ln in assignedLinkNodesForBallast)
                    {
                        if (!ln.LinkNodeInfo.IsLinkOwner)
                        {
                            var device = ln.BelridorParent;
                            if (device is EnclosureDevice)
                            {
                                EnclosureDevice eDevice = (EnclosureDevice)device;
                                if (eDevice.EnclosureDeviceType == EnclosureDeviceType.Amber ||
                                    eDevice.EnclosureDeviceType == EnclosureDeviceType.ThreeAmber ||
                                    eDevice.EnclosureDeviceType.IsBallastControllingDevice())
                                {
                                    ((EnclosureDeviceRuntimeDomainObject)device.RuntimeDomainObject).
                                                AddResponseRecievedMonitorIdentiferForBallasts(idList);
                                }
                            }
                        }
                    }

                    break;
                case "NumberOfDeviceFailure":
                    // The DeviceFailure calculator adds the children's values, so enclosures reporting 2 and
                    // 1 failures give the link a count of 3.
                    idList = new CompositeMonitorIdentifier(
                        this.ObjectId,
                        this.ObjectType,
                        (ushort)RuntimePropertyNumberEnum.NumberOfDeviceFailure,
                        true,
                        MonitorValueCalculatorType.DeviceFailure);

                    var assignedLinkNodesOfNumberOfDeviceFailure = link.GetAssignedLinkNodes();

                    foreach (var ln in assignedLinkNodesOfNumberOfDeviceFailure)
                    {
                        if (!ln.LinkNodeInfo.IsLinkOwner)
                        {
                            var device = ln.BelridorParent as DomainDeviceBase;
                            if (device != null && device.IsActivationSupported)
                            {
                                switch (device.ObjectType)
                                {
                                    case ObjectType.ControlStationDevice:
                                        LeafMonitorIdentifier deviceId = new LeafMonitorIdentifier(
                                            device.Id,
                                            device.ObjectType,
                                            (ushort)RuntimePropertyNumberEnum.ResponseRecievedForAllConnectedDevices,
                                            true);
                                        idList.AddChild(deviceId);
                                        break;
                                    case ObjectType.EnclosureDevice:
                                        // Each enclosure contributes its own composite for the
                                        // same property name, so its failure count is itself built
                                        // from its children.
                                        idList.AddChild(((EnclosureDeviceRuntimeDomainObject)device.RuntimeDomainObject).GetCompositeMonitorIdentifier(propertyName));
                                        break;
                                }
                            }
                        }
                    }

                    break;

            }
            // Returns null for any other name, UpdateProgress included, so callers must handle a
            // missing identifier.
            return idList;
        }

        #endregion // I18N-ignore - xml schema docs
    }
}
