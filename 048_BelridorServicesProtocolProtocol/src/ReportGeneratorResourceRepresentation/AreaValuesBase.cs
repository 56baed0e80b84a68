/*
 * Shared base for per-area report values. It keeps one area reference under
 * PropertyType.AreaHyperReference and writes it as an XML element, or to JSON through
 * AreaForJsonSerializer, only when the reference has data. AreaSpaceUtilizationHistoricalValues
 * builds on it by extending GetAllowablePropertyTypes and HasData.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Belridor.Services.Protocol.ProtocolDataContract.AreaResourceRepresentation;

namespace Belridor.Services.Protocol.ProtocolDataContract.ReportGeneratorResourceRepresentation
{
	[DataContract]
	[XmlType]
	public abstract class AreaValuesBase : PropertyValueObjectBase
	{
		#region Constructors

		public AreaValuesBase()
		{
		}

		public AreaValuesBase(PropertyValueDictionary values)
			: base(values)
		{
		}

		public AreaValuesBase(AreaHyperReference areaHyperReference)
		{
			this.Area = areaHyperReference;
		}

		#endregion

		#region Public properties

		[XmlElement]
		public AreaHyperReference Area
		{
			get { return this.GetValue<AreaHyperReference>(PropertyType.AreaHyperReference); }
			set { this.UpdateValue(PropertyType.AreaHyperReference, value); }
		}

		/// <summary>
		/// Requires both a non-null reference and HasData, so an empty reference is dropped from
		/// XML and JSON alike.
		/// </summary>
		[XmlIgnore]
		public bool AreaSpecified
		{
			get { return this.Area != null && this.Area.HasData; }
		}

		[XmlIgnore]
		[DataMember(Name = "Area", EmitDefaultValue = false)]
		public AreaHyperReference AreaForJsonSerializer
		{
			get { return this.AreaSpecified ? this.Area : null; }
			set { this.Area = value; }
		}

		#endregion

		#region PropertyObjectValueBase

		public override bool HasData
		{
			get { return base.HasData || this.AreaSpecified; }
		}

		#endregion

		#region PropertyValueObjectBase

		protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
		{
			return new[] { PropertyType.AreaHyperReference };
		}

		#endregion
	}
}
