/*
 * Describes which areas a report covers, adding an area list and a report duration to the type,
 * periods and resolution kept by ReportParameters. Every value lives in the base class's property
 * store under a PropertyType key, read through GetValue and written through UpdateValue, so the
 * properties have no fields of their own. Areas goes to XmlSerializer directly and to the
 * DataContract serializer through AreasForJsonSerialization, and both paths drop an empty list.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Belridor.Services.Protocol.ProtocolDataContract.AreaResourceRepresentation;
using Belridor.Services.Protocol.ProtocolDataContract.DateTimeRepresentation;

namespace Belridor.Services.Protocol.ProtocolDataContract.ReportGeneratorResourceRepresentation
{
	[DataContract]
	[XmlType]
	public class AreaReportParameters : ReportParameters
	{
		#region Constructors

		public AreaReportParameters()
		{
		}

		public AreaReportParameters(PropertyValueDictionary values)
			: base(values)
		{
			// Initialize collections for deserialization
			if (this.Areas == null)
			{
				this.CreateCollections();
			}
		}

		public AreaReportParameters(List<AreaHyperReference> areas, ReportType? reportType)
			: this(areas, reportType, null, null, null)
		{
		}

		public AreaReportParameters(List<AreaHyperReference> areas, ReportType? reportType, ReportDuration? reportDuration)
			: this(areas, reportType, reportDuration, null, null)
		{
		}

		public AreaReportParameters(List<AreaHyperReference> areas, ReportType? reportType, List<DateTimePeriodForSerialization> dateTimePeriods)
			: this(areas, reportType, null, dateTimePeriods, null)
		{
		}

		public AreaReportParameters(List<AreaHyperReference> areas, ReportType? reportType, List<DateTimePeriodForSerialization> dateTimePeriods, ReportResolution? reportResolution)
			: this(areas, reportType, null, dateTimePeriods, reportResolution)
		{
		}

		/// <summary>
		/// The shorter constructors all forward here, passing null for what they omit; duration is
		/// set by this class, while type, periods and resolution go to the base.
		/// </summary>
		public AreaReportParameters(List<AreaHyperReference> areas, ReportType? reportType, ReportDuration? reportDuration, List<DateTimePeriodForSerialization> dateTimePeriods, ReportResolution? reportResolution)
			: base(reportType, dateTimePeriods, reportResolution)
		{
			this.Areas = areas;
			this.ReportDuration = reportDuration;
		}

		#endregion

		#region Public properties

		[XmlArray]
		[XmlArrayItem(ElementName = "Area")]
		public List<AreaHyperReference> Areas
		{
			get { return this.GetValue<List<AreaHyperReference>>(PropertyType.Areas); }
			set { this.UpdateValue(PropertyType.Areas, value); }
		}

		/// <summary>
		/// XmlSerializer reads this by its name pattern to decide whether to write Areas, so a null
		/// or empty list produces no Areas element.
		/// </summary>
		[XmlIgnore]
		public bool AreasSpecified
		{
			get { return this.Areas != null && this.Areas.Any(); }
		}

		/// <summary>
		/// Returns null for an empty list so that EmitDefaultValue = false leaves Areas out of
		/// JSON; an empty list and a null list both give no Areas member.
		/// </summary>
		[XmlIgnore]
		[DataMember(Name = "Areas", EmitDefaultValue = false)]
		public List<AreaHyperReference> AreasForJsonSerialization
		{
			get { return this.AreasSpecified ? this.Areas : null; }
			set { this.Areas = value; }
		}

		#endregion

		#region PropertyObjectValueBase

		public override bool HasData
		{
			get { return base.HasData || this.AreasSpecified; }
		}

		#endregion

		#region ICloneable

		/// <summary>
		/// Copies duration, resolution and type, then rebuilds Areas and DateTimePeriods with a
		/// Clone of each item, so editing the copy's lists leaves this object's intact. A null list
		/// stays unset in the copy, while an empty one becomes a new empty list.
		/// </summary>
		public override object Clone()
		{
			var areaReportParameters = new AreaReportParameters();

			areaReportParameters.ReportDuration = this.ReportDuration;
			areaReportParameters.ReportResolution = this.ReportResolution;
			areaReportParameters.ReportType = this.ReportType;

			if (this.Areas != null)
			{
				areaReportParameters.Areas = new List<AreaHyperReference>();
				this.Areas.ForEach(area => areaReportParameters.Areas.Add((AreaHyperReference)area.Clone()));
			}

			if (this.DateTimePeriods != null)
			{
				areaReportParameters.DateTimePeriods = new List<DateTimePeriodForSerialization>();
				this.DateTimePeriods.ForEach(dateTimePeriod => areaReportParameters.DateTimePeriods.Add((DateTimePeriodForSerialization)dateTimePeriod.Clone()));
			}

			// Energy consumption sources are copied only when EnergyConsumptionSourcesSpecified is
			// true, and each entry is added as it is, without a Clone call.
			if (this.EnergyConsumptionSourcesSpecified)
			{
				areaReportParameters.EnergyConsumptionSources = new List<ReportTemplateResourceRepresentation.EnergyConsumptionSource>();
				this.EnergyConsumptionSources.ForEach(energyConsumptionSource => areaReportParameters.EnergyConsumptionSources.Add(energyConsumptionSource));
			}

			return areaReportParameters;
		}

		#endregion

		#region PropertyValueObjectBase

		/// <summary>
		/// Extends the base's key list with Areas rather than replacing it, so the inherited report
		/// keys stay included.
		/// </summary>
		protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
		{
			return base.GetAllowablePropertyTypes().Concat(new[] { PropertyType.Areas });
		}

		#endregion

		#region MarshalByRefObject

		protected override void Initialize()
		{
			base.Initialize();

			// Initialize collections for deserialization
			this.CreateCollections();
		}

		#endregion

		#region Private methods

		private void CreateCollections()
		{
			this.Areas = new List<AreaHyperReference>();
		}

		#endregion
	}
}
