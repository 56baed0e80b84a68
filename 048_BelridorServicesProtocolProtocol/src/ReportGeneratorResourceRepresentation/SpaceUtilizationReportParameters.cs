/*
 * Parameters for a space-utilization report, adding a time classification and an area reference to
 * the inherited area-report parameters. Both values sit in the inherited property-value storage
 * under their own keys. The enum goes on the wire as its integration string. The area follows the
 * Specified and JSON-proxy pattern, so an area with no data is omitted. HasData, Clone and the
 * allowed key list each extend the inherited versions rather than replacing them.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Belridor.Core.Utils;
using Belridor.Services.Protocol.ProtocolDataContract.AreaResourceRepresentation;

namespace Belridor.Services.Protocol.ProtocolDataContract.ReportGeneratorResourceRepresentation
{
    [XmlType]
    [DataContract]
    public partial class SpaceUtilizationReportParameters : AreaReportParameters
    {
        public SpaceUtilizationReportParameters()
        {
        }

        public SpaceUtilizationReportParameters(PropertyValueDictionary values)
            : base(values)
        {
        }

        /// <summary>
        /// Takes the area report values of the given parameters, then stores the time
        /// classification and the area.
        /// </summary>
        public SpaceUtilizationReportParameters(AreaReportParameters areaReportParameters, TimeClassificationType? timeClassificationType, AreaHyperReference area)
            : base(areaReportParameters?.Values)
        {
            this.TimeClassificationType = timeClassificationType;
            this.Area = area;
        }

        /// <summary>
        /// Typed view for code; both serializers go through TimeClassificationTypeForSerialization
        /// instead, which reads and writes the same stored value.
        /// </summary>
        [XmlIgnore]
        public TimeClassificationType? TimeClassificationType
        {
            get { return this.GetValue<TimeClassificationType?>(PropertyType.TimeClassificationType); }
            set { this.UpdateValue(PropertyType.TimeClassificationType, value); }
        }

        [XmlElement(ElementName = "TimeClassificationType")]
        [DataMember(Name = "TimeClassificationType", EmitDefaultValue = false)]
        public string TimeClassificationTypeForSerialization
        {
            get
            {
                return this.TimeClassificationType.HasValue
                    ? this.TimeClassificationType.Value.ToIntegrationString()
                    : null;
            }
            // Null or empty input clears the value without parsing, so an absent or blank element
            // deserializes to no classification.
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    this.TimeClassificationType = null;
                }
                else
                {
                    this.TimeClassificationType = value.ParseIntegrationString<TimeClassificationType>();
                }
            }
        }

        [XmlElement]
        public AreaHyperReference Area
        {
            get
            {
                return this.GetValue<AreaHyperReference>(PropertyType.AreaHyperReference);
            }
            set
            {
                this.UpdateValue(PropertyType.AreaHyperReference, value);
            }
        }

        [XmlIgnore]
        public bool AreaSpecified
        {
            get { return this.Area != null && this.Area.HasData; }
        }

        [XmlIgnore]
        [DataMember(Name = "Area", EmitDefaultValue = false)]
        public Protocol.ProtocolDataContract.AreaResourceRepresentation.AreaHyperReference AreaForJsonSerializer
        {
            get
            {
                return this.AreaSpecified ? this.Area : null;
            }
            set
            {
                this.Area = value;
            }
        }

        public override bool HasData
        {
            get
            {
                return base.HasData
                    || this.TimeClassificationType.HasValue
                    || this.AreaSpecified
                    ;
            }
        }

        /// <summary>
        /// The base clones the inherited part and the area is cloned deeply, so changing the
        /// clone's area leaves this object's area untouched; the nullable enum is copied by value.
        /// </summary>
        public override object Clone()
        {
            return new SpaceUtilizationReportParameters(
                (AreaReportParameters)base.Clone(),
                this.TimeClassificationType,
                this.Area == null ? null : (AreaHyperReference)this.Area.Clone()
            );
        }

        /// <summary>
        /// Appends this class's two keys to the inherited sequence, so the result holds the
        /// AreaReportParameters keys plus TimeClassificationType and AreaHyperReference.
        /// </summary>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return base.GetAllowablePropertyTypes().Concat(new[] 
            { 
                PropertyType.TimeClassificationType,
                PropertyType.AreaHyperReference,
            });
        }
    }
}
