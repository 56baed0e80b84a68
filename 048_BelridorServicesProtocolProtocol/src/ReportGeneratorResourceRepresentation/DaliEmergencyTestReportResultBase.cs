/*
 * Abstract base for emergency test report results, carrying the DaliEmergencyTestReportParameters
 * that describe the request being answered. The parameters live in the base property store under
 * PropertyType.DaliEmergencyTestReportParameters. XmlSerializer writes them directly, gated by
 * DaliEmergencyTestReportParametersSpecified, while JSON reads a wrapper that returns null when
 * the parameters are missing or empty.
 */
using Belridor.Services.Protocol.ProtocolDataContract.DaliEmergencyResourceRepresentation;
using System.Collections.Generic;
using System.Xml.Serialization;
using DataMember = System.Runtime.Serialization.DataMemberAttribute;
using DataContract = System.Runtime.Serialization.DataContractAttribute;

namespace Belridor.Services.Protocol.ProtocolDataContract.ReportGeneratorResourceRepresentation
{
    [XmlType]
    [DataContract]
    public abstract class DaliEmergencyTestReportResultBase : PropertyValueObjectBase, ICommuniqueBody
    {
        private DaliEmergencyTestReportResultBase daliReportParameters;

        public DaliEmergencyTestReportResultBase()
        {
        }

        public DaliEmergencyTestReportResultBase(PropertyValueDictionary values)
            : base(values)
        {
        }

        public DaliEmergencyTestReportResultBase(DaliEmergencyTestReportParameters daliEmergencyTestReportParameters)
        {
            DaliEmergencyTestReportParameters = daliEmergencyTestReportParameters;
        }

        /// <summary>
        /// Like the constructor above, this one stores the parameters of the given result through
        /// UpdateValue. The value therefore appears in DaliEmergencyTestReportParameters, HasData
        /// and either serializer's output.
        /// </summary>
        public DaliEmergencyTestReportResultBase(DaliEmergencyTestReportResultBase daliReportParameters)
        {
            this.daliReportParameters = daliReportParameters;
            DaliEmergencyTestReportParameters = daliReportParameters != null ? daliReportParameters.DaliEmergencyTestReportParameters : null;
        }

        [XmlElement]
        public DaliEmergencyTestReportParameters DaliEmergencyTestReportParameters
        {
            get
            {
                return GetValue<DaliEmergencyTestReportParameters>(PropertyType.DaliEmergencyTestReportParameters);
            }
            set
            {
                UpdateValue(PropertyType.DaliEmergencyTestReportParameters, value);
            }
        }

        /// <summary>
        /// Parameters that exist but report no data count as absent. They are left out of XML and
        /// JSON and do not make HasData true.
        /// </summary>
        [XmlIgnore]
        public bool DaliEmergencyTestReportParametersSpecified
        {
            get { return DaliEmergencyTestReportParameters != null && DaliEmergencyTestReportParameters.HasData; }
        }

        [XmlIgnore]
        [DataMember(Name = "DaliEmergencyTestReportParameters", EmitDefaultValue = false)]
        public DaliEmergencyTestReportParameters DaliEmergencyTestReportParametersForJsonSerialization
        {
            get
            {
                return DaliEmergencyTestReportParametersSpecified ? DaliEmergencyTestReportParameters : null;
            }
            set
            {
                DaliEmergencyTestReportParameters = value;
            }
        }

        public override bool HasData
        {
            get { return base.HasData || DaliEmergencyTestReportParametersSpecified; }
        }

        /// <summary>
        /// Only the parameters key is listed for this base class.
        /// </summary>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new[] { PropertyType.DaliEmergencyTestReportParameters };
        }
    }
}
