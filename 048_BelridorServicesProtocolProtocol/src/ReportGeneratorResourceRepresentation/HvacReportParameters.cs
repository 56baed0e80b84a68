/*
 * Extends the general report parameters with the HVAC zone a report is generated for. The zone is
 * kept in the property dictionary under the ZoneHyperReference key, which
 * GetAllowablePropertyTypes adds to the base keys. It is serialized as an HvacZone element, or as
 * a JSON member that is left out when null. Clone deep-copies the zone and the date-time periods
 * and carries over type, duration and resolution.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.ReportGeneratorResourceRepresentation
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;
    using Belridor.Services.Protocol.ProtocolDataContract.ZoneResourceRepresentation;

    [XmlType]
    [DataContract]
    public class HvacReportParameters : ReportParameters
    {
        public HvacReportParameters()
        {
        }

        public HvacReportParameters(PropertyValueDictionary values)
            : base(values)
        {
        }

        /// <summary>
        /// Report type and duration go to the base constructor, and the zone is stored afterwards.
        /// </summary>
        public HvacReportParameters(ZoneHyperReference hvacZone, ReportType? reportType, ReportDuration? reportDuration)
            : base(reportType, reportDuration)
        {
            this.HvacZone = hvacZone;
        }

        /// <summary>
        /// Specifies the zone to generate report for
        /// </summary>
        [XmlElement(ElementName = "HvacZone")]
        public ZoneHyperReference HvacZone
        {
            get { return GetValue<ZoneHyperReference>(PropertyType.ZoneHyperReference); }
            set { this.UpdateValue(PropertyType.ZoneHyperReference, value); }
        }

        [XmlIgnore]
        public bool HvacZoneSpecified
        {
            get
            {
                // Unlike HvacValuesBase, this checks only for null, so a zone reference with no
                // data is still emitted and still counts toward HasData.
                return this.HvacZone != null;
            }
        }

        [XmlIgnore]
        [DataMember(Name = "HvacZone", EmitDefaultValue = false)]
        public ZoneHyperReference HvacZoneForJsonSerialization
        {
            get
            {
                return this.HvacZoneSpecified
                    ? this.HvacZone
                    : null;
            }

            set
            {
                this.HvacZone = value;
            }
        }

        public override bool HasData
        {
            get { return base.HasData || this.HvacZoneSpecified; }
        }

        public override object Clone()
        {
            // The zone is cloned, a null zone stays null, and type and duration pass through the
            // constructor as in the original.
            var result = new HvacReportParameters(this.HvacZone == null ? null : (ZoneHyperReference)this.HvacZone.Clone(), this.ReportType, this.ReportDuration);
            result.ReportResolution = this.ReportResolution;
            // Only a null list is skipped: an empty period list is copied as a new empty list, and
            // each period in a non-empty list is cloned one by one.
            if (this.DateTimePeriods != null)
            {
                result.DateTimePeriods = new List<DateTimeRepresentation.DateTimePeriodForSerialization>();
                this.DateTimePeriods.ForEach(delegate(DateTimeRepresentation.DateTimePeriodForSerialization dateTimePeriod)
                {
                    result.DateTimePeriods.Add((DateTimeRepresentation.DateTimePeriodForSerialization)dateTimePeriod.Clone());
                });
            }

            return result;
        }

        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return base.GetAllowablePropertyTypes().Concat(new[] { PropertyType.ZoneHyperReference });
        }
    }
}
