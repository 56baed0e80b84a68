/*
 * Holds one alert property type and its string value, the items of an alert's TypeValueProperties
 * list, kept in the inherited property store. The enum goes out as its integration string for both
 * XML and JSON, while the value has a separate JSON member that hides empty strings.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Belridor.Core.Utils;

namespace Belridor.Services.Protocol.ProtocolDataContract.AlertResourceRepresentation
{
	[XmlType(TypeName = "AlertPropertyPair"), DataContract(Name = "AlertPropertyPair")]
	public class AlertPropertyPair : PropertyValueObjectBase
	{
		public AlertPropertyPair()
		{
		}

		public AlertPropertyPair(PropertyValueDictionary values) : base(values)
		{
		}

		public AlertPropertyPair(AlertProperty? alertProperty, string alertPropertyValue)
		{
			AlertProperty = alertProperty;
			AlertPropertyValue = alertPropertyValue;
		}

		[XmlIgnore]
		public AlertProperty? AlertProperty
		{
			get { return GetValue<AlertProperty?>(PropertyType.AlertProperty); }
			set { UpdateValue(PropertyType.AlertProperty, value); }
		}

		/// <summary>
		/// A null or empty string clears AlertProperty instead of being parsed, and an unset enum
		/// reads as null, so the element is omitted.
		/// </summary>
		[XmlElement(ElementName = "AlertProperty"), DataMember(Name = "AlertProperty", EmitDefaultValue = false)]
        public string AlertPropertyForSerialization {
            get { return AlertProperty.HasValue ? AlertProperty.Value.ToIntegrationString() : null; }
            set { AlertProperty = string.IsNullOrEmpty(value) ? null : (AlertProperty?)value.ParseIntegrationString<AlertProperty>(); }
        }


		[XmlElement]
		public string AlertPropertyValue
		{
			get { return GetValue<string>(PropertyType.AlertPropertyValue); }
			set { UpdateValue(PropertyType.AlertPropertyValue, value); }
		}

		[XmlIgnore, DataMember(Name = "AlertPropertyValue", EmitDefaultValue = false)]
		public string AlertPropertyValueForJsonSerializer
		{
			get { return AlertPropertyValueSpecified ? AlertPropertyValue : null; }
			set { AlertPropertyValue = value; }
		}

		[XmlIgnore]
		public bool AlertPropertyValueSpecified
		{
			get { return !string.IsNullOrEmpty(AlertPropertyValue); }
		}

		/// <summary>
		/// A pair with an unset property and an empty-string value reports no data.
		/// </summary>
		public override bool HasData
		{
            get { return (base.HasData || AlertProperty.HasValue || AlertPropertyValueSpecified); }
		}

		/// <summary>
		/// The value is copied only when it is non-empty, so a pair whose value is an empty string
		/// clones to one whose value is null.
		/// </summary>
		public override object Clone()
		{
			return new AlertPropertyPair(AlertProperty, AlertPropertyValueSpecified ? (string)AlertPropertyValue.Clone() : null);
		}

		protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
		{
			return new[]
			{
				PropertyType.AlertProperty, PropertyType.AlertPropertyValue
			};
		}
	}
}
