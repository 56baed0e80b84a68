/*
 * Area report result that holds one list of per-area energy-consumed and maximum-energy values,
 * alongside the area report parameters from AreaReportResultBase. The list must never be null,
 * because the Specified flag and Clone read it directly. CreateCollections therefore runs from the
 * PropertyValueDictionary constructor and from Initialize. An empty list is omitted from XML and
 * JSON and does not count toward HasData. Clone copies the parameters and each area entry into a
 * new result.
 */
#region Using Directives

using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

using Belridor.Services.Protocol.ProtocolDataContract.AreaResourceRepresentation;

#endregion

namespace Belridor.Services.Protocol.ProtocolDataContract.ReportGeneratorResourceRepresentation
{
	/// <summary>
	/// The MultipleAreasEnergyConsumedAndMaxEnergyHistoricalValuesResult
	/// </summary>
	[XmlType(TypeName = "MultipleAreasEnergyConsumedAndMaxEnergyHistoricalValuesResult")]
	[System.Runtime.Serialization.DataContract]
	public class MultipleAreasEnergyConsumedAndMaxEnergyHistoricalValuesResult :
		AreaReportResultBase
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="MultipleAreasEnergyConsumedAndMaxEnergyHistoricalValuesResult"/> class.
		/// </summary>
		public MultipleAreasEnergyConsumedAndMaxEnergyHistoricalValuesResult()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="MultipleAreasEnergyConsumedAndMaxEnergyHistoricalValuesResult"/> class.
		/// </summary>
		/// <param name="values">The values.</param>
		public MultipleAreasEnergyConsumedAndMaxEnergyHistoricalValuesResult(PropertyValueDictionary values)
			: base(values)
		{
			// This sets the list to a new empty one only when the values applied by the base
			// constructor did not supply one.
			if (AreasEnergyConsumedAndMaxEnergyHistoricalValues == null)
			{
				CreateCollections();
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="MultipleAreasEnergyConsumedAndMaxEnergyHistoricalValuesResult"/> class.
		/// </summary>
		/// <param name="areaReportParameters">The area report parameters.</param>
		public MultipleAreasEnergyConsumedAndMaxEnergyHistoricalValuesResult(AreaReportParameters areaReportParameters)
			: base(areaReportParameters)
		{
		}

		#endregion

		#region Public Properties

		/// <summary>
		/// Gets or sets the AreasEnergyConsumedAndMaxEnergyHistoricalValues.
		/// </summary>
		[XmlArray]
		[XmlArrayItem(ElementName = "AreaEnergyConsumedAndMaxEnergyHistoricalValues")]
		public List<AreaEnergyConsumedAndMaxEnergyHistoricalValues> AreasEnergyConsumedAndMaxEnergyHistoricalValues
		{
			get
			{
				// The list is kept in the base store under its key, so the same instance is
				// returned on every read.
				return GetValue<List<AreaEnergyConsumedAndMaxEnergyHistoricalValues>>(PropertyType.AreasEnergyConsumedAndMaxEnergyHistoricalValues);
			}
			set
			{
				UpdateValue(PropertyType.AreasEnergyConsumedAndMaxEnergyHistoricalValues,
					value);
			}
		}

		/// <summary>
		/// Gets a value indicating whether the AreasEnergyConsumedAndMaxEnergyHistoricalValues property is specified.
		/// </summary>
		[XmlIgnore]
		public bool AreasEnergyConsumedAndMaxEnergyHistoricalValuesSpecified
		{
			get
			{
				// Count is read without a null check, so this depends on CreateCollections having
				// run.
				return (AreasEnergyConsumedAndMaxEnergyHistoricalValues.Count != 0);
			}
		}

		/// <summary>
		/// Gets or sets the AreasEnergyConsumedAndMaxEnergyHistoricalValues for serialization to JSON format.
		/// </summary>
		[XmlIgnore]
		[System.Runtime.Serialization.DataMember(Name = "AreasEnergyConsumedAndMaxEnergyHistoricalValues",
			EmitDefaultValue = false)]
		public List<AreaEnergyConsumedAndMaxEnergyHistoricalValues> AreasEnergyConsumedAndMaxEnergyHistoricalValuesForJsonSerialization
		{
			get
			{
				// Zero entries map to null, so EmitDefaultValue=false omits the member.
				// XmlSerializer uses the Specified flag to do the same.
				if (AreasEnergyConsumedAndMaxEnergyHistoricalValuesSpecified)
				{
					return AreasEnergyConsumedAndMaxEnergyHistoricalValues;
				}
				else
				{
					return null;
				}
			}
			set
			{
				AreasEnergyConsumedAndMaxEnergyHistoricalValues = value;
			}
		}

		/// <summary>
		/// Gets a value indicating whether this instance has data.
		/// </summary>
		public override bool HasData
		{
			get
			{
				// A result whose only content is an empty area list counts as empty, unless the
				// base reports data.
				return (base.HasData ||
					AreasEnergyConsumedAndMaxEnergyHistoricalValuesSpecified);
			}
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Creates a copy of this instance.
		/// </summary>
		/// <returns>
		/// A copy of this <see cref="MultipleAreasEnergyConsumedAndMaxEnergyHistoricalValuesResult"/>.
		/// </returns>
		public override object Clone()
		{
			// The copy starts from a clone of the AreaReportParameters, and the area entries are
			// added to it afterwards.
			MultipleAreasEnergyConsumedAndMaxEnergyHistoricalValuesResult multipleAreaEnergyConsumedAndMaxEnergyHistoricalValuesResult;

			// Create a new MultipleAreasEnergyConsumedAndMaxEnergyHistoricalValuesResult
			multipleAreaEnergyConsumedAndMaxEnergyHistoricalValuesResult = new MultipleAreasEnergyConsumedAndMaxEnergyHistoricalValuesResult((AreaReportParameters == null ?
					null :
					(AreaReportParameters) AreaReportParameters.Clone()));

			// Clone the AreasEnergyConsumedAndMaxEnergyHistoricalValues
			AreasEnergyConsumedAndMaxEnergyHistoricalValues.ForEach(delegate(AreaEnergyConsumedAndMaxEnergyHistoricalValues areaEnergyConsumedAndMaxEnergyHistoricalValues)
			{
				// Each entry is cloned, so two results never share entry objects; for example,
				// four source entries give four new entries.
				multipleAreaEnergyConsumedAndMaxEnergyHistoricalValuesResult.AreasEnergyConsumedAndMaxEnergyHistoricalValues.Add((AreaEnergyConsumedAndMaxEnergyHistoricalValues) areaEnergyConsumedAndMaxEnergyHistoricalValues.Clone());
			});

			return multipleAreaEnergyConsumedAndMaxEnergyHistoricalValuesResult;
		}

		#endregion

		#region Protected Methods

		/// <summary>
		/// Gets the allowable property types of this instance.
		/// </summary>
		/// <returns>The allowable property types.</returns>
		protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
		{
			// The inherited area report keys stay allowed, and the list key is added to them.
			return base.GetAllowablePropertyTypes().Concat(new[] {
				PropertyType.AreasEnergyConsumedAndMaxEnergyHistoricalValues,
			});
		}

		/// <summary>
		/// Initialize this instance. (Overrides should call base.Initialize() first.)
		/// </summary>
		protected override void Initialize()
		{
			// The base setup runs before the list is created.
			base.Initialize();

			CreateCollections();
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// Creates the collections used in this instance.
		/// </summary>
		private void CreateCollections()
		{
			// This assignment goes through UpdateValue under the list key listed in
			// GetAllowablePropertyTypes.
			AreasEnergyConsumedAndMaxEnergyHistoricalValues = new List<AreaEnergyConsumedAndMaxEnergyHistoricalValues>();
		}

		#endregion
	}
}
