/*
 * Records how an area of a given space type was used over time, adding a space-type reference and
 * a list of HistoricalValue entries to the area kept by AreaValuesBase. Each member lives in the
 * base property store under a PropertyType key. Each is written to XML directly and to JSON
 * through a proxy that returns null when there is nothing to send. Initialize and the dictionary
 * constructor both give SpaceUtilizations a new empty list.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Belridor.Services.Protocol.ProtocolDataContract.AreaResourceRepresentation;
using Belridor.Services.Protocol.ProtocolDataContract.ReportTemplateResourceRepresentation;
using Belridor.Services.Protocol.ProtocolDataContract.SpaceTypeResourceRepresentation;

namespace Belridor.Services.Protocol.ProtocolDataContract.ReportGeneratorResourceRepresentation
{
	[DataContract]
	[XmlType]
	public class AreaSpaceUtilizationHistoricalValues : AreaValuesBase
	{
		#region Constructors

		public AreaSpaceUtilizationHistoricalValues()
		{
		}

		public AreaSpaceUtilizationHistoricalValues(PropertyValueDictionary values)
			: base(values)
		{
			// Initialize collections for deserialization
			CreateCollections();
		}

		public AreaSpaceUtilizationHistoricalValues(SpaceTypeHyperReference spaceType, AreaHyperReference areaHyperReference)
			: base(areaHyperReference)
		{
			this.SpaceType = spaceType;
		}

		#endregion

		#region Public properties

		[XmlElement]
		public SpaceTypeHyperReference SpaceType
		{
			get { return this.GetValue<SpaceTypeHyperReference>(PropertyType.SpaceTypeHyperReference); }
			set { this.UpdateValue(PropertyType.SpaceTypeHyperReference, value); }
		}

		/// <summary>
		/// A space type that is present but has no data is treated as absent in both XML and JSON.
		/// </summary>
		[XmlIgnore]
		public bool SpaceTypeSpecified
		{
			get { return this.SpaceType != null && this.SpaceType.HasData; }
		}

		[XmlIgnore]
		[DataMember(Name = "SpaceType", EmitDefaultValue = false)]
		public SpaceTypeHyperReference SpaceTypeForJsonSerializer
		{
			get { return this.SpaceTypeSpecified ? this.SpaceType : null; }
			set { this.SpaceType = value; }
		}

		[XmlArray]
		[XmlArrayItem(ElementName = "SpaceUtilization")]
		public List<HistoricalValue> SpaceUtilizations
		{
			get { return this.GetValue<List<HistoricalValue>>(PropertyType.SpaceUtilizations); }
			set { this.UpdateValue(PropertyType.SpaceUtilizations, value); }
		}

		/// <summary>
		/// An empty history counts as unspecified, so XmlSerializer writes no SpaceUtilizations
		/// element and the JSON proxy yields null.
		/// </summary>
		[XmlIgnore]
		public bool SpaceUtilizationsSpecified
		{
			get { return this.SpaceUtilizations != null && this.SpaceUtilizations.Any(); }
		}

		[XmlIgnore]
		[DataMember(Name = "SpaceUtilizations", EmitDefaultValue = false)]
		public List<HistoricalValue> SpaceUtilizationsForJsonSerialization
		{
			get { return this.SpaceUtilizationsSpecified ? this.SpaceUtilizations : null; }
			set { this.SpaceUtilizations = value; }
		}

		#endregion

		#region PropertyValueObjectBase

		/// <summary>
		/// Any one of area, space type or a single utilization entry is enough; an object with an
		/// empty list and no references has no data unless the base says otherwise.
		/// </summary>
		public override bool HasData
		{
			get { return base.HasData || this.SpaceTypeSpecified || this.SpaceUtilizationsSpecified; }
		}

		#endregion

		#region ICloneable

		/// <summary>
		/// Space type and area are cloned when non-null and passed to the constructor. Each
		/// HistoricalValue is cloned into a new list, which stays unset when this object's list is
		/// null.
		/// </summary>
		public override object Clone()
		{
			var areaSpaceUtilizationHistoricalValues = new AreaSpaceUtilizationHistoricalValues(this.SpaceType == null ? null : (SpaceTypeHyperReference)this.SpaceType.Clone(), 
																								this.Area == null ? null : (AreaHyperReference)this.Area.Clone());

			if (this.SpaceUtilizations != null)
			{
				areaSpaceUtilizationHistoricalValues.SpaceUtilizations = new List<HistoricalValue>();
				this.SpaceUtilizations.ForEach(historicalValue => areaSpaceUtilizationHistoricalValues.SpaceUtilizations.Add((HistoricalValue)historicalValue.Clone()));
			}

			return areaSpaceUtilizationHistoricalValues;
		}

		#endregion

		#region PropertyValueObjectBase

		/// <summary>
		/// Adds the space-type and history keys to the area key inherited from AreaValuesBase.
		/// </summary>
		protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
		{
			return base.GetAllowablePropertyTypes().Concat(new[] { PropertyType.SpaceTypeHyperReference, PropertyType.SpaceUtilizations });
		}

		#endregion

		#region MarshalByRefObject

		protected override void Initialize()
		{
			base.Initialize();

			// Initialize collections for deserialization
			CreateCollections();
		}

		#endregion

		#region Private methods

		private void CreateCollections()
		{
			this.SpaceUtilizations = new List<HistoricalValue>();
		}

		#endregion
	}
}
