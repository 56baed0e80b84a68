/*
 * Represents one alert in the protocol. Most fields are kept in the property-value store inherited
 * from PropertyValueObjectBase and read and written through GetValue and UpdateValue. Duration is
 * the exception: it is a plain auto-property outside that store. Each value has up to three faces:
 * a typed property, a serializer-facing property, and a Specified flag. XmlIgnore splits the XML
 * members from the JSON DataMembers, so each serializer sees its own shape. Enums travel as
 * strings through ToIntegrationString and ParseIntegrationString, and HasData and Clone reuse the
 * Specified checks, so empty strings and empty lists count as absent.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Belridor.Services.Protocol.ProtocolDataContract.AreaResourceRepresentation;
using Belridor.Services.Protocol.ProtocolDataContract.DateTimeRepresentation;
using Belridor.Core.Utils;

namespace Belridor.Services.Protocol.ProtocolDataContract.AlertResourceRepresentation
{
	[XmlType, DataContract]
	public class AlertDefinition : PropertyValueObjectBase
	{
		public AlertDefinition()
		{
		}

		public AlertDefinition(PropertyValueDictionary values) : base(values)
		{
		}

		/// <summary>
		/// Builds a full alert. ParentArea is always wrapped in a new ParentAreaHyperReference,
		/// even when parentArea is null, so ParentArea is never null after this constructor and
		/// ParentAreaSpecified decides on its HasData. The period is copied into a new object only
		/// when one is given. The property list is stored as passed, not copied.
		/// </summary>
		public AlertDefinition(int? id, string href, AreaHyperReference parentArea,
			AlertTypes? alertType, string alertDetails, AlertStatus? status,
			DateTimePeriodForSerialization dateTimePeriod,
			List<AlertPropertyPair> alertPropertyPairs)
		{
			Id = id;
			Href = href;
			ParentArea = new ParentAreaHyperReference(parentArea);
			AlertType = alertType;
			AlertDetails = alertDetails;
			Status = status;
			if (dateTimePeriod != null)
				Duration = new DateTimePeriodForSerialization(dateTimePeriod.StartDateTime, dateTimePeriod.EndDateTime);
			TypeValueProperties = alertPropertyPairs;
		}

		/// <summary>
		/// Carries the id for JSON only, where EmitDefaultValue false drops it when null; XML
		/// writes it as an attribute through IdForXmlSerializer.
		/// </summary>
		[XmlIgnore, DataMember(EmitDefaultValue = false)]
		public int? Id
		{
			get { return GetValue<int?>(PropertyType.Id); }
			set { UpdateValue(PropertyType.Id, value); }
		}

		/// <summary>
		/// Reading Value throws when Id is null, so XmlSerializer has to consult
		/// IdForXmlSerializerSpecified, by its naming rule, before reading this attribute.
		/// </summary>
		[XmlAttribute("Id")]
		public int IdForXmlSerializer
		{
			get { return Id.Value; }
			set { Id = value; }
		}

		[XmlIgnore]
		public bool IdForXmlSerializerSpecified
		{
			get { return Id.HasValue; }
		}

		[XmlAttribute("href")]
		public string Href
		{
			get { return GetValue<string>(PropertyType.Href); }
			set { UpdateValue(PropertyType.Href, value); }
		}

		/// <summary>
		/// Returns null for both a null and an empty Href, so an empty string is left out of JSON
		/// just as HrefSpecified leaves it out of XML.
		/// </summary>
		[XmlIgnore, DataMember(Name = "href", EmitDefaultValue = false)]
		public string HrefForJsonSerializer
		{
			get { return HrefSpecified ? Href : null; }
			set { Href = value; }
		}

		[XmlIgnore]
		public bool HrefSpecified
		{
			get { return !string.IsNullOrEmpty(Href); }
		}

		[XmlElement]
		public ParentAreaHyperReference ParentArea
		{
			get { return GetValue<ParentAreaHyperReference>(PropertyType.ParentArea); }
			set { UpdateValue(PropertyType.ParentArea, value); }
		}

		[XmlIgnore, DataMember(Name = "ParentArea", EmitDefaultValue = false)]
		public ParentAreaHyperReference ParentAreaForJsonSerialization
		{
			get { return ParentAreaSpecified ? ParentArea : null; }
			set { ParentArea = value; }
		}

		[XmlIgnore]
		public bool ParentAreaSpecified
		{
            get { return (ParentArea != null && ParentArea.HasData); }
		}

		[XmlIgnore]
		public AlertTypes? AlertType
		{
			get { return GetValue<AlertTypes?>(PropertyType.AlertType); }
			set { UpdateValue(PropertyType.AlertType, value); }
		}

		/// <summary>
		/// One member serves both serializers. An unset enum is written as null and omitted, and
		/// reading a null or empty string clears AlertType instead of parsing it.
		/// </summary>
		[XmlElement(ElementName = "AlertType"), DataMember(Name = "AlertType", EmitDefaultValue = false)]
		public string AlertTypeForSerialization
		{
			get { return AlertType.HasValue ? AlertType.Value.ToIntegrationString() : null; }
			set { AlertType = string.IsNullOrEmpty(value) ? null : (AlertTypes?)value.ParseIntegrationString<AlertTypes>(); }
		}

		[XmlElement]
		public string AlertDetails
		{
			get { return GetValue<string>(PropertyType.AlertDetails); }
			set { UpdateValue(PropertyType.AlertDetails, value); }
		}

		[XmlIgnore, DataMember(Name = "AlertDetails", EmitDefaultValue = false)]
		public string AlertDetailsForJsonSerializer
		{
			get { return AlertDetailsSpecified ? AlertDetails : null; }
			set { AlertDetails = value; }
		}

		[XmlIgnore]
		public bool AlertDetailsSpecified
		{
			get { return !string.IsNullOrEmpty(AlertDetails); }
		}

		[XmlIgnore]
		public AlertStatus? Status
		{
			get { return GetValue<AlertStatus?>(PropertyType.AlertStatus); }
			set { UpdateValue(PropertyType.AlertStatus, value); }
		}

		[XmlElement(ElementName = "Status"), DataMember(Name = "Status", EmitDefaultValue = false)]
		public string AlertStatusForSerialization
		{
			get { return Status.HasValue ? Status.Value.ToIntegrationString() : null; }
			set { Status = string.IsNullOrEmpty(value) ? null : (AlertStatus?)value.ParseIntegrationString<AlertStatus>(); }
		}

		/// <summary>
		/// Lives outside the property store, so GetAllowablePropertyTypes does not list it and an
		/// instance built from a dictionary starts with no Duration.
		/// </summary>
		[XmlElement]
		public DateTimePeriodForSerialization Duration { get; set; }

		[XmlIgnore, DataMember(Name = "Duration", EmitDefaultValue = false)]
		public DateTimePeriodForSerialization DurationForJsonSerialization
		{
			get { return DurationSpecified ? Duration : null; }
			set { Duration = value; }
		}

		[XmlIgnore]
		public bool DurationSpecified
		{
			get { return Duration != null; }
		}

		[XmlArray, XmlArrayItem(ElementName = "TypeValueProperty")]
		public List<AlertPropertyPair> TypeValueProperties
		{
			get { return GetValue<List<AlertPropertyPair>>(PropertyType.AlertProperties); }
			set { UpdateValue(PropertyType.AlertProperties, value); }
		}

		[XmlIgnore, DataMember(Name = "TypeValueProperties", EmitDefaultValue = false)]
		public List<AlertPropertyPair> AlertPropertiesForJsonSerialization
		{
			get { return AlertPropertiesSpecified ? TypeValueProperties : null; }
			set { TypeValueProperties = value; }
		}

		/// <summary>
		/// A list that exists but is empty counts as unspecified, so the JSON member returns null
		/// for it and Clone passes null instead of an empty list.
		/// </summary>
		[XmlIgnore]
		public bool AlertPropertiesSpecified
		{
			get { return TypeValueProperties != null && TypeValueProperties.Count > 0; }
		}

		public override bool HasData
		{
			get
			{
                // True if any single field holds a value. For example, an alert with only Duration
                // set, or only one property pair, has data, while one whose Href is an empty
                // string and whose property list is empty does not.
                return (base.HasData || Id.HasValue || HrefSpecified || ParentAreaSpecified || AlertType.HasValue ||
                    AlertDetailsSpecified || Status.HasValue || Duration != null || AlertPropertiesSpecified);
			}
		}

		/// <summary>
		/// Deep-copies each property pair. Duration is handed to the constructor, which copies its
		/// start and end into a new period, and ParentArea is rebuilt from a clone of its inner
		/// Area.
		/// </summary>
		public override object Clone()
		{
			List<AlertPropertyPair> alertPropertyPairs = null;
            if (AlertPropertiesSpecified)
            {
                alertPropertyPairs = new List<AlertPropertyPair>();
                foreach (AlertPropertyPair originalAlertPropertyPair in this.TypeValueProperties)
                {
                    alertPropertyPairs.Add((AlertPropertyPair)originalAlertPropertyPair.Clone());
                }
            }
			return new AlertDefinition(
				Id, (string)Href?.Clone(), ParentArea == null ? null : (AreaHyperReference)ParentArea.Area?.Clone(),
				AlertType, (string)AlertDetails?.Clone(), Status, Duration, alertPropertyPairs);
		}

		/// <summary>
		/// Duration is not listed because it is held outside the property store.
		/// </summary>
		protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
		{
			return new[]
			{
				PropertyType.Id, PropertyType.Href, PropertyType.ParentArea,
				PropertyType.AlertType, PropertyType.AlertDetails, PropertyType.AlertStatus, PropertyType.AlertProperties
			};
		}
	}
}
