/*
 * Abstract base for HVAC report results that can be sent as a communique body; it carries the
 * HvacReportParameters the report was produced from. The parameters are kept in the property
 * dictionary. They appear in XML and JSON, and count toward HasData, only when they are present
 * and report data of their own.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.ReportGeneratorResourceRepresentation
{
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;

    [XmlType]
    [DataContract]
    public abstract class HvacReportResultBase : PropertyValueObjectBase, ICommuniqueBody
    {
        public HvacReportResultBase()
        {
        }

        public HvacReportResultBase(PropertyValueDictionary values)
            : base(values)
        {
        }

        public HvacReportResultBase(HvacReportParameters hvacReportParameters)
        {
            this.HvacReportParameters = hvacReportParameters;
        }

        /// <summary>
        /// Specifies Hvac report parameters
        /// </summary>
        [XmlElement]
        public HvacReportParameters HvacReportParameters
        {
            get { return GetValue<HvacReportParameters>(PropertyType.HvacReportParameters); }
            set { UpdateValue(PropertyType.HvacReportParameters, value); }
        }

        [XmlIgnore]
        public bool HvacReportParametersSpecified
        {
            get
            {
                // This is true only when the parameters exist and their HasData is true;
                // parameters with nothing set are omitted from XML and JSON.
                return this.HvacReportParameters != null && this.HvacReportParameters.HasData;
            }
        }

        [XmlIgnore]
        [DataMember(Name = "HvacReportParameters", EmitDefaultValue = false)]
        public HvacReportParameters HvacReportParametersForJsonSerialization
        {
            get
            {
                return this.HvacReportParametersSpecified
                    ? this.HvacReportParameters
                    : null;
            }

            set
            {
                this.HvacReportParameters = value;
            }
        }

        public override bool HasData
        {
            get { return base.HasData || this.HvacReportParametersSpecified; }
        }

        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            // Only the parameters key is returned and no base keys are appended, so a derived
            // class that adds dictionary properties has to concatenate its keys onto this result.
            return new[] { PropertyType.HvacReportParameters };
        }
    }
}
