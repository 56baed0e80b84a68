/*
 * Forms the common base for shade-group report results. Each result carries the
 * ShadeGroupReportParameters it answers, kept in the property store and exposed through the same
 * XML Specified flag and the same JSON property that returns null when empty. Subclasses add their
 * own result data and extend HasData.
 */
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.ReportGeneratorResourceRepresentation
{
    [XmlType]
    [DataContract]
    public abstract class ShadeGroupReportResultBase : PropertyValueObjectBase, ICommuniqueBody
    {
        public ShadeGroupReportResultBase()
        {
        }

        public ShadeGroupReportResultBase(PropertyValueDictionary values)
            : base(values)
        {
        }

        public ShadeGroupReportResultBase(ShadeGroupReportParameters shadeGroupReportParameters)
        {
            // Stores the caller's parameters object itself rather than a clone, so later changes
            // to either side are visible through both.
            this.ShadeGroupReportParameters = shadeGroupReportParameters;
        }

        [XmlElement]
        public ShadeGroupReportParameters ShadeGroupReportParameters
        {
            get { return this.GetValue<ShadeGroupReportParameters>(PropertyType.ShadeGroupReportParameters); }
            set { this.UpdateValue(PropertyType.ShadeGroupReportParameters, value); }
        }

        [XmlIgnore]
        public bool ShadeGroupReportParametersSpecified { get { return (this.ShadeGroupReportParameters != null) && (this.ShadeGroupReportParameters.HasData); } }

        [XmlIgnore]
        [DataMember(Name = "ShadeGroupReportParameters", EmitDefaultValue = false)]
        public ShadeGroupReportParameters ShadeGroupReportParametersForJsonSerialization
        {
            get
            {
                if (this.ShadeGroupReportParametersSpecified) return this.ShadeGroupReportParameters;
                else return null;
            }

            set { this.ShadeGroupReportParameters = value; }
        }

        public override bool HasData
        {
            get { return base.HasData || this.ShadeGroupReportParametersSpecified; }
        }

        protected override System.Collections.Generic.IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            // Returns only this single key and does not add it to the base's set.
            return new PropertyType[]
            {
                PropertyType.ShadeGroupReportParameters,
            };
        }
    }
}
