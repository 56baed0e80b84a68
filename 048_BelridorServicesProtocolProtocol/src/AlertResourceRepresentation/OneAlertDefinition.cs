/*
 * Wraps a single alert definition as a message body. The alert is kept in the property store, and
 * both the XML and JSON forms skip it when it is null or reports no data.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Belridor.Services.Protocol.ProtocolDataContract.AlertResourceRepresentation;

namespace Belridor.Services.Protocol.ProtocolDataContract.AlertResourceRepresentation
{
	[XmlType(TypeName = "OneAlertDefinition"), DataContract(Name = "OneAlertDefinition")]
	public class OneAlertDefinition : PropertyValueObjectBase, ICommuniqueBody
	{
		public OneAlertDefinition()
		{
		}

		public OneAlertDefinition(PropertyValueDictionary values)
			: base(values)
		{
		}

		public OneAlertDefinition(AlertDefinition activeAlert)
		{
			Alert = activeAlert;
		}

		[XmlElement]
		public AlertDefinition Alert
		{
			get { return GetValue<AlertDefinition>(PropertyType.AlertDefinition); }
			set { UpdateValue(PropertyType.AlertDefinition, value); }
		}

		[XmlIgnore, DataMember(Name = "Alert", EmitDefaultValue = false)]
		public AlertDefinition AlertForJsonSerializer
		{
			get { return AlertSpecified ? Alert : null; }
			set { Alert = value; }
		}

		[XmlIgnore]
		public bool AlertSpecified
		{
			get { return Alert != null && Alert.HasData; }
		}

		public override bool HasData
		{
			get { return base.HasData || AlertSpecified; }
		}

		public override object Clone()
		{
			// Clones the inner alert when there is one, so the copy shares no alert object with
			// the original.
			return new OneAlertDefinition(Alert == null ? null : (AlertDefinition)Alert.Clone());
		}

		protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
		{
			return new[] { PropertyType.AlertDefinition };
		}
	}
}
