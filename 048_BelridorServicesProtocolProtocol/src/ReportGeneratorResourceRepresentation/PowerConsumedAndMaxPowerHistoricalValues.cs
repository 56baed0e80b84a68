/*
 * Holds one time-stamped reading of energy used and peak power. The reading is keyed by year,
 * month, day, hour and minute, and every value lives in the base class's property store under a
 * PropertyType key. Each value has three faces: a nullable property that is the data-contract
 * member, a non-nullable twin that XmlSerializer writes as an attribute, and a read-only Specified
 * flag that tells XmlSerializer whether to write it. All three read and write the same store
 * entry, so a value set through one face is seen through the other two. HasData and Clone are
 * built from these same entries.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Belridor.Services.Protocol.ProtocolDataContract.DateTimeRepresentation;

namespace Belridor.Services.Protocol.ProtocolDataContract.ReportGeneratorResourceRepresentation
{
	/// <summary>
	/// This class represents the HistoricalValues element of various PowerConsumedAndMaxPowerCalc Category Reports
	/// </summary>
	[XmlType]
	[DataContract]
	public class PowerConsumedAndMaxPowerHistoricalValues : PropertyValueObjectBase
	{
		/// <summary>
		/// Default Constructor
		/// </summary>
		public PowerConsumedAndMaxPowerHistoricalValues()
		{
		}

		/// <summary>
		/// Constructor is used internally by the serialization framework
		/// </summary>
		/// <param name="values"></param>
		public PowerConsumedAndMaxPowerHistoricalValues(PropertyValueDictionary values)
			: base(values)
		{
		}

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="dateTime">The DateTime from which to set Year, Month, Day, Hour, and Minute</param>
		/// <param name="powerConsumed">Represents the power consumed (Power * Time) for the period this HistoricalValues represents</param>
		/// <param name="maxPower">Represents the max power detected for the period this HistoricalValues represents</param>
		public PowerConsumedAndMaxPowerHistoricalValues(DateTime? dateTime, double? powerConsumed, double? maxPower)
		{
			// A null dateTime leaves all five date fields unset, so their Specified flags stay
			// false and no date attributes are written. The power values below are still assigned.
			if (dateTime.HasValue)
			{
				// Only the time down to the minute is kept. A reading at 14:37:52 stores Hour 14
				// and Minute 37 and drops the seconds, so two readings in the same minute get
				// identical date fields.
				Year = dateTime.Value.Year;
				Month = dateTime.Value.Month;
				Day = dateTime.Value.Day;
				Hour = dateTime.Value.Hour;
				Minute = dateTime.Value.Minute;
			}
			PowerConsumed = powerConsumed;
			MaxPower = maxPower;
		}

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="year">Year value to set on this object</param>
		/// <param name="month">Month value to set on this object</param>
		/// <param name="day">Day value to set on this object</param>
		/// <param name="hour">Hour value to set on this object</param>
		/// <param name="minute">Minute value to set on this object</param>
		/// <param name="powerConsumed">Represents the power consumed (Power * Time) for the period this HistoricalValues represents</param>
		/// <param name="maxPower">Represents the max power detected for the period this HistoricalValues represents</param>
		public PowerConsumedAndMaxPowerHistoricalValues(int? year, int? month, int? day, int? hour, int? minute, double? powerConsumed, double? maxPower)
		{
			// Each argument is stored as given, with no range checks. A null argument makes the
			// matching Specified flag false, so that attribute is left out of XML.
			Year = year;
			Month = month;
			Day = day;
			Hour = hour;
			Minute = minute;
			PowerConsumed = powerConsumed;
			MaxPower = maxPower;
		}

		/// <summary>
		/// Represents the Year for the period this HistoricalValues represents
		/// </summary>
		[XmlIgnore]
		[DataMember(EmitDefaultValue = false)]
		public int? Year
		{
			// XmlIgnore keeps this nullable form out of XML. The data-contract serializer uses it
			// and, with EmitDefaultValue false, omits it while it is null.
			get { return GetValue<int?>(PropertyType.Year); }
			set { UpdateValue(PropertyType.Year, value); }
		}
		/// <summary>
		/// When AttributeName is used in XmlAttributeAttribute, the Name property value is used.
		/// </summary>
		[XmlAttribute("Year")]
		public int YearForXmlSerializer
		{
			// This getter reads .Value, so calling it while Year is unset throws
			// InvalidOperationException. When writing, XmlSerializer calls it only after
			// YearForXmlSerializerSpecified has returned true.
			get { return GetValue<int?>(PropertyType.Year).Value; }
			// This setter writes the same key as Year, which is how XML deserialization fills the
			// nullable property.
			set { UpdateValue(PropertyType.Year, value); }
		}
		/// <summary>
		/// This property needs to be manually set by the code that is using YearForXmlSerializer Property
		/// </summary>
		[XmlIgnore]
		public bool YearForXmlSerializerSpecified
		{
			get
			{
				// The flag is worked out from the store and has no setter, so nothing has to keep
				// it in step. When it is false, XmlSerializer leaves the Year attribute out.
				return GetValue(PropertyType.Year) != null;
			}
		}

		/// <summary>
		/// Represents the Month for the period this HistoricalValues represents
		/// </summary>
		[XmlIgnore]
		[DataMember(EmitDefaultValue = false)]
		public int? Month
		{
			get { return GetValue<int?>(PropertyType.Month); }
			set { UpdateValue(PropertyType.Month, value); }
		}
		/// <summary>
		/// When AttributeName is used in XmlAttributeAttribute, the Name property value is used.
		/// </summary>
		[XmlAttribute("Month")]
		public int MonthForXmlSerializer
		{
			// Same rule as YearForXmlSerializer: it throws if Month is unset, so it depends on
			// MonthForXmlSerializerSpecified being checked first.
			get { return GetValue<int?>(PropertyType.Month).Value; }
			set { UpdateValue(PropertyType.Month, value); }
		}
		/// <summary>
		/// This property needs to be manually set by the code that is using MonthForXmlSerializer Property
		/// </summary>
		[XmlIgnore]
		public bool MonthForXmlSerializerSpecified
		{
			get
			{
				return GetValue(PropertyType.Month) != null;
			}
		}

		/// <summary>
		/// Represents the Day for the period this HistoricalValues represents
		/// </summary>
		[XmlIgnore]
		[DataMember(EmitDefaultValue = false)]
		public int? Day
		{
			get { return GetValue<int?>(PropertyType.Day); }
			set { UpdateValue(PropertyType.Day, value); }
		}
		/// <summary>
		/// When AttributeName is used in XmlAttributeAttribute, the Name property value is used.
		/// </summary>
		[XmlAttribute("Day")]
		public int DayForXmlSerializer
		{
			// Throws if Day is unset; during XML writing it is guarded by
			// DayForXmlSerializerSpecified.
			get { return GetValue<int?>(PropertyType.Day).Value; }
			set { UpdateValue(PropertyType.Day, value); }
		}
		/// <summary>
		/// This property needs to be manually set by the code that is using DayForXmlSerializer Property
		/// </summary>
		[XmlIgnore]
		public bool DayForXmlSerializerSpecified
		{
			get
			{
				return GetValue(PropertyType.Day) != null;
			}
		}

		/// <summary>
		/// Represents the Hour for the period this HistoricalValues represents
		/// </summary>
		[XmlIgnore]
		[DataMember(EmitDefaultValue = false)]
		public int? Hour
		{
			get { return GetValue<int?>(PropertyType.Hour); }
			set { UpdateValue(PropertyType.Hour, value); }
		}
		/// <summary>
		/// When AttributeName is used in XmlAttributeAttribute, the Name property value is used.
		/// </summary>
		[XmlAttribute("Hour")]
		public int HourForXmlSerializer
		{
			// Throws if Hour is unset; during XML writing it is guarded by
			// HourForXmlSerializerSpecified.
			get { return GetValue<int?>(PropertyType.Hour).Value; }
			set { UpdateValue(PropertyType.Hour, value); }
		}
		/// <summary>
		/// This property needs to be manually set by the code that is using HourForXmlSerializer Property
		/// </summary>
		[XmlIgnore]
		public bool HourForXmlSerializerSpecified
		{
			get
			{
				return GetValue(PropertyType.Hour) != null;
			}
		}

		/// <summary>
		/// Represents the Minute for the period this HistoricalValues represents
		/// </summary>
		[XmlIgnore]
		[DataMember(EmitDefaultValue = false)]
		public int? Minute
		{
			get { return GetValue<int?>(PropertyType.Minute); }
			set { UpdateValue(PropertyType.Minute, value); }
		}
		/// <summary>
		/// When AttributeName is used in XmlAttributeAttribute, the Name property value is used.
		/// </summary>
		[XmlAttribute("Minute")]
		public int MinuteForXmlSerializer
		{
			// Throws if Minute is unset; during XML writing it is guarded by
			// MinuteForXmlSerializerSpecified.
			get { return GetValue<int?>(PropertyType.Minute).Value; }
			set { UpdateValue(PropertyType.Minute, value); }
		}
		/// <summary>
		/// This property needs to be manually set by the code that is using MinuteForXmlSerializer Property
		/// </summary>
		[XmlIgnore]
		public bool MinuteForXmlSerializerSpecified
		{
			get
			{
				return GetValue(PropertyType.Minute) != null;
			}
		}

		/// <summary>
		/// Represents the power consumed (Power * Time) for the period this HistoricalValues represents
		/// </summary>
		[XmlIgnore]
		[DataMember(EmitDefaultValue = false)]
		public double? PowerConsumed
		{
			// Stored as a double? under PropertyType.PowerConsumed. The constructors pass it
			// through unchanged.
			get { return GetValue<double?>(PropertyType.PowerConsumed); }
			set { UpdateValue(PropertyType.PowerConsumed, value); }
		}
		/// <summary>
		/// When AttributeName is used in XmlAttributeAttribute, the Name property value is used.
		/// </summary>
		[XmlAttribute("PowerConsumed")]
		public double PowerConsumedForXmlSerializer
		{
			// Throws if PowerConsumed is unset. XmlSerializer writes the attribute only when
			// PowerConsumedForXmlSerializerSpecified is true.
			get { return GetValue<double?>(PropertyType.PowerConsumed).Value; }
			set { UpdateValue(PropertyType.PowerConsumed, value); }
		}
		/// <summary>
		/// This property needs to be manually set by the code that is using PowerConsumedForXmlSerializer Property
		/// </summary>
		[XmlIgnore]
		public bool PowerConsumedForXmlSerializerSpecified
		{
			get
			{
				return GetValue(PropertyType.PowerConsumed) != null;
			}
		}

		/// <summary>
		/// Represents the max power detected for the period this HistoricalValues represents
		/// </summary>
		[XmlIgnore]
		[DataMember(EmitDefaultValue = false)]
		public double? MaxPower
		{
			get { return GetValue<double?>(PropertyType.MaxPower); }
			set { UpdateValue(PropertyType.MaxPower, value); }
		}
		/// <summary>
		/// When AttributeName is used in XmlAttributeAttribute, the Name property value is used.
		/// </summary>
		[XmlAttribute("MaxPower")]
		public double MaxPowerForXmlSerializer
		{
			// Throws if MaxPower is unset. It is guarded during XML writing by
			// MaxPowerForXmlSerializerSpecified.
			get { return GetValue<double?>(PropertyType.MaxPower).Value; }
			set { UpdateValue(PropertyType.MaxPower, value); }
		}
		/// <summary>
		/// This property needs to be manually set by the code that is using MaxPowerForXmlSerializer Property
		/// </summary>
		[XmlIgnore]
		public bool MaxPowerForXmlSerializerSpecified
		{
			get
			{
				return GetValue(PropertyType.MaxPower) != null;
			}
		}

		/// <summary>
		/// Indicates whether this object has data
		/// </summary>
		public override bool HasData
		{
			get
			{
				// True when the base reports data or any one of the seven values is set. A value
				// of zero counts as data, because every check tests for null rather than for zero.
				return base.HasData || YearForXmlSerializerSpecified || MonthForXmlSerializerSpecified || DayForXmlSerializerSpecified || HourForXmlSerializerSpecified ||
					   MinuteForXmlSerializerSpecified || PowerConsumedForXmlSerializerSpecified || MaxPowerForXmlSerializerSpecified;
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
			// All seven values are nullable value types, so passing them to the seven-argument
			// constructor gives a copy that shares nothing with this instance.
			return new PowerConsumedAndMaxPowerHistoricalValues(Year, Month, Day, Hour, Minute, PowerConsumed, MaxPower);
		}

		/// <summary>
		/// Gets the allowable property types that this object supports via the GetValue/UpdateValue methods
		/// </summary>
		/// <returns>An enumerable of PropertyType</returns>
		protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
		{
			// Lists exactly the seven keys that the properties above read and write.
			return new[]
			{
				PropertyType.Year,
				PropertyType.Month,
				PropertyType.Day,
				PropertyType.Hour,
				PropertyType.Minute,
				PropertyType.PowerConsumed,
				PropertyType.MaxPower
			};
		}
	}
}
