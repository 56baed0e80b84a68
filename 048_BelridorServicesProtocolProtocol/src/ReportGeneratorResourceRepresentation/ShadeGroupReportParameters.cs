/*
 * Holds the settings for a report on one shade group by adding a shade-group reference and a start
 * time to the shared report parameters. Each optional value has three parts. The plain property is
 * what XmlSerializer reads. A Specified flag tells XmlSerializer whether to write the element. A
 * JSON-only property returns null when that flag is false, and because EmitDefaultValue is false
 * the DataContract serializer then leaves the member out. The shade group is kept in the base
 * property store, while the start time is an ordinary auto-property. Clone returns a copy that
 * shares no reference, wrapper or period with the source.
 */
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Belridor.Services.Protocol.ProtocolDataContract.DateTimeRepresentation;
using Belridor.Services.Protocol.ProtocolDataContract.ShadeGroupResourceRepresentation;

namespace Belridor.Services.Protocol.ProtocolDataContract.ReportGeneratorResourceRepresentation
{
    [XmlType]
    [DataContract]
    public class ShadeGroupReportParameters : ReportParameters
    {
        public ShadeGroupReportParameters()
        {
        }

        public ShadeGroupReportParameters(PropertyValueDictionary values)
            : base(values)
        {
        }

        public ShadeGroupReportParameters(ShadeGroupHyperReference shadeGroup, ReportType? reportType, DateTime? startDateTime, ReportDuration? reportDuration)
            : base(reportType, reportDuration)
        {
            // The start time is wrapped even when startDateTime is null, so StartDateTime is never
            // null after this constructor. Emptiness is then judged by the wrapper's HasData
            // rather than by a null check.
            this.StartDateTime = new DateTimeForSerialization(startDateTime);
            this.ShadeGroup = shadeGroup;
        }

        [XmlElement]
        public DateTimeForSerialization StartDateTime { get; set; }

        [XmlIgnore]
        public bool StartDateTimeSpecified { get { return (this.StartDateTime != null) && (this.StartDateTime.HasData); } }

        [XmlIgnore]
        [DataMember(Name = "StartDateTime", EmitDefaultValue = false)]
        public DateTimeForSerialization StartDateTimeForJsonSerialization
        {
            get
            {
                if (this.StartDateTimeSpecified) return this.StartDateTime;
                else return null;
            }

            set { this.StartDateTime = value; }
        }

        [XmlElement(ElementName = "ShadeGroup")]
        public ShadeGroupHyperReference ShadeGroup
        {
            // Read from and written to the base property dictionary under the
            // ShadeGroupHyperReference key, which GetAllowablePropertyTypes below adds to the
            // allowed set.
            get { return this.GetValue<ShadeGroupHyperReference>(PropertyType.ShadeGroupHyperReference); }
            set { this.UpdateValue(PropertyType.ShadeGroupHyperReference, value); }
        }

        [XmlIgnore]
        public bool ShadeGroupSpecified { get { return (this.ShadeGroup != null); } }

        [XmlIgnore]
        [DataMember(Name = "ShadeGroup", EmitDefaultValue = false)]
        public ShadeGroupHyperReference ShadeGroupForJsonSerialization
        {
            get
            {
                if (this.ShadeGroupSpecified) return this.ShadeGroup;
                else return null;
            }

            set { this.ShadeGroup = value; }
        }

        public override bool HasData
        {
            // Adds the shade group and the start time to the base check.
            get { return base.HasData || this.ShadeGroupSpecified || this.StartDateTimeSpecified; }
        }

        public override object Clone()
        {
            // The reference is cloned so that the copy and the source never share it. A null
            // reference stays null.
            ShadeGroupHyperReference shadeGroup = (this.ShadeGroup == null)
                ? null
                : (ShadeGroupHyperReference)this.ShadeGroup.Clone();

            ShadeGroupReportParameters shadeGroupReportParameters =
                new ShadeGroupReportParameters(shadeGroup, this.ReportType, (this.StartDateTime == null ? (DateTime?)null : this.StartDateTime.DateTime), this.ReportDuration)
                {
                    ReportResolution = this.ReportResolution,
                };

            // A null period list stays null in the copy. Otherwise each period is cloned into a
            // new list in the same order, so changing one object's periods does not affect the
            // other.
            if (this.DateTimePeriods != null)
            {
                shadeGroupReportParameters.DateTimePeriods = new System.Collections.Generic.List<DateTimePeriodForSerialization>();
                this.DateTimePeriods.ForEach(dateTimePeriod => shadeGroupReportParameters.DateTimePeriods.Add((DateTimePeriodForSerialization)dateTimePeriod.Clone()));
            }

            return shadeGroupReportParameters;
        }

        protected override System.Collections.Generic.IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            // Extends the base's allowed keys instead of replacing them, so every base key stays
            // allowed alongside the shade-group key.
            return System.Linq.Enumerable.Concat(
                base.GetAllowablePropertyTypes(),
                new PropertyType[]
                {
                    PropertyType.ShadeGroupHyperReference,
                }
            );
        }
    }
}
