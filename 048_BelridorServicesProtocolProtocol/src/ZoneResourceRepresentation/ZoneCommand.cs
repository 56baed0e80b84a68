/*
 * Defines the serializable contracts for zone commands and their parameters, zone definitions and
 * zone go-to-level requests. No property keeps its own field. Every value is read and written
 * through the base's GetValue and UpdateValue under a PropertyType key, and each class reports the
 * keys it uses from GetAllowablePropertyTypes. One logical value is often shown in several forms.
 * There is a nullable or complex property for code, a non-nullable or string twin that
 * XmlSerializer writes only when its matching ...Specified flag is true, and a DataMember twin
 * that returns null so DataContract serialization with EmitDefaultValue=false omits empty values.
 * Enums cross the wire as integration strings through ToIntegrationString and
 * ParseIntegrationString. Clone builds each copy through a constructor and clones nested objects
 * instead of reusing them.
 */
#region Using Directives

using Belridor.Core.Utils;
using Belridor.Services.Protocol.ProtocolDataContract.AreaResourceRepresentation;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;

#endregion Using Directives

namespace Belridor.Services.Protocol.ProtocolDataContract.ZoneResourceRepresentation
{
    /// <summary>
    /// ZoneCommand for transfer data about zone commands
    /// </summary>
    [XmlType(TypeName = "ZoneCommand")]
    [DataContract(Name = "Command")]
    public class ZoneCommand : CommandBase<ZoneCommandType, ZoneCommandParameterType, ZoneCommandParameter>
    {
        #region Constructors

        /// <summary>
        /// Default ZoneCommand constructor
        /// </summary>
        public ZoneCommand() { }

        /// <summary>
        /// Create new instance of ZoneCommand with data from key-value pairs
        /// </summary>
        /// <param name="values">Key-value pairs to use when getting property values</param>
        public ZoneCommand(PropertyValueDictionary values) : base(values) { }

        /// <summary>
        /// Create an instance of ZoneCommand for the given command type
        /// </summary>
        /// <param name="commandType">Type of command</param>
        public ZoneCommand(ZoneCommandType? commandType) : base(commandType) { }

        /// <summary>
        /// Create an instance of ZoneCommand for the given command type and parameters
        /// </summary>
        /// <param name="commandType">Type of command</param>
        /// <param name="parameters">Parameters of command</param>
        public ZoneCommand(ZoneCommandType? commandType,
            IEnumerable<ZoneCommandParameter> parameters) : base(commandType, parameters) { }

        #endregion Constructors

        /// <summary>
        /// Complex property representing the IdentifyParameters property of the ZoneCommand
        /// </summary>
        [XmlElement]
        public IdentifyParameters IdentifyParameters
        {
            // Reads from the base's keyed store under PropertyType.IdentifyParameters rather than
            // from a field. GetAllowablePropertyTypes below adds that key for this class, and the
            // setter writes back to the same key.
            get { return GetValue<IdentifyParameters>(PropertyType.IdentifyParameters); }
            set { UpdateValue(PropertyType.IdentifyParameters, value); }
        }

        /// <summary>
        /// Indicates whether the IdentifyParameters property of the ZoneCommand has
        /// data that should be serialized
        /// </summary>
        [XmlIgnore]
        public bool IdentifyParametersSpecified { get { return IdentifyParameters != null && IdentifyParameters.HasData; } }

        /// <summary>
        /// Complex property representing the IdentifyParameters property of the ZoneCommand
        /// </summary>
        /// <remarks>NOTE: This property should not be used outside of JSON serialization (use
        /// <see cref="IdentifyParameters"/> instead).</remarks>
        [XmlIgnore]
        [DataMember(Name = "IdentifyParameters", EmitDefaultValue = false)]
        public IdentifyParameters IdentifyParametersForJsonSerializer
        {
            // Returns null unless the object exists and reports HasData, so with
            // EmitDefaultValue=false an empty instance from CreateCollections is left out of JSON.
            // The setter passes straight through to IdentifyParameters, so deserialized JSON lands
            // in the same keyed slot.
            get { return IdentifyParametersSpecified ? IdentifyParameters : null; }
            set { IdentifyParameters = value; }
        }

        /// <summary>
        /// Complex property representing the ShadeLimitParameters property of the ZoneCommand
        /// </summary>
        [XmlElement]
        public ShadeLimitParameters ShadeLimitParameters
        {
            // Stored under PropertyType.ShadeLimitParameters. Like the other three parameter
            // objects, CreateCollections sets it to an empty instance during Initialize.
            get { return GetValue<ShadeLimitParameters>(PropertyType.ShadeLimitParameters); }
            set { UpdateValue(PropertyType.ShadeLimitParameters, value); }
        }

        /// <summary>
        /// Indicates whether the ShadeLimitParameters property of the ZoneCommand has
        /// data that should be serialized
        /// </summary>
        [XmlIgnore]
        public bool ShadeLimitParametersSpecified { get { return ShadeLimitParameters != null && ShadeLimitParameters.HasData; } }

        /// <summary>
        /// Complex property representing the ShadeLimitParameters property of the ZoneCommand
        /// </summary>
        /// <remarks>NOTE: This property should not be used outside of JSON serialization (use
        /// <see cref="ShadeLimitParameters"/> instead).</remarks>
        [XmlIgnore]
        [DataMember(Name = "ShadeLimitParameters", EmitDefaultValue = false)]
        public ShadeLimitParameters ShadeLimitParametersForJsonSerializer
        {
            // Follows the same rule as the identify twin. An object with no data and a null object
            // both drop the ShadeLimitParameters member from JSON, so a reader cannot tell them
            // apart.
            get { return ShadeLimitParametersSpecified ? ShadeLimitParameters : null; }
            set { ShadeLimitParameters = value; }
        }

        /// <summary>
        /// Complex property representing the GoToWhiteTuningParameters property of the ZoneCommand
        /// </summary>
        [XmlElement]
        public GoToWhiteTuningParameters GoToWhiteTuningParameters
        {
            // XmlSerializer writes this element only when GoToWhiteTuningParametersSpecified is
            // true, following the ...Specified naming convention it honours for optional members.
            get { return GetValue<GoToWhiteTuningParameters>(PropertyType.GoToWhiteTuningParameters); }
            set { UpdateValue(PropertyType.GoToWhiteTuningParameters, value); }
        }

        /// <summary>
        /// Indicates whether the GoToWhiteTuningParameters property of the ZoneCommand has
        /// data that should be serialized
        /// </summary>
        [XmlIgnore]
        public bool GoToWhiteTuningParametersSpecified { get { return GoToWhiteTuningParameters != null && GoToWhiteTuningParameters.HasData; } }

        /// <summary>
        /// Complex property representing the GoToWhiteTuningParameters property of the ZoneCommand
        /// </summary>
        /// <remarks>NOTE: This property should not be used outside of JSON serialization (use
        /// <see cref="GoToWhiteTuningParameters"/> instead).</remarks>
        [XmlIgnore]
        [DataMember(Name = "GoToWhiteTuningParameters", EmitDefaultValue = false)]
        public GoToWhiteTuningParameters GoToWhiteTuningParametersForJsonSerializer
        {
            // Null unless the white tuning object has data, which keeps an empty object out of
            // JSON. Assigning through this setter replaces the stored object outright.
            get { return GoToWhiteTuningParametersSpecified ? GoToWhiteTuningParameters : null; }
            set { GoToWhiteTuningParameters = value; }
        }

        /// <summary>
        /// Complex property representing the SpectrumTuningLevelParameters property of the ZoneCommand
        /// </summary>
        [XmlElement]
        public SpectrumTuningLevelParameters SpectrumTuningLevelParameters
        {
            // Keyed by PropertyType.SpectrumTuningLevelParameters, the fourth of the keys this
            // class appends to the base's allowable set.
            get { return GetValue<SpectrumTuningLevelParameters>(PropertyType.SpectrumTuningLevelParameters); }
            set { UpdateValue(PropertyType.SpectrumTuningLevelParameters, value); }
        }

        /// <summary>
        /// Indicates whether the SpectrumTuningLevelParameters property of the ZoneCommand has
        /// data that should be serialized
        /// </summary>
        [XmlIgnore]
        public bool SpectrumTuningLevelParametersSpecified { get { return SpectrumTuningLevelParameters != null && SpectrumTuningLevelParameters.HasData; } }

        /// <summary>
        /// Complex property representing the SpectrumTuningLevelParameters property of the ZoneCommand
        /// </summary>
        /// <remarks>NOTE: This property should not be used outside of JSON serialization (use
        /// <see cref="SpectrumTuningLevelParameters"/> instead).</remarks>
        [XmlIgnore]
        [DataMember(Name = "SpectrumTuningLevelParameters", EmitDefaultValue = false)]
        public SpectrumTuningLevelParameters SpectrumTuningLevelParametersForJsonSerializer
        {
            // Same null-unless-HasData rule as the other JSON twins. Deserialization writes
            // through to SpectrumTuningLevelParameters.
            get { return SpectrumTuningLevelParametersSpecified ? SpectrumTuningLevelParameters : null; }
            set { SpectrumTuningLevelParameters = value; }
        }

        #region Protected Methods
        protected override bool AtLeastOneParameterHasValue()
        {
            // Any returns false on an empty Parameter collection, so a command with no parameters
            // reports none. One parameter whose HasData is true is enough to return true. The four
            // complex parameter objects are not consulted here.
            return Parameter.Any(parameter => parameter.HasData);
        }

        public override object Clone()
        {
            // Only the command type goes through the constructor. The parameter list and the four
            // parameter objects are copied afterwards, each through its own Clone, so the copy
            // does not reuse this instance's nested objects.
            var clone = new ZoneCommand(CommandType);

            // Parameters are appended in their current order. For each parameter type,
            // GetParameter on the clone therefore finds the same first match as on the original.
            Parameter.ForEach(zoneCommandParameter => clone.Parameter.Add((ZoneCommandParameter)zoneCommandParameter.Clone()));
            // A null source stays null on the clone and overwrites whatever the new instance was
            // given. A non-null source is replaced by its own Clone, cast back to the concrete
            // type.
            clone.IdentifyParameters = this.IdentifyParameters != null ? (IdentifyParameters)this.IdentifyParameters.Clone() : null;
            clone.ShadeLimitParameters = this.ShadeLimitParameters != null ? (ShadeLimitParameters)this.ShadeLimitParameters.Clone() : null;
            clone.GoToWhiteTuningParameters = GoToWhiteTuningParameters != null ? (GoToWhiteTuningParameters)GoToWhiteTuningParameters.Clone() : null;
            clone.SpectrumTuningLevelParameters = this.SpectrumTuningLevelParameters != null ? (SpectrumTuningLevelParameters)this.SpectrumTuningLevelParameters.Clone() : null;

            return clone;
        }

        #endregion Protected Methods

        #region Protected Properties

        protected override string CommandTypeToIntegrationString(ZoneCommandType commandType)
        {
            // Turns the enum into its wire string. ParseCommandTypeIntegrationstring below goes
            // the other way, and the two must agree for a command to round-trip.
            return commandType.ToIntegrationString();
        }

        public override ZoneCommandParameter GetParameter(ZoneCommandParameterType parameterType)
        {
            // Scans the list and returns the first parameter whose ParameterType matches, or null
            // when none does. If several parameters share a type, the later ones are never
            // returned here.
            return Parameter.Where(parameter => parameter.ParameterType == parameterType).FirstOrDefault();
        }

        protected override ZoneCommandType ParseCommandTypeIntegrationstring(string integrationString)
        {
            // Reverse of CommandTypeToIntegrationString. What happens with an unrecognised string
            // is decided inside ParseIntegrationString.
            return integrationString.ParseIntegrationString<ZoneCommandType>();
        }

        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            // Appends to the base list instead of replacing it. The base's own keys stay allowed
            // alongside the four parameter-object keys that the properties above read and write.
            return base.GetAllowablePropertyTypes().Concat(new[] { PropertyType.IdentifyParameters, PropertyType.ShadeLimitParameters, PropertyType.GoToWhiteTuningParameters, PropertyType.SpectrumTuningLevelParameters });
        }

        #endregion Protected Properties

        #region Non-public Methods

        protected override void Initialize()
        {
            // Base initialization runs first. After it, every parameter object gets a fresh empty
            // instance, so code reading a newly initialized command gets objects rather than null.
            // Because those objects have no data, the Specified checks keep them out of XML and
            // JSON.
            base.Initialize();
            CreateCollections();
        }

        void CreateCollections()
        {
            IdentifyParameters = new IdentifyParameters();
            ShadeLimitParameters = new ShadeLimitParameters();
            GoToWhiteTuningParameters = new GoToWhiteTuningParameters();
            SpectrumTuningLevelParameters = new SpectrumTuningLevelParameters();
        }

        #endregion Non-public Methods
    }

    /// <summary>
    /// ZoneCommand for transfer data about zone command parameters
    /// </summary>
    [XmlType(TypeName = "ZoneCommandParameter")]
    [DataContract(Name = "Parameter")]
    public class ZoneCommandParameter : CommandParameterBase<ZoneCommandParameterType>
    {
        #region Constructors
        /// <summary>
        /// Default constructor
        /// </summary>
        public ZoneCommandParameter() : base() { }

        /// <summary>
        /// Create new instance of ZoneCommandParameter with data from key-value pairs
        /// </summary>
        /// <param name="values">Key-value pairs to use when getting property values</param>
        public ZoneCommandParameter(PropertyValueDictionary values) : base(values) { }

        /// <summary>
        /// Create an instance of ZoneCommand for the given command parameter type and value
        /// </summary>
        /// <param name="parameterType">Parameter type of command</param>
        /// <param name="parameterValue">Parameter value of command</param>
        public ZoneCommandParameter(ZoneCommandParameterType? parameterType,
            string parameterValue) : base(parameterType, parameterValue) { }

        #endregion Constructors

        #region Public Methods
        public override object Clone()
        {
            // Copies the type and value into a new parameter. string.Clone returns the same
            // instance, and strings are immutable, so the copy shares the text without tying it to
            // the original. A null value stays null.
            return new ZoneCommandParameter(ParameterType,
                ParameterValue != null ? (string)ParameterValue.Clone() : (string)null);
        }

        #endregion Public Methods

        #region Protected Methods

        protected override string ParameterTypeToIntegrationString(ZoneCommandParameterType parameterType)
        {
            // Turns the parameter type enum into its wire string. It must mirror
            // ParseParameterTypeIntegrationstring so a parameter that is written out reads back as
            // the same type.
            return parameterType.ToIntegrationString();
        }

        protected override ZoneCommandParameterType ParseParameterTypeIntegrationstring(string integrationString)
        {
            // Parses the wire string back into ZoneCommandParameterType. Handling of unknown text
            // is left to ParseIntegrationString.
            return integrationString.ParseIntegrationString<ZoneCommandParameterType>();
        }

        #endregion Protected Methods
    }

    /// <summary>
    /// Class for Zone to use for setting up a Zone Definition
    /// 
    /// Place Holder at this time for Zone Definition.
    /// </summary>
    [XmlType(TypeName = "Zone")]
    [DataContract(Name = "Zone")]
    public class ZoneDefinition : IdHyperReferenceBase
    {
        #region Public Properties
        #region Constructors

        /// <summary>
        /// Default constructor
        /// </summary>
        public ZoneDefinition() { }

        /// <summary>
        /// Create new instance of Zone with data from key-value pairs
        /// </summary>
        /// <param name="values">Key-value pairs to use when getting property values</param>
        public ZoneDefinition(PropertyValueDictionary values) : base(values) { }

        /// <summary>
        /// Creates an instance of Zone with the set parameters
        /// </summary>
        /// <param name="id">Test Id</param>
        /// <param name="name">Test Name</param>
        /// <param name="href">Test Href</param>
        /// <param name="sortOrder">Test SortOrder</param>
        /// <param name="parentArea">Test ParentArea</param>
        public ZoneDefinition(int? id, string name, string href,
            int? sortOrder, AreaHyperReference parentArea, ControlType? controlType, bool? hasDaylightingSwitchLegs, LoadType? loadType,
            bool? tuningAllowed, int? minAllowableHighEndTrim, int? maxAllowableHighEndTrim, int? minAllowableLowEndTrim, int? maxAllowableLowEndTrim, bool? isZoneAssignedToLinkNode, Belridor.Services.Protocol.ProtocolDataContract.HvacResourceRepresentation.HvacProperties hvacProperties,
            ColorTuningResourceRepresentation.ColorTuningProperties colorTuningProperties)
        {
            // Every assignment goes through a property setter and so into the base's keyed store.
            // A nullable argument left null records no value, which HasData and the Specified
            // flags treat as absent.
            Id = id;
            Name = name;
            Href = href;
            SortOrder = sortOrder;

            // The area reference is always wrapped in a new ParentAreaHyperReference, even when
            // parentArea is null. Clone unwraps ParentArea.Area, clones it and passes it back in
            // here to be wrapped again.
            ParentArea = new ParentAreaHyperReference(parentArea);
            ControlType = controlType;
            HasDaylightingSwitchLegs = hasDaylightingSwitchLegs;
            LoadType = loadType;
            TuningAllowed = tuningAllowed;
            MinAllowableHighEndTrim = minAllowableHighEndTrim;
            MaxAllowableHighEndTrim = maxAllowableHighEndTrim;
            MinAllowableLowEndTrim = minAllowableLowEndTrim;
            MaxAllowableLowEndTrim = maxAllowableLowEndTrim;
            IsZoneAssignedToLinkNode = isZoneAssignedToLinkNode;
            // HvacProperties and ColorTuningProperties are stored as passed, without copying.
            // Clone is the caller that supplies cloned instances.
            HvacProperties = hvacProperties;
            ColorTuningProperties = colorTuningProperties;
        }


        #endregion Constructors

        /// <summary>
        /// Complex property representing the ParentArea property of the Zone
        /// </summary>
        [XmlElement]
        public ParentAreaHyperReference ParentArea
        {
            // Keyed by PropertyType.ParentArea. The constructor always fills it with a wrapper
            // object, so emptiness is judged by the wrapper's HasData, not by null.
            get { return GetValue<ParentAreaHyperReference>(PropertyType.ParentArea); }
            set { UpdateValue(PropertyType.ParentArea, value); }
        }

        /// <summary>
        /// Indicates whether the ParentArea property of the Zone has
        /// data that should be serialized
        /// </summary>
        [XmlIgnore]
        public bool ParentAreaSpecified { get { return ParentArea != null && ParentArea.HasData; } }

        /// <summary>
        /// Complex property representing the ParentArea property of the Zone
        /// </summary>
        /// <remarks>NOTE: This property should not be used outside of JSON serialization (use
        /// <see cref="ParentArea"/> instead).</remarks>
        [XmlIgnore]
        [DataMember(Name = "ParentArea", EmitDefaultValue = false)]
        public ParentAreaHyperReference ParentAreaForJsonSerializer
        {
            // Null unless the parent area wrapper has data, so JSON omits a wrapper that holds
            // nothing. Reading JSON assigns the wrapper directly.
            get { return ParentAreaSpecified ? ParentArea : null; }
            set { ParentArea = value; }
        }

        /// <summary>
        /// Nullable ControlType property, Unused.
        /// </summary>
        [XmlIgnore]
        public ControlType? ControlType
        {
            // This nullable enum is hidden from both serializers. It reaches the wire only through
            // ControlTypeForSerialization, which converts it to and from its integration string.
            get { return GetValue<ControlType?>(PropertyType.ControlType); }
            set { UpdateValue(PropertyType.ControlType, value); }
        }

        /// <summary>
        /// ControlType property used for Serialization and Deserialization.
        /// </summary>
        [XmlAttribute(AttributeName = "ControlType")]
        [DataMember(Name = "ControlType", EmitDefaultValue = false)]
        public string ControlTypeForSerialization
        {
            // A null value stays null, so JSON omits it under EmitDefaultValue=false and
            // XmlSerializer writes no ControlType attribute. Any other value is written as its
            // integration string.
            get { return ControlType == null ? null : ControlType.Value.ToIntegrationString(); }
            set
            {
                // Null and the empty string both clear ControlType. An empty ControlType attribute
                // or member therefore reads back as no value and never reaches the parser.
                if (string.IsNullOrEmpty(value))
                {
                    ControlType = null;
                    return;
                }

                // Any non-empty text goes to ParseIntegrationString, and the parsed enum is stored
                // through the nullable ControlType property.
                ControlType = value.ParseIntegrationString<ControlType>();
            }
        }

        /// <summary>
        /// Nullable HasDaylightingSwitchLegs property, Unused.
        /// </summary>
        [XmlIgnore]
        [DataMember(EmitDefaultValue = false)]
        public bool? HasDaylightingSwitchLegs
        {
            // Unlike ControlType, the DataMember sits on the nullable itself, so JSON writes the
            // bool? directly and omits it when null. XML goes through the non-nullable twin below.
            get { return GetValue<bool?>(PropertyType.HasDaylightingSwitchLegs); }
            set { UpdateValue(PropertyType.HasDaylightingSwitchLegs, value); }
        }

        /// <summary>
        /// HasDaylightingSwitchLegs property used for Serialization and Deserialization.
        /// </summary>
        [XmlAttribute(AttributeName = "HasDaylightingSwitchLegs")]
        public bool HasDaylightingSwitchLegsForXmlSerializer
        {
            // Casting a null bool? throws InvalidOperationException, so this getter may only be
            // read when HasDaylightingSwitchLegsForXmlSerializerSpecified is true, which
            // XmlSerializer checks before writing the attribute. The setter always stores a
            // concrete value, so a value read from XML marks the field as present.
            get { return (bool)HasDaylightingSwitchLegs; }
            set { HasDaylightingSwitchLegs = value; }
        }

        /// <summary>
        /// Indicates whether the HasDaylightingSwitchLegs property of the Zone 
        /// has data that should be serialized
        /// </summary>
        [XmlIgnore]
        public bool HasDaylightingSwitchLegsForXmlSerializerSpecified { get { return HasDaylightingSwitchLegs != null; } }

        /// <summary>
        /// Nullable LoadType Property, Unused.
        /// </summary>
        [XmlIgnore]
        public LoadType? LoadType
        {
            // This nullable enum is hidden from both serializers. LoadTypeForSerialization carries
            // it as a string.
            get { return GetValue<LoadType?>(PropertyType.LoadType); }
            set { UpdateValue(PropertyType.LoadType, value); }
        }

        /// <summary>
        /// LoadType property used for Serialization and Deserialization.
        /// </summary>
        [XmlElement(ElementName = "LoadType")]
        [DataMember(Name = "LoadType", EmitDefaultValue = false)]
        public string LoadTypeForSerialization
        {
            // Uses the same mapping as ControlTypeForSerialization, except that XML carries it as
            // an element rather than an attribute.
            get { return LoadType == null ? null : LoadType.Value.ToIntegrationString(); }
            set
            {
                // Null or empty text clears LoadType. Only non-empty text is passed to
                // ParseIntegrationString.
                if (string.IsNullOrEmpty(value))
                {
                    LoadType = null;
                    return;
                }

                LoadType = value.ParseIntegrationString<LoadType>();
            }
        }

        /// <summary>
        /// Nullable Serialized Property: This value specifies the maximum high end trim in %, 1-100%, Unused.
        /// </summary>
        [XmlIgnore]
        [DataMember(EmitDefaultValue = false)]
        public int? MaxAllowableHighEndTrim
        {
            // No range check happens here. Whatever int is assigned, including 0 or a negative
            // number, is stored unchanged under its key.
            get { return GetValue<int?>(PropertyType.MaxAllowableHighEndTrim); }
            set { UpdateValue(PropertyType.MaxAllowableHighEndTrim, value); }
        }

        /// <summary>
        /// MaxAllowableHighEndTrim property used for Xml Serialization and Deserialization.
        /// </summary>
        [XmlElement(ElementName = "MaxAllowableHighEndTrim")]
        public int MaxAllowableHighEndTrimForXmlSerializer
        {
            // Throws on a null MaxAllowableHighEndTrim because of the cast. XmlSerializer reads it
            // only when MaxAllowableHighEndTrimForXmlSerializerSpecified is true, and setting it
            // from XML always records a value.
            get { return (int)MaxAllowableHighEndTrim; }
            set { MaxAllowableHighEndTrim = value; }
        }

        /// <summary>
        /// Indicates whether the MaxAllowableHighEndTrim property of the Zone
        /// has data that should be serialized
        /// </summary>
        [XmlIgnore]
        public bool MaxAllowableHighEndTrimForXmlSerializerSpecified { get { return MaxAllowableHighEndTrim != null; } }

        /// <summary>
        /// Nullable Serialized Property: This value specifies the minimum high end trim in %, 1-100%, Unused.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        [XmlIgnore]
        public int? MinAllowableHighEndTrim
        {
            // JSON writes this int? directly and omits it when null. XML uses
            // MinAllowableHighEndTrimForXmlSerializer together with its Specified flag.
            get { return GetValue<int?>(PropertyType.MinAllowableHighEndTrim); }
            set { UpdateValue(PropertyType.MinAllowableHighEndTrim, value); }
        }

        /// <summary>
        /// MinAllowableHighEndTrim property used for Xml Serialization and Deserialization.
        /// </summary>
        [XmlElement(ElementName = "MinAllowableHighEndTrim")]
        public int MinAllowableHighEndTrimForXmlSerializer
        {
            // Must not be read while MinAllowableHighEndTrim is null, because the cast would
            // throw. The Specified flag guards it during XML serialization.
            get { return (int)MinAllowableHighEndTrim; }
            set { MinAllowableHighEndTrim = value; }
        }

        /// <summary>
        /// Indicates whether the MinAllowableHighEndTrim property of the Zone
        /// has data that should be serialized
        /// </summary>
        [XmlIgnore]
        public bool MinAllowableHighEndTrimForXmlSerializerSpecified { get { return MinAllowableHighEndTrim != null; } }

        /// <summary>
        /// Nullable Serialized Property: This value indicates if tuning commands are allowed on
        /// this zone., Unused
        /// </summary>
        [XmlIgnore]
        [DataMember(EmitDefaultValue = false)]
        public bool? TuningAllowed
        {
            // Serialized directly to JSON and skipped when null. XML carries it as a TuningAllowed
            // attribute through the twin below.
            get { return GetValue<bool?>(PropertyType.TuningAllowed); }
            set { UpdateValue(PropertyType.TuningAllowed, value); }
        }

        /// <summary>
        /// TuningAllowed property used for Xml Serialization and Deserialization.
        /// </summary>
        [XmlAttribute(AttributeName = "TuningAllowed")]
        public bool TuningAllowedForXmlSerializer
        {
            // Casting a null TuningAllowed throws, so XML output depends on
            // TuningAllowedForXmlSerializerSpecified being checked first.
            get { return (bool)TuningAllowed; }
            set { TuningAllowed = value; }
        }

        /// <summary>
        /// Indicates whether the TuningAllowed property of the Zone
        /// has data that should be serialized
        /// </summary>
        [XmlIgnore]
        public bool TuningAllowedForXmlSerializerSpecified { get { return TuningAllowed != null; } }

        /// <summary>
        /// Nullable Serialized Property, see Below for definition: This value specifies the maximum low end trim in %, 1-100%, Unused.
        /// </summary>
        [XmlIgnore]
        [DataMember(EmitDefaultValue = false)]
        public int? MaxAllowableLowEndTrim
        {
            // Stored without a range check, like the other trim values. A null value drops it from
            // JSON.
            get { return GetValue<int?>(PropertyType.MaxAllowableLowEndTrim); }
            set { UpdateValue(PropertyType.MaxAllowableLowEndTrim, value); }
        }

        /// <summary>
        /// MaxAllowableLowEndTrim property used for Xml Serialization and Deserialization.
        /// </summary>
        [XmlElement(ElementName = "MaxAllowableLowEndTrim")]
        public int MaxAllowableLowEndTrimForXmlSerializer
        {
            // XML element twin that casts the nullable. It is only read when
            // MaxAllowableLowEndTrimForXmlSerializerSpecified reports a value.
            get { return (int)MaxAllowableLowEndTrim; }
            set { MaxAllowableLowEndTrim = value; }
        }

        /// <summary>
        /// Indicates whether the MaxAllowableLowEndTrim property of the Zone
        /// has data that should be serialized
        /// </summary>
        [XmlIgnore]
        public bool MaxAllowableLowEndTrimForXmlSerializerSpecified { get { return MaxAllowableLowEndTrim != null; } }

        /// <summary>
        /// Nullable Serialized Property: This value specifies the minimum low end trim in %, 1-100%, Unused.
        /// </summary>
        [XmlIgnore]
        [DataMember(EmitDefaultValue = false)]
        public int? MinAllowableLowEndTrim
        {
            // Holds no value until assigned. HasData counts it once it has any value, including 0.
            get { return GetValue<int?>(PropertyType.MinAllowableLowEndTrim); }
            set { UpdateValue(PropertyType.MinAllowableLowEndTrim, value); }
        }

        /// <summary>
        /// MinAllowableLowEndTrim property used for Xml Serialization and Deserialization.
        /// </summary>
        [XmlElement(ElementName = "MinAllowableLowEndTrim")]
        public int MinAllowableLowEndTrimForXmlSerializer
        {
            // Same cast precondition as the other XML twins. Its Specified flag checks
            // MinAllowableLowEndTrim for null.
            get { return (int)MinAllowableLowEndTrim; }
            set { MinAllowableLowEndTrim = value; }
        }

        /// <summary>
        /// Indicates whether the MinAllowableLowEndTrim property of the Zone
        /// has data that should be serialized
        /// </summary>
        [XmlIgnore]
        public bool MinAllowableLowEndTrimForXmlSerializerSpecified { get { return MinAllowableLowEndTrim != null; } }

        /// <summary>
        /// Nullable Serialized Property: This value Indicates if the zone is assigned to a Link Node, Unused.
        /// </summary>
        [XmlIgnore]
        [DataMember(EmitDefaultValue = false)]
        public bool? IsZoneAssignedToLinkNode
        {
            // JSON writes the nullable directly. HasData below counts this value once it is set.
            get { return GetValue<bool?>(PropertyType.IsZoneAssignedToLinkNode); }
            set { UpdateValue(PropertyType.IsZoneAssignedToLinkNode, value); }
        }

        /// <summary>
        /// IsZoneAssignedToLinkNode property used for Xml Serialization and Deserialization.
        /// </summary>
        [XmlElement(ElementName = "IsZoneAssignedToLinkNode")]
        public bool IsZoneAssignedToLinkNodeForXmlSerializer
        {
            // XML element twin. The cast throws when IsZoneAssignedToLinkNode is null, which the
            // matching Specified flag prevents during XML writing.
            get { return (bool)IsZoneAssignedToLinkNode; }
            set { IsZoneAssignedToLinkNode = value; }
        }

        /// <summary>
        /// Indicates whether the IsZoneAssignedToLinkNode property of the Zone
        /// has data that should be serialized
        /// </summary>
        [XmlIgnore]
        public bool IsZoneAssignedToLinkNodeForXmlSerializerSpecified { get { return IsZoneAssignedToLinkNode != null; } }

        /// <summary>
        /// Complex property representing the hvac properties when the area is a part of a ZoneGroup.
        /// </summary>
        [XmlElement]
        public Belridor.Services.Protocol.ProtocolDataContract.HvacResourceRepresentation.HvacProperties HvacProperties
        {
            // Keyed by PropertyType.HvacProperties. The type is written with its full namespace
            // because this file does not import HvacResourceRepresentation.
            get { return GetValue<Belridor.Services.Protocol.ProtocolDataContract.HvacResourceRepresentation.HvacProperties>(PropertyType.HvacProperties); }
            set { UpdateValue(PropertyType.HvacProperties, value); }
        }

        /// <summary>
        /// Indicates whether the HvacProperties property of the Zone has
        /// data that should be serialized.
        /// </summary>
        [XmlIgnore]
        public bool HvacPropertiesSpecified { get { return HvacProperties != null && HvacProperties.HasData; } }

        /// <summary>
        /// Complex property representing the hvac properties when the area is a part of a ZoneGroup.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "HvacProperties", EmitDefaultValue = false)]
        public Belridor.Services.Protocol.ProtocolDataContract.HvacResourceRepresentation.HvacProperties HvacPropertiesForJsonSerializer
        {
            // Null unless the HVAC object has data, so JSON omits an empty HVAC object. Reading
            // JSON assigns it directly.
            get { return HvacPropertiesSpecified ? HvacProperties : null; }
            set { HvacProperties = value; }
        }

        /// <summary>
        /// Complex property representing the ColorTuningProperties property of the Zone
        /// </summary>
        [XmlElement]
        public ColorTuningResourceRepresentation.ColorTuningProperties ColorTuningProperties
        {
            // Keyed by PropertyType.ColorTuningProperties. XmlSerializer writes it as an element
            // only when ColorTuningPropertiesSpecified is true.
            get { return GetValue<ColorTuningResourceRepresentation.ColorTuningProperties>(PropertyType.ColorTuningProperties); }
            set { UpdateValue(PropertyType.ColorTuningProperties, value); }
        }

        /// <summary>
        /// Indicates whether the ColorTuningProperties property of the area has a ColorTuningProperties.
        /// </summary>
        [XmlIgnore]
        public bool ColorTuningProperitesSpecified { get { return ColorTuningProperties != null && ColorTuningProperties.HasData; } }

        /// <summary>
        /// The name XmlSerializer pairs with ColorTuningProperties; same rule as above.
        /// </summary>
        [XmlIgnore]
        public bool ColorTuningPropertiesSpecified { get { return ColorTuningProperitesSpecified; } }

        /// <summary>
        /// Complex property representing the ColorTuningProperties property of the Zone
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "ColorTuningProperties", EmitDefaultValue = false)]
        public ColorTuningResourceRepresentation.ColorTuningProperties ColorTuningPropertiesForJsonSerialization
        {
            // Null unless the color tuning object has data, so an empty one is left out of JSON.
            // HasData and Clone use the same ColorTuningProperitesSpecified check.
            get { return ColorTuningProperitesSpecified ? ColorTuningProperties : null; }
            set { ColorTuningProperties = value; }
        }

        /// <summary>
        /// ReadWrite Serialized Property: This value specifies the integration id of the item.
        /// </summary>
        [XmlElement]
        public string PersistentId
        {
            get
            {
                // Starts from the empty string rather than null, so a zone without an Id yields an
                // empty PersistentId, which PersistentIdSpecified treats as absent. For example,
                // Id 42 gives "42".
                string returnValue = string.Empty;
                if (Id != null)
                {
                    returnValue = Id.ToString();

                }
                return returnValue;
            }
            set
            {
                int newType;
                // Only text that parses as an int changes Id. Null, empty or non-numeric text such
                // as "abc" leaves the current Id untouched rather than clearing it, while "17"
                // sets Id to 17.
                if (int.TryParse(value, out newType))
                {
                    Id = newType;
                }
            }
        }

        /// <summary>
        /// Indicates whether the PersistentId property of the Zone has data that should be serialized.
        /// </summary>
        [XmlIgnore]
        public bool PersistentIdSpecified { get { return !String.IsNullOrEmpty(PersistentId); } }

        /// <summary>
        /// ReadWrite Serialized Property: This value specifies the integration id of the item used by Json Serialization and Deserialization.
        /// </summary>
        /// <remarks>NOTE: This property should not be used outside of JSON serialization.</remarks>
        [XmlIgnore]
        [DataMember(Name = "PersistentId", EmitDefaultValue = false)]
        public string PersistentIdForJsonSerializer
        {
            // Returns null whenever Id is unset, so JSON omits the member. Incoming JSON goes
            // through the parsing setter above, with the same keep-Id-on-bad-text behaviour.
            get { return PersistentIdSpecified ? PersistentId : null; }
            set { PersistentId = value; }
        }

        /// <summary>
        /// Indicates whether any data in the Zone should be serialized
        /// </summary>
        [XmlIgnore]
        public override bool HasData
        {
            get
            {
                // Reports data if the base has any or any listed value is present.
                if (!base.HasData &&
                    !ParentAreaSpecified &&
                    !ControlType.HasValue &&
                    !LoadType.HasValue &&
                    !HasDaylightingSwitchLegs.HasValue &&
                    !MinAllowableHighEndTrim.HasValue &&
                    !MaxAllowableHighEndTrim.HasValue &&
                    !MinAllowableLowEndTrim.HasValue &&
                    !MaxAllowableLowEndTrim.HasValue &&
                    !TuningAllowed.HasValue &&
                    !IsZoneAssignedToLinkNode.HasValue &&
                    !HvacPropertiesSpecified &&
                    !ColorTuningProperitesSpecified)
                {
                    return false;
                }

                return true;
            }
        }

        public override object Clone()
        {
            // Rebuilds the zone through the full constructor. Name and Href are cloned strings,
            // and the parent area is unwrapped to its Area, cloned and wrapped again by the
            // constructor. HvacProperties is cloned whenever it is non-null, but
            // ColorTuningProperties only when it has data, so an empty color tuning object becomes
            // null in the copy.
            return new ZoneDefinition(Id, Name != null ? (string)Name.Clone() : (string)null,
                Href != null ? (string)Href.Clone() : (string)null, SortOrder,
                ParentArea != null && ParentArea.Area != null ? (AreaHyperReference)ParentArea.Area.Clone() : (AreaHyperReference)null,
                ControlType, HasDaylightingSwitchLegs, LoadType, TuningAllowed,
                MinAllowableHighEndTrim, MaxAllowableHighEndTrim, MinAllowableLowEndTrim, MaxAllowableLowEndTrim,
                IsZoneAssignedToLinkNode,
                HvacProperties != null ? (Protocol.ProtocolDataContract.HvacResourceRepresentation.HvacProperties)HvacProperties.Clone() : null,
                ColorTuningProperitesSpecified ? (ColorTuningResourceRepresentation.ColorTuningProperties)ColorTuningProperties.Clone() : null);
        }

        #region Protected Methods

        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            // Appends the twelve zone keys used by the properties above to the base's allowable
            // keys, so inherited keys such as those behind Id and Name stay available.
            return base.GetAllowablePropertyTypes().Concat(new[] { PropertyType.ParentArea,
                PropertyType.ControlType, PropertyType.LoadType, PropertyType.HasDaylightingSwitchLegs,
                PropertyType.TuningAllowed, PropertyType.MinAllowableHighEndTrim, PropertyType.MaxAllowableHighEndTrim,
                PropertyType.MinAllowableLowEndTrim, PropertyType.MaxAllowableLowEndTrim, PropertyType.IsZoneAssignedToLinkNode, PropertyType.HvacProperties,
                PropertyType.ColorTuningProperties });
        }

        #endregion Protected Methods
        #endregion Public Properties

    }




    /// <summary>
    /// Class for definition of a Zone Go To Level command.
    /// </summary>
    [XmlType(TypeName = "ZoneGoToLevel")]
    [DataContract(Name = "ZoneGoToLevel")]
    public class ZoneGoToLevel : PropertyValueObjectBase
    {
        #region Constructors

        /// <summary>
        /// Default constructor
        /// </summary>
        public ZoneGoToLevel() { }

        /// <summary>
        /// Create new instance of Zone with data from key-value pairs
        /// </summary>
        /// <param name="values">Key-value pairs to use when getting property values</param>
        public ZoneGoToLevel(PropertyValueDictionary values) : base(values) { }





        /// <summary>
        /// Creates an instance of Zone with the set parameters
        /// </summary>
        /// <param name="zoneHyperReference"> Zone to process Go To Level Command on</param>
        /// <param name="level">Level represented as Percentage Value to change the zone to by a Go To Level Command. </param>
        public ZoneGoToLevel(ZoneHyperReference zoneHyperReference, int? level)
        {
            // Both values go through setters into the keyed store. A null level records no level,
            // which leaves LevelForXmlSerializerSpecified false.
            Zone = zoneHyperReference;
            Level = level;
        }


        #endregion Constructors

        /// <summary>
        /// Complex property representing the Zone property of the ZoneGoToLevel
        /// </summary>
        [XmlElement]
        public ZoneHyperReference Zone
        {
            // Keyed by PropertyType.Zone, one of the only two keys this class reports as
            // allowable.
            get { return GetValue<ZoneHyperReference>(PropertyType.Zone); }
            set { UpdateValue(PropertyType.Zone, value); }
        }

        /// <summary>
        /// Indicates whether the Zone property of the ZoneGoToLevel has
        /// data that should be serialized
        /// </summary>
        [XmlIgnore]
        public bool ZoneSpecified { get { return Zone != null && Zone.HasData; } }

        /// <summary>
        /// Complex property representing the Zone property of the ZoneGoToLevel
        /// </summary>
        /// <remarks>NOTE: This property should not be used outside of JSON serialization (use
        /// <see cref="Zone"/> instead).</remarks>
        [XmlIgnore]
        [DataMember(Name = "Zone", EmitDefaultValue = false)]
        public ZoneHyperReference ZoneForJsonSerializer
        {
            // Null unless the zone reference has data, so JSON omits an empty reference. Reading
            // JSON assigns it directly.
            get { return ZoneSpecified ? Zone : null; }
            set { Zone = value; }
        }

        /// <summary>
        /// Level represented as a range of 0-100% that will be Go To Level for shade zones
        ///  
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        [XmlIgnore]
        public int? Level
        {
            // JSON writes the nullable directly and omits it when null. No 0-100 bound is
            // enforced, so any int is stored.
            get { return GetValue<int?>(PropertyType.Level); }
            set { UpdateValue(PropertyType.Level, value); }
        }

        /// <summary>
        /// Level property used for Xml Serialization and Deserialization.
        /// </summary>
        [XmlElement(ElementName = "Level")]
        public int LevelForXmlSerializer
        {
            // The cast throws when Level is null. XmlSerializer reads this only after
            // LevelForXmlSerializerSpecified confirms Level.HasValue.
            get { return (int)Level; }
            set { Level = value; }
        }

        /// <summary>
        /// Indicates whether the Level property of the ZoneGoToLevel has
        /// data that should be serialized
        /// </summary>
        [XmlIgnore]
        public bool LevelForXmlSerializerSpecified { get { return Level.HasValue; } }


        /// <summary>
        /// Indicates whether any data in the ZoneGoToLevel should be serialized
        /// </summary>
        [XmlIgnore]
        public override bool HasData
        {
            get
            {
                // Has data if the base does, the zone reference has data, or Level is set. A level
                // of 0 still counts, because HasValue is tested rather than the number itself.
                if (!base.HasData && !ZoneSpecified &&
                     !Level.HasValue)
                {
                    return false;
                }

                return true;
            }
        }

        public override object Clone()
        {
            // The zone reference is cloned when present, and Level is copied as a value. Both go
            // through the two-argument constructor.
            return new ZoneGoToLevel(Zone != null ? (ZoneHyperReference)Zone.Clone() : (ZoneHyperReference)null,
                Level);
        }



        #region Protected Methods

        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            // The allowable keys are exactly Zone and Level, the two properties this class reads
            // and writes through the keyed store.
            return new[] { PropertyType.Zone, PropertyType.Level};
        }

        #endregion Protected Methods
    }
}
