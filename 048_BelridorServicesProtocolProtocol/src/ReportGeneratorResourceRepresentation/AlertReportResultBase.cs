/*
 * Abstract base for alert report results. It gives every derived result an AlertReportParameters
 * entry stored under PropertyType.AlertReportParameters. The parameters are written to XML only
 * when present with data, and to JSON through a twin that returns null otherwise. No Clone
 * override is declared here. GetAllowablePropertyTypes returns only the parameters key, so a
 * derived type that stores more keys has to add them.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Belridor.Services.Protocol.ProtocolDataContract.AlertResourceRepresentation;

namespace Belridor.Services.Protocol.ProtocolDataContract.ReportGeneratorResourceRepresentation
{
    /// <summary>
    /// Represents the base class for alert report result.
    /// </summary>
    [XmlType]
    [DataContract]
    public abstract class AlertReportResultBase : PropertyValueObjectBase, ICommuniqueBody
    {
        public AlertReportResultBase()
        {
        }

        public AlertReportResultBase(PropertyValueDictionary values) 
            : base(values)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AlertReportResultBase"/> class.
        /// </summary> 
        /// <param name="alertReportParameters"><see cref="AlertReportResultBase"/>Parameters.</param>
        public AlertReportResultBase(AlertReportParameters alertReportParameters)
        {
            AlertReportParameters = alertReportParameters;
        }

        /// <summary>
        /// Gets or sets the alert report parameters.
        /// </summary>
        [XmlElement]
        public AlertReportParameters AlertReportParameters
        {
            get { return GetValue<AlertReportParameters>(PropertyType.AlertReportParameters); }
            set { UpdateValue(PropertyType.AlertReportParameters, value); }
        }

        /// <summary>
        /// A parameters object with no data is handled as if it were missing.
        /// </summary>
        [XmlIgnore]
        public bool AlertReportParametersSpecified => AlertReportParameters != null && AlertReportParameters.HasData;

        /// <summary>
        /// Gets or sets the AlertReportParameters as a JSON serializable.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "AlertReportParameters", EmitDefaultValue = false)]
        public AlertReportParameters AlertReportParametersForJsonSerialization
        {
            // Null here lets EmitDefaultValue = false leave the member out of JSON.
            get { return AlertReportParametersSpecified ? AlertReportParameters : null; }
            set { AlertReportParameters = value; }
        }

        /// <summary>
        /// True when the base or non-empty parameters supply data.
        /// </summary>
        public override bool HasData => base.HasData || AlertReportParametersSpecified;

        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new[]
            {
                PropertyType.AlertReportParameters
            };
        }
    }
}
