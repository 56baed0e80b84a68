/*
 * Holds one time-stamped reading of energy consumed together with the maximum energy, with the
 * time split into separate year, month, day, hour and minute values. Each of the seven values has
 * a nullable property that the data-contract serializer writes, and omits when null. Each also has
 * a non-nullable XML attribute wrapper and a Specified flag that tells XmlSerializer whether to
 * write that attribute. All three views read and write the same key in the base class's store, so
 * setting any one changes the others. HasData, Clone and GetAllowablePropertyTypes cover the same
 * seven keys.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.ReportGeneratorResourceRepresentation
{
    [XmlType]
    [DataContract]
    public class EnergyConsumedAndMaxEnergyHistoricalValues : PropertyValueObjectBase
    {
        public EnergyConsumedAndMaxEnergyHistoricalValues()
        {
        }

        public EnergyConsumedAndMaxEnergyHistoricalValues(PropertyValueDictionary values)
            : base(values)
        {
        }

        /// <summary>
        /// Splits the timestamp into its parts and drops seconds and anything smaller, so 14:37:52
        /// is stored as Hour 14 and Minute 37. A null dateTime leaves all five time parts unset,
        /// while both energy values are still stored.
        /// </summary>
        public EnergyConsumedAndMaxEnergyHistoricalValues(DateTime? dateTime, double? energyConsumed, double? maxEnergy)
        {
            if (dateTime.HasValue)
            {
                Year = dateTime.Value.Year;
                Month = dateTime.Value.Month;
                Day = dateTime.Value.Day;
                Hour = dateTime.Value.Hour;
                Minute = dateTime.Value.Minute;
            }

            EnergyConsumed = energyConsumed;
            MaxEnergy = maxEnergy;
        }

        /// <summary>
        /// Stores each part exactly as given, so any part passed as null stays unset; Clone uses
        /// this overload.
        /// </summary>
        public EnergyConsumedAndMaxEnergyHistoricalValues(int? year, int? month, int? day, int? hour, int? minute, double? energyConsumed, double? maxEnergy)
        {
            Year = year;
            Month = month;
            Day = day;
            Hour = hour;
            Minute = minute;
            EnergyConsumed = energyConsumed;
            MaxEnergy = maxEnergy;
        }

        [XmlIgnore]
        [DataMember(EmitDefaultValue = false)]
        public int? Year
        {
            get { return GetValue<int?>(PropertyType.Year); }
            set { UpdateValue(PropertyType.Year, value); }
        }

        /// <summary>
        /// XML attributes cannot hold a nullable int, hence this plain int view. Its getter calls
        /// .Value and throws InvalidOperationException when Year is unset, so XmlSerializer checks
        /// YearForXmlSerializerSpecified first and skips the attribute when it is false.
        /// </summary>
        [XmlAttribute(AttributeName = "Year")]
        public int YearForXmlSerializer
        {
            get { return GetValue<int?>(PropertyType.Year).Value; }
            // Stores under the same Year key, so a value read from XML shows up in Year as well.
            set { UpdateValue(PropertyType.Year, value); }
        }

        [XmlIgnore]
        public bool YearForXmlSerializerSpecified
        {
            // True once Year holds any value, zero included, because only null counts as absent.
            get { return GetValue(PropertyType.Year) != null; }
        }

        [XmlIgnore]
        [DataMember(EmitDefaultValue = false)]
        public int? Month
        {
            get { return GetValue<int?>(PropertyType.Month); }
            set { UpdateValue(PropertyType.Month, value); }
        }

        /// <summary>
        /// Month, Day, Hour and Minute below repeat the same three views over one key as Year.
        /// </summary>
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
        public double? EnergyConsumed
        {
            get { return GetValue<double?>(PropertyType.EnergyConsumed); }
            set { UpdateValue(PropertyType.EnergyConsumed, value); }
        }

        /// <summary>
        /// Works like the int wrappers but with double, so reading it while EnergyConsumed is null
        /// throws as well.
        /// </summary>
        [XmlAttribute(AttributeName = "EnergyConsumed")]
        public double EnergyConsumedForXmlSerializer
        {
            get { return GetValue<double?>(PropertyType.EnergyConsumed).Value; }
            set { UpdateValue(PropertyType.EnergyConsumed, value); }
        }

        [XmlIgnore]
        public bool EnergyConsumedForXmlSerializerSpecified
        {
            get { return GetValue(PropertyType.EnergyConsumed) != null; }
        }

        [XmlIgnore]
        [DataMember(EmitDefaultValue = false)]
        public double? MaxEnergy
        {
            get { return GetValue<double?>(PropertyType.MaxEnergy); }
            set { UpdateValue(PropertyType.MaxEnergy, value); }
        }

        [XmlAttribute(AttributeName = "MaxEnergy")]
        public double MaxEnergyForXmlSerializer
        {
            get { return GetValue<double?>(PropertyType.MaxEnergy).Value; }
            set { UpdateValue(PropertyType.MaxEnergy, value); }
        }

        [XmlIgnore]
        public bool MaxEnergyForXmlSerializerSpecified
        {
            get { return GetValue(PropertyType.MaxEnergy) != null; }
        }

        public override bool HasData
        {
            get
            {
                // True when the base or any one of the seven values is set; a record holding only
                // a minute still counts as having data.
                return
                    base.HasData ||
                    YearForXmlSerializerSpecified ||
                    MonthForXmlSerializerSpecified ||
                    DayForXmlSerializerSpecified ||
                    HourForXmlSerializerSpecified ||
                    MinuteForXmlSerializerSpecified ||
                    EnergyConsumedForXmlSerializerSpecified ||
                    MaxEnergyForXmlSerializerSpecified;
            }
        }

        public override object Clone()
        {
            // All seven values are nullable value types, so passing them to the seven-argument
            // constructor gives an independent copy with the same parts set and unset.
            return new EnergyConsumedAndMaxEnergyHistoricalValues(Year, Month, Day, Hour, Minute, EnergyConsumed, MaxEnergy);
        }

        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            // The seven keys that the accessors above use.
            return new[]
            {
                PropertyType.Year,
                PropertyType.Month,
                PropertyType.Day,
                PropertyType.Hour,
                PropertyType.Minute,
                PropertyType.EnergyConsumed,
                PropertyType.MaxEnergy
            };
        }
    }
}
