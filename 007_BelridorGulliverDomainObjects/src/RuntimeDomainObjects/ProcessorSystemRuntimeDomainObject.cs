/*
 * Exposes a processor system's runtime state: two device-response values and a controllable
 * load-shed status, each held in a runtime-property wrapper tied to a RuntimePropertyNumberEnum
 * value. Server pushes arrive through Update, which picks the matching wrapper by property number
 * and calls its UpdateValueByServer. Ping sends a data-transfer ping command. For each responding
 * processor it updates that processor's firmware and safe-mode status, the IPL version map, and
 * the ancestor project's database Guid and tweak timestamp. PingWithSave first saves the project
 * when cached processor systems or processors are dirty, and GetCompositeMonitorIdentifier builds
 * the monitor trees whose child values are combined into the two response properties.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Threading;
using System.Runtime.CompilerServices;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects.RuntimeDomainObjects
{
	/// <summary>
	/// Provides the runtimeview of the Domain object
	/// </summary>
	public class ProcessorSystemRuntimeDomainObject : RuntimeDomainObjectBase, IHasCompositeMonitorableRuntimeProperty
	{
		#region Private Members

		#region Composite Property
        /// <summary>
        /// Holds the combined response state of all processors in the system; its children are laid
        /// out in GetCompositeMonitorIdentifier, and it is written either by Update or by the
        /// internal property setter.
        /// </summary>
        private MonitorableRuntimeProperty<DeviceResponseStateEnum> responseRecievedForAllConnectedDevices; 
        private MonitorableRuntimeProperty<DeviceResponseStateEnum> responseReceivedFromLCS; 
		#endregion

        /// <summary>
        /// The controllable wrapper lets the internal LoadShedEnabled setter assign PropertyValue
        /// directly, while values pushed from the server go through UpdateValueByServer in Update.
        /// </summary>
        private ControllableMonitorableRuntimeProperty<LoadShedStatus> loadShedEnabled;
        
        /// <summary>
        /// Initialized at its declaration, so it is already set when the constructor body builds
        /// the assertion message; C# runs field initializers before the base constructor call.
        /// </summary>
        private IBelridorI18NReaderInstance stringManager = BelridorI18NReader.GetReader().GetInstance();

		#endregion

		#region Constructor

		/// <summary>
		/// Default Constructor
		/// </summary>
        internal ProcessorSystemRuntimeDomainObject(IDomainObject domainObject)
            : base(domainObject)
		{
			// Only ProcessorSystem domain objects are expected here; Ping, SaveProjectIfNeeded's
			// caller and GetCompositeMonitorIdentifier all treat DomainObject as a
			// ProcessorSystem.
			Trace.Assert(domainObject is ProcessorSystem, this.stringManager.GetString(I18NStringKey.InvalidType, new Object[] { "ProcessorSystem" }));
			
			#region Instantiate Composite Monitorable RuntimeProperties
            // The name string and property number given here must match the
            // MonitorableRuntimeProperty attributes, the Update switch and the names tested in
            // GetCompositeMonitorIdentifier, or monitor values will not reach these wrappers.
            responseRecievedForAllConnectedDevices = new MonitorableRuntimeProperty<DeviceResponseStateEnum>(false, "ResponseRecievedForAllConnectedDevices", RuntimePropertyNumberEnum.ResponseRecievedForAllConnectedDevices, this); 
            responseReceivedFromLCS = new MonitorableRuntimeProperty<DeviceResponseStateEnum>(false, "ResponseReceivedFromLCS", RuntimePropertyNumberEnum.ResponseReceivedFromLCS, this); 
			#endregion
			
			#region Instantiate Controllable MonitorableRuntimeProperties

			// Unlike the two composite wrappers above, the controllable wrapper takes no leading
			// flag, only the name, number and owner.
			loadShedEnabled = new ControllableMonitorableRuntimeProperty<LoadShedStatus>("LoadShedEnabled", RuntimePropertyNumberEnum.LoadShedEnabled, this);
			#endregion Instantiate Controllable MonitorableRuntimeProperties
		}

		#endregion

		#region Public Properties

		#region Read-Only Monitorable RuntimeProperties
        /// <summary>
        /// Gets ResponseRecievedFromAllConnectedDevices     
        /// </summary>
        [MonitorableRuntimeProperty("ResponseRecievedForAllConnectedDevices", true, false, RuntimePropertyNumberEnum.ResponseRecievedForAllConnectedDevices)]
        public DeviceResponseStateEnum ResponseRecievedForAllConnectedDevices
        {
            // Returns the wrapper's current value; RefreshDeviceState is the way to force a fresh
            // fetch.
            get
            {
                return this.responseRecievedForAllConnectedDevices.PropertyValue;
            }
            // Internal writers go through UpdateValueByServer, the same path Update uses for this
            // property number, so they are handled like a server push.
            internal set
            {
                this.responseRecievedForAllConnectedDevices.UpdateValueByServer(value);
            }
        }

        /// <summary>
        /// Gets ResponseReceivedFromLCS     
        /// </summary>
        [MonitorableRuntimeProperty("ResponseReceivedFromLCS", true, false, RuntimePropertyNumberEnum.ResponseReceivedFromLCS)]
        public DeviceResponseStateEnum ResponseReceivedFromLCS   
        {
            // No setter, so only Update changes this value.
            get
            {
                return this.responseReceivedFromLCS.PropertyValue;
            }
        }
        #endregion

        #region Controllable Monitorable RuntimeProperties

        /// <summary>
        /// Internal and without a MonitorableRuntimeProperty attribute, unlike the two response
        /// properties above.
        /// </summary>
        internal LoadShedStatus LoadShedEnabled
        {
            get
            {
                return this.loadShedEnabled.PropertyValue;
            }
            // Writes PropertyValue on the controllable wrapper, a different path from the
            // UpdateValueByServer call Update makes for the same property.
            set
            {
                this.loadShedEnabled.PropertyValue = value;
            }
        }
        #endregion
        #endregion

        #region Public Methods

        /// <summary>
        /// Updates RuntimeObject based on the changed value
        /// This method will be used for updating both runtimeproperties and statusvariables
        /// </summary>
        public override void Update(MonitorValue value)
        {
            // Only runtime-property monitor values are handled; any other monitor value falls
            // through and the call does nothing.
            if (value.MonitorIdentifier.IsRuntimeProperty)
            {
                // The identifier must be a WildcardMonitorIdentifier, otherwise this cast throws
                // InvalidCastException; its number is then read as a RuntimePropertyNumberEnum.
                RuntimePropertyNumberEnum runtimePropertyType = (RuntimePropertyNumberEnum)((WildcardMonitorIdentifier)value.MonitorIdentifier).PropertyNumber;
                switch (runtimePropertyType)
                {
                    case RuntimePropertyNumberEnum.LoadShedEnabled:
                        // ParameterValue must hold a value castable to the target enum, or the
                        // cast throws before the wrapper is touched.
                        this.loadShedEnabled.UpdateValueByServer((LoadShedStatus)(value.ParameterValue));
                        break;
                    case RuntimePropertyNumberEnum.ResponseReceivedFromLCS: 
                        this.responseReceivedFromLCS.UpdateValueByServer((DeviceResponseStateEnum)(value.ParameterValue)); 
                        break; 
                    case RuntimePropertyNumberEnum.ResponseRecievedForAllConnectedDevices: 
                        this.responseRecievedForAllConnectedDevices.UpdateValueByServer((DeviceResponseStateEnum)(value.ParameterValue)); 
                        break; 
                    default:
                        // Any property number besides these three throws, so every monitor
                        // registered for this object must use one of them.
                        throw new InvalidOperationException();
                }
            }
        }

        #endregion

        #region Internal Methods

        /// <summary>
        /// Gets property name for given property number
        /// </summary>
        protected override string GetPropertyName(ushort propertyNumber, bool isRuntimeProperty)
        {
            // Names are resolved only for ResponseRecievedForAllConnectedDevices,
            // ResponseReceivedFromLCS and LoadShedEnabled; any other runtime property number
            // reaches the throwing default.
            if (isRuntimeProperty)
            {
                switch ((RuntimePropertyNumberEnum)propertyNumber)
                {
                    case RuntimePropertyNumberEnum.ResponseRecievedForAllConnectedDevices:
                        return this.responseRecievedForAllConnectedDevices.PropertyName;
                    case RuntimePropertyNumberEnum.ResponseReceivedFromLCS:
                        return this.responseReceivedFromLCS.PropertyName;
                    case RuntimePropertyNumberEnum.LoadShedEnabled:
                        return this.loadShedEnabled.PropertyName;
                    default:
                        throw new InvalidOperationException();
                }
            }
            else
            {
                {
                    // Non-runtime property numbers always throw, since this object has no status
                    // variables.
                    throw new InvalidOperationException();
                }
            }
        }
        #endregion

        /// <summary>
        /// This method refreshes ResponseRecievedForAllConnectedDevices
        /// </summary>
        public void RefreshDeviceState()
        {
            // Only the all-devices response value is forced here; ResponseReceivedFromLCS has no
            // refresh method in this class.
            this.responseRecievedForAllConnectedDevices.ForceGetPropertyValue();
        }

        /// <summary>
        /// Sends a Ping command and returns true if we've heard back from any responsive processors.
        /// </summary>
        /// <param name="cancellationToken">allows to cancel the command execution</param>
        /// <returns>whether we heard back from any processors</returns>
        public bool Ping(CancellationToken cancellationToken = default(CancellationToken))
        {
            // The `as` cast yields null for any other domain type; the constructor's assertion is
            // what checks the type.
            ProcessorSystem processorSystem = this.DomainObject as ProcessorSystem;

            // The cancellation token is passed into the command itself, and a null result below is
            // treated as no response at all.
            Infrastructure.DeviceCommandFramework.IDataTransferCommand pingCommand = DataTransferCommand.CreatePingCommand(processorSystem, cancellationToken);
            Infrastructure.DeviceCommandFramework.MessageResult result = pingCommand.Execute();
            if (result == null)
            {
                return false;
            }

            // Responses are keyed by processor id; each value is read as DeviceFirmwareInfo, and
            // possibly as the more specific ProcessorFirmwareInfo.
            Dictionary<uint, object> data = result.Responses;
            foreach (KeyValuePair<uint, object> kv in data)
            {
                // Response ids that match no Processor are skipped without touching any status.
                Processor processor = Processor.FetchProcessor(kv.Key);
                if (processor != null)
                {
                    // The project's runtime object is looked up per response and used at the end
                    // of the iteration to record the hardware Guid and timestamp.
                    ProjectRuntimeDomainObject projectRuntimeDomainObject = (ProjectRuntimeDomainObject)processorSystem.GetAncestorObject(ObjectType.Project).RuntimeDomainObject;

                    DeviceFirmwareInfo deviceInfo = data[processor.Id] as DeviceFirmwareInfo;
                    ProcessorRuntimeDomainObject processorRuntimeDomainObject = (ProcessorRuntimeDomainObject)processor.RuntimeDomainObject;
                    // Firmware revision and safe-mode status are both refreshed from the same
                    // firmware info before the version map is touched.
                    processorRuntimeDomainObject.UpdateFirmwareRevStatus(deviceInfo);
                    processorRuntimeDomainObject.UpdateProcessorSafeModeStatus(deviceInfo);

                    // Only ProcessorFirmwareInfo carries a Version, so responses holding plain
                    // DeviceFirmwareInfo leave the IPL version map unchanged.
                    ProcessorFirmwareInfo processorInfo = deviceInfo as ProcessorFirmwareInfo;
                    if (processorInfo != null)
                    {
                        // we are fetching processor fw rev address again as we may be in the middle of upgrade and current fw rev is dirty
                        Processor currentProcessor = (Processor)processorRuntimeDomainObject.DomainObject;
                        // The map is keyed by zero-based system address and zero-based processor
                        // address; for example, the first processor of the second system is stored
                        // at (1, 0).
                        Infrastructure.CommunicationFramework.IPLVersionManager.Instance.UpdateProcessorVersion(
                            (ushort)currentProcessor.ProcessorSystemAssignedTo.AddressOfSystemInDomainZeroBased,
                            currentProcessor.AddressOfProcessorInSystemZeroBased,
                            processorInfo.Version);
                    }

                    // Runs for every response, so the project keeps the largest timestamp seen
                    // across processors, while its Guid ends up as the one from the last response
                    // that passes the check in that method.
                    projectRuntimeDomainObject.UpdateCurrentGuidAndLastTweakTimeStampStatus(deviceInfo);
                }
            }

            // The outcome depends only on the result's Failed flag: a failed result still applies
            // every update above and then returns false.
            return !result.Failed;
        }

        /// <summary>
        /// Save project first then Sends a Ping command and returns true if we've heard back from any responsive processors.
        /// </summary>
        /// <returns>whether we heard back from any processors</returns>
        public bool PingWithSave()
        {
            // The save runs before the ping, and only when SaveProjectIfNeeded finds dirty items.
            SaveProjectIfNeeded();
            return Ping();
        }

        /// <summary>
        /// Saves the project if any processor system or processor object is dirty
        /// </summary>
        private void SaveProjectIfNeeded()
        {
            // Dirty state is read from the shared cache rather than from this object.
            ICache cache = Cache.GetCache();

            int numDirtyProcessorSystems = cache.GetAllDirtyItems(ObjectType.ProcessorSystem).Count;
            int numDirtyProcessors = cache.GetAllDirtyItems(ObjectType.Processor).Count;
            // A save happens when either count is nonzero; for example, zero dirty processor
            // systems and one dirty processor still trigger it.
            if (numDirtyProcessorSystems > 0 || numDirtyProcessors > 0)
            {
                Project.SaveProject(false, true);
            }
        }

        /// <summary>
        /// Gets the registered properties for composite value. 
        /// This method will create the <see cref=" CompositeMonitorIdentifier"/> for the given propertyName. It will recrusively
        /// create the required monitor identifiers
        /// </summary>
        /// <param name="propertyName">Name of the property</param>
        /// <returns>MonitorIdentifiers</returns>
        /// <exception cref="ArgumentNullException">Thrown when object is not in the cache.</exception>
        public CompositeMonitorIdentifier GetCompositeMonitorIdentifier(string propertyName)
        {
            // A direct cast, so a DomainObject of any other type throws InvalidCastException here.
            ProcessorSystem processorSystemObject = (ProcessorSystem)this.DomainObject;

            CompositeMonitorIdentifier compositeMonitorIdentifier = null;
            switch (propertyName)
            {
                case "ResponseRecievedForAllConnectedDevices":
                    // The all-true calculator combines two children per processor: that
                    // processor's own composite identifier for the same property name, and a leaf
                    // for DeviceFirmwareInfoUpdateStatus. Three processors give six children.
                    compositeMonitorIdentifier = new CompositeMonitorIdentifier(this.ObjectId, this.ObjectType, (ushort)RuntimePropertyNumberEnum.ResponseRecievedForAllConnectedDevices, true, MonitorValueCalculatorType.DeviceStateForConnectedDevices); 
                    foreach (Processor childProcessors in processorSystemObject.GetAssignedProcessors())
                    {
                        // Recurses into each processor's runtime object, so the processor supplies
                        // its own subtree for this property name.
                        compositeMonitorIdentifier.AddChild(((ProcessorRuntimeDomainObject)childProcessors.RuntimeDomainObject).GetCompositeMonitorIdentifier(propertyName));
                        LeafMonitorIdentifier idChildProcessor = new LeafMonitorIdentifier(childProcessors.Id, ObjectType.Processor, (ushort)RuntimePropertyNumberEnum.DeviceFirmwareInfoUpdateStatus, true);
                        compositeMonitorIdentifier.AddChild(idChildProcessor);
                    }
                    break;
                case "ResponseReceivedFromLCS": 
                    // The LCS identifier gets only one DeviceFirmwareInfoUpdateStatus leaf per
                    // processor, with no nested composites; for example, three processors give
                    // three children.
                    compositeMonitorIdentifier = new CompositeMonitorIdentifier(this.ObjectId, this.ObjectType, (ushort)RuntimePropertyNumberEnum.ResponseReceivedFromLCS, true, MonitorValueCalculatorType.DeviceState); 
                    foreach (Processor childProcessors in processorSystemObject.GetAssignedProcessors()) 
                    { 
                        LeafMonitorIdentifier idChildProcessor = new LeafMonitorIdentifier(childProcessors.Id, ObjectType.Processor, (ushort)RuntimePropertyNumberEnum.DeviceFirmwareInfoUpdateStatus, true); 
                        compositeMonitorIdentifier.AddChild(idChildProcessor); 
                    } 
                    return compositeMonitorIdentifier; 
            }
            // Any other property name leaves the identifier null, and that null is returned to the
            // caller.
            return compositeMonitorIdentifier;
        }
    }
}
