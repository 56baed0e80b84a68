/*
 * Describes a weekly period: the days of the week it applies to, a duration string and a start
 * time, on top of the href handling of its base type. Days and duration live in the base property
 * dictionary. StartTime is a plain auto-property outside that dictionary and is not in the allowed
 * key list. In JSON the days travel as strings produced by ToIntegrationString and read back with
 * ParseIntegrationString, and each member is omitted when absent. Clone rebuilds the period
 * through the four-argument constructor.
 */
using Belridor.Core.Utils;
using Belridor.Services.Protocol.ProtocolDataContract.DateTimeRepresentation;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using System.Runtime.Serialization;
namespace Belridor.Services.Protocol.ProtocolDataContract.SystemResourceRepresentation
{
	[XmlType]
    [DataContract]
    public class DayTimePeriod : IdHyperReferenceBase
	{
		#region Constructors

        public DayTimePeriod() { }

        public DayTimePeriod(PropertyValueDictionary values) : base(values) { }

        public DayTimePeriod(String href, List<DayOfWeek> daysOfWeek, String duration, DateTime? startTime)
        {
            Href = href;
            DaysOfWeek = daysOfWeek;
            Duration = duration;
            // StartTime is always assigned, even for a null startTime; whether the resulting
            // object reports data decides whether it is serialized.
            StartTime = new DateTimeForSerialization(startTime);
        }

		#endregion

        #region Public Properties

        [XmlArrayItem(ElementName = "DayOfWeek")]
        public List<DayOfWeek> DaysOfWeek
        {
            get { return GetValue<List<DayOfWeek>>(PropertyType.DaysOfWeek); }
            set { UpdateValue(PropertyType.DaysOfWeek, value); }
        }

        /// <summary>
        /// Used by the json serializer to determine if this object contains specified data.
        /// When using the JavaScriptDataContractJsonSerializer, we have to return null in order
        /// to prevent the serialization of unused properties.
        /// </summary>
        [XmlIgnore]
        public Boolean DaysOfWeekSpecified
        {
            // A null or empty list both count as absent, so a period with no days is not written
            // to JSON.
            get { return DaysOfWeek != null && DaysOfWeek.Count != 0; }
        }

        /// <summary>
        /// Used by the json serializer to serialize this member only if it has data
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "DaysOfWeek", EmitDefaultValue = false)]
        public List<string> DaysOfWeekForSerialization
        {
            // Builds a new list of strings on every read, so changes made to the returned list do
            // not reach DaysOfWeek.
            get
            {
                if (DaysOfWeekSpecified)
                {
                    List<string> returnList = new List<string>();
                    foreach (DayOfWeek item in DaysOfWeek)
                    {
                        returnList.Add(item.ToIntegrationString());
                    }

                    return returnList;
                }
                else
                {
                    return null;
                }
            }
            set
            {
                // Null or an empty list clears DaysOfWeek to null rather than storing an empty
                // list.
                if (value == null || value.Count == 0)
                {
                    DaysOfWeek = null;
                    return;
                }
                // The list is assigned first and then filled through the DaysOfWeek getter, which
                // relies on the getter returning the list just assigned.
                DaysOfWeek = new List<DayOfWeek>();
                foreach (string item in value)
                {
                    DaysOfWeek.Add(item.ParseIntegrationString<DayOfWeek>());
                }
            }
        }

        [XmlElement]
        public String Duration
        {
            get { return GetValue<String>(PropertyType.Duration); }
            set { UpdateValue(PropertyType.Duration, value); }
        }

        /// <summary>
        /// Used by the json serializer to determine if this object contains specified data.
        /// When using the JavaScriptDataContractJsonSerializer, we have to return null in order
        /// to prevent the serialization of unused properties.
        /// </summary>
        [XmlIgnore]
        public Boolean DurationSpecified
        {
            // Empty and null durations are both treated as absent.
            get { return !String.IsNullOrEmpty(Duration); }
        }

        /// <summary>
        /// Used by the json serializer to serialize this member only if it has data
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "Duration", EmitDefaultValue = false)]
        public String DurationForJsonSerializer
        {
            get { return DurationSpecified ? Duration : null; }
            set { Duration = value; }
        }

        /// <summary>
        /// Not backed by the property dictionary, so it bypasses UpdateValue and is not among the
        /// keys that GetAllowablePropertyTypes lists.
        /// </summary>
        [XmlElement]
        public DateTimeForSerialization StartTime { get; set; }

        /// <summary>
        /// Used by the json serializer to determine if this object contains specified data.
        /// When using the JavaScriptDataContractJsonSerializer, we have to return null in order
        /// to prevent the serialization of unused properties.
        /// </summary>
        [XmlIgnore]
        public Boolean StartTimeSpecified
        {
            // A null reference and a start time that reports no data are both treated as absent.
            get { return StartTime != null && StartTime.HasData; }
        }

        /// <summary>
        /// Used by the json serializer to serialize this member only if it has data
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "StartTime", EmitDefaultValue = false)]
        public DateTimeForSerialization StartTimeForJsonSerialization
        {
            get { return StartTimeSpecified ? StartTime : null; }
            set { StartTime = value; }
        }

        public override Boolean HasData
        {
            get
            {
                return base.HasData
                    || DaysOfWeekSpecified
                    || DurationSpecified
                    || StartTimeSpecified;
            }
        }

        #endregion

        #region Overrides

        public override object Clone()
        {
            // An empty or null day list becomes null in the copy; a period with Monday and Friday
            // gets a new list holding Monday and Friday.
            List<DayOfWeek> daysOfWeekToClone = null;
            if (DaysOfWeekSpecified)
            {
                daysOfWeekToClone = new List<DayOfWeek>();
                foreach (DayOfWeek item in DaysOfWeek)
                {
                    daysOfWeekToClone.Add(item);
                }
            }

            // An unspecified StartTime passes null, so the copy still gets a StartTime object,
            // built from null.
            return new DayTimePeriod(
                Href == null ? null : ((String)Href.Clone()),
                daysOfWeekToClone,
                Duration == null ? null : (String)Duration.Clone(),
                StartTimeSpecified ? StartTime.DateTime : (DateTime?)null);
        }

        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            // Extends the base key list instead of replacing it, so the keys the base type allows
            // stay allowed.
            return base.GetAllowablePropertyTypes()
                .Concat(new PropertyType[]
            	{
                    PropertyType.DaysOfWeek,
                    PropertyType.Duration
            	});
        }

        #endregion
    }
}
