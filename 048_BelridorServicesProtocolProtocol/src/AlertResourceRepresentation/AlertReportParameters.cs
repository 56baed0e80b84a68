/*
 * Describes the filter for an alert report: an area, a report type, an optional period, and lists
 * of alert types and statuses, each held in the inherited property store. The public constructors
 * all lead into one private constructor, which first runs the dictionary constructor so that the
 * lists exist and then assigns the given values. JSON sees the enum lists as string lists
 * converted through ToIntegrationString and ParseIntegrationString, while XML writes them as
 * repeated elements. The Specified flags treat empty lists, and periods with neither end set, as
 * absent.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Belridor.Services.Protocol.ProtocolDataContract.AreaResourceRepresentation;
using Belridor.Services.Protocol.ProtocolDataContract.DateTimeRepresentation;
using Belridor.Core.Utils;

namespace Belridor.Services.Protocol.ProtocolDataContract.AlertResourceRepresentation
{
	[XmlType, DataContract]
	public class AlertReportParameters : PropertyValueObjectBase
	{
		public AlertReportParameters()
		{
		}

		/// <summary>
		/// After the base constructor, both lists are set to new empty instances.
		/// </summary>
		public AlertReportParameters(PropertyValueDictionary values)
			: base(values)
		{
			CreateCollections();
		}

		public AlertReportParameters(AreaHyperReference area, ReportType? reportType)
			: this(area, reportType, (List<AlertTypes>)null, null, (List<AlertStatus>)null)
		{
		}

		public AlertReportParameters(AreaHyperReference area, ReportType? reportType, DateTimePeriodForSerialization dateTimePeriods)
			: this(area, reportType, (List<AlertTypes>)null, dateTimePeriods, (List<AlertStatus>)null)
		{
		}

		public AlertReportParameters(ReportType? reportType)
			: this(null, reportType, (List<AlertTypes>)null, null, (List<AlertStatus>)null)
		{
		}

		public AlertReportParameters(ReportType? reportType,
			DateTimePeriodForSerialization dateTimePeriod)
			: this((AreaHyperReference)null, reportType, (List<AlertTypes>)null, dateTimePeriod, (List<AlertStatus>)null)
		{
		}

		/// <summary>
		/// Every public overload passes null for both lists, so the empty lists made by the chained
		/// constructor are replaced with null here.
		/// </summary>
		private AlertReportParameters(AreaHyperReference area, ReportType? reportType,
			List<AlertTypes> alertTypes, DateTimePeriodForSerialization dateTimePeriod, List<AlertStatus> alertStatusList)
			: this((PropertyValueDictionary)null)
		{
			Area = area;
			ReportType = reportType;
			DateTimePeriod = dateTimePeriod;
			AlertTypes = alertTypes;
			AlertStatuses = alertStatusList;
		}

		[XmlIgnore]
		public AreaHyperReference Area
		{
			get { return GetValue<AreaHyperReference>(PropertyType.Areas); }
			set { UpdateValue(PropertyType.Areas, value); }
		}

		/// <summary>
		/// Shared by XML and JSON under the name Area. It returns null when the area is missing or
		/// has no data, so both serializers leave it out.
		/// </summary>
		[XmlElement(ElementName = "Area"), DataMember(Name = "Area", EmitDefaultValue = false)]
		public AreaHyperReference AreaForJsonSerialization
		{
			get { return AreaSpecified ? Area : null; }
			set { Area = value; }
		}

		[XmlIgnore]
		public bool AreaSpecified
		{
			get { return Area != null && Area.HasData; }
		}

		[XmlIgnore]
		public ReportType? ReportType
		{
			get { return GetValue<ReportType?>(PropertyType.ReportType); }
			set { UpdateValue(PropertyType.ReportType, value); }
		}

		[XmlElement(ElementName = "ReportType"), DataMember(Name = "ReportType", EmitDefaultValue = false)]
		public string ReportTypeForSerialization
		{
			get { return ReportType.HasValue ? ReportType.Value.ToIntegrationString() : null; }
			set { ReportType = string.IsNullOrEmpty(value) ? null : (ReportType?)value.ParseIntegrationString<ReportType>(); }
		}

		/// <summary>
		/// XmlSerializer writes these enum values itself, without going through ToIntegrationString
		/// as the JSON member does.
		/// </summary>
		[XmlArray, XmlArrayItem(ElementName = "AlertType")]
		public List<AlertTypes> AlertTypes
		{
			get { return GetValue<List<AlertTypes>>(PropertyType.AlertType); }
			set { UpdateValue(PropertyType.AlertType, value); }
		}

		/// <summary>
		/// Builds a new string list on each read, so edits to the returned list do not reach
		/// AlertTypes. For example, two stored types read as two integration strings, while an
		/// empty list reads as null and is omitted.
		/// </summary>
		[XmlIgnore, DataMember(Name = "AlertTypes", EmitDefaultValue = false)]
		public List<string> AlertTypesForJsonSerialization
		{
			get
			{
				if (AlertTypesSpecified)
				{
					List<string> alertTypeStrings = new List<string>();
					foreach (AlertTypes alertType in AlertTypes)
						alertTypeStrings.Add(alertType.ToIntegrationString());
					return alertTypeStrings;
				}
				return null;
			}
			// Null and empty input both leave AlertTypes null rather than empty. Otherwise each
			// string is parsed in order, duplicates included.
			set
			{
				if (value == null || value.Count == 0)
					AlertTypes = null;
				else
				{
					AlertTypes = new List<AlertTypes>();
					foreach (string alertType in value)
						AlertTypes.Add(alertType.ParseIntegrationString<AlertTypes>());
				}
			}
		}

		[XmlIgnore]
		public bool AlertTypesSpecified
		{
			get { return AlertTypes != null && AlertTypes.Count > 0; }
		}

		[XmlIgnore]
		public DateTimePeriodForSerialization DateTimePeriod
		{
			get { return GetValue<DateTimePeriodForSerialization>(PropertyType.DateTimePeriods); }
			set { UpdateValue(PropertyType.DateTimePeriods, value); }
		}

		[XmlElement(ElementName = "DateTimePeriod"), DataMember(Name = "DateTimePeriod", EmitDefaultValue = false)]
		public DateTimePeriodForSerialization DateTimePeriodForJsonSerialization
		{
			get { return DateTimePeriodSpecified ? DateTimePeriod : null; }
			set { DateTimePeriod = value; }
		}

		/// <summary>
		/// A period only counts when at least one end is set: a period with only a start is
		/// specified, but one with both ends null is not, and the member above then returns null.
		/// </summary>
		[XmlIgnore]
		public bool DateTimePeriodSpecified
		{
			get { return DateTimePeriod != null && (DateTimePeriod.StartDateTime.HasValue || DateTimePeriod.EndDateTime.HasValue); }
		}

		[XmlArray, XmlArrayItem(ElementName = "AlertStatus")]
		public List<AlertStatus> AlertStatuses
		{
			get { return GetValue<List<AlertStatus>>(PropertyType.AlertStatus); }
			set { UpdateValue(PropertyType.AlertStatus, value); }
		}

		/// <summary>
		/// Works like AlertTypesForJsonSerialization but for statuses: a new string list on each
		/// read, or null when there are none.
		/// </summary>
		[XmlIgnore, DataMember(Name = "AlertStatuses", EmitDefaultValue = false)]
		public List<string> AlertStatusesForJsonSerialization
		{
			get
			{
				if (AlertStatusesSpecified)
				{
					List<string> alertStatusStrings = new List<string>();
					foreach (AlertStatus alertStatus in AlertStatuses)
						alertStatusStrings.Add(alertStatus.ToIntegrationString());
					return alertStatusStrings;
				}
				return null;
			}
			set
			{
				if (value == null || value.Count == 0)
					AlertStatuses = null;
				else
				{
					AlertStatuses = new List<AlertStatus>();
					foreach (string alertStatusString in value)
						AlertStatuses.Add(alertStatusString.ParseIntegrationString<AlertStatus>());
				}
			}
		}

		[XmlIgnore]
		public bool AlertStatusesSpecified
		{
			get { return AlertStatuses != null && AlertStatuses.Count > 0; }
		}

		public override bool HasData
		{
			get
			{
                // A status list on its own also makes this true.
                return (base.HasData || AreaSpecified || ReportType.HasValue || DateTimePeriodSpecified || AlertTypesSpecified || AlertStatusesSpecified);
			}
		}

		/// <summary>
		/// Starts from the ReportType-only constructor, which leaves both lists null, and then
		/// copies each part that is present. Area and DateTimePeriod are copied through their own
		/// Clone, and the enum lists element by element into new lists, so an empty list stays
		/// empty instead of becoming null.
		/// </summary>
		public override object Clone()
		{
			AlertReportParameters alertReportParameters = new AlertReportParameters(ReportType);
			if (Area != null)
				alertReportParameters.Area = (AreaHyperReference)Area.Clone();
			if (DateTimePeriod != null)
				alertReportParameters.DateTimePeriod = (DateTimePeriodForSerialization)DateTimePeriod.Clone();
			if (AlertTypes != null)
			{
				alertReportParameters.AlertTypes = new List<AlertTypes>();
				AlertTypes.ForEach(alertType => alertReportParameters.AlertTypes.Add(alertType));
			}
			if (AlertStatuses != null)
			{
				alertReportParameters.AlertStatuses = new List<AlertStatus>();
				AlertStatuses.ForEach(alertStatus => alertReportParameters.AlertStatuses.Add(alertStatus));
			}
			return alertReportParameters;
		}

		protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
		{
			return new[]
			{
				PropertyType.Areas, PropertyType.ReportType, PropertyType.AlertType, PropertyType.DateTimePeriods,
				PropertyType.AlertStatus
			};
		}

		/// <summary>
		/// Runs the base initialization, then makes both lists empty, so neither list is null
		/// afterwards.
		/// </summary>
		protected override void Initialize()
		{
			base.Initialize();
			CreateCollections();
		}

		private void CreateCollections()
		{
			AlertTypes = new List<AlertTypes>();
			AlertStatuses = new List<AlertStatus>();
		}
	}
}
