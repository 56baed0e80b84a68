/*
 * Holds the history for one sensor: a SensorHyperReference naming the sensor and a list of
 * HistoricalValue readings, both kept in the base class's property store. XML uses the Sensor and
 * SensorValues properties directly, each gated by its Specified flag. The data-contract serializer
 * uses wrapper properties that return null when there is nothing worth writing. Clone deep-copies
 * the reference and every reading.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Belridor.Services.Protocol.ProtocolDataContract.SensorResourceRepresentation;

namespace Belridor.Services.Protocol.ProtocolDataContract.ReportGeneratorResourceRepresentation
{
	/// <summary>
	/// This class represents all of the HistoricalValues properties for the HistoricalValues 
	/// element of Lighting Load Energy Consumption Reports' HistoricalValuesSet element
	/// </summary>
	[XmlType]
	[DataContract]
	public class SensorHistoricalValues : PropertyValueObjectBase
	{
		/// <summary>
		/// Default Constructor
		/// </summary>
		public SensorHistoricalValues()
		{
		}

		/// <summary>
		/// Constructor is used internally by the serialization framework
		/// </summary>
		/// <param name="values"></param>
		public SensorHistoricalValues(PropertyValueDictionary values)
			: base(values)
		{
			// Runs after the base constructor; an empty list is created only when no readings were supplied.
			if (SensorValues == null)
				CreateCollections();
		}

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="id">Id value to update the Sensor with</param>
		/// <param name="name">Name value to update the Sensor with</param>
		/// <param name="href">Href value to update the Sensor with</param>
		/// <param name="sortOrder">SortOrder value to update the Sensor with</param>
		/// <param name="sensorType">SensorType to update the Sensor with</param>
		public SensorHistoricalValues(int? id, string name, string href, int? sortOrder, SensorType? sensorType)
			: this(new SensorHyperReference(id, name, href, sortOrder, sensorType))
		{
		}

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="sensorHyperReference">The Sensor to update this SensorHistoricalValues</param>
		public SensorHistoricalValues(SensorHyperReference sensorHyperReference)
		{
			// The five-argument overload builds a SensorHyperReference from its arguments and
			// arrives here.
			Sensor = sensorHyperReference;
		}

		/// <summary>
		/// Represents a SensorHyperReference
		/// </summary>
		[XmlElement]
		public SensorHyperReference Sensor
		{
			get { return GetValue<SensorHyperReference>(PropertyType.SensorHyperReference); }
			set { UpdateValue(PropertyType.SensorHyperReference, value); }
		}
		/// <summary>
		/// This property needs to be manually updated when using SensorForJsonSerializer
		/// </summary>
		[XmlIgnore]
		public bool SensorSpecified
		{
			// A reference that exists but reports no data counts as unspecified. It is left out of
			// XML and, through SensorForJsonSerializer, out of the data contract.
			get { return Sensor != null && Sensor.HasData; }
		}
		/// <summary>
		/// When DataMemberAttribute is used in XmlElementAttribute, the Name property value is ignored. For backwards-compatibility
		/// the GstValueName can be used
		/// </summary>
		[XmlIgnore]
		[DataMember(Name = "Sensor", EmitDefaultValue = false)]
		public SensorHyperReference SensorForJsonSerializer
		{
			// Null whenever SensorSpecified is false, which lets EmitDefaultValue false drop it.
			// The setter stores any value, null included.
			get { return SensorSpecified ? Sensor : null; }
			set { Sensor = value; }
		}

		/// <summary>
		/// Represents a collection of SensorValues
		/// </summary>
		[XmlArray]
		[XmlArrayItem(ElementName = "SensorValue")]
		public List<HistoricalValue> SensorValues
		{
			// Readings are written to XML as SensorValue elements inside a SensorValues array.
			get { return GetValue<List<HistoricalValue>>(PropertyType.SensorValues); }
			set { UpdateValue(PropertyType.SensorValues, value); }
		}
		/// <summary>
		/// This property needs to be manually updated when using SensorValuesForJsonSerialization
		/// </summary>
		[XmlIgnore]
		public bool SensorValuesSpecified
		{
			// True only for a non-null list with at least one reading, so an empty list is omitted
			// in both formats.
			get { return SensorValues != null && SensorValues.Count > 0; }
		}
		/// <summary>
		/// When DataMemberAttribute is used in XmlElementAttribute, the Name property value is ignored. For backwards-compatibility
		/// the GstValueName can be used
		/// </summary>
		[XmlIgnore]
		[DataMember(Name = "SensorValues", EmitDefaultValue = false)]
		public List<HistoricalValue> SensorValuesForJsonSerialization
		{
			// Returns null for an empty list so the data contract leaves it out.
			get { return SensorValuesSpecified ? SensorValues : null; }
			set { SensorValues = value; }
		}

		/// <summary>
		/// Indicates whether this object has data
		/// </summary>
		public override bool HasData
		{
			get
			{
				// An empty reading list or a reference without data does not count.
				return base.HasData || SensorSpecified || SensorValuesSpecified;
			}
		}

		/// <summary>
		/// Creates a deep copy of this instance.
		/// </summary>
		/// <returns>
		/// A deep copy of the instance from which it was cloned
		/// </returns>
		public override object Clone()
		{
			// The reference is cloned only when present; a null reference stays null in the copy.
			SensorHistoricalValues sensorHistoricalValuesCopy = new SensorHistoricalValues(Sensor == null ? null : (SensorHyperReference)Sensor.Clone());
			// A non-null reading list is copied even when it is empty. Each HistoricalValue is
			// cloned through its own Clone, so no reading object is shared.
			if (SensorValues != null)
			{
				sensorHistoricalValuesCopy.SensorValues = new List<HistoricalValue>();
				SensorValues.ForEach(historicalValue => sensorHistoricalValuesCopy.SensorValues.Add((HistoricalValue)historicalValue.Clone()));
			}
			return sensorHistoricalValuesCopy;
		}

		/// <summary>
		/// Gets the allowable property types that this object supports via the GetValue/UpdateValue methods
		/// </summary>
		/// <returns>An enumerable of PropertyType</returns>
		protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
		{
			// Only these two keys back the properties of this class.
			return new[]
			{
				PropertyType.SensorHyperReference,
				PropertyType.SensorValues
			};
		}

		/// <summary>
		/// Override of the base Initialize method to allow for initialization of collections.
		/// </summary>
		protected override void Initialize()
		{
			// Base initialization runs before the reading list is replaced.
			base.Initialize();
			CreateCollections();
		}

		private void CreateCollections()
		{
			// Overwrites SensorValues, so any readings already present are dropped.
			SensorValues = new List<HistoricalValue>();
		}
	}
}
