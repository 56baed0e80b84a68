/*
 * Wraps one set of alert report parameters as a message body, stored in the inherited property
 * store. The parameters are emitted only when their own HasData is true, so a set with no area,
 * report type, period or alert types is left out.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.AlertResourceRepresentation
{
	[XmlType, DataContract]
	public class OneAlertReportParameter : PropertyValueObjectBase, ICommuniqueBody
	{
		public OneAlertReportParameter() { }

		public OneAlertReportParameter(PropertyValueDictionary values)
			: base(values)
        {
        }

        public OneAlertReportParameter(AlertReportParameters alertReportParameters)
        {
            this.AlertReportParameters = alertReportParameters;
        }

		[XmlElement]
		public AlertReportParameters AlertReportParameters
		{
			get { return GetValue<AlertReportParameters>(PropertyType.AlertReportParameters); }
			set { UpdateValue(PropertyType.AlertReportParameters, value); }
		}

		[XmlIgnore]
		public bool AlertReportParametersSpecified
		{
			// XML drops parameters that are null or empty through the Specified naming rule, and
			// JSON drops them through the null returned by the member below.
			get { return AlertReportParameters != null && AlertReportParameters.HasData; }
		}

		[XmlIgnore, DataMember(Name = "AlertReportParameters", EmitDefaultValue = false)]
		public AlertReportParameters AlertReportParametersForJsonSerializer
		{
			get { return AlertReportParametersSpecified ? AlertReportParameters : null; }
			set { AlertReportParameters = value; }
		}

		public override bool HasData
		{
			get { return base.HasData || AlertReportParametersSpecified; }
		}

		public override object Clone()
		{
			// Copies deeply through AlertReportParameters.Clone; a missing inner object stays
			// null.
			return new OneAlertReportParameter(AlertReportParameters == null ? null : (AlertReportParameters)AlertReportParameters.Clone());
		}

		protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
		{
			return new[] { PropertyType.AlertReportParameters };
		}
	}
}
