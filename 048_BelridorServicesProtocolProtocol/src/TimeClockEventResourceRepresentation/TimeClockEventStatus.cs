/*
 * Reports the live state of one timeclock event: a reference to the event, whether it is enabled
 * and its time of day, each kept in the base property store. EnableState and TimeOfDay carry
 * StatusProperty(true), and the two static methods pass this type to the base
 * GetStatusPropertyNames to list status property names, with a flag for the subscription list.
 * EnableState travels as its integration string, and the reference and time of day use Specified
 * flags for XML and null-returning views for JSON, so absent parts are omitted in both.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;
using Belridor.Core.Utils;
using Belridor.Services.Protocol.ProtocolDataContract.DateTimeRepresentation;
using Belridor.Services.Protocol.ProtocolDataContract.Annotation;

namespace Belridor.Services.Protocol.ProtocolDataContract.TimeClockEventResourceRepresentation
{
	[XmlType]
	[DataContract]
	public class TimeclockEventStatus : PropertyValueObjectBase
	{
		public TimeclockEventStatus()
		{
		}

		public TimeclockEventStatus(PropertyValueDictionary values)
			: base(values)
		{
		}

		/// <summary>
		/// Takes the reference's four fields and builds a new TimeclockEventHyperReference from
		/// them, so a status always gets a reference object even when all four are null.
		/// </summary>
		public TimeclockEventStatus(int? id,
									string name,
									string href,
									int? sortOrder,
									EnableState? enableState, 
									DateTimeForSerialization timeOfDay)
		{
			TimeclockEvent = new TimeclockEventHyperReference(id, name, href, sortOrder);
			EnableState = enableState;
			TimeOfDay = timeOfDay;
		}

		[XmlElement]
		public TimeclockEventHyperReference TimeclockEvent {
			get { return GetValue<TimeclockEventHyperReference>(PropertyType.TimeclockEventHyperReference); }
			set { UpdateValue(PropertyType.TimeclockEventHyperReference, value); }
		}

		[XmlIgnore]
		public Boolean TimeclockEventSpecified {
			get { return TimeclockEvent != null && TimeclockEvent.HasData; }
		}

		[XmlIgnore]
		[DataMember(Name = "TimeclockEvent", EmitDefaultValue = false)]
		public TimeclockEventHyperReference TimeclockEventForJsonSerializer {
			get
			{
				if (TimeclockEventSpecified)
				{
					return TimeclockEvent;
				}
				return null;
			}
			set
			{
				TimeclockEvent = value;
			}
		}

		/// <summary>
		/// Kept out of XML and JSON directly; it crosses the wire as the string in
		/// EnableStateForSerialization.
		/// </summary>
		[XmlIgnore]
		[StatusProperty(true)]
		public EnableState? EnableState {
			get { return GetValue<EnableState?>(PropertyType.EnableState); }
			set { UpdateValue(PropertyType.EnableState, value); }
		}

		/// <summary>
		/// Writes the integration string of EnableState, or null when unset. A null or empty string
		/// read in clears EnableState instead of being parsed.
		/// </summary>
		[XmlElement(ElementName = "EnableState")]
		[DataMember(Name = "EnableState", EmitDefaultValue = false)]
		public string EnableStateForSerialization {
			get
			{
				if (EnableState.HasValue)
				{
					return EnableState.Value.ToIntegrationString();
				}
				return null;
			}
			set
			{
				if (String.IsNullOrEmpty(value))
				{
					EnableState = null;
					return;
				}
				EnableState = value.ParseIntegrationString<EnableState>();
			}
		}

		[XmlElement]
		[StatusProperty(true)]
		public DateTimeForSerialization TimeOfDay {
			get { return GetValue<DateTimeForSerialization>(PropertyType.TimeOfDay); }
			set { UpdateValue(PropertyType.TimeOfDay, value); }
		}

		/// <summary>
		/// TimeOfDay is written only when it is non-null and holds data; otherwise the JSON view
		/// returns null and it is omitted.
		/// </summary>
		[XmlIgnore]
		public Boolean TimeOfDaySpecified {
			get { return TimeOfDay != null && TimeOfDay.HasData; }
		}

		[XmlIgnore]
		[DataMember(Name = "TimeOfDay", EmitDefaultValue = false)]
		public DateTimeForSerialization TimeOfDayForJsonSerialization {
			get
			{
				if (TimeOfDaySpecified)
				{
					return TimeOfDay;
				}
				return null;
			}
			set
			{
				TimeOfDay = value;
			}
		}

		/// <summary>
		/// Looks only at these three parts and does not consult base.HasData.
		/// </summary>
		public override Boolean HasData
		{
			get
            {
                return TimeclockEventSpecified ||
    					EnableState.HasValue ||
                           TimeOfDaySpecified;
			}
		}

		/// <summary>
		/// Breaks the reference into its four fields and lets the constructor build a new
		/// reference, copying each field as null when the reference is null. TimeOfDay is handed
		/// over as its own clone, so the clone and the original do not share it.
		/// </summary>
		public override object Clone()
		{
			return new TimeclockEventStatus(TimeclockEvent != null && TimeclockEvent.Id != null ? TimeclockEvent.Id : null,
									  TimeclockEvent == null || TimeclockEvent.Name == null ? null : (string)TimeclockEvent.Name.Clone(),
									  TimeclockEvent == null || TimeclockEvent.Href == null ? null : (string)TimeclockEvent.Href.Clone(),
									  (TimeclockEvent != null  && TimeclockEvent.SortOrder != null) ? TimeclockEvent.SortOrder : null,
									  EnableState,
									  TimeOfDay == null ? null : (DateTimeForSerialization)TimeOfDay.Clone());
		}

		protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
		{
			return new[]
				{
					PropertyType.TimeclockEventHyperReference,
					PropertyType.EnableState,
					PropertyType.TimeOfDay
				};
		}

		/// <summary>
		/// Returns a read only collection of the names of the Status properties for this object
		/// </summary>
		public static ReadOnlyCollection<string> GetStatusPropertyNames()
		{
			// Passes the type explicitly because a static method has no instance to take it from;
			// false selects the plain list, and the subscription method below passes true.
			return GetStatusPropertyNames(typeof(TimeclockEventStatus), false);
		}

		/// <summary>
		/// Returns a read only collection of the names of the Status properties for this object
		/// </summary>
		public static ReadOnlyCollection<string> GetStatusPropertyNamesForSubscription()
		{
			return GetStatusPropertyNames(typeof(TimeclockEventStatus), true);
		}
	}
}
