/*
 * Wraps one monitored value of a runtime domain object, either a runtime property or a
 * configuration property, and connects it to the monitoring client and the device command channel.
 * Reads go through GetRuntimePropertyValue, which registers the property and, on a refresh of an
 * already registered property, sends get commands down a leaf or composite monitor identifier. The
 * server pushes values back through UpdateValueByServer, which stores them, marks them valid and
 * raises the owner's property-changed event. Writes go through SetRuntimePropertyValue, which may
 * copy the value into a named property of the design object and, only in online mode, sends a set
 * command and records an activity.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.Configuration;
using System;
using System.Threading;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Microsoft.Extensions.Logging;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.DeviceCommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.RuntimeDomainObjects
{
    [BelridorLogging]
    internal abstract class RuntimeProperty<T> : IRegisterRuntimeProperty
    {
        #region Instance Variables

        /// <summary>
        /// The value of the property
        /// </summary>
        private T propertyValue;

        /// <summary>
        /// The runtime domain object to which the runtime property belongs
        /// </summary>
        private IRuntimeDomainObject runtimeDomainObject;

        /// <summary>
        /// Unique identifier in the instance of RuntimeDomainObject owning the runtime property
        /// </summary>
        private string propertyName;

        /// <summary>
        /// Unique identifier with a numeric value of the property
        /// </summary>
        private ushort propertyNumber;

        /// <summary>
        /// Property value is valid or invalid
        /// </summary>
        private bool isValid;

        /// <summary>
        /// Defines if the runtime property is configuration or runtime
        /// </summary>
        private bool isRuntimeProperty;

        /// <summary>
        /// Identifier for the property
        /// </summary>
        private MonitorIdentifier monitorIdentifier;

        /// <summary>
        /// Defines the activity type corresponding to property change send to server.
        /// </summary>
        private ActivityType typeOfActivity;

        /// <summary>
        /// Defines the tolerance value for the property
        /// </summary>
        private int? tolerance;

        /// <summary>
        /// Sent to all system
        /// </summary>
        private bool sendToAllSystems;

        /// <summary>
        /// whether is leaf monitor identifier
        /// </summary>
        private bool isLeafMonitorIdentifier;

        /// <summary>
        /// Identifies which kind of server supplies the value. It is derived from the property
        /// number at construction and passed into the leaf monitor identifier.
        /// </summary>
        private PropertyValueProviderType valueProviderType;

        /// <summary>
        /// Property value subscription strategy
        /// </summary>
        private SubscriptionStrategy subscriptionStrategy;

        /// <summary>
        /// Starts true and becomes false for good the first time Tolerance is assigned, even when
        /// null is assigned.
        /// </summary>
        private bool useDefaultTolerance = true;

        /// <summary>
        /// Read by UpdateValueByServer; when false, every server update is stored and raises the
        /// change event, even if the value has not changed.
        /// </summary>
        private bool raisePropertyChangedEventAlways = true;

        #endregion

        #region Constructors
            
        /// <summary>
        /// Constructs the instance
        /// </summary>
        /// <param name="propertyName"></param>
        /// <param name="propertyNumber"></param>
        /// <param name="runtimeDomainObject"></param>
        public RuntimeProperty(string propertyName, RuntimePropertyNumberEnum propertyNumber, IRuntimeDomainObject runtimeDomainObject)
            : this(true, propertyName, propertyNumber, runtimeDomainObject)
        {
        }

        /// <summary>
        /// Constructs the instance
        /// </summary>
        /// <param name="isLeafMonitorIdentifier"></param>
        /// <param name="propertyName"></param>
        /// <param name="propertyNumber"></param>
        /// <param name="runtimeDomainObject"></param>
        public RuntimeProperty(bool isLeafMonitorIdentifier, string propertyName, RuntimePropertyNumberEnum propertyNumber, IRuntimeDomainObject runtimeDomainObject)
            : this(isLeafMonitorIdentifier, propertyName, propertyNumber, runtimeDomainObject, SubscriptionStrategy.FirstSubscriptionSetsValueSubsequentSubscriptionsFetchFromCache)
        {
        }

        /// <summary>
        /// Constructs the instance
        /// </summary>
        /// <param name="isLeafMonitorIdentifier"></param>
        /// <param name="propertyName"></param>
        /// <param name="propertyNumber"></param>
        /// <param name="runtimeDomainObject"></param>
        /// <param name="subscriptionStrategy"></param>
        public RuntimeProperty(bool isLeafMonitorIdentifier, string propertyName, RuntimePropertyNumberEnum propertyNumber, IRuntimeDomainObject runtimeDomainObject, SubscriptionStrategy subscriptionStrategy)
        {
            // Every runtime-number constructor ends here, with isRuntimeProperty set true so that
            // the runtime get and set command types are used later. Constructors without a
            // strategy default to FirstSubscriptionSetsValueSubsequentSubscriptionsFetchFromCache,
            // and constructors without an activity type leave typeOfActivity at its enum default.
            this.propertyName = propertyName;
            this.runtimeDomainObject = runtimeDomainObject;
            this.propertyNumber = (ushort)propertyNumber;
            this.isRuntimeProperty = true;
            this.isLeafMonitorIdentifier = isLeafMonitorIdentifier;
            this.subscriptionStrategy = subscriptionStrategy;
            valueProviderType = PropertyValueProviderExtensionMethods.ServerType(propertyNumber);
        }

        /// <summary>
        /// Constructs the instance
        /// </summary>
        /// <param name="isLeafMonitorIdentifier"></param>
        /// <param name="propertyName"></param>
        /// <param name="propertyNumber"></param>
        /// <param name="runtimeDomainObject"></param>
        /// <param name="activityType"></param>
        public RuntimeProperty(bool isLeafMonitorIdentifier, string propertyName, RuntimePropertyNumberEnum propertyNumber, IRuntimeDomainObject runtimeDomainObject, ActivityType activityType)
            : this(isLeafMonitorIdentifier, propertyName, propertyNumber, runtimeDomainObject)
        {
            this.typeOfActivity = activityType;
        }

        /// <summary>
        /// Constructs the instance
        /// </summary>
        /// <param name="propertyName"></param>
        /// <param name="propertyNumber"></param>
        /// <param name="runtimeDomainObject"></param>
        /// <param name="sendToAllSystems"></param>
        public RuntimeProperty(string propertyName, RuntimePropertyNumberEnum propertyNumber, IRuntimeDomainObject runtimeDomainObject, bool sendToAllSystems)
            : this(propertyName, propertyNumber, runtimeDomainObject)
        {
            // sendToAllSystems stays false in every constructor that doesn't set it;
            // SetRuntimePropertyValueInternal passes it to the command's Execute.
            this.sendToAllSystems = sendToAllSystems;
        }

        /// <summary>
        /// Constructs the instance
        /// </summary>
        /// <param name="propertyName"></param>
        /// <param name="propertyNumber"></param>
        /// <param name="runtimeDomainObject"></param>
        public RuntimeProperty(string propertyName, ConfigurationPropertyNumberEnum propertyNumber, IRuntimeDomainObject runtimeDomainObject)
            : this(true, propertyName, propertyNumber, runtimeDomainObject)
        {
        }

        /// <summary>
        /// Constructs the instance
        /// </summary>
        /// <param name="isLeafMonitorIdentifier"></param>
        /// <param name="propertyName"></param>
        /// <param name="propertyNumber"></param>
        /// <param name="runtimeDomainObject"></param>
        public RuntimeProperty(bool isLeafMonitorIdentifier, string propertyName, ConfigurationPropertyNumberEnum propertyNumber, IRuntimeDomainObject runtimeDomainObject)
            : this(isLeafMonitorIdentifier, propertyName, propertyNumber, runtimeDomainObject, SubscriptionStrategy.FirstSubscriptionSetsValueSubsequentSubscriptionsFetchFromCache)
        {
        }

        /// <summary>
        /// Constructs the instance
        /// </summary>
        /// <param name="isLeafMonitorIdentifier"></param>
        /// <param name="propertyName"></param>
        /// <param name="propertyNumber"></param>
        /// <param name="runtimeDomainObject"></param>
        /// <param name="subscriptionStrategy"></param>
        public RuntimeProperty(bool isLeafMonitorIdentifier, string propertyName, ConfigurationPropertyNumberEnum propertyNumber, IRuntimeDomainObject runtimeDomainObject, SubscriptionStrategy subscriptionStrategy)
        {
            // Every configuration-number constructor ends here, with isRuntimeProperty false so
            // that the configuration command types are used. The configuration number is stored in
            // the same ushort field that runtime numbers use.
            this.isLeafMonitorIdentifier = isLeafMonitorIdentifier;
            this.propertyName = propertyName;
            this.runtimeDomainObject = runtimeDomainObject;
            this.propertyNumber = (ushort)propertyNumber;
            this.isRuntimeProperty = false;
            this.subscriptionStrategy = subscriptionStrategy;
            valueProviderType = PropertyValueProviderExtensionMethods.ServerType(propertyNumber);
        }

        /// <summary>
        /// Constructs the instance
        /// </summary>
        /// <param name="isLeafMonitorIdentifier"></param>
        /// <param name="propertyName"></param>
        /// <param name="propertyNumber"></param>
        /// <param name="runtimeDomainObject"></param>
        /// <param name="activityType"></param>
        public RuntimeProperty(bool isLeafMonitorIdentifier, string propertyName, ConfigurationPropertyNumberEnum propertyNumber, IRuntimeDomainObject runtimeDomainObject, ActivityType activityType)
            : this(isLeafMonitorIdentifier, propertyName, propertyNumber, runtimeDomainObject)
        {
            this.typeOfActivity = activityType;
        }

        /// <summary>
        /// Constructs the instance
        /// </summary>
        /// <param name="isLeafMonitorIdentifier"></param>
        /// <param name="propertyName"></param>
        /// <param name="propertyNumber"></param>
        /// <param name="runtimeDomainObject"></param>
        /// <param name="activityType"></param>
        /// <param name="sendToAllSystems"></param>
        public RuntimeProperty(bool isLeafMonitorIdentifier, string propertyName, RuntimePropertyNumberEnum propertyNumber, IRuntimeDomainObject runtimeDomainObject, ActivityType activityType, bool sendToAllSystems)
            : this(isLeafMonitorIdentifier, propertyName, propertyNumber, runtimeDomainObject)
        {
            this.sendToAllSystems = sendToAllSystems;
            this.typeOfActivity = activityType;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the name of the domain object's property that corresponds to the runtime domain object's property.
        /// </summary>
        public String PropertyNameInDO { get; set; }

        /// <summary>
        /// Gets Send to all system
        /// </summary>
        internal bool SendToAllSystems
        {
            get
            {
                return this.sendToAllSystems;
            }

            set
            {
                this.sendToAllSystems = value;
            }
        }

        /// <summary>
        /// Gets Tolerance
        /// </summary>
        public bool UseDefaultTolerance
        {
            get 
            {
                return this.useDefaultTolerance;
            }
        }

        /// <summary>
        /// Whether the runtime domain object is registered in PropertyMonitorRegistry
        /// </summary>
        public bool IsRegistered
        {
            get
            {
                // Asks the monitor client singleton on every read. Reading MonitorIdentifier here
                // builds the identifier if it does not exist yet.
                return MonitorClient.GetInstance.IsRegistered(this.MonitorIdentifier);
            }
        }

        /// <summary>
        /// gets the runtime domain object that this monitor property belongs to
        /// </summary>
        private IRuntimeDomainObject RuntimeDomainObject
        {
            get { return this.runtimeDomainObject; }
        }

        /// <summary>
        /// Gets property name
        /// </summary>
        public string PropertyName
        {
            get
            {
                return this.propertyName;
            }
        }

        /// <summary>
        /// Gets property number
        /// </summary>
        public ushort PropertyNumber
        {
            get
            {
                return this.propertyNumber;
            }
        }

        /// <summary>
        /// Whether the property is valid or not
        /// </summary>
        public bool IsValid
        {
            get
            {
                return this.isValid;
            }
        }

        /// <summary>
        /// Property identifier
        /// </summary>
        public MonitorIdentifier MonitorIdentifier
        {
            get
            {
                // The identifier is built once on first use and then reused, so it keeps the
                // owner's object id and type as they were at that moment.
                if (this.monitorIdentifier == null)
                {
                    if (this.isLeafMonitorIdentifier)
                    {
                        this.monitorIdentifier = new LeafMonitorIdentifier(this.RuntimeDomainObject.ObjectId, this.RuntimeDomainObject.ObjectType, this.propertyNumber, this.isRuntimeProperty, valueProviderType, subscriptionStrategy);
                    }
                    else
                    {
                        // Non-leaf properties need an owner that implements
                        // IHasCompositeMonitorableRuntimeProperty; otherwise the as-cast yields
                        // null and the next line throws NullReferenceException.
                        IHasCompositeMonitorableRuntimeProperty compositeHolder = this.RuntimeDomainObject as IHasCompositeMonitorableRuntimeProperty;
                        this.monitorIdentifier = compositeHolder.GetCompositeMonitorIdentifier(this.PropertyName);
                    }
                }
                return this.monitorIdentifier;
            }
        }

        /// <summary>
        /// Gets value of tolerance
        /// </summary>
        public int? Tolerance
        {
            get
            {
                return this.tolerance;
            }
            set
            {
                this.tolerance = value;
                // Any assignment, including null, switches off the default tolerance; nothing in
                // this class sets it back to true.
                this.useDefaultTolerance = false;
            }
        }

        /// <summary>
        /// Gets RaisePropertyChangedEventAlways
        /// </summary>
        public bool RaisePropertyChangedEventAlways
        {
            get
            {
                return this.raisePropertyChangedEventAlways;
            }
            set
            {
                this.raisePropertyChangedEventAlways = value;
            }
        }
        #endregion

        #region Public methods

        /// <summary>
        /// Registers with the server
        /// </summary>
        public void Register()
        {
            // Registration is delegated to the monitor client singleton. GetRuntimePropertyValue
            // calls this on every read, whether or not the property is already registered.
            MonitorClient.GetInstance.RegisterRuntimeProperty(this);
        }

        /// <summary>
        /// Unregisters with the server
        /// </summary>
        public void Unregister()
        {
            MonitorClient.GetInstance.UnregisterRuntimeProperty(this);
        }

        /// <summary>
        /// Update value
        /// </summary>
        /// <param name="value"></param>
        internal void UpdateValueByServer(T value)
        {
            // Stores and notifies when the stored value is null, when it differs from the new one,
            // when it matches but has not been marked valid, or when
            // RaisePropertyChangedEventAlways is false. Example: with 120 stored and valid and the
            // flag true, a second 120 is dropped and 130 replaces it; with the flag false, the
            // second 120 is stored and raises the event again. A null new value differs from any
            // non-null stored value, because Equals(null) returns false for a value that is
            // present.
            if (this.propertyValue == null || !this.propertyValue.Equals(value) || (!this.isValid && this.propertyValue.Equals(value)) || !this.RaisePropertyChangedEventAlways)
            {
                // isValid and the value are set before the event fires, so handlers that read
                // IsValid or the property already see true and the new value.
                this.isValid = true;
                this.propertyValue = value;
                this.runtimeDomainObject.OnRuntimePropertyChanged(this.propertyName);
                // Reading MonitorIdentifier builds it if needed. The cast throws
                // InvalidCastException for an identifier that is not a WildcardMonitorIdentifier.
                if(MonitorIdentifier != null)
                Log.LogInformation("RuntimePropertyValue updated for ObjectId: {ObjectId} | ObjectType: {ObjectType} | PropertyNumber: {PropertyNumber} | PropertyName: {PropertyName} | Value: {Value}",
                        MonitorIdentifier.ObjectId, ((WildcardMonitorIdentifier)MonitorIdentifier).ObjectType, PropertyNumber, PropertyName, value);
            }
        }

        /// <summary>
        /// Update value
        /// </summary>
        /// <param name="value"></param>
        /// <param name="updateDomainObjectProperty"></param>
        internal void UpdateValueByServer(T value, bool updateDomainObjectProperty)
        {
            // The stored value and the change event come first. The design object is written
            // afterwards, and the project is saved only when that write leaves the object dirty.
            this.UpdateValueByServer(value);

            if (updateDomainObjectProperty)
            {
                this.SetDomainObjectPropertyIfRequired(value);

                if (this.RuntimeDomainObject.DomainObject.IsDirty)
                {
                    Project.SaveProject(false, true);
                }
            }
        }
        #endregion

        #region Protected methods

        /// <summary>
        /// Gets the runtime property value
        /// </summary>
        /// <param name="refresh"></param>
        /// <param name="cancellationToken">CancellationToken</param>
        /// <returns></returns>
        protected T GetRuntimePropertyValue(bool refresh, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Registration state is sampled before Register is called, because Register changes
            // it. The first read therefore registers without sending a get command, and only later
            // reads with refresh set ask the server again.
            bool alreadyRegistered = this.IsRegistered;

            Register();

            if (alreadyRegistered && refresh)
            {
                if (!cancellationToken.IsCancellationRequested)
                {
                    this.SendGetCommand(this.MonitorIdentifier, cancellationToken);
                }
            }

            // Returns the value held at this moment, or default(T) if nothing has been stored yet;
            // a reply to the get command does not change what this call returns.
            return this.propertyValue;
        }

        /// <summary>
        /// Get the command for server
        /// </summary>
        /// <param name="monitorIdentifier"></param>
		/// <param name="cancellationToken"></param>
        protected virtual void SendGetCommand(MonitorIdentifier monitorIdentifier, CancellationToken cancellationToken)
        {
            // Cancellation is checked before and again after the processor check, because that
            // check itself receives the token and cancellation can arrive while it runs.
            if (cancellationToken.IsCancellationRequested)
            {
                return;
            }

            // For these four configuration property numbers, no get command is sent when the
            // owning processor, or the processor that owns a link, is not responding.
            if (((WildcardMonitorIdentifier)monitorIdentifier).PropertyNumber == (ushort)ConfigurationPropertyNumberEnum.VideoInfo ||
                ((WildcardMonitorIdentifier)monitorIdentifier).PropertyNumber == (ushort)ConfigurationPropertyNumberEnum.ClearConnectMenuService ||
                ((WildcardMonitorIdentifier)monitorIdentifier).PropertyNumber == (ushort)ConfigurationPropertyNumberEnum.ControlStationLocationsInQaGroup ||
                ((WildcardMonitorIdentifier)monitorIdentifier).PropertyNumber == (ushort)ConfigurationPropertyNumberEnum.LocationsInControlStationWithAllSceneBlock)
            {
                if (!RuntimeProperty<T>.CheckIfProcessorResponding(monitorIdentifier, cancellationToken))
                {
                    return;
                }
            }

            if (cancellationToken.IsCancellationRequested)
            {
                return;
            }

            // A leaf identifier produces one command, whose type follows isRuntimeProperty. A
            // composite identifier recurses over its children, so nested composites are walked
            // down to their leaves, and the cancellation and processor checks are repeated for
            // each child.
            if (monitorIdentifier is LeafMonitorIdentifier)
            {
                IDeviceCommand deviceCommand;

                if (this.isRuntimeProperty)
                {
                    deviceCommand = new DeviceCommandBase(DeviceCommandType.GetRuntimeProperty, monitorIdentifier as LeafMonitorIdentifier, cancellationToken);
                }
                else
                {
                    deviceCommand = new DeviceCommandBase(DeviceCommandType.GetConfigurationProperty, monitorIdentifier as LeafMonitorIdentifier, cancellationToken);
                }

                deviceCommand.Execute();
            }
            else
            {
                foreach (var monitorIdentifierInComposit in (monitorIdentifier as CompositeMonitorIdentifier).ChildMonitorIdentifiers)
                {
                    this.SendGetCommand(monitorIdentifierInComposit, cancellationToken);
                }
            }
        }

        private static bool CheckIfProcessorResponding(MonitorIdentifier monitorIdentifier, CancellationToken cancellationToken)
        {
            // Only processors and links are checked; every other object type counts as responding.
            if (((WildcardMonitorIdentifier)monitorIdentifier).ObjectType == ObjectType.Processor)
            {
                // The processor is looked up in the cache by the identifier's object id. The casts
                // require the cached object to be a Processor whose runtime object is a
                // ProcessorRuntimeDomainObject.
                ProcessorRuntimeDomainObject processorDo = (ProcessorRuntimeDomainObject)((Processor)Cache.GetCache().Get(ObjectType.Processor, monitorIdentifier.ObjectId)).RuntimeDomainObject;
                if (!processorDo.IsProcessorResponding(cancellationToken))
                {
                    return false;
                }
            }
            else if (((WildcardMonitorIdentifier)monitorIdentifier).ObjectType == ObjectType.Link)
            {
                Link link = (Link)Cache.GetCache().Get(ObjectType.Link, monitorIdentifier.ObjectId);
                // A link that is missing from the cache or marked deleted counts as responding, so
                // the get command still goes out. The parent of the link's owner node is taken as
                // the device, and only a processor device is asked whether it is responding.
                if (link != null && !link.IsDeleted)
                {
                    DomainDeviceBase parentDevice = (DomainDeviceBase)link.GetOwnerLinkNode().BelridorParent;
                    if (parentDevice.IsProcessor)
                    {
                        ProcessorRuntimeDomainObject processorDo = (ProcessorRuntimeDomainObject)((Processor)parentDevice).RuntimeDomainObject;
                        if (!processorDo.IsProcessorResponding(cancellationToken))
                        {
                            return false;
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Set the property value
        /// </summary>
        /// <param name="procValue"></param>
        /// <param name="doValue"></param>
        /// <param name="updateImmediately"></param>
        protected void SetRuntimePropertyValue(T procValue, T doValue, bool updateImmediately)
        {
            // The design object is written first, so it holds doValue even when no set command is
            // sent because the mode is not online. procValue and doValue may differ, which lets
            // the device and the design object receive different values.
            this.SetDomainObjectPropertyIfRequired(doValue);
            this.SetRuntimePropertyValueInternal(procValue, updateImmediately);
        }

        /// <summary>
        /// Set the property value
        /// </summary>
        /// <param name="value"></param>
        /// <param name="updateImmediately"></param>
        protected void SetRuntimePropertyValue(T value, bool updateImmediately)
        {
            // Gives the same value to both the design object and the device.
            this.SetRuntimePropertyValue(value, value, updateImmediately);
        }

        /// <summary>
        /// Set Methods
        /// </summary>
        /// <param name="value"></param>
        /// <param name="updateImmediately"></param>
        protected void SetRuntimePropertyValueInternal(T value, bool updateImmediately)
        {
            // Commands go out only when CommunicationMode equals ONLINE, compared
            // case-insensitively in the invariant culture, so online, Online and ONLINE all pass.
            // In any other mode this method does nothing and records no activity.
            if (string.Compare(GulliverConfiguration.Instance.CommunicationMode, "ONLINE", true, I18NManager.InvariantCulture) == 0)
            {
                IDeviceCommand command;
                if (this.isRuntimeProperty)
                {
                    // Only runtime set commands carry updateImmediately; configuration set
                    // commands are built without it.
                    command = new DeviceCommandBase(DeviceCommandType.SetRuntimeProperty, this.MonitorIdentifier as LeafMonitorIdentifier, value, updateImmediately);
                }
                else
                {
                    command = new DeviceCommandBase(DeviceCommandType.SetConfigurationProperty, this.MonitorIdentifier as LeafMonitorIdentifier, value);
                }

                command.Execute(SendToAllSystems);
                // The activity is recorded after Execute returns, so an exception from Execute
                // means no activity is recorded.
                this.RaiseActivity(value);
            }
        }
        #endregion

        #region Activity Methods

        /// <summary>
        /// Raise the activity when property is changed
        /// </summary>
        /// <param name="value"></param>
        internal void RaiseActivity(T value)
        {
            // Uses the activity type given at construction, or the enum default when the
            // constructor took none.
            RuntimeDomainObjectBase.RaiseActivity(this.RuntimeDomainObject.DomainObject, this.typeOfActivity, value);
        }

        #endregion

        private void SetDomainObjectPropertyIfRequired(T doValue)
        {
            // With no PropertyNameInDO set, the design object is left untouched.
            if (!String.IsNullOrEmpty(this.PropertyNameInDO))
            {
                // The owner's domain object must be a DomainObjectBase, or this cast throws
                // InvalidCastException.
                DomainObjectBase domainObject = (DomainObjectBase)this.RuntimeDomainObject.DomainObject;

                // NeedsTransfer is remembered here and restored in finally, even when SetProperty
                // throws, so copying a value never changes whether the object is flagged for
                // transfer. Example: if it was false and SetProperty sets it to true, it is put
                // back to false.
                bool currentNeedsTransfer = domainObject.NeedsTransfer;

                try
                {
                    domainObject.SetProperty(this.PropertyNameInDO, doValue);
                }
                finally
                {
                    if (domainObject.NeedsTransfer != currentNeedsTransfer)
                    {
                        domainObject.NeedsTransfer = currentNeedsTransfer;
                    }
                }
            }
        }

        private static ILogger<RuntimeProperty<T>> Log
        {
            get
            {
                // Each closed generic type gets its own logger, fetched from the shared logging
                // helper on every access.
                return BelridorLogging<RuntimeProperty<T>>.Log;
            }
        }
    }
}
