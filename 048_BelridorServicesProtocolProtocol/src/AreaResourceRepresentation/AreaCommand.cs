/*
 * Defines an area command message: a command type and a list of typed parameters from CommandBase,
 * plus eleven optional parameter groups. Each group is read and written through the base
 * GetValue/UpdateValue under its own PropertyType key. Every group is exposed three ways: a plain
 * property that XmlSerializer writes as an element, a Specified flag that makes XmlSerializer skip
 * a group that is null or has no data, and a DataMember twin that gives the data-contract
 * serializer null in the same case. Initialize fills every group with a fresh instance, Clone
 * copies the parameters and groups, and GetAllowablePropertyTypes registers the group keys with
 * the base.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Belridor.Core.Utils;

namespace Belridor.Services.Protocol.ProtocolDataContract.AreaResourceRepresentation {
    /// <summary>
    /// The XML type name is AreaCommand while the data-contract name is Command, so the two formats
    /// name the same object differently. Only DataMember members take part in data-contract
    /// serialization, which is why each group needs its own ForJsonSerializer twin.
    /// </summary>
    [XmlType(TypeName = "AreaCommand")]
    [DataContract(Name = "Command")]
    public class AreaCommand : CommandBase<AreaCommandType, AreaCommandParameterType, AreaCommandParameter> {
        
        /// <summary>
        /// XmlSerializer needs this parameterless constructor to deserialize; it adds no setup of
        /// its own.
        /// </summary>
        public AreaCommand() 
        {
        }

        /// <summary>
        /// Passes a prepared PropertyValueDictionary to the base unchanged; no group is created
        /// here.
        /// </summary>
        public AreaCommand(PropertyValueDictionary values) : base(values)
        {
        }

        /// <summary>
        /// The command type is nullable, so a command can be built before its type is known; Clone
        /// uses this overload.
        /// </summary>
        public AreaCommand(AreaCommandType? commandType) : base(commandType)
        {
        }

        /// <summary>
        /// Parameters go to the base as given; groups are set separately through their properties.
        /// </summary>
        public AreaCommand(AreaCommandType? commandType, IEnumerable<AreaCommandParameter> parameters) : base(commandType, parameters)
        {
        }

        /// <summary>
        /// The getter asks the base for the value under PropertyType.FastDaylightingParameters and
        /// the setter stores through UpdateValue, so there is no backing field. Clone, the XML path
        /// and the JSON twin all go through these two calls, and a null is passed on as is.
        /// </summary>
        [XmlElement]
        public FastDaylightingParameters FastDaylightingParameters {
            get { return GetValue<FastDaylightingParameters>(PropertyType.FastDaylightingParameters); }
            set { UpdateValue(PropertyType.FastDaylightingParameters, value); }
        }

        /// <summary>
        /// XmlSerializer's XxxSpecified convention leaves the element out when this is false. It is
        /// false both for null and for a group whose HasData is false. It has no setter, so
        /// presence is judged only from the group itself.
        /// </summary>
        [XmlIgnore]
        public bool FastDaylightingParametersSpecified { get { return FastDaylightingParameters != null && FastDaylightingParameters.HasData; } }

        /// <summary>
        /// Data-contract view of the same group under the wire name FastDaylightingParameters;
        /// XmlIgnore keeps XmlSerializer from writing it a second time.
        /// </summary>
        [DataMember(Name = "FastDaylightingParameters", EmitDefaultValue = false)]
        [XmlIgnore]
        public FastDaylightingParameters FastDaylightingParametersForJsonSerializer
        {
            get
            {
                // Returns null whenever the XML rule would skip the group, so
                // EmitDefaultValue=false drops it and both formats agree on when a group appears.
                return FastDaylightingParametersSpecified ? FastDaylightingParameters : null;
            }
            set
            {
                // Deserialized values go through the main property and land under the same
                // PropertyType key the XML path uses.
                FastDaylightingParameters = value;
            }
        }

        /// <summary>
        /// Same three-member pattern as FastDaylightingParameters; the long name is also the XML
        /// element name and the data-member name.
        /// </summary>
        [XmlElement]
        public GetTheNextNTimeClockEventsToOccurAfterADateAndTimeParameters GetTheNextNTimeClockEventsToOccurAfterADateAndTimeParameters {
            get { return GetValue<GetTheNextNTimeClockEventsToOccurAfterADateAndTimeParameters>(PropertyType.GetTheNextNTimeClockEventsToOccurAfterADateAndTimeParameters); }
            set { UpdateValue(PropertyType.GetTheNextNTimeClockEventsToOccurAfterADateAndTimeParameters, value); }
        }

        [XmlIgnore]
        public bool GetTheNextNTimeClockEventsToOccurAfterADateAndTimeParametersSpecified { get { return GetTheNextNTimeClockEventsToOccurAfterADateAndTimeParameters != null && GetTheNextNTimeClockEventsToOccurAfterADateAndTimeParameters.HasData; } }

        [DataMember(Name = "GetTheNextNTimeClockEventsToOccurAfterADateAndTimeParameters", EmitDefaultValue = false)]
        [XmlIgnore]
        public GetTheNextNTimeClockEventsToOccurAfterADateAndTimeParameters GetTheNextNTimeClockEventsToOccurAfterADateAndTimeParametersForJsonSerializer
        {
            get
            {
                return GetTheNextNTimeClockEventsToOccurAfterADateAndTimeParametersSpecified ? GetTheNextNTimeClockEventsToOccurAfterADateAndTimeParameters : null;
            }
            set
            {
                GetTheNextNTimeClockEventsToOccurAfterADateAndTimeParameters = value;
            }
        }

        /// <summary>
        /// Same pattern, keyed by PropertyType.MultipleGoToLevelParameters.
        /// </summary>
        [XmlElement]
        public MultipleGoToLevelParameters MultipleGoToLevelParameters {
            get { return GetValue<MultipleGoToLevelParameters>(PropertyType.MultipleGoToLevelParameters); }
            set { UpdateValue(PropertyType.MultipleGoToLevelParameters, value); }
        }

        [XmlIgnore]
        public bool MultipleGoToLevelParametersSpecified { get { return MultipleGoToLevelParameters != null && MultipleGoToLevelParameters.HasData; } }

        [DataMember(Name = "MultipleGoToLevelParameters", EmitDefaultValue = false)]
        [XmlIgnore]
        public MultipleGoToLevelParameters MultipleGoToLevelParametersForJsonSerializer
        {
            get
            {
                return MultipleGoToLevelParametersSpecified ? MultipleGoToLevelParameters : null;
            }
            set
            {
                MultipleGoToLevelParameters = value;
            }
        }

        /// <summary>
        /// Same pattern, keyed by PropertyType.AffectedTimeClockParameters.
        /// </summary>
        [XmlElement]
        public AffectedTimeClockParameters AffectedTimeClockParameters {
            get { return GetValue<AffectedTimeClockParameters>(PropertyType.AffectedTimeClockParameters); }
            set { UpdateValue(PropertyType.AffectedTimeClockParameters, value); }
        }

        [XmlIgnore]
        public bool AffectedTimeClockParametersSpecified { get { return AffectedTimeClockParameters != null && AffectedTimeClockParameters.HasData; } }

        [DataMember(Name = "AffectedTimeClockParameters", EmitDefaultValue = false)]
        [XmlIgnore]
        public AffectedTimeClockParameters AffectedTimeClockParametersForJsonSerializer
        {
            get
            {
                return AffectedTimeClockParametersSpecified ? AffectedTimeClockParameters : null;
            }
            set
            {
                AffectedTimeClockParameters = value;
            }
        }

        /// <summary>
        /// Same pattern, keyed by PropertyType.DeviceParameters.
        /// </summary>
        [XmlElement]
        public DeviceParameters DeviceParameters {
            get { return GetValue<DeviceParameters>(PropertyType.DeviceParameters); }
            set { UpdateValue(PropertyType.DeviceParameters, value); }
        }

        [XmlIgnore]
        public bool DeviceParametersSpecified { get { return DeviceParameters != null && DeviceParameters.HasData; } }

        [DataMember(Name = "DeviceParameters", EmitDefaultValue = false)]
        [XmlIgnore]
        public DeviceParameters DeviceParametersForJsonSerializer
        {
            get
            {
                return DeviceParametersSpecified ? DeviceParameters : null;
            }
            set
            {
                DeviceParameters = value;
            }
        }

        /// <summary>
        /// Same pattern, keyed by PropertyType.FixtureTypeParameters.
        /// </summary>
        [XmlElement]
        public FixtureTypeParameters FixtureTypeParameters {
            get { return GetValue<FixtureTypeParameters>(PropertyType.FixtureTypeParameters); }
            set { UpdateValue(PropertyType.FixtureTypeParameters, value); }
        }

        [XmlIgnore]
        public bool FixtureTypeParametersSpecified { get { return FixtureTypeParameters != null && FixtureTypeParameters.HasData; } }

        [DataMember(Name = "FixtureTypeParameters", EmitDefaultValue = false)]
        [XmlIgnore]
        public FixtureTypeParameters FixtureTypeParametersForJsonSerializer
        {
            get
            {
                return FixtureTypeParametersSpecified ? FixtureTypeParameters : null;
            }
            set
            {
                FixtureTypeParameters = value;
            }
        }

        /// <summary>
        /// Same pattern, keyed by PropertyType.SceneParameters.
        /// </summary>
        [XmlElement]
        public SceneParameters SceneParameters {
            get { return GetValue<SceneParameters>(PropertyType.SceneParameters); }
            set { UpdateValue(PropertyType.SceneParameters, value); }
        }

        [XmlIgnore]
        public bool SceneParametersSpecified { get { return SceneParameters != null && SceneParameters.HasData; } }

        [DataMember(Name = "SceneParameters", EmitDefaultValue = false)]
        [XmlIgnore]
        public SceneParameters SceneParametersForJsonSerializer
        {
            get
            {
                return SceneParametersSpecified ? SceneParameters : null;
            }
            set
            {
                SceneParameters = value;
            }
        }

        /// <summary>
        /// Same pattern, keyed by PropertyType.AddressingModeParameters.
        /// </summary>
        [XmlElement]
        public AddressingModeParameters AddressingModeParameters {
            get { return GetValue<AddressingModeParameters>(PropertyType.AddressingModeParameters); }
            set { UpdateValue(PropertyType.AddressingModeParameters, value); }
        }

        [XmlIgnore]
        public bool AddressingModeParametersSpecified { get { return AddressingModeParameters != null && AddressingModeParameters.HasData; } }

        [DataMember(Name = "AddressingModeParameters", EmitDefaultValue = false)]
        [XmlIgnore]
        public AddressingModeParameters AddressingModeParametersForJsonSerializer
        {
            get
            {
                return AddressingModeParametersSpecified ? AddressingModeParameters : null;
            }
            set
            {
                AddressingModeParameters = value;
            }
        }

        /// <summary>
        /// Same pattern, keyed by PropertyType.GraphicalObjectCommandParameters.
        /// </summary>
        [XmlElement]
        public GraphicalObjectCommandParameters GraphicalObjectCommandParameters {
            get { return GetValue<GraphicalObjectCommandParameters>(PropertyType.GraphicalObjectCommandParameters); }
            set { UpdateValue(PropertyType.GraphicalObjectCommandParameters, value); }
        }

        [XmlIgnore]
        public bool GraphicalObjectCommandParametersSpecified { get { return GraphicalObjectCommandParameters != null && GraphicalObjectCommandParameters.HasData; } }

        [DataMember(Name = "GraphicalObjectCommandParameters", EmitDefaultValue = false)]
        [XmlIgnore]
        public GraphicalObjectCommandParameters GraphicalObjectCommandParametersForJsonSerializer
        {
            get
            {
                return GraphicalObjectCommandParametersSpecified ? GraphicalObjectCommandParameters : null;
            }
            set
            {
                GraphicalObjectCommandParameters = value;
            }
        }

        /// <summary>
        /// Same pattern, keyed by PropertyType.AreaSearchParameters.
        /// </summary>
        [XmlElement]
        public AreaSearchParameters AreaSearchParameters {
            get { return GetValue<AreaSearchParameters>(PropertyType.AreaSearchParameters); }
            set { UpdateValue(PropertyType.AreaSearchParameters, value); }
        }

        [XmlIgnore]
        public bool AreaSearchParametersSpecified { get { return AreaSearchParameters != null && AreaSearchParameters.HasData; } }

        [DataMember(Name = "AreaSearchParameters", EmitDefaultValue = false)]
        [XmlIgnore]
        public AreaSearchParameters AreaSearchParametersForJsonSerializer
        {
            get
            {
                return AreaSearchParametersSpecified ? AreaSearchParameters : null;
            }
            set
            {
                AreaSearchParameters = value;
            }
        }

        /// <summary>
        /// Same pattern, keyed by PropertyType.GoToWhiteTuningParameters.
        /// </summary>
        [XmlElement]
        public GoToWhiteTuningParameters GoToWhiteTuningParameters {
            get { return GetValue<GoToWhiteTuningParameters>(PropertyType.GoToWhiteTuningParameters); }
            set { UpdateValue(PropertyType.GoToWhiteTuningParameters, value); }
        }

        [XmlIgnore]
        public bool GoToWhiteTuningParametersSpecified { get { return GoToWhiteTuningParameters != null && GoToWhiteTuningParameters.HasData; } }

        [DataMember(Name = "GoToWhiteTuningParameters", EmitDefaultValue = false)]
        [XmlIgnore]
        public GoToWhiteTuningParameters GoToWhiteTuningParametersForJsonSerializer
        {
            get
            {
                return GoToWhiteTuningParametersSpecified ? GoToWhiteTuningParameters : null;
            }
            set
            {
                GoToWhiteTuningParameters = value;
            }
        }

        /// <summary>
        /// Checks only the Parameter list, not the eleven groups. An empty list gives false even if
        /// a group holds data, and a single parameter with HasData true is enough for true.
        /// </summary>
        protected override bool AtLeastOneParameterHasValue() {
            return Parameter.Any(parameter => parameter.HasData);
        }

        /// <summary>
        /// Base hook that turns the command type into its integration string by delegating to the
        /// enum's ToIntegrationString extension; ParseCommandTypeIntegrationstring is its inverse.
        /// </summary>
        protected override string CommandTypeToIntegrationString(AreaCommandType commandType) {
            return commandType.ToIntegrationString();
        }

        /// <summary>
        /// Builds a copy that holds its own parameter and group objects rather than sharing this
        /// command's. A group that is null here stays null in the copy rather than being replaced
        /// by a fresh instance.
        /// </summary>
        public override object Clone() {
            var command = new AreaCommand(CommandType);
            // Each parameter is cloned and cast back before being added, in the source order. This
            // relies on the new command's Parameter collection already existing after the
            // constructor.
            Parameter.ForEach(areaCommandParameter => command.Parameter.Add((AreaCommandParameter) areaCommandParameter.Clone()));
            // The null check comes first because Clone cannot be called on a missing group; the
            // cast is needed because Clone returns object.
            command.FastDaylightingParameters = FastDaylightingParameters == null ? null : (FastDaylightingParameters) FastDaylightingParameters.Clone();
            command.GetTheNextNTimeClockEventsToOccurAfterADateAndTimeParameters = GetTheNextNTimeClockEventsToOccurAfterADateAndTimeParameters == null ? null : (GetTheNextNTimeClockEventsToOccurAfterADateAndTimeParameters) GetTheNextNTimeClockEventsToOccurAfterADateAndTimeParameters.Clone();
            command.MultipleGoToLevelParameters = MultipleGoToLevelParameters == null ? null : (MultipleGoToLevelParameters) MultipleGoToLevelParameters.Clone();
            command.AffectedTimeClockParameters = AffectedTimeClockParameters == null ? null : (AffectedTimeClockParameters) AffectedTimeClockParameters.Clone();
            command.DeviceParameters = DeviceParameters == null ? null : (DeviceParameters) DeviceParameters.Clone();
            command.FixtureTypeParameters = FixtureTypeParameters == null ? null : (FixtureTypeParameters) FixtureTypeParameters.Clone();
            command.SceneParameters = SceneParameters == null ? null : (SceneParameters) SceneParameters.Clone();
            command.AddressingModeParameters = AddressingModeParameters == null ? null : (AddressingModeParameters) AddressingModeParameters.Clone();
            command.GraphicalObjectCommandParameters = GraphicalObjectCommandParameters == null ? null : (GraphicalObjectCommandParameters) GraphicalObjectCommandParameters.Clone();
            command.AreaSearchParameters = AreaSearchParameters == null ? null : (AreaSearchParameters) AreaSearchParameters.Clone();
            command.GoToWhiteTuningParameters = GoToWhiteTuningParameters == null ? null : (GoToWhiteTuningParameters) GoToWhiteTuningParameters.Clone();
            return command;
        }

        /// <summary>
        /// Linear scan that returns the first parameter of the given type. When there are
        /// duplicates, later entries are never returned; when nothing matches, the result is null.
        /// </summary>
        public override AreaCommandParameter GetParameter(AreaCommandParameterType parameterType) {
            return Parameter.Where(parameter => parameter.ParameterType == parameterType).FirstOrDefault();
        }

        /// <summary>
        /// Inverse of CommandTypeToIntegrationString, delegating to the ParseIntegrationString
        /// extension for AreaCommandType.
        /// </summary>
        protected override AreaCommandType ParseCommandTypeIntegrationstring(string integrationString) {
            return integrationString.ParseIntegrationString<AreaCommandType>();
        }

        /// <summary>
        /// Starts from the base set and appends the eleven group keys this class reads and writes.
        /// A new group needs its key added here, as well as a property, a Clone line and a
        /// CreateCollections line.
        /// </summary>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes() {
            return base.GetAllowablePropertyTypes().Concat(new[] { 
                PropertyType.GetTheNextNTimeClockEventsToOccurAfterADateAndTimeParameters,
                PropertyType.FastDaylightingParameters,
                PropertyType.MultipleGoToLevelParameters,
                PropertyType.AffectedTimeClockParameters,
                PropertyType.DeviceParameters,
                PropertyType.FixtureTypeParameters,
                PropertyType.SceneParameters,
                PropertyType.AddressingModeParameters,
                PropertyType.GraphicalObjectCommandParameters,
                PropertyType.AreaSearchParameters,
                PropertyType.GoToWhiteTuningParameters,
             });
        }

        protected override void Initialize()
        {
            // The base runs first so its own setup is in place before the groups are stored
            // through UpdateValue.
            base.Initialize();
            CreateCollections();
        }

        /// <summary>
        /// Gives every group a fresh instance so its getter returns an object instead of null after
        /// initialization; whether a group is written out still depends on its HasData. Clone
        /// overwrites each group afterwards, copying nulls where the source had them.
        /// </summary>
        private void CreateCollections()
        {
            FastDaylightingParameters = new FastDaylightingParameters();
            GetTheNextNTimeClockEventsToOccurAfterADateAndTimeParameters = new GetTheNextNTimeClockEventsToOccurAfterADateAndTimeParameters();
            MultipleGoToLevelParameters = new MultipleGoToLevelParameters();
            AffectedTimeClockParameters = new AffectedTimeClockParameters();
            DeviceParameters = new DeviceParameters();
            FixtureTypeParameters = new FixtureTypeParameters();
            SceneParameters = new SceneParameters();
            AddressingModeParameters = new AddressingModeParameters();
            GraphicalObjectCommandParameters = new GraphicalObjectCommandParameters();
            AreaSearchParameters = new AreaSearchParameters();
            GoToWhiteTuningParameters = new GoToWhiteTuningParameters();
        }
    }
}
