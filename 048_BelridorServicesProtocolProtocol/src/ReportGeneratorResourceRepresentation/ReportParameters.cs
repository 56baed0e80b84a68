/*
 * Carries a report request: a report type, a duration, a resolution, a list of time periods and a
 * list of energy consumption sources, all kept in the base class's property store. The three enum
 * values reach both XML and the data-contract serializer as strings made by ToIntegrationString
 * and read back with ParseIntegrationString. The two lists go to XML directly and to the
 * data-contract serializer through wrapper properties that turn an empty list into null so it is
 * omitted. The public constructors all chain into one private constructor, and Clone copies the
 * periods by cloning each one.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Belridor.Core.Utils;
using Belridor.Services.Protocol.ProtocolDataContract.DateTimeRepresentation;
using Belridor.Services.Protocol.ProtocolDataContract.ReportTemplateResourceRepresentation;

namespace Belridor.Services.Protocol.ProtocolDataContract.ReportGeneratorResourceRepresentation
{
	/// <summary>
	/// This class is serialized as the Request from a client application to the the Report Generator 
	/// Service or as the Response from client application to the Report Generator Server with the 
	/// deserialized object on the Report Generator Server acting as the Request to the Report Generator 
	/// Resource
	/// </summary>
	[XmlType]
	[DataContract]
	public class ReportParameters : PropertyValueObjectBase
	{
		/// <summary>
		/// Default Constructor
		/// </summary>
		public ReportParameters()
		{
		}

		/// <summary>
		/// Constructor is used internally by the serialization framework
		/// </summary>
		/// <param name="values"></param>
		public ReportParameters(PropertyValueDictionary values)
			: base(values)
		{
			// Runs after the base constructor has taken the dictionary; lists it supplied are kept,
			// and only missing ones end up as new empty lists.
			List<DateTimePeriodForSerialization> dateTimePeriods = DateTimePeriods;
			List<EnergyConsumptionSource> energyConsumptionSources = EnergyConsumptionSources;
			CreateCollections();
			if (dateTimePeriods != null)
			{
				DateTimePeriods = dateTimePeriods;
			}
			if (energyConsumptionSources != null)
			{
				EnergyConsumptionSources = energyConsumptionSources;
			}
		}

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="reportType"></param>
		public ReportParameters(ReportType? reportType)
			: this(reportType, null, (List<DateTimePeriodForSerialization>)null, null)
		{
		}

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="reportType"></param>
		/// <param name="reportDuration"></param>
		public ReportParameters(ReportType? reportType, ReportDuration? reportDuration)
			: this(reportType, reportDuration, (List<DateTimePeriodForSerialization>)null, null)
		{
		}

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="reportType"></param>
		/// <param name="dateTimePeriods"></param>
		public ReportParameters(ReportType? reportType, List<DateTimePeriodForSerialization> dateTimePeriods)
			: this(reportType, null, dateTimePeriods, null)
		{
		}

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="reportType"></param>
		/// <param name="dateTimePeriods"></param>
		/// <param name="reportResolution"></param>
		public ReportParameters(ReportType? reportType, List<DateTimePeriodForSerialization> dateTimePeriods, ReportResolution? reportResolution)
			: this(reportType, null, dateTimePeriods, reportResolution)
		{
		}

		/// <summary>
		/// Every public overload ends here. Overloads without a duration or a period list pass null
		/// for them.
		/// </summary>
		private ReportParameters(ReportType? reportType, ReportDuration? reportDuration, List<DateTimePeriodForSerialization> dateTimePeriods, ReportResolution? reportResolution)
		{
			ReportType = reportType;
			ReportDuration = reportDuration;
			DateTimePeriods = dateTimePeriods;
			ReportResolution = reportResolution;
		}

		/// <summary>
		/// Represents the type of Report that is being requested. It is optional, so requests from 
		/// the client of report parameterized html pages need only send data in the report parameters.
		/// </summary>
		[XmlIgnore]
		public ReportType? ReportType
		{
			get { return GetValue<ReportType?>(PropertyType.ReportType); }
			set { UpdateValue(PropertyType.ReportType, value); }
		}
		/// <summary>
		/// When ElementName is used in XmlElementAttribute, the Name property value is used.
		/// </summary>
		[XmlElement(ElementName = "ReportType")]
		[DataMember(Name = "ReportType", EmitDefaultValue = false)]
		public string ReportTypeForSerialization
		{
			get
			{
				// Null maps to null, so EmitDefaultValue false omits the data-contract member and
				// XmlSerializer writes no element.
				if (ReportType == null)
				{
					return null;
				}
				return ReportType.Value.ToIntegrationString();
			}
			set
			{
				// Null and empty text both clear the value; any other text goes to
				// ParseIntegrationString.
				if (string.IsNullOrEmpty(value))
				{
					ReportType = null;
				}
				else
				{
					ReportType = value.ParseIntegrationString<ReportType>();
				}
			}
		}

		/// <summary>
		/// Represents dynamic representation of the DateTimePeriods property, where some pre-defined value related to time 
		/// determines the effective DateTimePeriods
		/// </summary>
		[XmlIgnore]
		public ReportDuration? ReportDuration
		{
			get { return GetValue<ReportDuration?>(PropertyType.ReportDuration); }
			set { UpdateValue(PropertyType.ReportDuration, value); }
		}
		/// <summary>
		/// When ElementName is used in XmlElementAttribute, the Name property value is used.
		/// </summary>
		[XmlElement(ElementName = "ReportDuration")]
		[DataMember(Name = "ReportDuration", EmitDefaultValue = false)]
		public string ReportDurationForSerialization
		{
			get
			{
				// Same null-to-null rule as ReportTypeForSerialization, so an unset duration is
				// left out of both formats.
				if (ReportDuration == null)
				{
					return null;
				}
				return ReportDuration.Value.ToIntegrationString();
			}
			set
			{
				// Empty text clears the duration instead of being parsed.
				if (string.IsNullOrEmpty(value))
				{
					ReportDuration = null;
				}
				else
				{
					ReportDuration = value.ParseIntegrationString<ReportDuration>();
				}
			}
		}

		/// <summary>
		/// Represents the requested resolution of the report data that the client would like back
		/// from the Report Generator Service. The Report Generator Service defines the supported resolutions
		/// and will use the requested resolution as a suggestion, sending back the report data at the chosen resolution
		/// that it determines makes sense given the data.
		/// </summary>
		[XmlIgnore]
		public ReportResolution? ReportResolution
		{
			get { return GetValue<ReportResolution?>(PropertyType.ReportResolution); }
			set { UpdateValue(PropertyType.ReportResolution, value); }
		}
		/// <summary>
		/// When ElementName is used in XmlElementAttribute, the Name property value is used.
		/// </summary>
		[XmlElement(ElementName = "ReportResolution")]
		[DataMember(Name = "ReportResolution", EmitDefaultValue = false)]
		public string ReportResolutionForSerialization
		{
			get
			{
				// An unset resolution serializes as nothing, the same as ReportType.
				if (ReportResolution == null)
				{
					return null;
				}
				return ReportResolution.Value.ToIntegrationString();
			}
			set
			{
				// Null or empty text clears the resolution.
				if (string.IsNullOrEmpty(value))
				{
					ReportResolution = null;
				}
				else
				{
					ReportResolution = value.ParseIntegrationString<ReportResolution>();
				}
			}
		}

		/// <summary>
		/// Represents the DateTimePeriods for the generated report. If this is empty/null, then
		/// the DateTimePeriods will be determined by the ReportType. If both ReportType and DateTimePeriods have data,
		/// the ReportType will be used.
		/// </summary>
		[XmlArray]
		[XmlArrayItem(ElementName = "DateTimePeriod")]
		public List<DateTimePeriodForSerialization> DateTimePeriods
		{
			// Written to XML as a DateTimePeriods array of DateTimePeriod elements. It is not a
			// data-contract member; the data contract uses DateTimePeriodsForJsonSerialization
			// instead.
			get { return GetValue<List<DateTimePeriodForSerialization>>(PropertyType.DateTimePeriods); }
			set { UpdateValue(PropertyType.DateTimePeriods, value); }
		}
		/// <summary>
		/// This property needs to be manually updated when using DateTimePeriodsForJsonSerialization
		/// </summary>
		[XmlIgnore]
		public bool DateTimePeriodsSpecified
		{
			// Computed rather than stored. It is true only for a non-null list with at least one
			// entry, so XmlSerializer's Specified convention leaves an empty list out.
			get { return DateTimePeriods != null && DateTimePeriods.Count > 0; }
		}
		/// <summary>
		/// When DataMemberAttribute is used in XmlElementAttribute, the Name property value is ignored. For backwards-compatibility
		/// the GstValueName can be used
		/// </summary>
		[XmlIgnore]
		[DataMember(Name = "DateTimePeriods", EmitDefaultValue = false)]
		public List<DateTimePeriodForSerialization> DateTimePeriodsForJsonSerialization
		{
			// Returns null for an empty list so EmitDefaultValue false omits it. The setter stores
			// whatever it receives, null included.
			get { return DateTimePeriodsSpecified ? DateTimePeriods : null; }
			set { DateTimePeriods = value; }
		}

		/// <summary>
		/// Represents the EnergyConsumptionSources for the generated report.
		/// </summary>
		[XmlArray]
		[XmlArrayItem(ElementName = "EnergyConsumptionSource")]
		public List<EnergyConsumptionSource> EnergyConsumptionSources
		{
			// Holds enum values, written to XML as EnergyConsumptionSource elements. The data
			// contract carries them as strings through
			// EnergyConsumptionSourcesForJsonSerialization.
			get { return GetValue<List<EnergyConsumptionSource>>(PropertyType.EnergyConsumptionSources); }
			set { UpdateValue(PropertyType.EnergyConsumptionSources, value); }
		}
		/// <summary>
		/// This property needs to be manually updated when using EnergyConsumptionSourcesForJsonSerialization
		/// </summary>
		[XmlIgnore]
		public bool EnergyConsumptionSourcesSpecified
		{
			// True only for a non-null, non-empty list.
			get { return EnergyConsumptionSources != null && EnergyConsumptionSources.Count > 0; }
		}
		/// <summary>
		/// When DataMemberAttribute is used in XmlElementAttribute, the Name property value is ignored. For backwards-compatibility
		/// the GstValueName can be used
		/// </summary>
		[XmlIgnore]
		[DataMember(Name = "EnergyConsumptionSources", EmitDefaultValue = false)]
		public List<string> EnergyConsumptionSourcesForJsonSerialization
		{
			get 
			{
				// Builds a new list of strings on each read, so adding to the returned list does
				// not change EnergyConsumptionSources.
				return EnergyConsumptionSourcesSpecified ? EnergyConsumptionSources.Select(energyConsumptionSource => energyConsumptionSource.ToIntegrationString()).ToList() : null;
			}
			set
			{
				// Null and empty input both leave the property null, not an empty list.
				if (value == null || value.Count == 0)
				{
					EnergyConsumptionSources = null;
					return;
				}

				// A new list replaces the old one before parsing, so entries from an earlier value
				// are not kept. Each string is parsed on its own; for example, two strings give a
				// list of two enum values in the same order.
				EnergyConsumptionSources = new List<EnergyConsumptionSource>();

				foreach (string energyConsumptionSourceAsString in value)
				{
					EnergyConsumptionSources.Add(energyConsumptionSourceAsString.ParseIntegrationString<EnergyConsumptionSource>());
				}
			}
		}

		/// <summary>
		/// Indicates whether this object has data
		/// </summary>
		public override bool HasData
		{
			get
			{
				// Empty lists, such as the ones CreateCollections makes, do not count as data.
				// Only a set enum value or a list with entries does.
				return base.HasData || ReportType != null || ReportDuration != null || DateTimePeriodsSpecified || ReportResolution != null || EnergyConsumptionSourcesSpecified;
			}
		}

		/// <summary>
		/// Creates a deep copy of this instance.
		/// </summary>
		/// <returns>
		/// A deep copy of the instance from which it was cloned
		/// </returns>
		public override object Clone()
		{
			// Type and duration go through the constructor and resolution through the initializer.
			// The constructor leaves DateTimePeriods null until the step below.
			ReportParameters reportParametersCopy = new ReportParameters(ReportType, ReportDuration) { ReportResolution = ReportResolution };
			// A non-null period list is copied even when it is empty. Each period is cloned, so
			// the copy shares no period object with the original.
			if (DateTimePeriods != null)
			{
				reportParametersCopy.DateTimePeriods = new List<DateTimePeriodForSerialization>();
				DateTimePeriods.ForEach(dateTimePeriod => reportParametersCopy.DateTimePeriods.Add((DateTimePeriodForSerialization)dateTimePeriod.Clone()));
			}
			// Sources are copied only when the list has entries, and an empty source list is not
			// carried over. They are enum values, so adding each one is already a full copy.
			if (EnergyConsumptionSourcesSpecified)
			{
				reportParametersCopy.EnergyConsumptionSources = new List<EnergyConsumptionSource>();
				EnergyConsumptionSources.ForEach(energyConsumptionSource => reportParametersCopy.EnergyConsumptionSources.Add(energyConsumptionSource));
			}
			return reportParametersCopy;
		}

		/// <summary>
		/// Gets the allowable property types that this object supports via the GetValue/UpdateValue methods
		/// </summary>
		/// <returns>An enumerable of PropertyType</returns>
		protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
		{
			// Every key that the properties above read and write is listed here.
			return new[]
			{
				PropertyType.ReportType,
				PropertyType.ReportDuration,
				PropertyType.DateTimePeriods,
				PropertyType.ReportResolution,
				PropertyType.EnergyConsumptionSources
			};
		}

		/// <summary>
		/// Override of the base Initialize method to allow for initialization of collections.
		/// </summary>
		protected override void Initialize()
		{
			// The base step runs first, then both lists are replaced with empty ones.
			base.Initialize();
			CreateCollections();
		}

		/// <summary>
		/// Shared by the dictionary constructor and Initialize. It overwrites both lists, so
		/// calling it on a filled object discards their entries.
		/// </summary>
		private void CreateCollections()
		{
			DateTimePeriods = new List<DateTimePeriodForSerialization>();
			EnergyConsumptionSources = new List<EnergyConsumptionSource>();
		}
	}
}
