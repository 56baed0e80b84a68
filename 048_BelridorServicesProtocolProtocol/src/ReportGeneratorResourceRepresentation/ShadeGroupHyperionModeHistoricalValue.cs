/*
 * Records one Hyperion mode change for a shade group as separate nullable Year, Month, Day, Hour
 * and Minute parts plus a change type. Each part is stored under its own PropertyType key in the
 * base class's store. JSON uses the nullable properties directly. XML uses int twins written as
 * attributes, each gated by a Specified flag that tests the stored value for null. The change type
 * travels in both formats as a string through HyperionModeForSerialization. HasData turns true as
 * soon as any single part is set, and Clone copies all six through the six-value constructor.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using Belridor.Core.Utils;

namespace Belridor.Services.Protocol.ProtocolDataContract.ReportGeneratorResourceRepresentation
{
    /// <summary>
    /// Holds no collection, so unlike the list classes it has no Initialize override and its
    /// dictionary constructor adds nothing after base(values).
    /// </summary>
    [XmlType]
    [DataContract]
    public class ShadeGroupHyperionModeHistoricalValue : PropertyValueObjectBase
    {
        /// <summary>
        /// Parameterless constructor for Serializer.
        /// </summary>
        public ShadeGroupHyperionModeHistoricalValue() { }

        /// <summary>
        /// Constructor for Deserializer.
        /// </summary>
        /// <param name="values">Collection of Property Values for this representation.</param>
        public ShadeGroupHyperionModeHistoricalValue(PropertyValueDictionary values)
            : base(values) { }

        /// <summary>
        /// Constructor to initialize
        /// </summary>
        /// <param name="dateTime">Date and Time of the event.</param>
        /// <param name="hyperionMode">Hyperion mode.</param>
        public ShadeGroupHyperionModeHistoricalValue(DateTime? dateTime, HyperionModeChangeType? hyperionMode)
        {
            // A null dateTime leaves all five parts unset. Only the calendar and clock parts are
            // copied, so seconds and finer precision are dropped, along with the DateTime's Kind:
            // a time of 14:07:45 gives Hour 14 and Minute 7, and the 45 seconds are lost.
            if (dateTime.HasValue)
            {
                Year = dateTime.Value.Year;
                Month = dateTime.Value.Month;
                Day = dateTime.Value.Day;
                Hour = dateTime.Value.Hour;
                Minute = dateTime.Value.Minute;
            }

            // The mode is stored whether or not a dateTime was given.
            HyperionModeChangeType = hyperionMode;
        }


        /// <summary>
        /// Hyperion mode Constructor.
        /// </summary>
        /// <param name="year">Year of the event.</param>
        /// <param name="month">Month of the event.</param>
        /// <param name="day">Day of the event.</param>
        /// <param name="hour">Hour of the event.</param>
        /// <param name="minute">Minute of the event.</param>
        /// <param name="hyperionMode">Hyperion mode.</param>
        public ShadeGroupHyperionModeHistoricalValue(
            int? year,
            int? month,
            int? day,
            int? hour,
            int? minute,
            HyperionModeChangeType? hyperionMode)
        {
            // This constructor checks no ranges; each value, null included, is passed straight to
            // its setter.
            Year = year;
            Month = month;
            Day = day;
            Hour = hour;
            Minute = minute;
            HyperionModeChangeType = hyperionMode;
        }

        #region Properties
        /// <summary>
        /// Hyperion mode change event's Year.
        /// </summary>
        [XmlIgnore]
        [DataMember(EmitDefaultValue=false)]
        public int? Year
        {
            // JSON carries this nullable form under the name Year and omits it when null.
            // XmlIgnore leaves XML to YearForXmlSerializer, so each format sees Year only once.
            get
            {
                return GetValue<int?>(PropertyType.Year);
            }
            set
            {
                //Value can be null
                UpdateValue(PropertyType.Year, value);
            }
        }

        /// <summary>
        /// The XML twin of Year is a plain int because XmlSerializer can't write a nullable type as
        /// an attribute.
        /// </summary>
        [XmlAttribute(AttributeName = "Year")]
        public int YearForXmlSerializer
        {
            get
            {
                // Calling Value throws InvalidOperationException when Year is unset, so this may
                // only be read when YearForXmlSerializerSpecified is true, which is how
                // XmlSerializer uses it.
                return GetValue<int?>(PropertyType.Year).Value;
            }
            set
            {
                //Assume value will not be null
                UpdateValue(PropertyType.Year, value);
            }
        }

        /// <summary>
        /// XmlSerializer pairs this with YearForXmlSerializer by name and skips the Year attribute
        /// when it is false; it tests the raw stored value rather than going through the typed
        /// getter.
        /// </summary>
        [XmlIgnore]
        public bool YearForXmlSerializerSpecified
        {
            get
            {
                //Return true if property is specified, else return false
                return GetValue(PropertyType.Year) != null;
            }
        }

        /// <summary>
        /// Hyperion mode change event's Month.
        /// </summary>
        [XmlIgnore]
        [DataMember(EmitDefaultValue=false)]
        public int? Month
        {
            get
            {
                // Omitted from JSON when null; XML uses the int attribute below instead.
                return GetValue<int?>(PropertyType.Month);
            }
            set
            {
                //Value can be null
                UpdateValue(PropertyType.Month, value);
            }
        }

        /// <summary>
        /// Same pattern as Year: the Month attribute is written only when
        /// MonthForXmlSerializerSpecified is true.
        /// </summary>
        [XmlAttribute(AttributeName = "Month")]
        public int MonthForXmlSerializer
        {
            get
            {
                // Throws if read while Month is unset, which the Specified flag prevents during
                // serialization.
                return GetValue<int?>(PropertyType.Month).Value;
            }
            set
            {
                //Assume value will not be null
                UpdateValue(PropertyType.Month, value);
            }
        }

        [XmlIgnore]
        public bool MonthForXmlSerializerSpecified
        {
            // False exactly when nothing is stored under Month, which suppresses the attribute.
            get
            {
                //Return true if property is specified, else return false
                return GetValue(PropertyType.Month) != null;
            }
        }

        /// <summary>
        /// Hyperion mode change event's Day.
        /// </summary>
        [XmlIgnore]
        [DataMember(EmitDefaultValue=false)]
        public int? Day
        {
            get
            {
                // JSON reads this nullable Day and drops it when null.
                return GetValue<int?>(PropertyType.Day);
            }
            set
            {
                //Value can be null
                UpdateValue(PropertyType.Day, value);
            }
        }

        /// <summary>
        /// Attribute twin of Day, written only when DayForXmlSerializerSpecified holds.
        /// </summary>
        [XmlAttribute(AttributeName = "Day")]
        public int DayForXmlSerializer
        {
            get
            {
                // Unguarded Value, so Day must be set before this is read.
                return GetValue<int?>(PropertyType.Day).Value;
            }
            set
            {
                //Assume value will not be null
                UpdateValue(PropertyType.Day, value);
            }
        }

        [XmlIgnore]
        public bool DayForXmlSerializerSpecified
        {
            get
            {
                //Return true if property is specified, else return false
                return GetValue(PropertyType.Day) != null;
            }
        }

        /// <summary>
        /// Hyperion mode change event's Hour.
        /// </summary>
        [XmlIgnore]
        [DataMember(EmitDefaultValue=false)]
        public int? Hour
        {
            get
            {
                // Nullable Hour for JSON; a null Hour is left out.
                return GetValue<int?>(PropertyType.Hour);
            }
            set
            {
                //Value can be null
                UpdateValue(PropertyType.Hour, value);
            }
        }

        /// <summary>
        /// Attribute twin of Hour; the HourForXmlSerializerSpecified flag below decides whether it
        /// is written.
        /// </summary>
        [XmlAttribute(AttributeName = "Hour")]
        public int HourForXmlSerializer
        {
            get
            {
                // Throws when Hour is unset, like the other twins.
                return GetValue<int?>(PropertyType.Hour).Value;
            }
            set
            {
                //Assume value will not be null
                UpdateValue(PropertyType.Hour, value);
            }
        }
        [XmlIgnore]
        public bool HourForXmlSerializerSpecified
        {
            get
            {
                //Return true if property is specified, else return false
                return GetValue(PropertyType.Hour) != null;
            }
        }

        /// <summary>
        /// Hyperion mode change event's Minute.
        /// </summary>
        [XmlIgnore]
        [DataMember(EmitDefaultValue=false)]
        public int? Minute
        {
            get
            {
                // Nullable Minute for JSON, omitted when null.
                return GetValue<int?>(PropertyType.Minute);
            }
            set
            {
                //Value can be null
                UpdateValue(PropertyType.Minute, value);
            }
        }

        /// <summary>
        /// Attribute twin of Minute, guarded by MinuteForXmlSerializerSpecified.
        /// </summary>
        [XmlAttribute(AttributeName = "Minute")]
        public int MinuteForXmlSerializer
        {
            get
            {
                // Reading this with Minute unset throws.
                return GetValue<int?>(PropertyType.Minute).Value;
            }
            set
            {
                //Assume value will not be null
                UpdateValue(PropertyType.Minute, value);
            }
        }

        [XmlIgnore]
        public bool MinuteForXmlSerializerSpecified
        {
            get
            {
                //Return true if property is specified, else return false
                return GetValue(PropertyType.Minute) != null;
            }
        }

        /// <summary>
        /// Hyperion mode change event's type.
        /// </summary>
        [XmlIgnore]
        public HyperionModeChangeType? HyperionModeChangeType
        {
            // XmlIgnore plus the lack of a DataMember keep the enum itself out of both formats;
            // HyperionModeForSerialization carries it instead.
            get
            {
                return GetValue<HyperionModeChangeType?>(PropertyType.HyperionModeChangeType);
            }
            set
            {
                //Value can be null
                UpdateValue(PropertyType.HyperionModeChangeType, value);
            }
        }

        [XmlAttribute(AttributeName = "HyperionModeChangeType")]
        [DataMember(Name = "HyperionModeChangeType", EmitDefaultValue=false)]
        public string HyperionModeForSerialization
        {
            get
            {
                // A null mode yields a null string. XmlSerializer leaves a null attribute out, and
                // EmitDefaultValue=false leaves it out of JSON.
                return HyperionModeChangeType.HasValue ? HyperionModeChangeType.Value.ToIntegrationString() : null;
            }
            set
            {
                // Null and the empty string both clear the mode, so an empty attribute reads back
                // as unset instead of being passed to the parser.
                if (string.IsNullOrEmpty(value))
                {
                    HyperionModeChangeType = null;
                    return;
                }
                // Any other text goes to ParseIntegrationString, and its result becomes the stored
                // change type.
                HyperionModeChangeType = value.ParseIntegrationString<HyperionModeChangeType>();
            }
        }

        /// <summary>
        /// Returns a boolean value, whether this object contains any data.
        /// This is used by Serializer to decide whether to generate any output or not
        /// </summary>
        public override bool HasData
        {
            get
            {
                // The Specified flags stand in for a check that each part is set. Example: an
                // object holding only Minute 30 returns true, while one with no parts and no mode
                // returns just base.HasData.
                return base.HasData ||
                    YearForXmlSerializerSpecified ||
                    MonthForXmlSerializerSpecified ||
                    DayForXmlSerializerSpecified ||
                    HourForXmlSerializerSpecified ||
                    MinuteForXmlSerializerSpecified ||
                    HyperionModeChangeType.HasValue;
            }
        }
        #endregion


        /// <summary>
        /// Return a clone of this object.
        /// </summary>
        /// <returns></returns>
        public override object Clone()
        {
            // All six values are nullable value types, so passing them to the six-value
            // constructor gives an independent copy. Only these six properties are carried over.
            return new ShadeGroupHyperionModeHistoricalValue
                (
                 Year,
                 Month,
                 Day,
                 Hour,
                 Minute,
                 HyperionModeChangeType
                );
        }

        /// <summary>
        /// This method overrides base class's corresponding method.It should return a list of AllowablePropertyValues.
        /// </summary>
        /// <returns>IEnumerable property values.</returns>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            // The six keys the properties above read and write; this class uses no link or list
            // key.
            return new[] { PropertyType.Year,
                PropertyType.Month,
                PropertyType.Day,
                PropertyType.Hour,
                PropertyType.Minute,
                PropertyType.HyperionModeChangeType};
        }
    }
}
