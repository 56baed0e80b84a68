/*
 * Requests a number of upcoming time-clock events that fall after a given date and time. Only the
 * count is kept in the base property dictionary, and it is the only key this class allows. Date
 * and Time are plain auto-properties holding DateTimeForSerialization wrappers outside the
 * dictionary. Each wrapper is written as an XML element or JSON member only when it reports data,
 * and the count gets a non-nullable XML twin with a Specified flag. Initialize gives both wrappers
 * empty instances, so they start out non-null.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Belridor.Services.Protocol.ProtocolDataContract.DateTimeRepresentation;

namespace Belridor.Services.Protocol.ProtocolDataContract.AreaResourceRepresentation
{
    [XmlType]
    [DataContract]
    public class GetTheNextNTimeClockEventsToOccurAfterADateAndTimeParameters : PropertyValueObjectBase
    {
        public GetTheNextNTimeClockEventsToOccurAfterADateAndTimeParameters()
        {
        }

        public GetTheNextNTimeClockEventsToOccurAfterADateAndTimeParameters(PropertyValueDictionary values) : base(values)
        {
        }

        public GetTheNextNTimeClockEventsToOccurAfterADateAndTimeParameters(DateTime? date, int? numberOfTimeClockEventsToGet, DateTime? time) : this(null)
        {
            // Wraps the date even when it is null. DateSpecified then depends on what the
            // wrapper's HasData reports.
            Date = new DateTimeForSerialization(date);
            NumberOfTimeClockEventsToGet = numberOfTimeClockEventsToGet;
            Time = new DateTimeForSerialization(time);
        }

        [XmlElement]
        public DateTimeForSerialization Date { get; set; }

        [XmlIgnore]
        public bool DateSpecified
        {
            get { return Date != null && Date.HasData; }
        }

        [XmlIgnore]
        [DataMember(Name = "Date", EmitDefaultValue = false)]
        public DateTimeForSerialization DateForJsonSerialization
        {
            get { return DateSpecified ? Date : null; }
            set { Date = value; }
        }

        [XmlIgnore]
        [DataMember(EmitDefaultValue = false)]
        public int? NumberOfTimeClockEventsToGet
        {
            get { return GetValue<int?>(PropertyType.NumberOfTimeClockEventsToGet); }
            set { UpdateValue(PropertyType.NumberOfTimeClockEventsToGet, value); }
        }

        [XmlElement(ElementName = "NumberOfTimeClockEventsToGet")]
        public int NumberOfTimeClockEventsToGetForXmlSerializer
        {
            // Throws when the count is unset, so it must only be read when the Specified flag
            // below is true.
            get { return NumberOfTimeClockEventsToGet.Value; }
            set { NumberOfTimeClockEventsToGet = value; }
        }

        [XmlIgnore]
        public bool NumberOfTimeClockEventsToGetForXmlSerializerSpecified
        {
            get { return NumberOfTimeClockEventsToGet.HasValue; }
        }

        [XmlElement]
        public DateTimeForSerialization Time { get; set; }

        [XmlIgnore]
        public bool TimeSpecified
        {
            get { return Time != null && Time.HasData; }
        }

        [XmlIgnore]
        [DataMember(Name = "Time", EmitDefaultValue = false)]
        public DateTimeForSerialization TimeForJsonSerialization
        {
            get { return TimeSpecified ? Time : null; }
            set { Time = value; }
        }

        public override bool HasData
        {
            get { return base.HasData || DateSpecified || NumberOfTimeClockEventsToGet.HasValue || TimeSpecified; }
        }

        public override object Clone()
        {
            // Rebuilds the copy from the unwrapped values rather than cloning the wrappers. An
            // unspecified Date or Time becomes null and is wrapped again by the constructor.
            return new GetTheNextNTimeClockEventsToOccurAfterADateAndTimeParameters(
                DateSpecified ? Date.DateTime : (DateTime?) null, NumberOfTimeClockEventsToGet,
                TimeSpecified ? Time.DateTime : (DateTime?) null);
        }

        protected override
            IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            // Date and Time are not listed because they live in their own auto-properties, not in
            // the dictionary.
            return new[]
                {
                    PropertyType.NumberOfTimeClockEventsToGet
                };
        }

        protected override void Initialize()
        {
            base.Initialize();
            // Gives Date and Time fresh empty wrappers after the base set-up has run, replacing
            // any earlier ones.
            InitializeDateAndTime();
        }

        private void InitializeDateAndTime()
        {
            Date = new DateTimeForSerialization();
            Time = new DateTimeForSerialization();
        }
    }
}
