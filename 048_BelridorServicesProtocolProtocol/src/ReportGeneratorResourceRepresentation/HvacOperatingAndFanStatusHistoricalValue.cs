/*
 * Holds one timestamped sample of a zone's HVAC operating status and fan status. All three values
 * are kept in the base class's property dictionary under the PropertyType keys that
 * GetAllowablePropertyTypes declares, and each public property reads or writes that dictionary.
 * The nullable enums are hidden from serializers and go out through string shadow properties that
 * use the integration-string helpers. The timestamp uses a Specified flag and a JSON shadow
 * property, so an empty timestamp is left out of both XML and JSON.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.ReportGeneratorResourceRepresentation
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;
    using Belridor.Core.Utils;
    using Belridor.Services.Protocol.ProtocolDataContract.DateTimeRepresentation;
    using Belridor.Services.Protocol.ProtocolDataContract.HvacResourceRepresentation;

    [XmlType]
    [DataContract]
    public class HvacOperatingAndFanStatusHistoricalValue : PropertyValueObjectBase
    {
        public HvacOperatingAndFanStatusHistoricalValue()
        {
        }

        public HvacOperatingAndFanStatusHistoricalValue(PropertyValueDictionary values)
            : base(values)
        {
        }

        /// <summary>
        /// Only a non-null dateTime creates a timestamp wrapper, so passing null leaves
        /// ActivityDateTime unset; both statuses are written even when they are null.
        /// </summary>
        public HvacOperatingAndFanStatusHistoricalValue(DateTime? dateTime, HvacOperatingStatus? hvacOperatingStatus, HvacFanStatus? hvacFanStatus)
        {
            if (dateTime != null)
            {
                this.ActivityDateTime = new DateTimeForSerialization(dateTime);
            }
            OperatingStatus = hvacOperatingStatus;
            FanStatus = hvacFanStatus;
        }

        /// <summary>
        /// Specifies the time stamp for this sensor value
        /// </summary>
        [XmlElement]
        public DateTimeForSerialization ActivityDateTime
        {
            get { return GetValue<DateTimeForSerialization>(PropertyType.ActivityDateTime); }
            set { this.UpdateValue(PropertyType.ActivityDateTime, value); }
        }

        /// <summary>
        /// XmlSerializer looks for a bool named after a member plus Specified and omits
        /// ActivityDateTime when it is false, which happens when the value is null or its HasData
        /// is false.
        /// </summary>
        [XmlIgnore]
        public bool ActivityDateTimeSpecified
        {
            get
            {
                return this.ActivityDateTime != null && this.ActivityDateTime.HasData;
            }
        }

        /// <summary>
        /// The DataContract counterpart of ActivityDateTime returns null for an empty timestamp,
        /// and EmitDefaultValue = false then keeps it out of JSON; the setter writes straight
        /// through to ActivityDateTime.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "ActivityDateTime", EmitDefaultValue = false)]
        public DateTimeForSerialization ActivityDateTimeForJsonSerialization
        {
            get
            {
                return this.ActivityDateTimeSpecified
                    ? this.ActivityDateTime
                    : null;
            }

            set
            {
                this.ActivityDateTime = value;
            }
        }

        /// <summary>
        /// Fan status resource for the corresponding time stamp
        /// </summary>
        [XmlIgnore]
        public HvacFanStatus? FanStatus
        {
            get { return GetValue<HvacFanStatus?>(PropertyType.HvacFanStatus); }
            set { UpdateValue(PropertyType.HvacFanStatus, value); }
        }

        /// <summary>
        /// Fan status for the corresponding time stamp
        /// </summary>
        [XmlAttribute(AttributeName = "FanStatus")]
        [DataMember(Name = "FanStatus", EmitDefaultValue = false)]
        public string FanStatusForSerialization
        {
            get
            {
                // A null FanStatus yields null, so the attribute is left out in XML and, with
                // EmitDefaultValue = false, in JSON.
                return FanStatus == null ? null : FanStatus.Value.ToIntegrationString();
            }

            set
            {
                // Null and empty strings both clear the status and never reach the parser.
                if (string.IsNullOrEmpty(value))
                {
                    FanStatus = null;
                }
                else
                {
                    FanStatus = value.ParseIntegrationString<HvacFanStatus>();
                }
            }
        }

        /// <summary>
        /// Operating status resource for the corresponding time stamp
        /// </summary>
        [XmlIgnore]
        public HvacOperatingStatus? OperatingStatus
        {
            get { return GetValue<HvacOperatingStatus?>(PropertyType.HvacOperatingStatus); }
            set { UpdateValue(PropertyType.HvacOperatingStatus, value); }
        }

        /// <summary>
        /// Operating status for the corresponding time stamp
        /// </summary>
        [XmlAttribute(AttributeName = "OperatingStatus")]
        [DataMember(Name = "OperatingStatus", EmitDefaultValue = false)]
        public string OperatingStatusForSerialization
        {
            get
            {
                return OperatingStatus == null ? null : OperatingStatus.Value.ToIntegrationString();
            }

            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    OperatingStatus = null;
                }
                else
                {
                    OperatingStatus = value.ParseIntegrationString<HvacOperatingStatus>();
                }
            }
        }

        public override bool HasData
        {
            // Apart from the base result, only a timestamp that has data makes this true; the
            // status properties are not checked directly.
            get { return base.HasData || this.ActivityDateTimeSpecified; }
        }

        public override object Clone()
        {
            // The copy is rebuilt through the three-argument constructor: the timestamp is
            // rewrapped from its DateTime, so a missing wrapper stays missing, and the enum values
            // are copied as values.
            return new HvacOperatingAndFanStatusHistoricalValue(this.ActivityDateTime == null ? default(DateTime?) : this.ActivityDateTime.DateTime, this.OperatingStatus, this.FanStatus);
        }

        /// <summary>
        /// These are this object's allowable property keys; a new dictionary-backed property needs
        /// its key added here.
        /// </summary>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new[]
                {
                    PropertyType.ActivityDateTime, 
                    PropertyType.HvacOperatingStatus,
                    PropertyType.HvacFanStatus
                };
        }
    }
}
