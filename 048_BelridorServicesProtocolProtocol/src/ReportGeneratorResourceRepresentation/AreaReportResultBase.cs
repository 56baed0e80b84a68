/*
 * Base for results computed over areas. It holds the AreaReportParameters that produced the result
 * under the PropertyType.AreaReportParameters key, and exposes them to XML and JSON only when they
 * carry data.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.ReportGeneratorResourceRepresentation
{
	[DataContract]
	[XmlType]
	public abstract class AreaReportResultBase : PropertyValueObjectBase, ICommuniqueBody
	{
		#region Constructors

		public AreaReportResultBase()
		{
		}

		public AreaReportResultBase(PropertyValueDictionary values)
			: base(values)
		{
		}

		/// <summary>
		/// Assigns through the property setter, so the value goes into the base store like any
		/// other update.
		/// </summary>
		public AreaReportResultBase(AreaReportParameters areaReportParameters)
		{
			this.AreaReportParameters = areaReportParameters;
		}

		#endregion

		#region Public properties

		[XmlElement]
		public AreaReportParameters AreaReportParameters
		{
			get { return this.GetValue<AreaReportParameters>(PropertyType.AreaReportParameters); }
			set { this.UpdateValue(PropertyType.AreaReportParameters, value); }
		}

		/// <summary>
		/// A parameters object that is present but has no data counts as unspecified, so it is left
		/// out of both XML and JSON output.
		/// </summary>
		[XmlIgnore]
		public bool AreaReportParametersSpecified
		{
			get { return this.AreaReportParameters != null && this.AreaReportParameters.HasData; }
		}

		[XmlIgnore]
		[DataMember(Name = "AreaReportParameters", EmitDefaultValue = false)]
		public AreaReportParameters AreaReportParametersForJsonSerialization
		{
			get { return this.AreaReportParametersSpecified ? this.AreaReportParameters : null; }
			set { this.AreaReportParameters = value; }
		}

		#endregion

		#region PropertyObjectValueBase

		public override bool HasData
		{
			get { return base.HasData || this.AreaReportParametersSpecified; }
		}

		#endregion

		#region PropertyValueObjectBase

		/// <summary>
		/// Returns only its own key instead of extending the base's list.
		/// </summary>
		protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
		{
			return new[]
				{
					PropertyType.AreaReportParameters
				};
		}

		#endregion
	}
}
