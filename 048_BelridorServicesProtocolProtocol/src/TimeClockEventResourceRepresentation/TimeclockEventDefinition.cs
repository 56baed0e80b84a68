/*
 * Models one time-clock event as a property bag keyed by PropertyType, and exposes each field
 * twice: once shaped for XmlSerializer and once for the data-contract JSON serializer. Most values
 * are read and written through the base class's GetValue and UpdateValue; TimeOfDay, BeginDate and
 * EndDate are plain auto-properties instead. For XML, each XxxSpecified property tells
 * XmlSerializer whether to write the matching element, and nullable booleans go through
 * non-nullable ForXmlSerializer wrappers. For JSON, each JSON-facing member returns null when its
 * value is unspecified, so EmitDefaultValue=false drops it. HasData and Clone use the same
 * Specified tests.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using Belridor.Core.Utils;

using Belridor.Services.Protocol.ProtocolDataContract.TimeClockResourceRepresentation;
using Belridor.Services.Protocol.ProtocolDataContract.ProgrammingModelResourceRepresentation;
using Belridor.Services.Protocol.ProtocolDataContract.SystemResourceRepresentation;
using Belridor.Services.Protocol.ProtocolDataContract.DateTimeRepresentation;

namespace Belridor.Services.Protocol.ProtocolDataContract.TimeClockEventResourceRepresentation
{
	/// <summary>
	/// The XML type name is TimeclockEvent while the data-contract name is Timeclock, so the two
	/// formats name this type differently. Because the class carries DataContract, only members
	/// marked DataMember reach JSON; the typed enums and the XML-only wrappers are left out there.
	/// </summary>
	[XmlType(TypeName = "TimeclockEvent")]
	[DataContract(Name="Timeclock")]
	public class TimeclockEventDefinition : IdHyperReferenceBase
	{
		/// <summary>
		/// XmlSerializer needs this public parameterless constructor; it leaves every stored value
		/// unset and TimeOfDay, BeginDate and EndDate null.
		/// </summary>
		public TimeclockEventDefinition()
			: base()
		{

		}

		/// <summary>
		/// Only the base store is filled from the values, so TimeOfDay, BeginDate and EndDate stay
		/// null and their Specified properties read false.
		/// </summary>
		public TimeclockEventDefinition(PropertyValueDictionary values)
			:base(values)
		{
			
		}

		/// <summary>
		/// Clone uses this constructor. Any argument may be null, which leaves that field unset.
		/// </summary>
		public TimeclockEventDefinition(
			int? id,
			string name,
			string href,
			int? sortOrder,
			TimeclockHyperReference timeClock,
			ProgrammingModelHyperReference programmingModel,
			TimeclockEventType? timeClockEventType,
			AstronomicEventType? astronomicEventType,
			string astronomicTimeOffset,
			DateTime? timeOfDay,
			ScheduleType? scheduleType,
			List<DateTimeForSerialization> disabledDates,
			bool? datesReoccurAnnually,
			List<DateTimeForSerialization> dates,
			DateTime? beginDate,
			DateTime? endDate,
            bool? sunday,
            bool? monday,
            bool? tuesday,
            bool? wednesday,
            bool? thursday,
            bool? friday,
            bool? saturday,
			bool? exceptionsReoccurAnnually,
			List<DateTimeForSerialization> exceptionDates,
			string globalId )
		{
			Timeclock = timeClock;
			ProgrammingModel = programmingModel;
			Id = id;
			Name = name;
			Href = href;
			SortOrder = sortOrder;
			TimeclockEventType = timeClockEventType;
			AstronomicEventType = astronomicEventType;
			AstronomicTimeOffset = astronomicTimeOffset;
			// TimeOfDay is never null after this constructor, even when timeOfDay is null, so
			// TimeOfDaySpecified depends on the wrapper's HasData rather than on a null check;
			// BeginDate and EndDate below behave the same way.
			TimeOfDay = new DateTimeForSerialization(timeOfDay);
			ScheduleType = scheduleType;
			DisabledDates = disabledDates;
			DatesReoccurAnnually = datesReoccurAnnually;
			Dates = dates;
			BeginDate = new DateTimeForSerialization(beginDate);
			EndDate = new DateTimeForSerialization(endDate);
            Sunday = sunday;
            Monday = monday;
            Tuesday = tuesday;
            Wednesday = wednesday;
            Thursday = thursday;
            Friday = friday;
            Saturday = saturday;
            ExceptionsReoccurAnnually = exceptionsReoccurAnnually;
            ExceptionDates = exceptionDates;
			GlobalID = globalId;
		}

		/// <summary>
		/// Stored in the base under PropertyType.TimeclockHyperReference, like every property here
		/// that calls GetValue and UpdateValue.
		/// </summary>
		[XmlElement]
		public TimeclockHyperReference Timeclock
		{
			get { return GetValue<TimeclockHyperReference>( PropertyType.TimeclockHyperReference ); }
			set { UpdateValue( PropertyType.TimeclockHyperReference, value ); }
		}

		/// <summary>
		/// XmlSerializer checks a public property named after an element plus Specified to decide
		/// whether to write that element; here a null reference suppresses the Timeclock element.
		/// </summary>
		[XmlIgnore]
		public bool TimeclockSpecified
		{
			get { return Timeclock != null; }
		}

		/// <summary>
		/// The data-contract serializer sees only this member under the name Timeclock. Returning
		/// null for an unspecified value lets EmitDefaultValue=false omit it.
		/// </summary>
		[XmlIgnore]
		[DataMember(Name = "Timeclock", EmitDefaultValue = false)]
		public TimeclockHyperReference TimeclockForJsonSerialization
		{
			get { return TimeclockSpecified ? Timeclock : null; }
			set { Timeclock = value; }
		}

		[XmlElement]
		public ProgrammingModelHyperReference ProgrammingModel
		{
			get { return GetValue<ProgrammingModelHyperReference>( PropertyType.ProgrammingModelHyperReference ); }
			set { UpdateValue( PropertyType.ProgrammingModelHyperReference, value ); }
		}

		/// <summary>
		/// Unlike TimeclockSpecified, a non-null reference without data also counts as unspecified,
		/// so it is dropped from XML, JSON, HasData and Clone alike.
		/// </summary>
		[XmlIgnore]
		public bool ProgrammingModelSpecified
		{
			get { return ( ProgrammingModel != null && ProgrammingModel.HasData ); }
		}

		[XmlIgnore]
		[DataMember( Name = "ProgrammingModel", EmitDefaultValue = false )]
		public ProgrammingModelHyperReference ProgrammingModelForJsonSerializer
		{
			get { return ProgrammingModelSpecified ? ProgrammingModel : null; }
			set { ProgrammingModel = value; }
		}

		/// <summary>
		/// The typed enum is hidden from both serializers and travels only as the integration
		/// string below.
		/// </summary>
		[XmlIgnore]
		public TimeclockEventType? TimeclockEventType
		{
			get { return GetValue<TimeclockEventType?>(PropertyType.TimeclockEventType); }
			set { UpdateValue(PropertyType.TimeclockEventType, value); }
		}

		[XmlElement( ElementName="TimeclockEventType" )]
		[DataMember(Name = "TimeclockEventType", EmitDefaultValue = false)]
		public string TimeclockEventTypeForSerialization
		{
			// An unset type yields a null string, which XmlSerializer does not write as an element
			// and EmitDefaultValue=false omits from JSON.
			get { return TimeclockEventType == null ? null : TimeclockEventType.Value.ToIntegrationString(); }
			// Null or empty text clears the value; otherwise the text is parsed to the enum, and
			// the as cast yields null if the parse result is not a TimeclockEventType.
			set { TimeclockEventType = (string.IsNullOrEmpty(value) ? null : value.ParseIntegrationString<TimeclockEventType>() as TimeclockEventType?); }
		}

		[XmlIgnore]
		public AstronomicEventType? AstronomicEventType
		{
			get { return GetValue<AstronomicEventType?>(PropertyType.AstronomicEventType); }
			set { UpdateValue(PropertyType.AstronomicEventType, value); }
		}

		[XmlElement(ElementName = "AstronomicEventType")]
		[DataMember(Name = "AstronomicEventType", EmitDefaultValue = false)]
		public string AstronomicEventTypeForSerialization
		{
			get { return AstronomicEventType == null ? null : AstronomicEventType.Value.ToIntegrationString(); }
			// Uses the same rule as TimeclockEventTypeForSerialization: empty text gives null, and
			// any other text is parsed to AstronomicEventType.
			set { AstronomicEventType = (string.IsNullOrEmpty(value) ? null : value.ParseIntegrationString<AstronomicEventType>() as AstronomicEventType?); }
		}

		[XmlElement]
		public string AstronomicTimeOffset
		{
			get { return GetValue<string>( PropertyType.AstronomicTimeOffset ); }
			set { UpdateValue( PropertyType.AstronomicTimeOffset, value ); }
		}

		[XmlIgnore]
		public bool AstronomicTimeOffsetSpecified
		{
			// An empty offset string counts as unset, so it is neither written nor counted by
			// HasData.
			get { return ( string.IsNullOrEmpty( AstronomicTimeOffset ) == false ); }
		}

		[XmlIgnore]
		[DataMember( Name = "AstronomicTimeOffset", EmitDefaultValue = false )]
		public string AstronomicTimeOffsetForJsonSerialization
		{
			get { return AstronomicTimeOffsetSpecified ? AstronomicTimeOffset : null; }
			set { AstronomicTimeOffset = value; }
		}

		/// <summary>
		/// Held outside the base property store, so only the full constructor and direct assignment
		/// set it.
		/// </summary>
		[XmlElement]
		public DateTimeForSerialization TimeOfDay { get; set; }

		[XmlIgnore]
		public bool TimeOfDaySpecified
		{
			get { return ( TimeOfDay != null &&  TimeOfDay.HasData ); }
		}

		[XmlIgnore]
		[DataMember( Name = "TimeOfDay", EmitDefaultValue = false )]
		public DateTimeForSerialization TimeOfDayForJsonSerialization
		{
			get { return TimeOfDaySpecified ? TimeOfDay : null; }
			set { TimeOfDay = value; }
		}

		[XmlIgnore]
		public ScheduleType? ScheduleType
		{
			get { return GetValue<ScheduleType?>(PropertyType.ScheduleType); }
			set { UpdateValue(PropertyType.ScheduleType, value); }
		}

		[XmlElement(ElementName="ScheduleType")]
		[DataMember(Name = "ScheduleType", EmitDefaultValue = false)]
		public string ScheduleTypeForSerialization
		{
			get { return ScheduleType == null ? null : ScheduleType.Value.ToIntegrationString(); }
			// Uses the same empty-to-null parsing rule as the two event-type strings above.
			set { ScheduleType = (string.IsNullOrEmpty(value) ? null : value.ParseIntegrationString<ScheduleType>() as ScheduleType?); }
		}

		[XmlArray]
		[XmlArrayItem(ElementName = "DisabledDate")]
		public List<DateTimeForSerialization> DisabledDates
		{
			get { return GetValue<List<DateTimeForSerialization>>( PropertyType.DisabledDates ); }
			set { UpdateValue( PropertyType.DisabledDates, value ); }
		}

		[XmlIgnore]
		public bool DisabledDatesSpecified
		{
			// An empty but non-null list still counts as specified, so XML gets an empty
			// DisabledDates element and JSON gets an empty array; only null omits it.
			get { return DisabledDates != null; }
		}

		[XmlIgnore]
		[DataMember( Name = "DisabledDates", EmitDefaultValue = false )]
		public List<DateTimeForSerialization> DisabledDatesForJsonSerialization
		{
			get { return DisabledDatesSpecified ? DisabledDates : null; }
			set { DisabledDates = value; }
		}

		/// <summary>
		/// The nullable flag itself is the JSON member. EmitDefaultValue=false drops null but keeps
		/// false, because null is the default of bool?.
		/// </summary>
		[XmlIgnore]
		[DataMember( EmitDefaultValue = false )]
		public bool? DatesReoccurAnnually
		{
			get { return GetValue<bool?>( PropertyType.DatesReoccurAnnually ); }
			set { UpdateValue( PropertyType.DatesReoccurAnnually, value ); }
		}

		/// <summary>
		/// XmlSerializer cannot skip a plain bool by itself, so this wrapper pairs with the
		/// Specified property below. Reading it while DatesReoccurAnnually is null throws
		/// InvalidOperationException; XmlSerializer reads it only after
		/// DatesReoccurAnnuallyForXmlSerializerSpecified returns true.
		/// </summary>
		[XmlElement( ElementName = "DatesReoccurAnnually" )]
		public bool DatesReoccurAnnuallyForXmlSerializer
		{
			get { return DatesReoccurAnnually.Value; }
			// Deserialization through this setter always stores a definite true or false, never
			// null.
			set { DatesReoccurAnnually = value; }
		}

		/// <summary>
		/// The name must be the wrapper's name plus Specified so that XmlSerializer pairs the two.
		/// </summary>
		[XmlIgnore]
		public bool DatesReoccurAnnuallyForXmlSerializerSpecified
		{
			get { return DatesReoccurAnnually != null; }
		}

		[XmlArray]
		[XmlArrayItem(ElementName = "Date")]
		public List<DateTimeForSerialization> Dates
		{
			get { return GetValue<List<DateTimeForSerialization>>( PropertyType.Dates ); }
			set { UpdateValue( PropertyType.Dates, value ); }
		}

		[XmlIgnore]
		public bool DatesSpecified
		{
			get { return Dates != null; }
		}

		[XmlIgnore]
		[DataMember( Name = "Dates", EmitDefaultValue = false )]
		public List<DateTimeForSerialization> DatesForJsonSerialization
		{
			get { return DatesSpecified ? Dates : null; }
			set { Dates = value; }
		}

		/// <summary>
		/// Like TimeOfDay, this is an auto-property outside the base store and is tested through
		/// BeginDateSpecified.
		/// </summary>
		[XmlElement]
		public DateTimeForSerialization BeginDate { get; set; }

		[XmlIgnore]
		public bool BeginDateSpecified
		{
			get { return ( BeginDate != null && BeginDate.HasData ); }
		}

		[XmlIgnore]
		[DataMember( Name = "BeginDate", EmitDefaultValue = false )]
		public DateTimeForSerialization BeginDateForJsonSerialization
		{
			get { return BeginDateSpecified ? BeginDate : null; }
			set { BeginDate = value; }
		}

		[XmlElement]
		public DateTimeForSerialization EndDate { get; set; }

		[XmlIgnore]
		public bool EndDateSpecified
		{
			get { return ( EndDate != null && EndDate.HasData ); }
		}

		[XmlIgnore]
		[DataMember( Name = "EndDate", EmitDefaultValue = false )]
		public DateTimeForSerialization EndDateForJsonSerialization
		{
			get { return EndDateSpecified ? EndDate : null; }
			set { EndDate = value; }
		}

		/// <summary>
		/// The seven weekday flags follow the DatesReoccurAnnually pattern: nullable for storage
		/// and JSON, plus a non-nullable wrapper and a Specified property for XML. For example,
		/// Sunday=false is written as &lt;Sunday&gt;false&lt;/Sunday&gt; and as false in JSON,
		/// while null is omitted from both.
		/// </summary>
		[XmlIgnore]
		[DataMember( EmitDefaultValue = false )]
		public bool? Sunday
		{
			get { return GetValue<bool?>( PropertyType.SundayDayOfWeekBoolean ); }
			set { UpdateValue( PropertyType.SundayDayOfWeekBoolean, value ); }
		}

		[XmlElement( ElementName = "Sunday" )]
		public bool SundayForXmlSerializer
		{
			// Throws if Sunday is null; SundayForXmlSerializerSpecified keeps XmlSerializer from
			// reading it in that case.
			get { return Sunday.Value; }
			set { Sunday = value; }
		}

		[XmlIgnore]
		public bool SundayForXmlSerializerSpecified
		{
			get { return Sunday != null; }
		}

		[XmlIgnore]
		[DataMember(EmitDefaultValue = false)]
		public bool? Monday
		{
			get { return GetValue<bool?>(PropertyType.MondayDayOfWeekBoolean); }
			set { UpdateValue(PropertyType.MondayDayOfWeekBoolean, value); }
		}

		[XmlElement(ElementName = "Monday")]
		public bool MondayForXmlSerializer
		{
			get { return Monday.Value; }
			set { Monday = value; }
		}

		[XmlIgnore]
		public bool MondayForXmlSerializerSpecified
		{
			get { return Monday != null; }
		}

		[XmlIgnore]
		[DataMember(EmitDefaultValue = false)]
		public bool? Tuesday
		{
			get { return GetValue<bool?>(PropertyType.TuesdayDayOfWeekBoolean); }
			set { UpdateValue(PropertyType.TuesdayDayOfWeekBoolean, value); }
		}

		[XmlElement(ElementName = "Tuesday")]
		public bool TuesdayForXmlSerializer
		{
			get { return Tuesday.Value; }
			set { Tuesday = value; }
		}

		[XmlIgnore]
		public bool TuesdayForXmlSerializerSpecified
		{
			get { return Tuesday != null; }
		}

		[XmlIgnore]
		[DataMember(EmitDefaultValue = false)]
		public bool? Wednesday
		{
			get { return GetValue<bool?>(PropertyType.WednesdayDayOfWeekBoolean); }
			set { UpdateValue(PropertyType.WednesdayDayOfWeekBoolean, value); }
		}

		[XmlElement(ElementName = "Wednesday")]
		public bool WednesdayForXmlSerializer
		{
			get { return Wednesday.Value; }
			set { Wednesday = value; }
		}

		[XmlIgnore]
		public bool WednesdayForXmlSerializerSpecified
		{
			get { return Wednesday != null; }
		}

		[XmlIgnore]
		[DataMember(EmitDefaultValue = false)]
		public bool? Thursday
		{
			get { return GetValue<bool?>(PropertyType.ThursdayDayOfWeekBoolean); }
			set { UpdateValue(PropertyType.ThursdayDayOfWeekBoolean, value); }
		}

		[XmlElement(ElementName = "Thursday")]
		public bool ThursdayForXmlSerializer
		{
			get { return Thursday.Value; }
			set { Thursday = value; }
		}

		[XmlIgnore]
		public bool ThursdayForXmlSerializerSpecified
		{
			get { return Thursday != null; }
		}

		[XmlIgnore]
		[DataMember(EmitDefaultValue = false)]
		public bool? Friday
		{
			get { return GetValue<bool?>(PropertyType.FridayDayOfWeekBoolean); }
			set { UpdateValue(PropertyType.FridayDayOfWeekBoolean, value); }
		}

		[XmlElement(ElementName = "Friday")]
		public bool FridayForXmlSerializer
		{
			get { return Friday.Value; }
			set { Friday = value; }
		}

		[XmlIgnore]
		public bool FridayForXmlSerializerSpecified
		{
			get { return Friday != null; }
		}

		[XmlIgnore]
		[DataMember(EmitDefaultValue = false)]
		public bool? Saturday
		{
			get { return GetValue<bool?>(PropertyType.SaturdayDayOfWeekBoolean); }
			set { UpdateValue(PropertyType.SaturdayDayOfWeekBoolean, value); }
		}

		[XmlElement(ElementName = "Saturday")]
		public bool SaturdayForXmlSerializer
		{
			get { return Saturday.Value; }
			set { Saturday = value; }
		}

		[XmlIgnore]
		public bool SaturdayForXmlSerializerSpecified
		{
			get { return Saturday != null; }
		}

		/// <summary>
		/// Follows the same nullable, wrapper and Specified pattern as DatesReoccurAnnually,
		/// applied to the exception dates.
		/// </summary>
		[XmlIgnore]
		[DataMember( EmitDefaultValue = false )]
		public bool? ExceptionsReoccurAnnually
		{
			get { return GetValue<bool?>( PropertyType.ExceptionsReoccurAnnually ); }
			set { UpdateValue( PropertyType.ExceptionsReoccurAnnually, value ); }
		}

		[XmlElement( ElementName = "ExceptionsReoccurAnnually" )]
		public bool ExceptionsReoccurAnnuallyForXmlSerializer
		{
			get { return ExceptionsReoccurAnnually.Value; }
			set { ExceptionsReoccurAnnually = value; }
		}

		[XmlIgnore]
		public bool ExceptionsReoccurAnnuallyForXmlSerializerSpecified
		{
			get { return ExceptionsReoccurAnnually != null;  }
		}

		[XmlArray]
		[XmlArrayItem(ElementName = "ExceptionDate")]
		public List<DateTimeForSerialization> ExceptionDates
		{
			get { return GetValue<List<DateTimeForSerialization>>( PropertyType.ExceptionDates ); }
			set { UpdateValue( PropertyType.ExceptionDates, value ); }
		}

		[XmlIgnore]
		public bool ExceptionDatesSpecified
		{
			// As with DisabledDates and Dates, only null counts as unspecified; an empty list is
			// still written.
			get { return ExceptionDates != null; }
		}

		[XmlIgnore]
		[DataMember( Name = "ExceptionDates", EmitDefaultValue = false )]
		public List<DateTimeForSerialization> ExceptionDatesForJsonSerialization
		{
			get { return ExceptionDatesSpecified ? ExceptionDates : null; }
			set { ExceptionDates = value; }
		}

		/// <summary>
		/// Written as an attribute. GlobalIDSpecified governs attributes too, so a null or empty id
		/// is left out of the XML.
		/// </summary>
		[XmlAttribute(AttributeName="GlobalID")]
		public string GlobalID
		{
			get { return GetValue<string>( PropertyType.GlobalID ); }
			set { UpdateValue( PropertyType.GlobalID, value ); }
		}

		[XmlIgnore]
		[DataMember( Name = "GlobalID", EmitDefaultValue = false )]
		public string GlobalIDForJsonSerializer
		{
			// An empty id is turned into null here so that EmitDefaultValue=false also drops it
			// from JSON.
			get { return GlobalIDSpecified ? GlobalID : null; }
			set { GlobalID = value; }
		}

		[XmlIgnore]
		public bool GlobalIDSpecified
		{
			get { return( string.IsNullOrEmpty( GlobalID ) == false ); }
		}

		public override bool HasData
		{
			get 
			{
				// True when the base reports data or any field here is set, using the same
				// Specified tests the serializers use. A weekday flag of false counts as data,
				// while an empty offset string, an empty GlobalID or a programming model reference
				// without data does not.
				return( base.HasData ||
					TimeclockSpecified ||
					ProgrammingModelSpecified ||

					TimeclockEventType != null ||
					AstronomicEventType != null ||
					AstronomicTimeOffsetSpecified ||
					TimeOfDaySpecified ||
					ScheduleType != null ||
					DisabledDatesSpecified ||
					DatesReoccurAnnually != null ||
					DatesSpecified ||
					BeginDateSpecified ||
					EndDateSpecified ||
					Sunday != null ||
					Monday != null ||
					Tuesday != null ||
					Wednesday != null ||
					Thursday != null ||
					Friday != null ||
					Saturday != null ||
					ExceptionsReoccurAnnually != null ||
					ExceptionDatesSpecified ||
					GlobalIDSpecified
					);
			}
		}

		/// <summary>
		/// Builds a separate instance through the full constructor, so the copy gets its own lists
		/// and date wrappers.
		/// </summary>
		public override object Clone()
		{
			List<DateTimeForSerialization> clonedDisabledDates = null;
			List<DateTimeForSerialization> clonedDates = null;
			List<DateTimeForSerialization> clonedExceptionDates = null;

			// Each list is rebuilt from cloned elements, so changing the copy's dates does not
			// reach this instance. A null list stays null in the copy.
			if( this.DisabledDatesSpecified )
			{
				clonedDisabledDates = new List<DateTimeForSerialization>();
				this.DisabledDates.ForEach
				(
					disableDate =>
					clonedDisabledDates.Add( (DateTimeForSerialization) disableDate.Clone() )
				);
			}

			if( this.DatesSpecified )
			{
				clonedDates = new List<DateTimeForSerialization>();
				this.Dates.ForEach
				(
					date =>
					clonedDates.Add( (DateTimeForSerialization) date.Clone() )
				);
			}

			if ( this.ExceptionDatesSpecified )
			{
				clonedExceptionDates = new List<DateTimeForSerialization>();
				this.ExceptionDates.ForEach
				(
					exceptionDate =>
					clonedExceptionDates.Add( (DateTimeForSerialization) exceptionDate.Clone() )
				);
			}

			// Strings go through string.Clone, which returns the same immutable instance, and
			// enums and nullable booleans are copied by value. Unspecified references become null;
			// for example, a programming model reference without data is not carried over. Dates
			// are rebuilt from their DateTime values, so a TimeOfDay wrapper without data comes
			// back as a new wrapper built from null.
			return new TimeclockEventDefinition
			(
				Id,
				Name == null ? null : (string) Name.Clone(),
				Href == null ? null : (string) Href.Clone(),
				SortOrder,

				this.TimeclockSpecified ? (TimeclockHyperReference) Timeclock.Clone() : null,
				this.ProgrammingModelSpecified ? (ProgrammingModelHyperReference) ProgrammingModel.Clone() : null,
				TimeclockEventType,
				AstronomicEventType,
				AstronomicTimeOffset == null ? null : (string) AstronomicTimeOffset.Clone(),
				TimeOfDaySpecified ? TimeOfDay.DateTime : (DateTime?) null,
				ScheduleType,
				clonedDisabledDates,
				DatesReoccurAnnually,
				clonedDates,
				BeginDateSpecified ? BeginDate.DateTime : (DateTime?) null,
				EndDateSpecified ? EndDate.DateTime : (DateTime?) null,
				Sunday,
				Monday,
				Tuesday,
				Wednesday,
				Thursday,
				Friday,
				Saturday,
				ExceptionsReoccurAnnually,
				clonedExceptionDates,
				GlobalID == null ?  null : (string) GlobalID.Clone()
			);
		}

		/// <summary>
		/// Concat keeps the base keys first and appends the PropertyType keys this class reads and
		/// writes; duplicates are not removed.
		/// </summary>
		protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
		{
			return base.GetAllowablePropertyTypes().Concat
			(
				new[]
				{
					PropertyType.ProgrammingModelHyperReference,
					PropertyType.TimeclockEventType,
					PropertyType.AstronomicEventType,
					PropertyType.AstronomicTimeOffset,
					PropertyType.TimeOfDay,
					PropertyType.ScheduleType,
					PropertyType.DatesReoccurAnnually,
					PropertyType.DisabledDates,
					PropertyType.Dates,
					PropertyType.BeginDate,
					PropertyType.EndDate,
					PropertyType.SundayDayOfWeekBoolean,
					PropertyType.MondayDayOfWeekBoolean,
					PropertyType.TuesdayDayOfWeekBoolean,
					PropertyType.WednesdayDayOfWeekBoolean,
					PropertyType.ThursdayDayOfWeekBoolean,
					PropertyType.FridayDayOfWeekBoolean,
					PropertyType.SaturdayDayOfWeekBoolean,
					PropertyType.ExceptionsReoccurAnnually,
					PropertyType.ExceptionDates,
					PropertyType.TimeclockHyperReference,
					PropertyType.GlobalID
				}
			);			
		}
	}
}
