/*
 * Exposes an enclosure's runtime status as four monitorable properties: whether all connected
 * devices responded, whether all devices except ballasts responded, whether all ballasts
 * responded, and a count of device failures. Values arrive through Update, which routes each
 * monitor value by property number to the matching property, and GetPropertyName maps the same
 * numbers back to names. GetCompositeMonitorIdentifier builds a monitor tree for one property
 * whose children are the matching identifiers of each processor in the enclosure, so the
 * enclosure's value is computed from its processors. The refresh methods force fresh reads of
 * chosen properties.
 */
using System;
using System.Diagnostics;
using System.Text;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects.RuntimeDomainObjects
{
    public class EnclosureRuntimeDomainObject : RuntimeDomainObjectBase, IHasCompositeMonitorableRuntimeProperty
    {
        /// <summary>
        /// Each of these four fields is registered with this object under a
        /// RuntimePropertyNumberEnum value. Update, GetPropertyName and the composite identifiers
        /// all use that number as the key, so a new property needs a case in each of them.
        /// </summary>
        private MonitorableRuntimeProperty<DeviceResponseStateEnum> responseRecievedForAllConnectedDevices;
        private MonitorableRuntimeProperty<uint> numberOfDeviceFailure;
        private MonitorableRuntimeProperty<DeviceResponseStateEnum> responseReceivedForAllConnectedDevicesWithoutBallasts;
        private MonitorableRuntimeProperty<DeviceResponseStateEnum> responseReceivedForAllConnectedBallasts;
        /// <summary>
        /// String reader used only for the assertion message in the constructor.
        /// </summary>
        private IBelridorI18NReaderInstance stringManager = BelridorI18NReader.GetReader().GetInstance();

        internal EnclosureRuntimeDomainObject(IDomainObject domainObject)
            : base(domainObject)
        {
            // Construction requires an Enclosure domain object. GetCompositeMonitorIdentifier
            // later relies on this when it converts the domain object to Enclosure through AsType.
            System.Diagnostics.Trace.Assert((domainObject is Enclosure), this.stringManager.GetString(I18NStringKey.RuntimeDomainobjectFailureNotOfSpecifiedType, "Processor"));
            this.responseRecievedForAllConnectedDevices = new MonitorableRuntimeProperty<DeviceResponseStateEnum>(false, "ResponseRecievedForAllConnectedDevices", RuntimePropertyNumberEnum.ResponseRecievedForAllConnectedDevices, this);
            this.numberOfDeviceFailure = new MonitorableRuntimeProperty<uint>(false, "NumberOfDeviceFailure", RuntimePropertyNumberEnum.NumberOfDeviceFailure, this);
            this.responseReceivedForAllConnectedDevicesWithoutBallasts = new MonitorableRuntimeProperty<DeviceResponseStateEnum>(false, "ResponseReceivedForAllConnectedDevicesWithoutBallasts", RuntimePropertyNumberEnum.ResponseReceivedForAllConnectedDevicesWithoutBallasts, this);
            this.responseReceivedForAllConnectedBallasts = new MonitorableRuntimeProperty<DeviceResponseStateEnum>(false, "ResponseReceivedForAllConnectedBallasts", RuntimePropertyNumberEnum.ResponseReceivedForAllConnectedBallasts, this);
        }

        /// <summary>
        /// The name and number in this attribute match those given to the backing field in the
        /// constructor; keep them in step when renaming or renumbering.
        /// </summary>
        [MonitorableRuntimeProperty("ResponseRecievedForAllConnectedDevices", true, false, RuntimePropertyNumberEnum.ResponseRecievedForAllConnectedDevices)]
        public DeviceResponseStateEnum ResponseRecievedForAllConnectedDevices
        {
            get
            {
                return this.responseRecievedForAllConnectedDevices.PropertyValue;
            }
        }

        [MonitorableRuntimeProperty("ResponseReceivedForAllConnectedDevicesWithoutBallasts", true, false, RuntimePropertyNumberEnum.ResponseReceivedForAllConnectedDevicesWithoutBallasts)]
        public DeviceResponseStateEnum ResponseReceivedForAllConnectedDevicesWithoutBallasts
        {
            get
            {
                return this.responseReceivedForAllConnectedDevicesWithoutBallasts.PropertyValue;
            }
        }

        [MonitorableRuntimeProperty("ResponseReceivedForAllConnectedBallasts", true, false, RuntimePropertyNumberEnum.ResponseReceivedForAllConnectedBallasts)]
        public DeviceResponseStateEnum ResponseReceivedForAllConnectedBallasts
        {
            get
            {
                return this.responseReceivedForAllConnectedBallasts.PropertyValue;
            }
        }

        [MonitorableRuntimeProperty("NumberOfDeviceFailure", true, false, RuntimePropertyNumberEnum.NumberOfDeviceFailure)]
        public uint NumberOfDeviceFailure
        {
            get
            {
                return this.numberOfDeviceFailure.PropertyValue;
            }
        }


        public override void Update(MonitorValue value)
        {
            MonitorIdentifier monitorIdenfier = value.MonitorIdentifier;
            // Only runtime properties are handled; a monitor value for any other kind of property
            // is ignored without error.
            if (monitorIdenfier.IsRuntimeProperty)
            {
                // Runtime identifiers are expected to be wildcard identifiers that carry a
                // property number; an identifier of another type would fail this cast.
                WildcardMonitorIdentifier wildcardMonitorIdentifier = (WildcardMonitorIdentifier)monitorIdenfier;
                switch ((RuntimePropertyNumberEnum)wildcardMonitorIdentifier.PropertyNumber)
                {
                    case RuntimePropertyNumberEnum.ResponseRecievedForAllConnectedDevices:
                        this.responseRecievedForAllConnectedDevices.UpdateValueByServer((DeviceResponseStateEnum)value.ParameterValue);
                        return;
                    case RuntimePropertyNumberEnum.ResponseReceivedForAllConnectedDevicesWithoutBallasts:
                        this.responseReceivedForAllConnectedDevicesWithoutBallasts.UpdateValueByServer((DeviceResponseStateEnum)value.ParameterValue);
                        return;
                    case RuntimePropertyNumberEnum.ResponseReceivedForAllConnectedBallasts:
                        this.responseReceivedForAllConnectedBallasts.UpdateValueByServer((DeviceResponseStateEnum)value.ParameterValue);
                        return;
                    // Convert.ToUInt32 accepts any convertible number, whereas the enum casts
                    // above need the boxed value to be the enum or its underlying type. A negative
                    // or too-large value throws OverflowException.
                    case RuntimePropertyNumberEnum.NumberOfDeviceFailure:
                        this.numberOfDeviceFailure.UpdateValueByServer(Convert.ToUInt32(value.ParameterValue));
                        return;
                    // An unknown property number throws, so every runtime property number sent for
                    // an enclosure must have a case here.
                    default:
                        throw new InvalidOperationException();
                }
            }
        }

        /// <summary>
        /// Maps a runtime property number back to its name. Configuration property numbers throw,
        /// and so do runtime numbers other than these four.
        /// </summary>
        protected override string GetPropertyName(ushort propertyNumber, bool isRuntimeProperty)
        {
            if (isRuntimeProperty)
            {
                switch ((RuntimePropertyNumberEnum)propertyNumber)
                {
                    case RuntimePropertyNumberEnum.ResponseRecievedForAllConnectedDevices:
                        return this.responseRecievedForAllConnectedDevices.PropertyName;
                    case RuntimePropertyNumberEnum.ResponseReceivedForAllConnectedDevicesWithoutBallasts:
                        return this.responseReceivedForAllConnectedDevicesWithoutBallasts.PropertyName;
                    case RuntimePropertyNumberEnum.ResponseReceivedForAllConnectedBallasts:
                        return this.responseReceivedForAllConnectedBallasts.PropertyName;
                    case RuntimePropertyNumberEnum.NumberOfDeviceFailure:
                        return this.numberOfDeviceFailure.PropertyName;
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
        /// Forces a fresh read of the response state without ballasts and then of the failure
        /// count. The token is checked before each read, so a cancellation between the two skips
        /// the second read.
        /// </summary>
        public void RefreshDeviceStateWithoutBallasts(System.Threading.CancellationToken cancellationToken)
        {
            if (cancellationToken.IsCancellationRequested)
            {
                return;
            }

            this.responseReceivedForAllConnectedDevicesWithoutBallasts.ForceGetPropertyValue(cancellationToken);

            if (cancellationToken.IsCancellationRequested)
            {
                return;
            }

            this.numberOfDeviceFailure.ForceGetPropertyValue(cancellationToken);
        }

        /// <summary>
        /// Forces a read of the ballast response state only, passing the token on without checking
        /// it first.
        /// </summary>
        public void RefreshBallastState(System.Threading.CancellationToken cancellationToken)
        {
            this.responseReceivedForAllConnectedBallasts.ForceGetPropertyValue(cancellationToken);
        }

        /// <summary>
        /// Names not matched below return null. Example: for an enclosure with three processors, a
        /// device response property gets three processor composites plus three load-shed leaves,
        /// six children in all. NumberOfDeviceFailure gets only the three processor composites.
        /// </summary>
        public CompositeMonitorIdentifier GetCompositeMonitorIdentifier(string propertyName)
        {
            CompositeMonitorIdentifier cmi = null;
            switch (propertyName)
            {
                case "ResponseRecievedForAllConnectedDevices":
                    // Both device response properties share the
                    // DeviceStateForConnectedDevices calculator; the ballast property uses
                    // its own calculator.
                    cmi = new CompositeMonitorIdentifier(ObjectId, ObjectType, (ushort)RuntimePropertyNumberEnum.ResponseRecievedForAllConnectedDevices, true, MonitorValueCalculatorType.DeviceStateForConnectedDevices);
                    this.AddProcessorChildCompositeMoniter(cmi, propertyName);
                    break;
                case "ResponseReceivedForAllConnectedDevicesWithoutBallasts":
                    cmi = new CompositeMonitorIdentifier(ObjectId, ObjectType, (ushort)RuntimePropertyNumberEnum.ResponseReceivedForAllConnectedDevicesWithoutBallasts, true, MonitorValueCalculatorType.DeviceStateForConnectedDevices);
                    this.AddProcessorChildCompositeMoniter(cmi, propertyName);
                    break;

                case "ResponseReceivedForAllConnectedBallasts":
                    cmi = new CompositeMonitorIdentifier(ObjectId, ObjectType, (ushort)RuntimePropertyNumberEnum.ResponseReceivedForAllConnectedBallasts, true, MonitorValueCalculatorType.DeviceStateForConnectedBallasts);
                    this.AddProcessorChildCompositeMoniter(cmi, propertyName);
                    break;

                case "NumberOfDeviceFailure":
                    cmi = new CompositeMonitorIdentifier(ObjectId, ObjectType, (ushort)RuntimePropertyNumberEnum.NumberOfDeviceFailure, true, MonitorValueCalculatorType.DeviceFailure);
                    this.AddProcessorChildCompositeMoniterForFailure(propertyName, cmi);
                    break;
            }

            return cmi;
        }

        /// <summary>
        /// For each processor in the enclosure, adds that processor's composite identifier for the
        /// same property name, with no load-shed leaf. The failure count is therefore built only
        /// from the processors' own counts.
        /// </summary>
        private void AddProcessorChildCompositeMoniterForFailure(string propertyName, CompositeMonitorIdentifier cmi)
        {
            foreach (Processor child in this.DomainObject.AsType<Enclosure>().ObservableProcessors)
            {
                cmi.AddChild(child.RuntimeDomainObject.AsType<ProcessorRuntimeDomainObject>().GetCompositeMonitorIdentifier(propertyName));
            }
        }

        /// <summary>
        /// For each processor, adds its composite identifier for the property and then a leaf for
        /// its LoadShedEnabled runtime property, so the calculator gets each processor's load-shed
        /// state alongside its response state. Children are added in processor order, each
        /// composite followed by its leaf.
        /// </summary>
        private void AddProcessorChildCompositeMoniter(CompositeMonitorIdentifier compositeIdentifier, string propertyName)
        {
            foreach (Processor child in this.DomainObject.AsType<Enclosure>().ObservableProcessors)
            {
                compositeIdentifier.AddChild(child.RuntimeDomainObject.AsType<ProcessorRuntimeDomainObject>().GetCompositeMonitorIdentifier(propertyName));
                LeafMonitorIdentifier mi = new LeafMonitorIdentifier(child.Id, ObjectType.ObservableProcessor, (ushort)RuntimePropertyNumberEnum.LoadShedEnabled, true);
                compositeIdentifier.AddChild(mi);
            }
        }
    }
}
