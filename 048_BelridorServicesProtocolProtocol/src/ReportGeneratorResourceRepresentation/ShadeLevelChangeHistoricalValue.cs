/*
 * One recorded shade-level change: when it happened, split into year, month, day, hour and minute,
 * the level reached, and two integer ids describing the reason. Every value is a nullable entry in
 * the inherited property-value storage and is exposed in two forms. A nullable property is written
 * to JSON by DataContract serialization, which omits nulls. A non-nullable twin is written as an
 * XML attribute, because XmlSerializer cannot emit a nullable type as an attribute. Each twin has
 * a Specified flag that tells XmlSerializer whether to write it, and the same flags drive HasData.
 */
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.ReportGeneratorResourceRepresentation
{
    [XmlType]
    [DataContract]
    public class ShadeLevelChangeHistoricalValue : PropertyValueObjectBase
    {
        public ShadeLevelChangeHistoricalValue() 
        { 
        }

        public ShadeLevelChangeHistoricalValue(PropertyValueDictionary values)
            : base(values)
        {
        }

        /// <summary>
        /// Only the fields down to the minute are kept: a time of 14:07:59 gives Hour 14 and Minute
        /// 7, and the seconds, fractions and DateTimeKind are dropped. A null dateTime leaves all
        /// five time fields unset, while the level and reason ids are still stored.
        /// </summary>
        public ShadeLevelChangeHistoricalValue(DateTime? dateTime, double? shadeLevel, int? reasonForChangeVisualId, int? reasonForChangeStringId)
        {
            if (dateTime.HasValue)
            {
                this.Year = dateTime.Value.Year;
                this.Month = dateTime.Value.Month;
                this.Day = dateTime.Value.Day;
                this.Hour = dateTime.Value.Hour;
                this.Minute = dateTime.Value.Minute;
            }
            this.ShadeLevel = shadeLevel;
            this.ReasonForChangeStringId = reasonForChangeStringId;
            this.ReasonForChangeVisualId = reasonForChangeVisualId;
        }

        /// <summary>
        /// The parameters put the visual id before the string id, and both are int?, so passing
        /// them swapped compiles and silently exchanges them; Clone passes them in this same order.
        /// </summary>
        public ShadeLevelChangeHistoricalValue(int? year, int? month, int? day, int? hour, int? minute, double? shadeLevel, int? reasonForChangeVisualId, int? reasonForChangeStringId)
        {
            this.Year = year;
            this.Month = month;
            this.Day = day;
            this.Hour = hour;
            this.Minute = minute;
            this.ShadeLevel = shadeLevel;
            this.ReasonForChangeStringId = reasonForChangeStringId;
            this.ReasonForChangeVisualId = reasonForChangeVisualId;
        }

        /// <summary>
        /// Nullable form for JSON; because EmitDefaultValue is false, an unset year is omitted
        /// instead of being written as null.
        /// </summary>
        [XmlIgnore]
        [DataMember(EmitDefaultValue = false)]
        public int? Year
        {
            get
            {
                return this.GetValue<int?>(PropertyType.Year);
            }
            set
            {
                this.UpdateValue(PropertyType.Year, value);
            }
        }
        /// <summary>
        /// Reading this while no year is stored throws InvalidOperationException from
        /// Nullable.Value, so it may only be read once YearForXmlSerializerSpecified is true. The
        /// setter writes the same key that Year reads, so a parsed attribute shows up through Year.
        /// </summary>
        [XmlAttribute(AttributeName="Year")]
        public int YearForXmlSerializer
        {
            get
            {
                return this.GetValue<int?>(PropertyType.Year).Value;
            }
            set
            {
                this.UpdateValue(PropertyType.Year, value);
            }
        }
        /// <summary>
        /// Tests the stored value for null instead of going through the typed getter; XmlSerializer
        /// consults this before touching YearForXmlSerializer.
        /// </summary>
        [XmlIgnore]
        public bool YearForXmlSerializerSpecified
        {
            get { return this.GetValue(PropertyType.Year) != null; }
        }

        [XmlIgnore]
        [DataMember(EmitDefaultValue = false)]
        public int? Month
        {
            get
            {
                return this.GetValue<int?>(PropertyType.Month);
            }
            set
            {
                this.UpdateValue(PropertyType.Month, value);
            }
        }
        /// <summary>
        /// Month, Day, Hour, Minute, both reason ids and ShadeLevel repeat the year's pairing: a
        /// nullable JSON property, a non-nullable XML attribute over the same key, and a Specified
        /// flag guarding the attribute getter.
        /// </summary>
        [XmlAttribute(AttributeName="Month")]
        public int MonthForXmlSerializer
        {
            get
            {
                return this.GetValue<int?>(PropertyType.Month).Value;
            }
            set
            {
                this.UpdateValue(PropertyType.Month, value);
            }
        }
        [XmlIgnore]
        public bool MonthForXmlSerializerSpecified
        {
            get { return this.GetValue(PropertyType.Month) != null; }
        }

        [XmlIgnore]
        [DataMember(EmitDefaultValue = false)]
        public int? Day
        {
            get
            {
                return this.GetValue<int?>(PropertyType.Day);
            }
            set
            {
                this.UpdateValue(PropertyType.Day, value);
            }
        }
        [XmlAttribute(AttributeName="Day")]
        public int DayForXmlSerializer
        {
            get
            {
                return this.GetValue<int?>(PropertyType.Day).Value;
            }
            set
            {
                this.UpdateValue(PropertyType.Day, value);
            }
        }
        [XmlIgnore]
        public bool DayForXmlSerializerSpecified
        {
            get { return this.GetValue(PropertyType.Day) != null; }
        }

        [XmlIgnore]
        [DataMember(EmitDefaultValue = false)]
        public int? Hour
        {
            get
            {
                return this.GetValue<int?>(PropertyType.Hour);
            }
            set
            {
                this.UpdateValue(PropertyType.Hour, value);
            }
        }
        [XmlAttribute(AttributeName="Hour")]
        public int HourForXmlSerializer
        {
            get
            {
                return this.GetValue<int?>(PropertyType.Hour).Value;
            }
            set
            {
                this.UpdateValue(PropertyType.Hour, value);
            }
        }
        [XmlIgnore]
        public bool HourForXmlSerializerSpecified
        {
            get { return this.GetValue(PropertyType.Hour) != null; }
        }

        [XmlIgnore]
        [DataMember(EmitDefaultValue = false)]
        public int? Minute
        {
            get
            {
                return this.GetValue<int?>(PropertyType.Minute);
            }
            set
            {
                this.UpdateValue(PropertyType.Minute, value);
            }
        }
        [XmlAttribute(AttributeName="Minute")]
        public int MinuteForXmlSerializer
        {
            get
            {
                return this.GetValue<int?>(PropertyType.Minute).Value;
            }
            set
            {
                this.UpdateValue(PropertyType.Minute, value);
            }
        }
        [XmlIgnore]
        public bool MinuteForXmlSerializerSpecified
        {
            get { return this.GetValue(PropertyType.Minute) != null; }
        }

        /// <summary>
        /// The two reason ids are independent values; either can be stored without the other.
        /// </summary>
        [XmlIgnore]
        [DataMember(EmitDefaultValue = false)]
        public int? ReasonForChangeStringId
        {
            get
            {
                return this.GetValue<int?>(PropertyType.ReasonForChangeStringId);
            }
            set
            {
                this.UpdateValue(PropertyType.ReasonForChangeStringId, value);
            }
        }
        /// <summary>
        /// The attribute is named ReasonForChangeStringId, matching the JSON member name taken from
        /// the nullable property, so both formats use one name for the value.
        /// </summary>
        [XmlAttribute(AttributeName="ReasonForChangeStringId")]
        public int ReasonForChangeStringIdForXmlSerializer
        {
            get
            {
                return this.GetValue<int?>(PropertyType.ReasonForChangeStringId).Value;
            }
            set
            {
                this.UpdateValue(PropertyType.ReasonForChangeStringId, value);
            }
        }
        [XmlIgnore]
        public bool ReasonForChangeStringIdForXmlSerializerSpecified
        {
            get { return this.GetValue(PropertyType.ReasonForChangeStringId) != null; }
        }

        [XmlIgnore]
        [DataMember(EmitDefaultValue = false)]
        public int? ReasonForChangeVisualId
        {
            get
            {
                return this.GetValue<int?>(PropertyType.ReasonForChangeVisualId);
            }
            set
            {
                this.UpdateValue(PropertyType.ReasonForChangeVisualId, value);
            }
        }
        [XmlAttribute(AttributeName="ReasonForChangeVisualId")]
        public int ReasonForChangeVisualIdForXmlSerializer
        {
            get
            {
                return this.GetValue<int?>(PropertyType.ReasonForChangeVisualId).Value;
            }
            set
            {
                this.UpdateValue(PropertyType.ReasonForChangeVisualId, value);
            }
        }
        [XmlIgnore]
        public bool ReasonForChangeVisualIdForXmlSerializerSpecified
        {
            get { return this.GetValue(PropertyType.ReasonForChangeVisualId) != null; }
        }

        [XmlIgnore]
        [DataMember(EmitDefaultValue = false)]
        public double? ShadeLevel
        {
            get
            {
                return this.GetValue<double?>(PropertyType.ShadeLevel);
            }
            set
            {
                this.UpdateValue(PropertyType.ShadeLevel, value);
            }
        }
        /// <summary>
        /// The level is a double attribute; as with the integer fields, an unset level throws if
        /// read here, so writing relies on ShadeLevelForXmlSerializerSpecified being false to skip
        /// it.
        /// </summary>
        [XmlAttribute(AttributeName="ShadeLevel")]
        public double ShadeLevelForXmlSerializer
        {
            get
            {
                return this.GetValue<double?>(PropertyType.ShadeLevel).Value;
            }
            set
            {
                this.UpdateValue(PropertyType.ShadeLevel, value);
            }
        }
        [XmlIgnore]
        public bool ShadeLevelForXmlSerializerSpecified
        {
            get { return this.GetValue(PropertyType.ShadeLevel) != null; }
        }

        /// <summary>
        /// Any single stored field makes HasData true. For example, an entry built with only a
        /// shade level of 50 and a null dateTime still reports data, while one built from all nulls
        /// reports none unless the base does.
        /// </summary>
        public override bool HasData
        {
            get
            {
                return base.HasData
                    || this.YearForXmlSerializerSpecified
                    || this.MonthForXmlSerializerSpecified
                    || this.DayForXmlSerializerSpecified
                    || this.HourForXmlSerializerSpecified
                    || this.MinuteForXmlSerializerSpecified
                    || this.ReasonForChangeStringIdForXmlSerializerSpecified
                    || this.ReasonForChangeVisualIdForXmlSerializerSpecified
                    || this.ShadeLevelForXmlSerializerSpecified
                    ;
            }
        }

        /// <summary>
        /// Copies the stored nullable values through the eight-argument constructor, so unset
        /// fields stay unset in the copy rather than becoming zero.
        /// </summary>
        public override object Clone()
        {
            return new ShadeLevelChangeHistoricalValue(this.Year, this.Month, this.Day, this.Hour, this.Minute, this.ShadeLevel, this.ReasonForChangeVisualId, this.ReasonForChangeStringId);
        }

        /// <summary>
        /// Lists exactly the eight keys that the properties above read and write.
        /// </summary>
        protected override System.Collections.Generic.IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new[] 
            { 
                PropertyType.Year,
                PropertyType.Month,
                PropertyType.Day,
                PropertyType.Hour,
                PropertyType.Minute,
                PropertyType.ReasonForChangeStringId,
                PropertyType.ReasonForChangeVisualId,
                PropertyType.ShadeLevel,
            };
        }
    }
}
