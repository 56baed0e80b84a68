/*
 * Wraps a list of alert definitions as a message body, holding the list in the inherited property
 * store. Both constructors end in CreateCollections, so Alerts starts as an empty list rather than
 * null, and an empty list is treated as no alerts.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Belridor.Services.Protocol.ProtocolDataContract.AlertResourceRepresentation;

namespace Belridor.Services.Protocol.ProtocolDataContract.AlertResourceRepresentation
{
	[XmlType(TypeName = "MultipleAlertDefinitions"), DataContract(Name = "MultipleAlertDefinitions")]
	public class MultipleAlertDefinitions : PropertyValueObjectBase, ICommuniqueBody
	{
		public MultipleAlertDefinitions()
			: this(null)
		{
		}

		public MultipleAlertDefinitions(PropertyValueDictionary values)
			: base(values)
		{
			CreateCollections();
		}

		[XmlArray, XmlArrayItem(ElementName = "Alert")]
		public List<AlertDefinition> Alerts
		{
			get { return GetValue<List<AlertDefinition>>(PropertyType.AlertDefinitions); }
			set { UpdateValue(PropertyType.AlertDefinitions, value); }
		}

		[XmlIgnore, DataMember(Name = "Alerts", EmitDefaultValue = false)]
		public List<AlertDefinition> AlertsForJsonSerialization
		{
			get { return AlertsSpecified ? Alerts : null; }
			set { Alerts = value; }
		}

		[XmlIgnore]
		public bool AlertsSpecified
		{
			// Treats a null list the same as an empty one. An
			// empty list is omitted from both XML and JSON.
			get { return Alerts != null && Alerts.Count > 0; }
		}

		public override bool HasData
		{
			get { return base.HasData || AlertsSpecified; }
		}

		/// <summary>
		/// Makes a deep copy: each alert is cloned, in the same order, into the new list, which
		/// starts empty.
		/// </summary>
		public override object Clone()
		{
			MultipleAlertDefinitions multipleActiveAlerts = new MultipleAlertDefinitions();
			Alerts.ForEach(activeAlert => multipleActiveAlerts.Alerts.Add((AlertDefinition)activeAlert.Clone()));
			return multipleActiveAlerts;
		}

		protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
		{
			return new[] { PropertyType.AlertDefinitions };
		}

		protected override void Initialize()
		{
			base.Initialize();
			CreateCollections();
		}

		private void CreateCollections()
		{
			Alerts = new List<AlertDefinition>();
		}
	}
}
