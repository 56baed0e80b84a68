/*
 * Holds one area's energy savings split across six strategies, each an optional double kept in the
 * base property store under its own PropertyType key. Every saving appears twice. A nullable
 * property is serialized by the DataContract serializer and skipped by XmlSerializer. A plain
 * double twin is written as an XML attribute only when its ...Specified partner finds a stored
 * value. Area uses the same split, with an XML element and a JSON proxy that returns null when the
 * reference has no data. HasData and Clone both walk all seven values.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Belridor.Services.Protocol.ProtocolDataContract.AreaResourceRepresentation;

namespace Belridor.Services.Protocol.ProtocolDataContract.ReportGeneratorResourceRepresentation
{
	[DataContract]
	[XmlType]
	public class AreaSavingsByStrategyValues : PropertyValueObjectBase
	{
		#region Constructors

		public AreaSavingsByStrategyValues()
		{
		}

		public AreaSavingsByStrategyValues(PropertyValueDictionary values)
			: base(values)
		{
		}

		/// <summary>
		/// Sets the area alone; every saving is left null, so none is emitted in XML or JSON until
		/// it is set.
		/// </summary>
		public AreaSavingsByStrategyValues(AreaHyperReference areaHyperReference)
			: this(areaHyperReference, null, null, null, null, null, null)
		{
		}

		public AreaSavingsByStrategyValues(AreaHyperReference areaHyperReference, double? daylighting, double? loadShedding, double? occupancy, double? personalControl, double? schedules, double? tuning)
		{
			this.Area = areaHyperReference;
			this.DaylightingSavings = daylighting;
			this.LoadSheddingSavings = loadShedding;
			this.OccupancySavings = occupancy;
			this.PersonalControlSavings = personalControl;
			this.ScheduleSavings = schedules;
			this.TuningSavings = tuning;
		}

		#endregion

		#region Public properties

		[XmlElement]
		public AreaHyperReference Area
		{
			get { return this.GetValue<AreaHyperReference>(PropertyType.AreaHyperReference); }
			set { this.UpdateValue(PropertyType.AreaHyperReference, value); }
		}

		/// <summary>
		/// A non-null area without data counts as unspecified, so it is omitted from XML and,
		/// through AreaForJsonSerializer, from JSON.
		/// </summary>
		[XmlIgnore]
		public bool AreaSpecified
		{
			get { return this.Area != null && this.Area.HasData; }
		}

		[XmlIgnore]
		[DataMember(Name = "Area", EmitDefaultValue = false)]
		public AreaHyperReference AreaForJsonSerializer
		{
			get { return this.AreaSpecified ? this.Area : null; }
			set { this.Area = value; }
		}

		/// <summary>
		/// Only null is the default for a double?, so a saving of 0.0 is still written to JSON
		/// while a missing one is omitted.
		/// </summary>
		[XmlIgnore]
		[DataMember(EmitDefaultValue = false)]
		public double? DaylightingSavings
		{
			get { return this.GetValue<double?>(PropertyType.DaylightingSavings); }
			set { this.UpdateValue(PropertyType.DaylightingSavings, value); }
		}

		/// <summary>
		/// Calls Value on the stored nullable, which throws InvalidOperationException when nothing
		/// is stored. XmlSerializer reads it only after DaylightingSavingsForXmlSerializerSpecified
		/// returns true. Both properties use the same key, so each sees the other's value.
		/// </summary>
		[XmlAttribute(AttributeName = "DaylightingSavings")]
		public double DaylightingSavingsForXmlSerializer
		{
			get { return this.GetValue<double?>(PropertyType.DaylightingSavings).Value; }
			set { this.UpdateValue(PropertyType.DaylightingSavings, value); }
		}

		/// <summary>
		/// Tests the raw stored value for null, so 0.0 counts as specified and is written as
		/// DaylightingSavings="0".
		/// </summary>
		[XmlIgnore]
		public bool DaylightingSavingsForXmlSerializerSpecified
		{
			get { return this.GetValue(PropertyType.DaylightingSavings) != null; }
		}

		[XmlIgnore]
		[DataMember(EmitDefaultValue = false)]
		public double? LoadSheddingSavings
		{
			get { return this.GetValue<double?>(PropertyType.LoadSheddingSavings); }
			set { this.UpdateValue(PropertyType.LoadSheddingSavings, value); }
		}

		/// <summary>
		/// Same pattern as the daylighting pair: Value is read only when
		/// LoadSheddingSavingsForXmlSerializerSpecified is true, and both properties share one key.
		/// </summary>
		[XmlAttribute(AttributeName = "LoadSheddingSavings")]
		public double LoadSheddingSavingsForXmlSerializer
		{
			get { return this.GetValue<double?>(PropertyType.LoadSheddingSavings).Value; }
			set { this.UpdateValue(PropertyType.LoadSheddingSavings, value); }
		}

		[XmlIgnore]
		public bool LoadSheddingSavingsForXmlSerializerSpecified
		{
			get { return this.GetValue(PropertyType.LoadSheddingSavings) != null; }
		}

		[XmlIgnore]
		[DataMember(EmitDefaultValue = false)]
		public double? OccupancySavings
		{
			get { return this.GetValue<double?>(PropertyType.OccupancySavings); }
			set { this.UpdateValue(PropertyType.OccupancySavings, value); }
		}

		/// <summary>
		/// As above, OccupancySavingsForXmlSerializerSpecified must be true before this getter is
		/// read.
		/// </summary>
		[XmlAttribute(AttributeName = "OccupancySavings")]
		public double OccupancySavingsForXmlSerializer
		{
			get { return this.GetValue<double?>(PropertyType.OccupancySavings).Value; }
			set { this.UpdateValue(PropertyType.OccupancySavings, value); }
		}

		[XmlIgnore]
		public bool OccupancySavingsForXmlSerializerSpecified
		{
			get { return this.GetValue(PropertyType.OccupancySavings) != null; }
		}

		[XmlIgnore]
		[DataMember(EmitDefaultValue = false)]
		public double? PersonalControlSavings
		{
			get { return this.GetValue<double?>(PropertyType.PersonalControlSavings); }
			set { this.UpdateValue(PropertyType.PersonalControlSavings, value); }
		}

		[XmlAttribute(AttributeName = "PersonalControlSavings")]
		public double PersonalControlSavingsForXmlSerializer
		{
			get { return this.GetValue<double?>(PropertyType.PersonalControlSavings).Value; }
			set { this.UpdateValue(PropertyType.PersonalControlSavings, value); }
		}

		[XmlIgnore]
		public bool PersonalControlSavingsForXmlSerializerSpecified
		{
			get { return this.GetValue(PropertyType.PersonalControlSavings) != null; }
		}

		[XmlIgnore]
		[DataMember(EmitDefaultValue = false)]
		public double? ScheduleSavings
		{
			get { return this.GetValue<double?>(PropertyType.ScheduleSavings); }
			set { this.UpdateValue(PropertyType.ScheduleSavings, value); }
		}

		[XmlAttribute(AttributeName = "ScheduleSavings")]
		public double ScheduleSavingsForXmlSerializer
		{
			get { return this.GetValue<double?>(PropertyType.ScheduleSavings).Value; }
			set { this.UpdateValue(PropertyType.ScheduleSavings, value); }
		}

		[XmlIgnore]
		public bool ScheduleSavingsForXmlSerializerSpecified
		{
			get { return this.GetValue(PropertyType.ScheduleSavings) != null; }
		}

		[XmlIgnore]
		[DataMember(EmitDefaultValue = false)]
		public double? TuningSavings
		{
			get { return this.GetValue<double?>(PropertyType.TuningSavings); }
			set { this.UpdateValue(PropertyType.TuningSavings, value); }
		}

		/// <summary>
		/// As with the other strategies, this getter depends on
		/// TuningSavingsForXmlSerializerSpecified being checked first.
		/// </summary>
		[XmlAttribute(AttributeName = "TuningSavings")]
		public double TuningSavingsForXmlSerializer
		{
			get { return this.GetValue<double?>(PropertyType.TuningSavings).Value; }
			set { this.UpdateValue(PropertyType.TuningSavings, value); }
		}

		[XmlIgnore]
		public bool TuningSavingsForXmlSerializerSpecified
		{
			get { return this.GetValue(PropertyType.TuningSavings) != null; }
		}

		#endregion

		#region PropertyValueObjectBase

		/// <summary>
		/// True when the base has data, the area has data, or any saving is stored. An object
		/// holding only OccupancySavings = 0.0 still has data. One with all savings null and no
		/// area does not, unless the base reports data.
		/// </summary>
		public override bool HasData
		{
			get { return base.HasData || this.AreaSpecified || this.DaylightingSavingsForXmlSerializerSpecified || this.LoadSheddingSavingsForXmlSerializerSpecified || this.OccupancySavingsForXmlSerializerSpecified || this.PersonalControlSavingsForXmlSerializerSpecified || this.ScheduleSavingsForXmlSerializerSpecified || this.TuningSavingsForXmlSerializerSpecified; }
		}

		#endregion

		#region ICloneable

		/// <summary>
		/// Rebuilds through the seven-argument constructor. The area is cloned when present, and
		/// the nullable savings are copied as values, so the copy shares no area reference with
		/// this object.
		/// </summary>
		public override object Clone()
		{
			var areaSavingsByStrategyValues = new AreaSavingsByStrategyValues(this.Area != null ? (AreaHyperReference)this.Area.Clone() : null, this.DaylightingSavings, this.LoadSheddingSavings, this.OccupancySavings, this.PersonalControlSavings, this.ScheduleSavings, this.TuningSavings);

			return areaSavingsByStrategyValues;
		}

		#endregion

		#region PropertyValueObjectBase

		/// <summary>
		/// Lists the seven keys directly instead of extending a base list.
		/// </summary>
		protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
		{
			return new[]
						{
						PropertyType.AreaHyperReference,
					  	PropertyType.DaylightingSavings,
						PropertyType.LoadSheddingSavings,
						PropertyType.OccupancySavings,
						PropertyType.PersonalControlSavings,
						PropertyType.ScheduleSavings,
						PropertyType.TuningSavings
					};
		}

		#endregion
	}
}
