/*
 * Carries the parameters of an area report request: the areas, report type, duration or date
 * periods, and resolution, all stored as PropertyType entries in the base's value dictionary.
 * Every public constructor goes through the private five-argument one. That constructor first runs
 * the dictionary constructor, which creates empty lists, and then overwrites every field with its
 * argument. Enum values travel as integration strings in XML elements and JSON members. The
 * Specified flags, the JSON shims and HasData all treat empty lists as absent, and Clone rebuilds
 * the object and deep-copies both lists item by item.
 */
using Belridor.Services.Protocol.ProtocolDataContract.DateTimeRepresentation;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using Belridor.Core.Utils;

namespace Belridor.Services.Protocol.ProtocolDataContract.AreaResourceRepresentation
{
    [XmlType]
    [DataContract]
    public class AreaReportParameters : PropertyValueObjectBase
    {
        public AreaReportParameters()
            : base() { }
        /// <summary>
        /// Runs the base with the given dictionary, then assigns fresh empty Areas and
        /// DateTimePeriods lists where the dictionary supplied none, so both are non-null once
        /// this constructor finishes.
        /// </summary>
        public AreaReportParameters(PropertyValueDictionary values)
            : base(values)
        {
            Areas ??= new List<AreaHyperReference>();
            DateTimePeriods ??= new List<DateTimePeriodForSerialization>();
        }
        /// <summary>
        /// The public overloads all lead to the private five-argument constructor, passing null for
        /// whatever they omit; this one, for example, leaves Areas, ReportDuration, DateTimePeriods
        /// and ReportResolution null.
        /// </summary>
        public AreaReportParameters(ReportType? reportType) :
            this(null, reportType, null, null, null)
        { }
        public AreaReportParameters(List<AreaHyperReference>? areas,
                                    ReportType? reportType) :
            this(areas, reportType, null, null, null)
        {
        }
        public AreaReportParameters(List<AreaHyperReference>? areas,
                                    ReportType? reportType,
                                    ReportDuration? reportDuration) :
                            this(areas, reportType, reportDuration, null, null)
        {
        }
        public AreaReportParameters(List<AreaHyperReference>? areas,
                                    ReportType? reportType,
                                    List<DateTimePeriodForSerialization>? dateTimePeriods) :
            this(areas, reportType, null, dateTimePeriods, null)
        {
        }

        public AreaReportParameters(List<AreaHyperReference>? areas,
                                    ReportType? reportType,
                                    List<DateTimePeriodForSerialization>? dateTimePeriods,
                                    ReportResolution? reportResolution) :
            this(areas, reportType, null, dateTimePeriods, reportResolution)
        {
        }

        public AreaReportParameters(ReportType? reportType, ReportDuration? reportDuration) :
            this(null, reportType, reportDuration, null, null)
        { }
        public AreaReportParameters(ReportType? reportType, List<DateTimePeriodForSerialization>? dateTimePeriods) :
            this(null, reportType, null, dateTimePeriods, null)
        { }
        public AreaReportParameters(ReportType? reportType,
                                    List<DateTimePeriodForSerialization>? dateTimePeriods,
                                    ReportResolution? reportResolution) :
            this(null, reportType, null, dateTimePeriods, reportResolution)
        { }

        /// <summary>
        /// Chains to the dictionary constructor with a typed null, because a bare null would be
        /// ambiguous against the ReportType? overload. The assignments then replace the empty
        /// lists, so a null argument leaves Areas or DateTimePeriods null rather than empty.
        /// </summary>
        private AreaReportParameters(List<AreaHyperReference>? areas,
                                     ReportType? reportType,
                                     ReportDuration? reportDuration,
                                     List<DateTimePeriodForSerialization>? dateTimePeriods,
                                     ReportResolution? reportResolution)
            : this((PropertyValueDictionary?)null)
        {
            Areas = areas;
            ReportType = reportType;
            ReportDuration = reportDuration;
            DateTimePeriods = dateTimePeriods;
            ReportResolution = reportResolution;
        }

        /// <summary>
        /// XmlSerializer writes this as an Areas element with one Area child per entry, and only
        /// when AreasSpecified is true.
        /// </summary>
        [XmlArray]
        [XmlArrayItem(ElementName = "Area")]
        public List<AreaHyperReference>? Areas
        {
            get { return GetValue<List<AreaHyperReference>?>(PropertyType.Areas); }
            set { UpdateValue(PropertyType.Areas, value); }
        }
        /// <summary>
        /// Null and empty lists are both treated as unspecified: XML omits the element and JSON
        /// drops the member.
        /// </summary>
        [XmlIgnore]
        public bool AreasSpecified
        { get { return Areas != null && Areas.Count > 0; } }
        [XmlIgnore]
        [DataMember(Name = "Areas", EmitDefaultValue = false)]
        public List<AreaHyperReference>? AreasForJsonSerialization
        {
            // Returns null for an empty list so EmitDefaultValue=false drops it; on read, it
            // writes back through Areas.
            get => AreasSpecified ? Areas : null;
            set => Areas = value;
        }

        [XmlIgnore]
        public ReportType? ReportType
        {
            get { return GetValue<ReportType?>(PropertyType.ReportType); }
            set { UpdateValue(PropertyType.ReportType, value); }
        }
        /// <summary>
        /// Unlike the area attributes, report enums travel as child elements; null produces no
        /// element in XML and no member in JSON.
        /// </summary>
        [XmlElement(ElementName = "ReportType")]
        [DataMember(Name = "ReportType", EmitDefaultValue = false)]
        public string? ReportTypeForSerialization
        {
            get
            {
                if (ReportType == null)
                {
                    return null;
                }
                return ReportType.Value.ToIntegrationString();
            }
            set
            {
                // Empty text clears ReportType instead of being parsed.
                if (string.IsNullOrEmpty(value))
                {
                    ReportType = null;
                }
                else
                {
                    ReportType = value.ParseIntegrationString<ReportType>();

                }
            }
        }

        [XmlIgnore]
        public ReportDuration? ReportDuration
        {
            get { return GetValue<ReportDuration?>(PropertyType.ReportDuration); }
            set { UpdateValue(PropertyType.ReportDuration, value); }
        }
        [XmlElement(ElementName = "ReportDuration")]
        [DataMember(Name = "ReportDuration", EmitDefaultValue = false)]
        public string? ReportDurationForSerialization
        {
            get
            {
                if (ReportDuration == null)
                {
                    return null;
                }
                return ReportDuration.Value.ToIntegrationString();
            }
            set
            {
                // Same conversion as ReportType: empty text clears the value, and any other text
                // is parsed as a ReportDuration.
                if (string.IsNullOrEmpty(value))
                {
                    ReportDuration = null;
                }
                else
                {
                    ReportDuration = value.ParseIntegrationString<ReportDuration>();
                }
            }
        }

        [XmlIgnore]
        public ReportResolution? ReportResolution
        {
            get => GetValue<ReportResolution?>(PropertyType.ReportResolution);
            set => UpdateValue(PropertyType.ReportResolution, value);
        }
        [XmlElement(ElementName = "ReportResolution")]
        [DataMember(Name = "ReportResolution", EmitDefaultValue = false)]
        public string? ReportResolutionForSerialization
        {
            // Returns null when unset, and the setter treats empty text as unset, so null and
            // empty both read back as no resolution.
            get =>
                ReportResolution == null ? null : ReportResolution.Value.ToIntegrationString();
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    ReportResolution = null;
                }
                else
                {
                    ReportResolution = value.ParseIntegrationString<ReportResolution>();
                }
            }
        }

        /// <summary>
        /// Holds the requested periods; like Areas, the list is written to XML only when
        /// DateTimePeriodsSpecified is true.
        /// </summary>
        [XmlArray]
        [XmlArrayItem(ElementName = "DateTimePeriod")]
        public List<DateTimePeriodForSerialization>? DateTimePeriods
        {
            get => GetValue<List<DateTimePeriodForSerialization>?>(PropertyType.DateTimePeriods);
            set => UpdateValue(PropertyType.DateTimePeriods, value);
        }
        [XmlIgnore]
        public bool DateTimePeriodsSpecified
        { get => DateTimePeriods != null && DateTimePeriods.Count > 0; }
        [XmlIgnore]
        [DataMember(Name = "DateTimePeriods", EmitDefaultValue = false)]
        public List<DateTimePeriodForSerialization>? DateTimePeriodsForJsonSerialization
        {
            // Hides an empty list from JSON; setting this assigns DateTimePeriods directly,
            // including null.
            get => DateTimePeriodsSpecified ? DateTimePeriods : null;
            set => DateTimePeriods = value;
        }

        /// <summary>
        /// Empty lists do not count as data, so an instance holding only empty collections reports
        /// false unless the base has data.
        /// </summary>
        public override bool HasData
            => base.HasData ||
               AreasSpecified ||
               ReportType != null ||
               ReportDuration != null ||
               DateTimePeriodsSpecified ||
               ReportResolution != null;

        public override object Clone()
        {
            // The two-argument constructor leaves both lists null, and it does not take the
            // resolution, so that is copied separately.
            AreaReportParameters toReturn =
                new AreaReportParameters(ReportType, ReportDuration);
            toReturn.ReportResolution = ReportResolution;
            // A null list stays null in the copy; otherwise each area is cloned into a new list,
            // so the copy shares no list and no AreaHyperReference with this object.
            if (Areas != null)
            {
                toReturn.Areas = new List<AreaHyperReference>();
                Areas.ForEach(area => toReturn.Areas.Add((AreaHyperReference)area.Clone()));
            }
            if (DateTimePeriods != null)
            {
                toReturn.DateTimePeriods = new List<DateTimePeriodForSerialization>();
                // Periods are cloned element by element the same way; an empty source list gives
                // an empty, non-null list.
                DateTimePeriods.ForEach(dateTimePeriod => toReturn.DateTimePeriods.Add((DateTimePeriodForSerialization)dateTimePeriod.Clone()));
            }
            return toReturn;
        }

        /// <summary>
        /// Returns only these five keys and, unlike AreaHyperReference, does not add to the base's
        /// set.
        /// </summary>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new PropertyType[] { PropertyType.Areas,
                                        PropertyType.ReportType,
                                        PropertyType.ReportDuration,
                                        PropertyType.DateTimePeriods,
                                        PropertyType.ReportResolution};
        }

        /// <summary>
        /// Runs the base setup first, then recreates both lists so they start empty.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();
            CreateCollections();
        }

        /// <summary>
        /// Assigns new empty lists through the setters, replacing whatever Areas and
        /// DateTimePeriods held before.
        /// </summary>
        private void CreateCollections()
        {
            Areas = new List<AreaHyperReference>();
            DateTimePeriods = new List<DateTimePeriodForSerialization>();
        }
    }
}
