/*
 * Holds one historical reading: a year-to-minute timestamp split into five parts, a numeric value
 * and an optional statistical weight. Each part is reachable three ways that share one key in the
 * base class's store. A nullable property serves data-contract output, a plain XML attribute
 * wrapper serves XmlSerializer, and a Specified flag decides whether XmlSerializer writes that
 * attribute. The shorter constructors forward to the longer ones with a null weight, so every
 * construction path ends in the DateTime or the seven-part overload. HasData, Clone and
 * GetAllowablePropertyTypes work over the same seven keys.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.ReportGeneratorResourceRepresentation
{
    [XmlType]
    [DataContract]
    public class HistoricalValue : PropertyValueObjectBase
    {
        public HistoricalValue()
        {
        }

        public HistoricalValue(PropertyValueDictionary values)
            : base(values)
        {
        }

        /// <summary>
        /// Forwards with a null weight, so StatisticalWeight stays unset.
        /// </summary>
        public HistoricalValue(DateTime? dateTime, double? value)
            : this(dateTime, value, null)
        {
        }

        public HistoricalValue(int? year, int? month, int? day, int? hour, int? minute, double? value)
            : this(year, month, day, hour, minute, value, null)
        {
        }

        /// <summary>
        /// Keeps the timestamp only to the minute: 08:05:59 becomes Hour 8 and Minute 5. Without a
        /// dateTime no time part is stored, but the value and weight still are.
        /// </summary>
        public HistoricalValue(DateTime? dateTime, double? value, double? statisticalWeight)
        {
            if (dateTime.HasValue)
            {
                Year = dateTime.Value.Year;
                Month = dateTime.Value.Month;
                Day = dateTime.Value.Day;
                Hour = dateTime.Value.Hour;
                Minute = dateTime.Value.Minute;
            }

            Value = value;
            StatisticalWeight = statisticalWeight;
        }

        /// <summary>
        /// Assigns every part through its setter as given; Clone relies on this overload.
        /// </summary>
        public HistoricalValue(int? year, int? month, int? day, int? hour, int? minute, double? value, double? statisticalWeight)
        {
            Year = year;
            Month = month;
            Day = day;
            Hour = hour;
            Minute = minute;
            Value = value;
            StatisticalWeight = statisticalWeight;
        }

        [XmlIgnore]
        [DataMember(EmitDefaultValue = false)]
        public int? Year
        {
            get { return GetValue<int?>(PropertyType.Year); }
            set { UpdateValue(PropertyType.Year, value); }
        }

        [XmlAttribute(AttributeName = "Year")]
        public int YearForXmlSerializer
        {
            // Throws InvalidOperationException through .Value when Year is unset. XmlSerializer
            // avoids this by reading YearForXmlSerializerSpecified first, and callers outside
            // XmlSerializer need the same check.
            get { return GetValue<int?>(PropertyType.Year).Value; }
            set { UpdateValue(PropertyType.Year, value); }
        }

        [XmlIgnore]
        public bool YearForXmlSerializerSpecified
        {
            // Uses the untyped GetValue, so any stored value, zero included, counts as present.
            get { return GetValue(PropertyType.Year) != null; }
        }

        [XmlIgnore]
        [DataMember(EmitDefaultValue = false)]
        public int? Month
        {
            get { return GetValue<int?>(PropertyType.Month); }
            set { UpdateValue(PropertyType.Month, value); }
        }

        [XmlAttribute(AttributeName = "Month")]
        public int MonthForXmlSerializer
        {
            get { return GetValue<int?>(PropertyType.Month).Value; }
            set { UpdateValue(PropertyType.Month, value); }
        }

        [XmlIgnore]
        public bool MonthForXmlSerializerSpecified
        {
            get { return GetValue(PropertyType.Month) != null; }
        }

        [XmlIgnore]
        [DataMember(EmitDefaultValue = false)]
        public int? Day
        {
            get { return GetValue<int?>(PropertyType.Day); }
            set { UpdateValue(PropertyType.Day, value); }
        }

        [XmlAttribute(AttributeName = "Day")]
        public int DayForXmlSerializer
        {
            get { return GetValue<int?>(PropertyType.Day).Value; }
            set { UpdateValue(PropertyType.Day, value); }
        }

        [XmlIgnore]
        public bool DayForXmlSerializerSpecified
        {
            get { return GetValue(PropertyType.Day) != null; }
        }

        [XmlIgnore]
        [DataMember(EmitDefaultValue = false)]
        public int? Hour
        {
            get { return GetValue<int?>(PropertyType.Hour); }
            set { UpdateValue(PropertyType.Hour, value); }
        }

        [XmlAttribute(AttributeName = "Hour")]
        public int HourForXmlSerializer
        {
            get { return GetValue<int?>(PropertyType.Hour).Value; }
            set { UpdateValue(PropertyType.Hour, value); }
        }

        [XmlIgnore]
        public bool HourForXmlSerializerSpecified
        {
            get { return GetValue(PropertyType.Hour) != null; }
        }

        [XmlIgnore]
        [DataMember(EmitDefaultValue = false)]
        public int? Minute
        {
            get { return GetValue<int?>(PropertyType.Minute); }
            set { UpdateValue(PropertyType.Minute, value); }
        }

        [XmlAttribute(AttributeName = "Minute")]
        public int MinuteForXmlSerializer
        {
            get { return GetValue<int?>(PropertyType.Minute).Value; }
            set { UpdateValue(PropertyType.Minute, value); }
        }

        [XmlIgnore]
        public bool MinuteForXmlSerializerSpecified
        {
            get { return GetValue(PropertyType.Minute) != null; }
        }

        [XmlIgnore]
        [DataMember(EmitDefaultValue = false)]
        public double? Value
        {
            get { return GetValue<double?>(PropertyType.Value); }
            set { UpdateValue(PropertyType.Value, value); }
        }

        /// <summary>
        /// The double wrappers throw on an unset value just as the int ones do, and share the Value
        /// key with the nullable property above.
        /// </summary>
        [XmlAttribute(AttributeName = "Value")]
        public double ValueForXmlSerializer
        {
            get { return GetValue<double?>(PropertyType.Value).Value; }
            set { UpdateValue(PropertyType.Value, value); }
        }

        [XmlIgnore]
        public bool ValueForXmlSerializerSpecified
        {
            get { return GetValue(PropertyType.Value) != null; }
        }

        [XmlIgnore]
        [DataMember(EmitDefaultValue = false)]
        public double? StatisticalWeight
        {
            get { return GetValue<double?>(PropertyType.StatisticalWeight); }
            set { UpdateValue(PropertyType.StatisticalWeight, value); }
        }

        /// <summary>
        /// The two shorter constructors leave StatisticalWeight unset, and the flag below then
        /// keeps this attribute out of XML.
        /// </summary>
        [XmlAttribute(AttributeName = "StatisticalWeight")]
        public double StatisticalWeightForXmlSerializer
        {
            get { return GetValue<double?>(PropertyType.StatisticalWeight).Value; }
            set { UpdateValue(PropertyType.StatisticalWeight, value); }
        }

        [XmlIgnore]
        public bool StatisticalWeightForXmlSerializerSpecified
        {
            get { return GetValue(PropertyType.StatisticalWeight) != null; }
        }

        public override bool HasData
        {
            get
            {
                // Base data or any one of the seven keys is enough, so a reading that holds only a
                // weight still counts as having data.
                return
                    base.HasData ||
                    YearForXmlSerializerSpecified ||
                    MonthForXmlSerializerSpecified ||
                    DayForXmlSerializerSpecified ||
                    HourForXmlSerializerSpecified ||
                    MinuteForXmlSerializerSpecified ||
                    ValueForXmlSerializerSpecified ||
                    StatisticalWeightForXmlSerializerSpecified;
            }
        }

        public override object Clone()
        {
            // Copies through the seven-part constructor. All values are nullable value types, so
            // the copy shares nothing and unset parts stay unset.
            return new HistoricalValue(Year, Month, Day, Hour, Minute, Value, StatisticalWeight);
        }

        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            // Keys for the five time parts, the value and the weight.
            return new[]
            {
                PropertyType.Year,
                PropertyType.Month,
                PropertyType.Day,
                PropertyType.Hour,
                PropertyType.Minute,
                PropertyType.Value,
                PropertyType.StatisticalWeight
            };
        }
    }
}
