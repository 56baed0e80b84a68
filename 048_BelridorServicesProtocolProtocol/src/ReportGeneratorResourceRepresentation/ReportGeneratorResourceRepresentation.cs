/*
 * Defines the request and result message bodies for report exchanges. Each body keeps its payload
 * in the value store of PropertyValueObjectBase under a PropertyType key rather than in fields.
 * Parameter bodies wrap a single parameters object. Result bodies extend a per-family base (DALI
 * emergency, HVAC, shade group) that carries the request parameters, and add one report payload.
 * Every payload appears three ways: the plain property read by XmlSerializer, a Specified flag
 * that suppresses empty XML elements, and a JSON-only DataMember twin that returns null for an
 * empty payload so it is omitted. HasData combines the base state with the payload's own HasData,
 * and Clone rebuilds the body through its typed constructor from cloned payloads.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.ReportGeneratorResourceRepresentation
{
    /// <summary>
    /// Request body holding a single DaliEmergencyTestReportParameters payload. As an
    /// ICommuniqueBody it can be sent on its own. Its payload type is the same one the DALI
    /// emergency result body hands to its base.
    /// </summary>
    [XmlType]
    [DataContract]
    public class OneDaliEmergencyTestReportParameter : PropertyValueObjectBase, ICommuniqueBody
    {
        #region Constructors

        /// <summary>
        /// XmlSerializer needs a public parameterless constructor to create the instance before it
        /// fills the properties from the element content.
        /// </summary>
        public OneDaliEmergencyTestReportParameter()
        {
        }

        /// <summary>
        /// Rebuilds a body from an existing value dictionary, which the base takes over; nothing
        /// here checks that the dictionary holds only the allowed key.
        /// </summary>
        public OneDaliEmergencyTestReportParameter(PropertyValueDictionary values)
            : base(values)
        {
        }

        /// <summary>
        /// Clone calls this constructor and passes null when the source had no parameters, so a
        /// null argument must stay acceptable.
        /// </summary>
        public OneDaliEmergencyTestReportParameter(DaliEmergencyTestReportParameters daliEmergencyTestReportParameters) : base()
        {
            this.DaliEmergencyTestReportParameters = daliEmergencyTestReportParameters;
        }

        #endregion Constructors

        #region Public Properties

        /// <summary>
        /// There is no backing field: the value is read from and written to the base store under
        /// PropertyType.DaliEmergencyTestReportParameters. GetAllowablePropertyTypes returns the
        /// same key, so changing one means changing both.
        /// </summary>
        [XmlElement]
        public DaliEmergencyTestReportParameters DaliEmergencyTestReportParameters
        {
            get { return GetValue<DaliEmergencyTestReportParameters>(PropertyType.DaliEmergencyTestReportParameters); }
            set { UpdateValue(PropertyType.DaliEmergencyTestReportParameters, value); }
        }

        /// <summary>
        /// XmlSerializer looks for a bool member named after an element plus the Specified suffix
        /// and writes the element only when that member is true. Here both a null payload and a
        /// payload whose HasData is false are left out of the XML.
        /// </summary>
        [XmlIgnore]
        public bool DaliEmergencyTestReportParametersSpecified
        {
            get { return DaliEmergencyTestReportParameters != null && DaliEmergencyTestReportParameters.HasData; }
        }

        /// <summary>
        /// JSON-only twin of the payload. XmlIgnore hides it from XmlSerializer, and the DataMember
        /// Name supplies the JSON key. Returning null for an empty payload lets EmitDefaultValue =
        /// false drop the key. The setter writes through to the main property, so a deserialized
        /// value lands in the same store.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "DaliEmergencyTestReportParameters", EmitDefaultValue = false)]
        public DaliEmergencyTestReportParameters DaliEmergencyTestReportParametersForJsonSerializer
        {
            get { return DaliEmergencyTestReportParametersSpecified ? DaliEmergencyTestReportParameters : null; }
            set { DaliEmergencyTestReportParameters = value; }
        }
        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// Example: a fresh body whose base reports no data and whose payload is null gives false.
        /// Setting a payload whose own HasData is true makes this true even with nothing else in
        /// the base.
        /// </summary>
        public override bool HasData => base.HasData || DaliEmergencyTestReportParametersSpecified;

        /// <summary>
        /// Only the payload is carried over, through its own Clone and the typed constructor, so
        /// the copy holds a new payload instance rather than the source's; a null payload stays
        /// null.
        /// </summary>
        public override object Clone()
        {
            return new OneDaliEmergencyTestReportParameter(this.DaliEmergencyTestReportParameters == null ? null : (DaliEmergencyTestReportParameters)this.DaliEmergencyTestReportParameters.Clone());
        }

        #endregion Public Methods

        #region Protected Methods

        /// <summary>
        /// Returns a new one-element array instead of extending the base list, so this body allows
        /// exactly one key.
        /// </summary>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new[] { PropertyType.DaliEmergencyTestReportParameters };
        }

        #endregion Protected Methods
    }
    /// <summary>
    /// Result body for a DALI emergency test report. The request parameters live in
    /// DaliEmergencyTestReportResultBase, where Clone reads them back through
    /// DaliEmergencyTestReportParameters. This class adds the report itself under its own key.
    /// </summary>
    [XmlType(TypeName = "OneDaliEmergencyTestReportResult")]
    [DataContract]
    public class OneDaliEmergencyTestReportResult : DaliEmergencyTestReportResultBase
    {
        #region Constructors

        public OneDaliEmergencyTestReportResult()
        {
        }

        public OneDaliEmergencyTestReportResult(PropertyValueDictionary values)
            : base(values)
        {
        }

        /// <summary>
        /// The parameters go straight to the base constructor. The report is not a constructor
        /// argument and is set afterwards, as Clone shows.
        /// </summary>
        public OneDaliEmergencyTestReportResult(DaliEmergencyTestReportParameters daliEmergencyTestReportParameters) : base(daliEmergencyTestReportParameters)
        {
        }

        #endregion Constructors

        #region Public Properties

        /// <summary>
        /// Stored under PropertyType.DaliEmergencyTestReport, which GetAllowablePropertyTypes
        /// appends to the base keys.
        /// </summary>
        [XmlElement]
        public DaliEmergencyTestReport DaliEmergencyTestReport
        {
            get { return GetValue<DaliEmergencyTestReport>(PropertyType.DaliEmergencyTestReport); }
            set { UpdateValue(PropertyType.DaliEmergencyTestReport, value); }
        }

        /// <summary>
        /// Same Specified rule as for the parameters: the report element is written to XML only
        /// when the report is non-null and has data.
        /// </summary>
        [XmlIgnore]
        public bool DaliEmergencyTestReportSpecified
        {
            get { return DaliEmergencyTestReport != null && DaliEmergencyTestReport.HasData; }
        }

        /// <summary>
        /// Named ForJsonSerialization rather than ForJsonSerializer as in the parameter bodies.
        /// Only the DataMember Name reaches the JSON, so the property names can differ without
        /// effect on the wire.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "DaliEmergencyTestReport", EmitDefaultValue = false)]
        public DaliEmergencyTestReport DaliEmergencyTestReportForJsonSerialization
        {
            get { return DaliEmergencyTestReportSpecified ? DaliEmergencyTestReport : null; }
            set { DaliEmergencyTestReport = value; }
        }
        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// True when either the base parts or the report have data. A result carrying only
        /// parameters therefore depends on base.HasData to count as non-empty.
        /// </summary>
        public override bool HasData => base.HasData || DaliEmergencyTestReportSpecified;

        /// <summary>
        /// The object initializer runs after the constructor. The base first receives the cloned
        /// parameters, and then the cloned report is stored. Either part may be null and stays null
        /// in the copy.
        /// </summary>
        public override object Clone()
        {
            return new OneDaliEmergencyTestReportResult(this.DaliEmergencyTestReportParameters == null ? null : (DaliEmergencyTestReportParameters)this.DaliEmergencyTestReportParameters.Clone())
            {
                DaliEmergencyTestReport = this.DaliEmergencyTestReport != null ? (DaliEmergencyTestReport)this.DaliEmergencyTestReport.Clone() : null,
            };
        }

        #endregion Public Methods

        #region Protected Methods

        /// <summary>
        /// Concat appends to whatever the base allows instead of replacing it, so keys the base
        /// defines remain valid here. The sequence is evaluated lazily each time it is enumerated.
        /// </summary>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return base.GetAllowablePropertyTypes().Concat(new[]
                {
                    PropertyType.DaliEmergencyTestReport,
                });
        }

        /// <summary>
        /// Defers entirely to the base initialization.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();
        }

        #endregion Protected Methods
    }
    /// <summary>
    /// Request body for a daylighting region report, built the same way as
    /// OneDaliEmergencyTestReportParameter around one DaylightingRegionReportParameters payload.
    /// </summary>
    [XmlType]
    [DataContract]
    public class OneDaylightingRegionReportParameter : PropertyValueObjectBase, ICommuniqueBody
    {
        #region Constructors

        public OneDaylightingRegionReportParameter()
        {
        }

        public OneDaylightingRegionReportParameter(PropertyValueDictionary values)
            : base(values)
        {
        }

        /// <summary>
        /// The argument is named areaReportParameters but is stored as the
        /// DaylightingRegionReportParameters payload. Clone passes null here when the source has
        /// none.
        /// </summary>
        public OneDaylightingRegionReportParameter(DaylightingRegionReportParameters areaReportParameters) : base()
        {
            this.DaylightingRegionReportParameters = areaReportParameters;
        }

        #endregion Constructors

        #region Public Properties

        /// <summary>
        /// Backed by the base store under PropertyType.DaylightingRegionReportParameters, the only
        /// key this body allows.
        /// </summary>
        [XmlElement]
        public DaylightingRegionReportParameters DaylightingRegionReportParameters
        {
            get { return GetValue<DaylightingRegionReportParameters>(PropertyType.DaylightingRegionReportParameters); }
            set { UpdateValue(PropertyType.DaylightingRegionReportParameters, value); }
        }

        /// <summary>
        /// Gates the XML element: a payload that is null or reports no data is omitted.
        /// </summary>
        [XmlIgnore]
        public bool DaylightingRegionReportParametersSpecified
        {
            get { return DaylightingRegionReportParameters != null && DaylightingRegionReportParameters.HasData; }
        }

        /// <summary>
        /// Returns null unless the payload is specified, so EmitDefaultValue = false keeps empty
        /// payloads out of the JSON. Setting it forwards to the stored payload.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "DaylightingRegionReportParameters", EmitDefaultValue = false)]
        public DaylightingRegionReportParameters DaylightingRegionReportParametersForJsonSerializer
        {
            get { return DaylightingRegionReportParametersSpecified ? DaylightingRegionReportParameters : null; }
            set { DaylightingRegionReportParameters = value; }
        }
        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// Example: a payload that is present but has HasData false, together with an empty base,
        /// gives false, so the body counts as empty.
        /// </summary>
        public override bool HasData => base.HasData || DaylightingRegionReportParametersSpecified;

        /// <summary>
        /// The copy is built from the cloned payload alone, through the typed constructor.
        /// </summary>
        public override object Clone()
        {
            return new OneDaylightingRegionReportParameter(this.DaylightingRegionReportParameters == null ? null : (DaylightingRegionReportParameters)this.DaylightingRegionReportParameters.Clone());
        }

        #endregion Public Methods

        #region Protected Methods

        /// <summary>
        /// A single allowed key, not merged with the base list.
        /// </summary>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new[] { PropertyType.DaylightingRegionReportParameters };
        }

        #endregion Protected Methods
    }
    /// <summary>
    /// Result body for HVAC operating and fan status. HvacReportResultBase supplies the
    /// HvacReportParameters that produced it, and this class adds the historical values payload.
    /// </summary>
    [XmlType(TypeName = "OneHvacOperatingAndFanStatusHistoricalValuesResult")]
    [DataContract]
    public class OneHvacOperatingAndFanStatusHistoricalValuesResult : HvacReportResultBase
    {
        #region Constructors

        public OneHvacOperatingAndFanStatusHistoricalValuesResult()
        {
        }

        public OneHvacOperatingAndFanStatusHistoricalValuesResult(PropertyValueDictionary values)
            : base(values)
        {
        }

        /// <summary>
        /// Forwards the request parameters to HvacReportResultBase; the historical values are
        /// filled in separately.
        /// </summary>
        public OneHvacOperatingAndFanStatusHistoricalValuesResult(HvacReportParameters hvacReportParameters) : base(hvacReportParameters)
        {
        }

        #endregion Constructors

        #region Public Properties

        /// <summary>
        /// Stored under PropertyType.HvacOperatingAndFanStatusHistoricalValues. The getter, the
        /// setter and GetAllowablePropertyTypes must all use this same key.
        /// </summary>
        [XmlElement]
        public HvacOperatingAndFanStatusHistoricalValues HvacOperatingAndFanStatusHistoricalValues
        {
            get { return GetValue<HvacOperatingAndFanStatusHistoricalValues>(PropertyType.HvacOperatingAndFanStatusHistoricalValues); }
            set { UpdateValue(PropertyType.HvacOperatingAndFanStatusHistoricalValues, value); }
        }

        /// <summary>
        /// Written to XML only when the values are non-null and have data of their own.
        /// </summary>
        [XmlIgnore]
        public bool HvacOperatingAndFanStatusHistoricalValuesSpecified
        {
            get { return HvacOperatingAndFanStatusHistoricalValues != null && HvacOperatingAndFanStatusHistoricalValues.HasData; }
        }

        /// <summary>
        /// The JSON key matches the XML element name, so both formats use one name. An empty
        /// payload comes out as null and is then omitted.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "HvacOperatingAndFanStatusHistoricalValues", EmitDefaultValue = false)]
        public HvacOperatingAndFanStatusHistoricalValues HvacOperatingAndFanStatusHistoricalValuesForJsonSerialization
        {
            get { return HvacOperatingAndFanStatusHistoricalValuesSpecified ? HvacOperatingAndFanStatusHistoricalValues : null; }
            set { HvacOperatingAndFanStatusHistoricalValues = value; }
        }
        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// A result with parameters but empty historical values counts as non-empty only if
        /// base.HasData says so.
        /// </summary>
        public override bool HasData => base.HasData || HvacOperatingAndFanStatusHistoricalValuesSpecified;

        /// <summary>
        /// Clones the parameters into the new base first, then stores the cloned historical values
        /// through the initializer; nulls are kept as nulls.
        /// </summary>
        public override object Clone()
        {
            return new OneHvacOperatingAndFanStatusHistoricalValuesResult(this.HvacReportParameters == null ? null : (HvacReportParameters)this.HvacReportParameters.Clone())
            {
                HvacOperatingAndFanStatusHistoricalValues = this.HvacOperatingAndFanStatusHistoricalValues != null ? (HvacOperatingAndFanStatusHistoricalValues)this.HvacOperatingAndFanStatusHistoricalValues.Clone() : null,
            };
        }

        #endregion Public Methods

        #region Protected Methods

        /// <summary>
        /// Adds the historical values key to the keys the HVAC base already allows.
        /// </summary>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return base.GetAllowablePropertyTypes().Concat(new[]
                {
                    PropertyType.HvacOperatingAndFanStatusHistoricalValues,
                });
        }

        protected override void Initialize()
        {
            base.Initialize();
        }

        #endregion Protected Methods
    }
    /// <summary>
    /// Request body for HVAC reports holding one HvacReportParameters payload. This is the same
    /// type the HVAC result bodies receive and clone for their base.
    /// </summary>
    [XmlType]
    [DataContract]
    public class OneHvacReportParameter : PropertyValueObjectBase, ICommuniqueBody
    {
        #region Constructors

        public OneHvacReportParameter()
        {
        }

        public OneHvacReportParameter(PropertyValueDictionary values)
            : base(values)
        {
        }

        /// <summary>
        /// Clone uses this constructor with a cloned payload or with null.
        /// </summary>
        public OneHvacReportParameter(HvacReportParameters hvacReportParameters) : base()
        {
            this.HvacReportParameters = hvacReportParameters;
        }

        #endregion Constructors

        #region Public Properties

        /// <summary>
        /// Read and written through the base store under PropertyType.HvacReportParameters.
        /// </summary>
        [XmlElement]
        public HvacReportParameters HvacReportParameters
        {
            get { return GetValue<HvacReportParameters>(PropertyType.HvacReportParameters); }
            set { UpdateValue(PropertyType.HvacReportParameters, value); }
        }

        /// <summary>
        /// Lets XmlSerializer skip a payload that is null or has no data.
        /// </summary>
        [XmlIgnore]
        public bool HvacReportParametersSpecified
        {
            get { return HvacReportParameters != null && HvacReportParameters.HasData; }
        }

        /// <summary>
        /// The getter returns null when the payload is empty, so the DataContract serializer omits
        /// it. The setter stores into the main property.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "HvacReportParameters", EmitDefaultValue = false)]
        public HvacReportParameters HvacReportParametersForJsonSerializer
        {
            get { return HvacReportParametersSpecified ? HvacReportParameters : null; }
            set { HvacReportParameters = value; }
        }
        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// Example: a body made with the parameterless constructor and never given a payload gives
        /// false unless the base itself has data.
        /// </summary>
        public override bool HasData => base.HasData || HvacReportParametersSpecified;

        /// <summary>
        /// The new body is built from a cloned payload rather than from the source's instance.
        /// </summary>
        public override object Clone()
        {
            return new OneHvacReportParameter(this.HvacReportParameters == null ? null : (HvacReportParameters)this.HvacReportParameters.Clone());
        }

        #endregion Public Methods

        #region Protected Methods

        /// <summary>
        /// Exactly one key; the base list is not consulted.
        /// </summary>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new[] { PropertyType.HvacReportParameters };
        }

        #endregion Protected Methods
    }
    /// <summary>
    /// Result body for HVAC room occupancy history, laid out like the other HvacReportResultBase
    /// results.
    /// </summary>
    [XmlType(TypeName = "OneHvacRoomOccupiedHistoricalValuesResult")]
    [DataContract]
    public class OneHvacRoomOccupiedHistoricalValuesResult : HvacReportResultBase
    {
        #region Constructors

        public OneHvacRoomOccupiedHistoricalValuesResult()
        {
        }

        public OneHvacRoomOccupiedHistoricalValuesResult(PropertyValueDictionary values)
            : base(values)
        {
        }

        public OneHvacRoomOccupiedHistoricalValuesResult(HvacReportParameters hvacReportParameters) : base(hvacReportParameters)
        {
        }

        #endregion Constructors

        #region Public Properties

        /// <summary>
        /// The property is named HistoricalValues, but its key is
        /// PropertyType.HvacRoomOccupiedHistoricValues. GetAllowablePropertyTypes uses that same
        /// key, and all three places must stay in step.
        /// </summary>
        [XmlElement]
        public HvacRoomOccupiedHistoricalValues HvacRoomOccupiedHistoricalValues
        {
            get { return GetValue<HvacRoomOccupiedHistoricalValues>(PropertyType.HvacRoomOccupiedHistoricValues); }
            set { UpdateValue(PropertyType.HvacRoomOccupiedHistoricValues, value); }
        }

        /// <summary>
        /// Omits the XML element when the occupancy values are null or empty.
        /// </summary>
        [XmlIgnore]
        public bool HvacRoomOccupiedHistoricalValuesSpecified
        {
            get { return HvacRoomOccupiedHistoricalValues != null && HvacRoomOccupiedHistoricalValues.HasData; }
        }

        /// <summary>
        /// The JSON key comes from the DataMember Name and matches the property name, not the
        /// PropertyType member name.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "HvacRoomOccupiedHistoricalValues", EmitDefaultValue = false)]
        public HvacRoomOccupiedHistoricalValues HvacRoomOccupiedHistoricalValuesForJsonSerialization
        {
            get { return HvacRoomOccupiedHistoricalValuesSpecified ? HvacRoomOccupiedHistoricalValues : null; }
            set { HvacRoomOccupiedHistoricalValues = value; }
        }
        #endregion Public Properties

        #region Public Methods

        public override bool HasData => base.HasData || HvacRoomOccupiedHistoricalValuesSpecified;

        /// <summary>
        /// Clones the parameters into the base through the constructor, then clones the occupancy
        /// values through the initializer.
        /// </summary>
        public override object Clone()
        {
            return new OneHvacRoomOccupiedHistoricalValuesResult(this.HvacReportParameters == null ? null : (HvacReportParameters)this.HvacReportParameters.Clone())
            {
                HvacRoomOccupiedHistoricalValues = this.HvacRoomOccupiedHistoricalValues != null ? (HvacRoomOccupiedHistoricalValues)this.HvacRoomOccupiedHistoricalValues.Clone() : null,
            };
        }

        #endregion Public Methods

        #region Protected Methods

        /// <summary>
        /// Appends the occupancy key, spelled as in the accessors, to the base keys.
        /// </summary>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return base.GetAllowablePropertyTypes().Concat(new[]
                {
                    PropertyType.HvacRoomOccupiedHistoricValues,
                });
        }

        protected override void Initialize()
        {
            base.Initialize();
        }

        #endregion Protected Methods
    }
    /// <summary>
    /// Result body for HVAC temperature history, with the same structure as the occupancy result.
    /// </summary>
    [XmlType(TypeName = "OneHvacTemperatureHistoricalValuesResult")]
    [DataContract]
    public class OneHvacTemperatureHistoricalValuesResult : HvacReportResultBase
    {
        #region Constructors

        public OneHvacTemperatureHistoricalValuesResult()
        {
        }

        public OneHvacTemperatureHistoricalValuesResult(PropertyValueDictionary values)
            : base(values)
        {
        }

        public OneHvacTemperatureHistoricalValuesResult(HvacReportParameters hvacReportParameters) : base(hvacReportParameters)
        {
        }

        #endregion Constructors

        #region Public Properties

        /// <summary>
        /// As in the occupancy result, the key is PropertyType.HvacTemperatureHistoricValues, while
        /// the property and the JSON name use HistoricalValues.
        /// </summary>
        [XmlElement]
        public HvacTemperatureHistoricalValues HvacTemperatureHistoricalValues
        {
            get { return GetValue<HvacTemperatureHistoricalValues>(PropertyType.HvacTemperatureHistoricValues); }
            set { UpdateValue(PropertyType.HvacTemperatureHistoricValues, value); }
        }

        [XmlIgnore]
        public bool HvacTemperatureHistoricalValuesSpecified
        {
            get { return HvacTemperatureHistoricalValues != null && HvacTemperatureHistoricalValues.HasData; }
        }

        /// <summary>
        /// Returns null for empty values so EmitDefaultValue = false drops them. Writes go to the
        /// stored temperature values.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "HvacTemperatureHistoricalValues", EmitDefaultValue = false)]
        public HvacTemperatureHistoricalValues HvacTemperatureHistoricalValuesForJsonSerialization
        {
            get { return HvacTemperatureHistoricalValuesSpecified ? HvacTemperatureHistoricalValues : null; }
            set { HvacTemperatureHistoricalValues = value; }
        }
        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// Example: temperature values with HasData true make this true whatever the base holds.
        /// </summary>
        public override bool HasData => base.HasData || HvacTemperatureHistoricalValuesSpecified;

        /// <summary>
        /// Copies both the HVAC parameters and the temperature values, each through its own Clone,
        /// and preserves nulls.
        /// </summary>
        public override object Clone()
        {
            return new OneHvacTemperatureHistoricalValuesResult(this.HvacReportParameters == null ? null : (HvacReportParameters)this.HvacReportParameters.Clone())
            {
                HvacTemperatureHistoricalValues = this.HvacTemperatureHistoricalValues != null ? (HvacTemperatureHistoricalValues)this.HvacTemperatureHistoricalValues.Clone() : null,
            };
        }

        #endregion Public Methods

        #region Protected Methods

        /// <summary>
        /// The base keys plus PropertyType.HvacTemperatureHistoricValues.
        /// </summary>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return base.GetAllowablePropertyTypes().Concat(new[]
                {
                    PropertyType.HvacTemperatureHistoricValues,
                });
        }

        protected override void Initialize()
        {
            base.Initialize();
        }

        #endregion Protected Methods
    }
    /// <summary>
    /// Result body for a change history export, built on ShadeGroupReportResultBase, so its request
    /// parameters are ShadeGroupReportParameters. Unlike the other results here, it does not
    /// override Initialize.
    /// </summary>
    [XmlType(TypeName = "OneHyperionChangeHistoryExportResult")]
    [DataContract]
    public class OneHyperionChangeHistoryExportResult : ShadeGroupReportResultBase
    {
        #region Constructors

        public OneHyperionChangeHistoryExportResult()
        {
        }

        public OneHyperionChangeHistoryExportResult(PropertyValueDictionary values)
            : base(values)
        {
        }

        /// <summary>
        /// The shade group parameters go to the base; the export is assigned later.
        /// </summary>
        public OneHyperionChangeHistoryExportResult(ShadeGroupReportParameters shadeGroupReportParameters) : base(shadeGroupReportParameters)
        {
        }

        #endregion Constructors

        #region Public Properties

        /// <summary>
        /// Stored under PropertyType.HyperionChangeHistoryExport.
        /// </summary>
        [XmlElement]
        public HyperionChangeHistoryExport HyperionChangeHistoryExport
        {
            get { return GetValue<HyperionChangeHistoryExport>(PropertyType.HyperionChangeHistoryExport); }
            set { UpdateValue(PropertyType.HyperionChangeHistoryExport, value); }
        }

        /// <summary>
        /// The XML element is written only for an export that is non-null and has data.
        /// </summary>
        [XmlIgnore]
        public bool HyperionChangeHistoryExportSpecified
        {
            get { return HyperionChangeHistoryExport != null && HyperionChangeHistoryExport.HasData; }
        }

        /// <summary>
        /// Returns null for an empty export so the JSON omits it. The setter forwards to the stored
        /// export.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "HyperionChangeHistoryExport", EmitDefaultValue = false)]
        public HyperionChangeHistoryExport HyperionChangeHistoryExportForJsonSerialization
        {
            get { return HyperionChangeHistoryExportSpecified ? HyperionChangeHistoryExport : null; }
            set { HyperionChangeHistoryExport = value; }
        }
        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// A result holding only shade group parameters relies on base.HasData; a non-empty export
        /// alone is enough to make this true.
        /// </summary>
        public override bool HasData => base.HasData || HyperionChangeHistoryExportSpecified;

        /// <summary>
        /// Copies the shade group parameters and the export, each through its own Clone.
        /// </summary>
        public override object Clone()
        {
            return new OneHyperionChangeHistoryExportResult(this.ShadeGroupReportParameters == null ? null : (ShadeGroupReportParameters)this.ShadeGroupReportParameters.Clone())
            {
                HyperionChangeHistoryExport = this.HyperionChangeHistoryExport != null ? (HyperionChangeHistoryExport)this.HyperionChangeHistoryExport.Clone() : null,
            };
        }

        #endregion Public Methods

        #region Protected Methods

        /// <summary>
        /// Extends the shade group base's keys with the export key.
        /// </summary>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return base.GetAllowablePropertyTypes().Concat(new[]
                {
                    PropertyType.HyperionChangeHistoryExport,
                });
        }

        #endregion Protected Methods
    }
    /// <summary>
    /// Request body wrapping one HyperionRecommendationReportParameters payload, in the same
    /// pattern as the other parameter bodies. XmlType with no TypeName takes the class name, so
    /// renaming the class changes the XML type name.
    /// </summary>
    [XmlType]
    [DataContract]
    public class OneHyperionRecommendationReportParameters : PropertyValueObjectBase, ICommuniqueBody
    {
        #region Constructors

        public OneHyperionRecommendationReportParameters()
        {
        }

        public OneHyperionRecommendationReportParameters(PropertyValueDictionary values)
            : base(values)
        {
        }

        /// <summary>
        /// Clone passes a cloned payload or null to this constructor.
        /// </summary>
        public OneHyperionRecommendationReportParameters(HyperionRecommendationReportParameters hyperionRecommendationReportParameters) : base()
        {
            this.HyperionRecommendationReportParameters = hyperionRecommendationReportParameters;
        }

        #endregion Constructors

        #region Public Properties

        /// <summary>
        /// Uses the base store key PropertyType.HyperionRecommendationReportParameters.
        /// </summary>
        [XmlElement]
        public HyperionRecommendationReportParameters HyperionRecommendationReportParameters
        {
            get { return GetValue<HyperionRecommendationReportParameters>(PropertyType.HyperionRecommendationReportParameters); }
            set { UpdateValue(PropertyType.HyperionRecommendationReportParameters, value); }
        }

        /// <summary>
        /// False for a null payload and for a payload with no data; either way the XML element is
        /// skipped.
        /// </summary>
        [XmlIgnore]
        public bool HyperionRecommendationReportParametersSpecified
        {
            get { return HyperionRecommendationReportParameters != null && HyperionRecommendationReportParameters.HasData; }
        }

        /// <summary>
        /// The DataMember twin yields null when not specified, so the payload never appears in JSON
        /// as an empty object.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "HyperionRecommendationReportParameters", EmitDefaultValue = false)]
        public HyperionRecommendationReportParameters HyperionRecommendationReportParametersForJsonSerializer
        {
            get { return HyperionRecommendationReportParametersSpecified ? HyperionRecommendationReportParameters : null; }
            set { HyperionRecommendationReportParameters = value; }
        }
        #endregion Public Properties

        #region Public Methods

        public override bool HasData => base.HasData || HyperionRecommendationReportParametersSpecified;

        /// <summary>
        /// The copy holds a cloned payload, or null if the source had none.
        /// </summary>
        public override object Clone()
        {
            return new OneHyperionRecommendationReportParameters(this.HyperionRecommendationReportParameters == null ? null : (HyperionRecommendationReportParameters)this.HyperionRecommendationReportParameters.Clone());
        }

        #endregion Public Methods

        #region Protected Methods

        /// <summary>
        /// The only key this body allows.
        /// </summary>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new[] { PropertyType.HyperionRecommendationReportParameters };
        }

        #endregion Protected Methods
    }
    /// <summary>
    /// Generic report request body with one ReportParameters payload, following the same store,
    /// Specified and JSON-twin pattern.
    /// </summary>
    [XmlType]
    [DataContract]
    public class OneReportParameter : PropertyValueObjectBase, ICommuniqueBody
    {
        #region Constructors

        public OneReportParameter()
        {
        }

        public OneReportParameter(PropertyValueDictionary values)
            : base(values)
        {
        }

        /// <summary>
        /// Clone relies on this constructor, passing null when there are no parameters.
        /// </summary>
        public OneReportParameter(ReportParameters reportParameters) : base()
        {
            this.ReportParameters = reportParameters;
        }

        #endregion Constructors

        #region Public Properties

        /// <summary>
        /// Stored under PropertyType.ReportParameters.
        /// </summary>
        [XmlElement]
        public ReportParameters ReportParameters
        {
            get { return GetValue<ReportParameters>(PropertyType.ReportParameters); }
            set { UpdateValue(PropertyType.ReportParameters, value); }
        }

        /// <summary>
        /// The XML element appears only for parameters that are present and have data.
        /// </summary>
        [XmlIgnore]
        public bool ReportParametersSpecified
        {
            get { return ReportParameters != null && ReportParameters.HasData; }
        }

        /// <summary>
        /// Null when not specified, so EmitDefaultValue = false leaves the key out. Assigning it
        /// updates ReportParameters.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "ReportParameters", EmitDefaultValue = false)]
        public ReportParameters ReportParametersForJsonSerializer
        {
            get { return ReportParametersSpecified ? ReportParameters : null; }
            set { ReportParameters = value; }
        }
        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// Example: parameters whose HasData is true make the body non-empty even when the base has
        /// nothing else.
        /// </summary>
        public override bool HasData => base.HasData || ReportParametersSpecified;

        /// <summary>
        /// Rebuilds the body from a cloned ReportParameters, or from null.
        /// </summary>
        public override object Clone()
        {
            return new OneReportParameter(this.ReportParameters == null ? null : (ReportParameters)this.ReportParameters.Clone());
        }

        #endregion Public Methods

        #region Protected Methods

        /// <summary>
        /// Allows only PropertyType.ReportParameters.
        /// </summary>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new[] { PropertyType.ReportParameters };
        }

        #endregion Protected Methods
    }
    /// <summary>
    /// Result body for shade group bright position history. ShadeGroupReportResultBase holds the
    /// shade group parameters, and this class adds the position values.
    /// </summary>
    [XmlType(TypeName = "OneShadeGroupBrightPositionHistoricalValuesResult")]
    [DataContract]
    public class OneShadeGroupBrightPositionHistoricalValuesResult : ShadeGroupReportResultBase
    {
        #region Constructors

        public OneShadeGroupBrightPositionHistoricalValuesResult()
        {
        }

        public OneShadeGroupBrightPositionHistoricalValuesResult(PropertyValueDictionary values)
            : base(values)
        {
        }

        /// <summary>
        /// Hands the shade group parameters to the base; the position values are set afterwards.
        /// </summary>
        public OneShadeGroupBrightPositionHistoricalValuesResult(ShadeGroupReportParameters shadeGroupReportParameters) : base(shadeGroupReportParameters)
        {
        }

        #endregion Constructors

        #region Public Properties

        /// <summary>
        /// Stored under PropertyType.ShadeGroupBrightPositionHistoricalValues.
        /// </summary>
        [XmlElement]
        public ShadeGroupBrightPositionHistoricalValues ShadeGroupBrightPositionHistoricalValues
        {
            get { return GetValue<ShadeGroupBrightPositionHistoricalValues>(PropertyType.ShadeGroupBrightPositionHistoricalValues); }
            set { UpdateValue(PropertyType.ShadeGroupBrightPositionHistoricalValues, value); }
        }

        /// <summary>
        /// Skips the XML element for null or empty position values.
        /// </summary>
        [XmlIgnore]
        public bool ShadeGroupBrightPositionHistoricalValuesSpecified
        {
            get { return ShadeGroupBrightPositionHistoricalValues != null && ShadeGroupBrightPositionHistoricalValues.HasData; }
        }

        /// <summary>
        /// Returns null for empty position values so they are omitted from JSON; the setter
        /// forwards to the stored values.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "ShadeGroupBrightPositionHistoricalValues", EmitDefaultValue = false)]
        public ShadeGroupBrightPositionHistoricalValues ShadeGroupBrightPositionHistoricalValuesForJsonSerialization
        {
            get { return ShadeGroupBrightPositionHistoricalValuesSpecified ? ShadeGroupBrightPositionHistoricalValues : null; }
            set { ShadeGroupBrightPositionHistoricalValues = value; }
        }
        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// True if the base has data or the position values do.
        /// </summary>
        public override bool HasData => base.HasData || ShadeGroupBrightPositionHistoricalValuesSpecified;

        /// <summary>
        /// The constructor stores the cloned parameters first; the initializer then adds the cloned
        /// position values.
        /// </summary>
        public override object Clone()
        {
            return new OneShadeGroupBrightPositionHistoricalValuesResult(this.ShadeGroupReportParameters == null ? null : (ShadeGroupReportParameters)this.ShadeGroupReportParameters.Clone())
            {
                ShadeGroupBrightPositionHistoricalValues = this.ShadeGroupBrightPositionHistoricalValues != null ? (ShadeGroupBrightPositionHistoricalValues)this.ShadeGroupBrightPositionHistoricalValues.Clone() : null,
            };
        }

        #endregion Public Methods

        #region Protected Methods

        /// <summary>
        /// The shade group base keys plus the bright position key.
        /// </summary>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return base.GetAllowablePropertyTypes().Concat(new[]
                {
                    PropertyType.ShadeGroupBrightPositionHistoricalValues,
                });
        }

        /// <summary>
        /// Defers entirely to the base initialization.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();
        }

        #endregion Protected Methods
    }
    /// <summary>
    /// Result body for shade group bright threshold history, structured like the bright position
    /// result.
    /// </summary>
    [XmlType(TypeName = "OneShadeGroupBrightThresholdHistoricalValuesResult")]
    [DataContract]
    public class OneShadeGroupBrightThresholdHistoricalValuesResult : ShadeGroupReportResultBase
    {
        #region Constructors

        public OneShadeGroupBrightThresholdHistoricalValuesResult()
        {
        }

        public OneShadeGroupBrightThresholdHistoricalValuesResult(PropertyValueDictionary values)
            : base(values)
        {
        }

        /// <summary>
        /// The shade group parameters go to the base constructor; the threshold values are assigned
        /// separately.
        /// </summary>
        public OneShadeGroupBrightThresholdHistoricalValuesResult(ShadeGroupReportParameters shadeGroupReportParameters) : base(shadeGroupReportParameters)
        {
        }

        #endregion Constructors

        #region Public Properties

        /// <summary>
        /// Stored under PropertyType.ShadeGroupBrightThresholdHistoricalValues.
        /// </summary>
        [XmlElement]
        public ShadeGroupBrightThresholdHistoricalValues ShadeGroupBrightThresholdHistoricalValues
        {
            get { return GetValue<ShadeGroupBrightThresholdHistoricalValues>(PropertyType.ShadeGroupBrightThresholdHistoricalValues); }
            set { UpdateValue(PropertyType.ShadeGroupBrightThresholdHistoricalValues, value); }
        }

        /// <summary>
        /// Threshold values that are null or have no data keep the element out of the XML.
        /// </summary>
        [XmlIgnore]
        public bool ShadeGroupBrightThresholdHistoricalValuesSpecified
        {
            get { return ShadeGroupBrightThresholdHistoricalValues != null && ShadeGroupBrightThresholdHistoricalValues.HasData; }
        }

        /// <summary>
        /// The JSON twin returns null for empty threshold values, so they are omitted. Setting it
        /// writes the stored threshold values.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "ShadeGroupBrightThresholdHistoricalValues", EmitDefaultValue = false)]
        public ShadeGroupBrightThresholdHistoricalValues ShadeGroupBrightThresholdHistoricalValuesForJsonSerialization
        {
            get { return ShadeGroupBrightThresholdHistoricalValuesSpecified ? ShadeGroupBrightThresholdHistoricalValues : null; }
            set { ShadeGroupBrightThresholdHistoricalValues = value; }
        }
        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// Example: an empty base and threshold values with HasData true give true.
        /// </summary>
        public override bool HasData => base.HasData || ShadeGroupBrightThresholdHistoricalValuesSpecified;

        /// <summary>
        /// Copies the parameters and the threshold values through their own Clone methods and keeps
        /// nulls as nulls.
        /// </summary>
        public override object Clone()
        {
            return new OneShadeGroupBrightThresholdHistoricalValuesResult(this.ShadeGroupReportParameters == null ? null : (ShadeGroupReportParameters)this.ShadeGroupReportParameters.Clone())
            {
                ShadeGroupBrightThresholdHistoricalValues = this.ShadeGroupBrightThresholdHistoricalValues != null ? (ShadeGroupBrightThresholdHistoricalValues)this.ShadeGroupBrightThresholdHistoricalValues.Clone() : null,
            };
        }

        #endregion Public Methods

        #region Protected Methods

        /// <summary>
        /// Appends the threshold key to the shade group base keys.
        /// </summary>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return base.GetAllowablePropertyTypes().Concat(new[]
                {
                    PropertyType.ShadeGroupBrightThresholdHistoricalValues,
                });
        }

        /// <summary>
        /// Defers entirely to the base initialization.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();
        }

        #endregion Protected Methods
    }
}
