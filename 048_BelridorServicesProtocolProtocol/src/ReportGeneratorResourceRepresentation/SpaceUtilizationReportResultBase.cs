/*
 * Abstract base for space-utilization report results that holds the report parameters used to
 * produce them, kept under the SpaceUtilizationReportParameters key of the inherited
 * property-value storage. The same stored value is exposed in two ways. One is an XML element that
 * XmlSerializer writes only when the Specified flag is true. The other is a JSON-only DataMember
 * that returns null when the parameters carry no data, so the member is omitted. HasData adds the
 * presence of the parameters to the base check.
 */
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.ReportGeneratorResourceRepresentation
{
    [XmlType]
    [DataContract]
    public abstract class SpaceUtilizationReportResultBase : PropertyValueObjectBase, ICommuniqueBody
    {
        public SpaceUtilizationReportResultBase()
        {
        }

        public SpaceUtilizationReportResultBase(PropertyValueDictionary values)
            : base(values)
        {
        }

        #region Common properties

        /// <summary>
        /// Chains to the parameterless base constructor, not the dictionary one, and then stores
        /// the parameters through the property setter.
        /// </summary>
        public SpaceUtilizationReportResultBase(SpaceUtilizationReportParameters spaceUtilizationReportParameters)
        {
            this.SpaceUtilizationReportParameters = spaceUtilizationReportParameters;
        }

        [XmlElement]
        public SpaceUtilizationReportParameters SpaceUtilizationReportParameters
        {
            get
            {
                return this.GetValue<SpaceUtilizationReportParameters>(PropertyType.SpaceUtilizationReportParameters);
            }
            set
            {
                this.UpdateValue(PropertyType.SpaceUtilizationReportParameters, value);
            }
        }

        /// <summary>
        /// Parameters that exist but report HasData as false count as unspecified, so an empty
        /// parameters object is left out of XML, JSON and HasData alike.
        /// </summary>
        [XmlIgnore]
        public bool SpaceUtilizationReportParametersSpecified
        {
            get { return this.SpaceUtilizationReportParameters != null && this.SpaceUtilizationReportParameters.HasData; }
        }

        [XmlIgnore]
        [DataMember(Name = "SpaceUtilizationReportParameters", EmitDefaultValue = false)]
        public SpaceUtilizationReportParameters SpaceUtilizationReportParametersForJsonSerialization
        {
            get
            {
                return this.SpaceUtilizationReportParametersSpecified ? this.SpaceUtilizationReportParameters : null;
            }
            set
            {
                this.SpaceUtilizationReportParameters = value;
            }
        }

        public override bool HasData
        {
            get
            {
                return base.HasData
                    || this.SpaceUtilizationReportParametersSpecified
                    ;
            }
        }

        #endregion

        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new[] 
            { 
                PropertyType.SpaceUtilizationReportParameters,
            };
        }
    }
}
