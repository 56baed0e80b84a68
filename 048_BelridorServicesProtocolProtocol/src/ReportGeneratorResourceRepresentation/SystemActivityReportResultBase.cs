/*
 * Abstract base for system activity report results. It keeps the SystemActivityReportParameters in
 * the shared property store and implements ICommuniqueBody. The parameters are written to XML, and
 * given a value for JSON, only when they report data. HasData is true when either the base object
 * or those parameters hold something.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.ReportGeneratorResourceRepresentation
{
    [XmlType]
    [DataContract]
    public abstract class SystemActivityReportResultBase : PropertyValueObjectBase, ICommuniqueBody
    {
        public SystemActivityReportResultBase()
        {
        }

        [XmlElement]
        public SystemActivityReportParameters SystemActivityReportParameters
        {
            get { return GetValue<SystemActivityReportParameters>(PropertyType.SystemActivityReportParameters); }
            set { UpdateValue(PropertyType.SystemActivityReportParameters, value); }
        }

        [XmlIgnore]
        public bool SystemActivityReportParametersSpecified
        {
            get { return SystemActivityReportParameters != null && SystemActivityReportParameters.HasData; }
        }

        [XmlIgnore]
        [DataMember(Name = "SystemActivityReportParameters", EmitDefaultValue = false)]
        public SystemActivityReportParameters SystemActivityReportParametersForJsonSerialization
        {
            get { return SystemActivityReportParametersSpecified ? SystemActivityReportParameters : null; }
            set { SystemActivityReportParameters = value; }
        }

        public override bool HasData
        {
            get { return base.HasData || SystemActivityReportParametersSpecified; }
        }

        public SystemActivityReportResultBase(PropertyValueDictionary values)
            : base(values)
        {
        }

        /// <summary>
        /// Stores the given parameters object as it is, without cloning it.
        /// </summary>
        public SystemActivityReportResultBase(SystemActivityReportParameters systemActivityReportParameters)
        {
            SystemActivityReportParameters = systemActivityReportParameters;
        }

        /// <summary>
        /// Returns only the parameters key and does not add base.GetAllowablePropertyTypes.
        /// </summary>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new[]
            {
                PropertyType.SystemActivityReportParameters
            };
        }
    }
}
