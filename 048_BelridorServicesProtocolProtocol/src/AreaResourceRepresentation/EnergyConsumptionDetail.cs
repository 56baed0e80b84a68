/*
 * Holds one energy reading: a value stamped with year, month, day, hour and minute, each kept
 * separately and each optional. All six live in the base property dictionary. For JSON the
 * nullable properties are data members that leave out nulls. For XML each one has a non-nullable
 * twin written as an attribute, paired with a Specified flag so XmlSerializer skips attributes
 * whose value is missing. A twin getter takes .Value on the nullable and throws when the part is
 * missing, so the serializer must check the flag before reading it.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.AreaResourceRepresentation
{
    [XmlType]
    [DataContract]
    public class EnergyConsumptionDetail : PropertyValueObjectBase
    {
        public EnergyConsumptionDetail()
        {
        }

        public EnergyConsumptionDetail(PropertyValueDictionary values)
            : base(values)
        {
        }

        public EnergyConsumptionDetail(DateTime? dateTime, double? value)
        {
            // A null dateTime leaves all five time parts unset, so only Value can end up stored.
            // Seconds and smaller units are dropped: a reading at 14:37:52 keeps Hour 14 and
            // Minute 37 and loses the 52 seconds.
            if (dateTime != null)
            {
                Year = dateTime.Value.Year;
                Month = dateTime.Value.Month;
                Day = dateTime.Value.Day;
                Hour = dateTime.Value.Hour;
                Minute = dateTime.Value.Minute;
            }
            // Value is set whether or not dateTime was given, so a reading with no timestamp is
            // allowed.
            Value = value;
        }

        public EnergyConsumptionDetail(int? year, int? month, int? day, int? hour, int? minute, double? value)
        {
            // Each part is stored exactly as passed, with null meaning that part is absent. No
            // part is derived from another.
            Year = year;
            Month = month;
            Day = day;
            Hour = hour;
            Minute = minute;
            Value = value;
        }

        [DataMember(EmitDefaultValue = false)]
        [XmlIgnore]
        public int? Year
        {
            get { return GetValue<int?>(PropertyType.Year); }
            set { UpdateValue(PropertyType.Year, value); }
        }

        [XmlAttribute(AttributeName = "Year")]
        public int YearForXmlSerializer
        {
            // Read only when YearForXmlSerializerSpecified is true, because .Value on a missing
            // year throws InvalidOperationException.
            get { return GetValue<int?>(PropertyType.Year).Value; }
            // Deserialization writes to the same dictionary key as Year, so the nullable property
            // sees the parsed value.
            set { UpdateValue(PropertyType.Year, value); }
        }

        [XmlIgnore]
        public bool YearForXmlSerializerSpecified
        {
            // Checks the raw dictionary entry for presence rather than converting it through the
            // typed getter.
            get { return GetValue(PropertyType.Year) != null; }
        }

        [DataMember(EmitDefaultValue = false)]
        [XmlIgnore]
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

        [DataMember(EmitDefaultValue = false)]
        [XmlIgnore]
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

        [DataMember(EmitDefaultValue = false)]
        [XmlIgnore]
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

        [DataMember(EmitDefaultValue = false)]
        [XmlIgnore]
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

        [DataMember(EmitDefaultValue = false)]
        [XmlIgnore]
        public double? Value
        {
            get { return GetValue<double?>(PropertyType.Value); }
            set { UpdateValue(PropertyType.Value, value); }
        }

        [XmlAttribute(AttributeName = "Value")]
        public double ValueForXmlSerializer
        {
            // Carries the same precondition as the other twins: valid only while
            // ValueForXmlSerializerSpecified holds.
            get { return GetValue<double?>(PropertyType.Value).Value; }
            set { UpdateValue(PropertyType.Value, value); }
        }

        [XmlIgnore]
        public bool ValueForXmlSerializerSpecified
        {
            get { return GetValue(PropertyType.Value) != null; }
        }

        public override bool HasData
        {
            // Any single part is enough, so a detail with only Minute set still counts as having
            // data.
            get { return base.HasData || YearForXmlSerializerSpecified || MonthForXmlSerializerSpecified || DayForXmlSerializerSpecified || HourForXmlSerializerSpecified || MinuteForXmlSerializerSpecified || ValueForXmlSerializerSpecified; }
        }

        public override object Clone()
        {
            // Every part is a nullable value type, so the clone gets independent copies and
            // missing parts stay missing.
            return new EnergyConsumptionDetail(Year, Month, Day, Hour, Minute, Value);
        }

        protected override
            IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new[]
                {
                    PropertyType.Year, PropertyType.Month, PropertyType.Day, PropertyType.Hour, PropertyType.Minute,
                    PropertyType.Value
                };
        }
    }
}
