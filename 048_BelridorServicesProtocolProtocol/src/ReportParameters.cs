/*
 * Holds the parameters of a report request: the areas, report type, report duration and explicit
 * time periods. Each value lives in the PropertyValueObjectBase dictionary under a PropertyType
 * key and is read and written through GetValue and UpdateValue. Every value has a typed property
 * plus members that the serializers see. XmlSerializer uses the XmlElement and XmlArray members
 * together with the read-only Specified flags. The DataContract JSON serializer uses the
 * DataMember members, which return null for empty values so that EmitDefaultValue=false leaves
 * them out. Enum values go over the wire as integration strings. Clone copies both lists element
 * by element.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using Belridor.Services.Protocol.ProtocolDataContract.AreaResourceRepresentation;
using Belridor.Services.Protocol.ProtocolDataContract.DateTimeRepresentation;
using System.Runtime.Serialization;
using Belridor.Core.Utils;

namespace Belridor.Services.Protocol.ProtocolDataContract
{
    [XmlType]
    [DataContract]
    public class ReportParameters : PropertyValueObjectBase
    {
        #region CONSTRUCTOR

        /// <summary>
        /// XmlSerializer needs this public parameterless constructor to build instances while it
        /// deserializes.
        /// </summary>
        public ReportParameters()
        {
        }

        public ReportParameters(PropertyValueDictionary values)
            : base(values)
        {
        }

        /// <summary>
        /// This constructor passes a null dictionary to the base, then sets each argument through
        /// its property, so every value is stored through UpdateValue.
        /// </summary>
        public ReportParameters(
            List<AreaHyperReference> areas, 
            ReportType? reportType,
            ReportDuration? reportDuration,
            List<DateTimePeriodForSerialization> dateTimePeriods)
            : this(null)
        {
            Areas = areas;
            ReportType = reportType;
            ReportDuration = reportDuration;
            DateTimePeriods = dateTimePeriods;
        }

        #endregion CONSTRUCTOR

        #region PROPERTIES

        #region Areas

        /// <summary>
        /// In XML the list is written as an Areas element with one Area child for each entry.
        /// </summary>
        [XmlArray]
        [XmlArrayItem(ElementName = "Area")]
        public List<AreaHyperReference> Areas
        {
            get { return GetValue<List<AreaHyperReference>>(PropertyType.Areas); }
            set { UpdateValue(PropertyType.Areas, value); }
        }

        /// <summary>
        /// XmlSerializer checks this flag, by its AreasSpecified name, before it writes Areas.
        /// Because an empty list counts as unspecified, neither a null list nor an empty list
        /// produces an element.
        /// </summary>
        [XmlIgnore]
        public bool AreasSpecified
        {
            get { return (Areas != null) && (Areas.Count > 0); }
        }

        /// <summary>
        /// This is the JSON form of Areas. It returns null for a null or empty list so the member
        /// is left out. The setter writes straight through, so an empty JSON array is stored as an
        /// empty list.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "Areas", EmitDefaultValue = false)]
        public List<AreaHyperReference> AreasForJsonSerialization
        {
            get
            {
                if (AreasSpecified)
                {
                    return Areas;
                }
                return null;
            }
            set { Areas = value; }
        }

        #endregion

        #region ReportType

        /// <summary>
        /// The nullable enum is hidden from XmlSerializer. Its string form below is what both
        /// serializers write.
        /// </summary>
        [XmlIgnore]
        public ReportType? ReportType
        {
            get { return GetValue<ReportType?>(PropertyType.ReportType); }
            set { UpdateValue(PropertyType.ReportType, value); }
        }

        /// <summary>
        /// This member is shared by XML and JSON. It returns null when no type is set, so the
        /// element or member is left out.
        /// </summary>
        [XmlElement(ElementName = "ReportType")]
        [DataMember(Name = "ReportType", EmitDefaultValue = false)]
        public string ReportTypeForSerialization
        {
            get
            {
                if (!ReportType.HasValue)
                {
                    return null;
                }
                return ReportType.Value.ToIntegrationString();
            }
            set
            {
                // A null or empty string clears the value instead of being parsed. Any other
                // string goes through ParseIntegrationString.
                if (string.IsNullOrEmpty(value))
                {
                    ReportType = null;
                    return;
                }
                ReportType = value.ParseIntegrationString<ReportType>();
            }
        }

        #endregion

        #region ReportDurations

        [XmlIgnore]
        public ReportDuration? ReportDuration
        {
            get { return GetValue<ReportDuration?>(PropertyType.ReportDuration); }
            set { UpdateValue(PropertyType.ReportDuration, value); }
        }

        /// <summary>
        /// This follows the same pattern as ReportTypeForSerialization: it returns null when unset,
        /// and an empty input clears the value.
        /// </summary>
        [XmlElement(ElementName = "ReportDuration")]
        [DataMember(Name = "ReportDuration", EmitDefaultValue = false)]
        public string ReportDurationForSerialization
        {
            get
            {
                if (!ReportDuration.HasValue)
                {
                    return null;
                }
                return ReportDuration.Value.ToIntegrationString();
            }
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    ReportDuration = null;
                    return;
                }
                ReportDuration = value.ParseIntegrationString<ReportDuration>();
            }
        }

        #endregion ReportDurations

        #region DateTimeRepresentation

        /// <summary>
        /// In XML the list is written as a DateTimePeriods element with one DateTimePeriod child
        /// for each entry.
        /// </summary>
        [XmlArray]
        [XmlArrayItem(ElementName = "DateTimePeriod")]
        public List<DateTimePeriodForSerialization> DateTimePeriods
        {
            get { return GetValue<List<DateTimePeriodForSerialization>>(PropertyType.DateTimePeriods); }
            set { UpdateValue(PropertyType.DateTimePeriods, value); }
        }

        [XmlIgnore]
        public bool DateTimePeriodsSpecified
        {
            get { return (DateTimePeriods != null) && (DateTimePeriods.Count > 0); }
        }

        /// <summary>
        /// This is the JSON form of the periods. Like AreasForJsonSerialization, it returns null
        /// for a null or empty list.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "DateTimePeriods", EmitDefaultValue = false)]
        public List<DateTimePeriodForSerialization> DateTimePeriodsForJsonSerialization
        {
            get
            {
                if (DateTimePeriodsSpecified)
                {
                    return DateTimePeriods;
                }
                return null;
            }
            set { DateTimePeriods = value; }
        }

        #endregion

        #endregion PROPERTIES

        #region OVERRIDES

        /// <summary>
        /// The result is true when the base reports data or when any of the four values is set. An
        /// empty list does not count as set.
        /// </summary>
        public override bool HasData
        {
            get
            {
                if (base.HasData)
                {
                    return true;
                }
                if (AreasSpecified ||
                    ReportType.HasValue ||
                    ReportDuration.HasValue ||
                    DateTimePeriodsSpecified)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// The clone gets new lists of cloned elements, so editing the clone's areas or periods
        /// does not touch this instance. The enum values are copied by value.
        /// </summary>
        public override object Clone()
        {
            return new ReportParameters(
                CloneAreaHyperReferences(),
                ReportType,
                ReportDuration,
                CloneDateTimePeriodForSerializations());
        }

        /// <summary>
        /// Lists the four dictionary keys that the properties of this class read and write.
        /// </summary>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new []
            {
                PropertyType.Areas,
                PropertyType.ReportType,
                PropertyType.ReportDuration,
                PropertyType.DateTimePeriods,
            };
        }

        #endregion OVERRIDES

        #region HELPERS

        /// <summary>
        /// A null list stays null, so the clone keeps the difference between null and empty. Each
        /// element is cast back from the object that Clone returns.
        /// </summary>
        private List<AreaHyperReference> CloneAreaHyperReferences()
        {
            if (Areas == null)
            {
                return null;
            }
            List<AreaHyperReference> areaHyperReferences = new List<AreaHyperReference>();
            foreach (AreaHyperReference areaHyperReference in Areas)
            {
                areaHyperReferences.Add((AreaHyperReference) areaHyperReference.Clone());
            }
            return areaHyperReferences;
        }

        /// <summary>
        /// This builds the periods list the same way as CloneAreaHyperReferences, so null stays
        /// null and each element is cloned.
        /// </summary>
        private List<DateTimePeriodForSerialization> CloneDateTimePeriodForSerializations()
        {
            if (DateTimePeriods == null)
            {
                return null;
            }
            List<DateTimePeriodForSerialization> dateTimePeriodForSerializations =
                new List<DateTimePeriodForSerialization>();

            foreach (DateTimePeriodForSerialization dateTimePeriod in DateTimePeriods)
            {
                dateTimePeriodForSerializations.Add((DateTimePeriodForSerialization) dateTimePeriod.Clone());
            }
            return dateTimePeriodForSerializations;
        }

        #endregion HELPERS
    }
}
