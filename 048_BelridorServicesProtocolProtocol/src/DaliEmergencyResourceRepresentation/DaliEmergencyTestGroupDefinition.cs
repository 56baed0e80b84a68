#region Header

// DaliEmergencyTestGroupDefinition.cs // MUST have this comment here so we can catch instances where ReSharper has created //stubs for us.

#endregion

#region Using Directives

using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Belridor.Core.Utils;
using Belridor.Services.Protocol.ProtocolDataContract;
using Belridor.Services.Protocol.ProtocolDataContract.DateTimeRepresentation;
using Belridor.Services.Protocol.ProtocolDataContract.SwitchLegResourceRepresentation;

#endregion

namespace Belridor.Services.Protocol.ProtocolDataContract.DaliEmergencyResourceRepresentation
{
	/// <summary>
	/// This defines a DALI Emergency Test Group.
	/// </summary>
	[XmlType(TypeName = "DaliEmergencyTestGroup")]
	[DataContract(Name = "DaliEmergencyTestGroup")]
	public class DaliEmergencyTestGroupDefinition : DaliEmergencyTestGroupHyperReference
	{
		#region Constructors
		/// <summary>
		/// Initializes a new instance of the <see cref="DaliEmergencyTestGroupDefinition"/> class.
		/// </summary>
		public DaliEmergencyTestGroupDefinition()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="DaliEmergencyTestGroupDefinition"/> class.
		/// </summary>
		/// <param name="values">The values.</param>
		public DaliEmergencyTestGroupDefinition(PropertyValueDictionary values)
			: base(values)
		{
			// Gives SwitchLegs an empty list when the supplied values hold none.
			// SwitchLegsSpecified, the JSON getter and Clone then read Count and ForEach on a list
			// rather than on null.
			if (this.SwitchLegs == null)
			{
				this.CreateCollections();
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="DaliEmergencyTestGroupDefinition"/> class.
		/// </summary>
		/// <param name="id">The id.</param>
		/// <param name="name">The name.</param>
		/// <param name="href">The href.</param>
		/// <param name="sortOrder">The sort order.</param>
		/// <param name="dayOfWeek">The day of week.</param>
		/// <param name="timeOfDay">The time of day.</param>
		/// <param name="functionTestOccurrence">The function test occurrence.</param>
		/// <param name="durationTestOccurrence">The duration test occurrence.</param>
		/// <param name="prolongTime">The prolong time.</param>
		/// <param name="durationTime">The duration time.</param>
		public DaliEmergencyTestGroupDefinition(Int32? id, String name, String href, Int32? sortOrder, System.DayOfWeek? dayOfWeek, DateTimeForSerialization timeOfDay, DaliEmergencyTestRecurrence? functionTestOccurrence, DaliEmergencyTestRecurrence? durationTestOccurrence, DaliEmergencyProlongTime? prolongTime, DateTimeForSerialization durationTime)
			: base(id, name, href, sortOrder)
		{
			// Id, name, href and sort order go to the hyper-reference base, and the schedule
			// fields are stored through their property setters. Switch legs are not a parameter,
			// so Clone adds them after construction and needs SwitchLegs to be non-null by then.
			this.DayOfWeek = dayOfWeek;
			this.TimeOfDay = timeOfDay;
			this.FunctionTestOccurrence = functionTestOccurrence;
			this.DurationTestOccurrence = durationTestOccurrence;
			this.ProlongTime = prolongTime;
			this.DurationTime = durationTime;
		}

		#endregion

		#region Public Properties

		/// <summary>
		/// Gets or sets the day of week.
		/// </summary>
		/// <value>
		/// The day of week.
		/// </value>
		[XmlIgnore]
		public System.DayOfWeek? DayOfWeek
		{
			// Each property reads and writes a slot keyed by its PropertyType, and that key must
			// appear in GetAllowablePropertyTypes. The enum property is XmlIgnore and has no
			// DataMember, so both serializers go through DayOfWeekForSerializer.
			get { return this.GetValue<System.DayOfWeek?>(PropertyType.DayOfWeek); }
			set { this.UpdateValue(PropertyType.DayOfWeek, value); }
		}

		/// <summary>
		/// Gets or sets the day of week encoded to hoistable values.
		/// </summary>
		/// <value>
		/// The day of week.
		/// </value>
		[XmlElement(ElementName = "DayOfWeek")]
		[DataMember(Name = "DayOfWeek", EmitDefaultValue = false)]
		public String DayOfWeekForSerializer
		{
			// Returns null when no day is set, which omits the XML element and, with
			// EmitDefaultValue false, drops the JSON member. Otherwise it returns the day's
			// integration string.
			get
			{
				if (!this.DayOfWeek.HasValue)
				{
					return null;
				}
				else
				{
					return this.DayOfWeek.Value.ToIntegrationString();
				}
			}
			set
			{
				// Null and empty text both clear the day, so an empty DayOfWeek element reads back
				// as unset instead of being handed to ParseIntegrationString.
				if (String.IsNullOrEmpty(value))
				{
					this.DayOfWeek = null;
				}
				else
				{
					this.DayOfWeek = value.ParseIntegrationString<System.DayOfWeek>();
				}
			}
		}

		/// <summary>
		/// Gets or sets the time of day.
		/// </summary>
		/// <value>
		/// The start time of day.
		/// </value>
		[XmlIgnore]
		[DataMember(EmitDefaultValue = false)]
		public DateTimeForSerialization TimeOfDay
		{
			// Serves as the DataContract member under its own name. XmlSerializer uses
			// TimeOfDayForXmlSerializer instead, which writes the same object as the TimeOfDay
			// element.
			get { return this.GetValue<DateTimeForSerialization>(PropertyType.TimeOfDay); }
			set { this.UpdateValue(PropertyType.TimeOfDay, value); }
		}

		/// <summary>
		/// Gets or sets the time of day for XML serializer.
		/// </summary>
		/// <value>
		/// The time of day for XML serializer.
		/// </value>
		[XmlElement(ElementName = "TimeOfDay")]
		public DateTimeForSerialization TimeOfDayForXmlSerializer
		{
			get { return this.TimeOfDay; }
			set { this.TimeOfDay = value; }
		}

		/// <summary>
		/// Special parsing needed to generate a valid XML template.
		/// </summary>
		/// <value>
		/// The time of day for XML serializer specified.
		/// </value>
		[XmlIgnore]
		public bool TimeOfDayForXmlSerializerSpecified
		{
			// XmlSerializer checks this companion before writing TimeOfDayForXmlSerializer, so the
			// element is left out both when TimeOfDay is null and when it holds no data. HasData
			// uses the same test for the time of day.
			get { return this.TimeOfDay != null && this.TimeOfDay.HasData; }
		}

		/// <summary>
		/// Gets or sets the duration time.
		/// </summary>
		/// <value>
		/// The duration time.
		/// </value>
		[XmlIgnore]
		[DataMember(EmitDefaultValue = false)]
		public DateTimeForSerialization DurationTime
		{
			// Stored under DALIEmergencyDurationTime, so that is the type
			// GetAllowablePropertyTypes must list.
			get { return this.GetValue<DateTimeForSerialization>(PropertyType.DALIEmergencyDurationTime); }
			set { this.UpdateValue(PropertyType.DALIEmergencyDurationTime, value); }
		}

		/// <summary>
		/// Gets or sets the duration time for XML serializer.
		/// </summary>
		/// <value>
		/// The duration time for XML serializer.
		/// </value>
		[XmlElement(ElementName = "DurationTime")]
		public DateTimeForSerialization DurationTimeForXmlSerializer
		{
			get { return this.DurationTime; }
			set { this.DurationTime = value; }
		}

		/// <summary>
		/// Special parsing needed to generate a valid XML template.
		/// </summary>
		/// <value>
		/// The duration time for XML serializer specified.
		/// </value>
		[XmlIgnore]
		public bool DurationTimeForXmlSerializerSpecified
		{
			// Follows the same rule as TimeOfDay: a DurationTime with no data counts as absent for
			// XML output and for HasData.
			get { return this.DurationTime != null && this.DurationTime.HasData; }
		}

		/// <summary>
		/// Gets or sets the function test occurrence.
		/// </summary>
		/// <value>
		/// The function test occurrence.
		/// </value>
		[XmlIgnore]
		public DaliEmergencyTestRecurrence? FunctionTestOccurrence
		{
			// Function and duration occurrences share the DaliEmergencyTestRecurrence enum but are
			// kept in separate slots, FunctionTestOccurrence and DurationTestOccurrence.
			get { return this.GetValue<DaliEmergencyTestRecurrence?>(PropertyType.FunctionTestOccurrence); }
			set { this.UpdateValue(PropertyType.FunctionTestOccurrence, value); }
		}

		/// <summary>
		/// Gets or sets the function test occurrence for serialization.
		/// </summary>
		/// <value>
		/// The function test occurrence for serialization.
		/// </value>
		[XmlElement(ElementName = "FunctionTestOccurrence")]
		[DataMember(Name = "FunctionTestOccurrence", EmitDefaultValue = false)]
		public String FunctionTestOccurrenceForSerialization
		{
			get
			{
				// Returns null when unset, so the XML element and the JSON member are omitted.
				// Otherwise it returns the recurrence's integration string, which the setter
				// parses back.
				if (!this.FunctionTestOccurrence.HasValue)
				{
					return null;
				}
				else
				{
					return this.FunctionTestOccurrence.Value.ToIntegrationString();
				}
			}
			set
			{
				if (String.IsNullOrEmpty(value))
				{
					this.FunctionTestOccurrence = null;
				}
				else
				{
					this.FunctionTestOccurrence = value.ParseIntegrationString<DaliEmergencyTestRecurrence>();
				}
			}
		}

		/// <summary>
		/// Gets or sets the duration test occurrence.
		/// </summary>
		/// <value>
		/// The duration test occurrence.
		/// </value>
		[XmlIgnore]
		public DaliEmergencyTestRecurrence? DurationTestOccurrence
		{
			get { return this.GetValue<DaliEmergencyTestRecurrence?>(PropertyType.DurationTestOccurrence); }
			set { this.UpdateValue(PropertyType.DurationTestOccurrence, value); }
		}

		/// <summary>
		/// Gets or sets the duration test occurrence for serialization.
		/// </summary>
		/// <value>
		/// The duration test occurrence for serialization.
		/// </value>
		[XmlElement(ElementName = "DurationTestOccurrence")]
		[DataMember(Name = "DurationTestOccurrence", EmitDefaultValue = false)]
		public String DurationTestOccurrenceForSerializer
		{
			get
			{
				if (!this.DurationTestOccurrence.HasValue)
				{
					return null;
				}
				else
				{
					return this.DurationTestOccurrence.Value.ToIntegrationString();
				}
			}
			set
			{
				if (String.IsNullOrEmpty(value))
				{
					this.DurationTestOccurrence = null;
				}
				else
				{
					this.DurationTestOccurrence = value.ParseIntegrationString<DaliEmergencyTestRecurrence>();
				}
			}
		}

		/// <summary>
		/// Gets or sets the prolong time.
		/// </summary>
		/// <value>
		/// The prolong time.
		/// </value>
		[XmlIgnore]
		public DaliEmergencyProlongTime? ProlongTime
		{
			// Stored under DALIEmergencyProlongTime. The string property below is what both
			// serializers carry.
			get { return this.GetValue<DaliEmergencyProlongTime?>(PropertyType.DALIEmergencyProlongTime); }
			set { this.UpdateValue(PropertyType.DALIEmergencyProlongTime, value); }
		}

		/// <summary>
		/// Gets or sets the prolong time for serialization.
		/// </summary>
		/// <value>
		/// The prolong time for serialization.
		/// </value>
		[XmlElement(ElementName = "ProlongTime")]
		[DataMember(Name = "ProlongTime", EmitDefaultValue = false)]
		public String ProlongTimeForSerialization
		{
			get
			{
				if (!this.ProlongTime.HasValue)
				{
					return null;
				}
				else
				{
					return this.ProlongTime.Value.ToIntegrationString();
				}
			}
			set
			{
				// An empty ProlongTime element or JSON string clears the value instead of being
				// parsed.
				if (String.IsNullOrEmpty(value))
				{
					this.ProlongTime = null;
				}
				else
				{
					this.ProlongTime = value.ParseIntegrationString<DaliEmergencyProlongTime>();
				}
			}
		}

		/// <summary>
		/// Gets or sets the switch legs.
		/// </summary>
		/// <value>
		/// The switch legs.
		/// </value>
		[XmlArray(ElementName = "SwitchLegs"), XmlArrayItem(ElementName = "SwitchLeg")]
		public List<SwitchLegDefinition> SwitchLegs
		{
			// For XML this list is written as a SwitchLegs array of SwitchLeg items. It has no
			// DataMember, so JSON goes through SwitchLegsForJsonSerialization.
			get { return this.GetValue<List<SwitchLegDefinition>>(PropertyType.SwitchLegDefinition); }
			set { this.UpdateValue(PropertyType.SwitchLegDefinition, value); }
		}

		/// <summary>
		/// Indicates whether <see cref="SwitchLegs"/> is specified.
		/// </summary>
		/// <value><c>true</c> if [switch legs specified]; otherwise, <c>false</c>.</value>
		[XmlIgnore]
		public bool SwitchLegsSpecified
		{
			// An empty list counts as not specified, so the XML array is omitted and HasData
			// ignores it. Reading Count needs SwitchLegs to be non-null.
			get { return this.SwitchLegs.Count != 0; }
		}

		/// <summary>
		/// Gets or sets the switch legs for Json Serialization.
		/// </summary>
		/// <value>
		/// The switch legs.
		/// </value>
		[XmlIgnore]		
		[DataMember(Name = "SwitchLegs", EmitDefaultValue = false)]

		public List<SwitchLegDefinition> SwitchLegsForJsonSerialization
		{
			get
			{
				// An empty list is turned into null so that EmitDefaultValue false drops the JSON
				// member, matching how the XML side omits an empty array.
				if (this.SwitchLegsSpecified)
				{
					return this.SwitchLegs;
				}
				else
				{
					// return null because protocol was designed before JSON serialization.
					// we need to keep JSON output consistent with caseta output.
					return null;
				}
			}

			set { this.SwitchLegs = value; }
		}
		#endregion

		#region HasData
		/// <summary>
		/// Gets a value indicating whether this instance has data.
		/// </summary>
		/// <value>
		/// 	<c>true</c> if this instance has data; otherwise, <c>false</c>.
		/// </value>
		public override Boolean HasData
		{
			get
			{
				// Returns false only when the base has no data and every field here is absent: no
				// day, recurrence or prolong value, no time with data, and an empty switch-leg
				// list. For example, a group with only ProlongTime set, or with a single switch
				// leg, counts as having data.
				if (!base.HasData
					&& !this.DayOfWeek.HasValue  && !this.TimeOfDayForXmlSerializerSpecified 
					&& !this.FunctionTestOccurrence.HasValue && !this.DurationTestOccurrence.HasValue
					&& !this.ProlongTime.HasValue && !this.SwitchLegsSpecified && !this.DurationTimeForXmlSerializerSpecified)
				{
					return false;
				}
				else
				{
					return true;
				}

			}
		}
		#endregion

		#region Clone
		/// <summary>
		/// Returns a deep clone of this instance.
		/// </summary>
		/// <returns></returns>
		public override Object Clone()
		{
			// Identity and schedule fields are copied through the scheduling constructor.
			// String.Clone returns the same immutable instance, while the two
			// DateTimeForSerialization values get their own clones.
			DaliEmergencyTestGroupDefinition definition = new DaliEmergencyTestGroupDefinition(this.Id, (this.Name == null) ? null : (String)this.Name.Clone(), (this.Href == null) ? null : (String)this.Href.Clone(), this.SortOrder, this.DayOfWeek, (this.TimeOfDay == null) ? null : (DateTimeForSerialization)this.TimeOfDay.Clone(), this.FunctionTestOccurrence, this.DurationTestOccurrence, this.ProlongTime, (this.DurationTime == null) ? null : (DateTimeForSerialization)this.DurationTime.Clone());

			// Each switch leg is cloned into the new instance's list, so the copy holds separate
			// SwitchLegDefinition objects. This relies on both lists being non-null.
			this.SwitchLegs.ForEach(switchLegDefinition => definition.SwitchLegs.Add((SwitchLegDefinition)switchLegDefinition.Clone()));

			return definition;
		}
		#endregion

		#region GetAllowablePropertyTypes

		/// <summary>
		/// Gets the allowable property types.
		/// </summary>
		/// <returns></returns>
		protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
		{
			// Add all of this classes Properties to the pass in collection of properties from inheriting classes
			// Allow the base object to define allowable PropertyTypes
			return base.GetAllowablePropertyTypes().Concat(new[]
					{
						PropertyType.DayOfWeek,
						PropertyType.TimeOfDay,
						PropertyType.FunctionTestOccurrence,
						PropertyType.DurationTestOccurrence,
						PropertyType.SwitchLegDefinition,
						PropertyType.DALIEmergencyProlongTime,
						PropertyType.DALIEmergencyDurationTime
					}
				);
		}
		#endregion

		#region Overrides
		/// <summary>
		/// Initializes this instance.
		/// </summary>
		protected override void Initialize()
		{
			// Allow the base object to initialize first
			base.Initialize();

			// Creates the switch-leg list whenever Initialize runs, after base initialization; the
			// values constructor also calls CreateCollections directly.
			this.CreateCollections();
		}
		#endregion

		#region Private Methods
		/// <summary>
		/// Creates the collections.
		/// </summary>
		private void CreateCollections()
		{
			// Initialize the collections
			this.SwitchLegs = new List<SwitchLegDefinition>();
		}
		#endregion
	}
}
