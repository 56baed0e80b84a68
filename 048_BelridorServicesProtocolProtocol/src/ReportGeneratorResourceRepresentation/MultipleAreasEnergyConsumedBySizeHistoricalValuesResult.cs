/*
 * Area report result that holds one list of per-area energy-consumed-by-size values next to the
 * area report parameters from AreaReportResultBase. CreateCollections runs from the
 * PropertyValueDictionary constructor and from Initialize, so the list is never null when the
 * Specified flag or Clone reads it. An empty list is left out of XML and JSON and is not counted
 * by HasData. Clone copies the parameters and clones every area entry into a new result.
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
	/// The MultipleAreasEnergyConsumedBySizeHistoricalValuesResult
	/// </summary>
	[XmlType(TypeName = "MultipleAreasEnergyConsumedBySizeHistoricalValuesResult")]
	[System.Runtime.Serialization.DataContract]
	public class MultipleAreasEnergyConsumedBySizeHistoricalValuesResult :
		AreaReportResultBase
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="MultipleAreasEnergyConsumedBySizeHistoricalValuesResult"/> class.
		/// </summary>
		public MultipleAreasEnergyConsumedBySizeHistoricalValuesResult()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="MultipleAreasEnergyConsumedBySizeHistoricalValuesResult"/> class.
		/// </summary>
		/// <param name="values">The values.</param>
		public MultipleAreasEnergyConsumedBySizeHistoricalValuesResult(PropertyValueDictionary values)
			: base(values)
		{
			// This creates an empty list only when the values applied by the base constructor
			// did not supply one.
			if (AreasEnergyConsumedBySizeHistoricalValues == null)
			{
				CreateCollections();
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="MultipleAreasEnergyConsumedBySizeHistoricalValuesResult"/> class.
		/// </summary>
		/// <param name="areaReportParameters">The area report parameters.</param>
		public MultipleAreasEnergyConsumedBySizeHistoricalValuesResult(AreaReportParameters areaReportParameters)
			: base(areaReportParameters)
		{
		}

		#endregion

		#region Public Properties

		/// <summary>
		/// Gets or sets the AreasEnergyConsumedBySizeHistoricalValues.
		/// </summary>
		[XmlArray]
		[XmlArrayItem(ElementName = "AreaEnergyConsumedBySizeHistoricalValues")]
		public List<AreaEnergyConsumedBySizeHistoricalValues> AreasEnergyConsumedBySizeHistoricalValues
		{
			get
			{
				// The list is a single value in the base store, so callers that add to it change
				// this result directly.
				return GetValue<List<AreaEnergyConsumedBySizeHistoricalValues>>(PropertyType.AreasEnergyConsumedBySizeHistoricalValues);
			}
			set
			{
				UpdateValue(PropertyType.AreasEnergyConsumedBySizeHistoricalValues,
					value);
			}
		}

		/// <summary>
		/// Gets a value indicating whether the AreasEnergyConsumedBySizeHistoricalValues property is specified.
		/// </summary>
		[XmlIgnore]
		public bool AreasEnergyConsumedBySizeHistoricalValuesSpecified
		{
			get
			{
				// This calls Count without a null check and depends on CreateCollections having
				// run.
				return (AreasEnergyConsumedBySizeHistoricalValues.Count != 0);
			}
		}

		/// <summary>
		/// Gets or sets the AreasEnergyConsumedBySizeHistoricalValues for serialization to JSON format.
		/// </summary>
		[XmlIgnore]
		[System.Runtime.Serialization.DataMember(Name = "AreasEnergyConsumedBySizeHistoricalValues",
			EmitDefaultValue = false)]
		public List<AreaEnergyConsumedBySizeHistoricalValues> AreasEnergyConsumedBySizeHistoricalValuesForJsonSerialization
		{
			get
			{
				// Null is returned for an empty list, so no member is written to JSON.
				if (AreasEnergyConsumedBySizeHistoricalValuesSpecified)
				{
					return AreasEnergyConsumedBySizeHistoricalValues;
				}
				else
				{
					return null;
				}
			}
			set
			{
				AreasEnergyConsumedBySizeHistoricalValues = value;
			}
		}

		/// <summary>
		/// Gets a value indicating whether this instance has data.
		/// </summary>
		public override bool HasData
		{
			get
			{
				// An empty list adds nothing, so the result holds data only if the base does or
				// the list has at least one entry.
				return (base.HasData ||
					AreasEnergyConsumedBySizeHistoricalValuesSpecified);
			}
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Creates a copy of this instance.
		/// </summary>
		/// <returns>
		/// A copy of this <see cref="MultipleAreasEnergyConsumedBySizeHistoricalValuesResult"/>.
		/// </returns>
		public override object Clone()
		{
			// The parameters are cloned first, and the area entries are then copied one by one
			// into the new result's list.
			MultipleAreasEnergyConsumedBySizeHistoricalValuesResult multipleAreaEnergyConsumedBySizeHistoricalValuesResult;

			// Create a new MultipleAreasEnergyConsumedBySizeHistoricalValuesResult
			multipleAreaEnergyConsumedBySizeHistoricalValuesResult = new MultipleAreasEnergyConsumedBySizeHistoricalValuesResult((AreaReportParameters == null ?
					null :
					(AreaReportParameters) AreaReportParameters.Clone()));

			// Clone the AreasEnergyConsumedBySizeHistoricalValues
			AreasEnergyConsumedBySizeHistoricalValues.ForEach(delegate(AreaEnergyConsumedBySizeHistoricalValues areaEnergyConsumedBySizeHistoricalValues)
			{
				// Each entry is cloned rather than shared; for example, two source entries produce
				// two new objects in the copy.
				multipleAreaEnergyConsumedBySizeHistoricalValuesResult.AreasEnergyConsumedBySizeHistoricalValues.Add((AreaEnergyConsumedBySizeHistoricalValues) areaEnergyConsumedBySizeHistoricalValues.Clone());
			});

			return multipleAreaEnergyConsumedBySizeHistoricalValuesResult;
		}

		#endregion

		#region Protected Methods

		/// <summary>
		/// Gets the allowable property types of this instance.
		/// </summary>
		/// <returns>The allowable property types.</returns>
		protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
		{
			// The list key is appended to the inherited area report keys.
			return base.GetAllowablePropertyTypes().Concat(new[] {
				PropertyType.AreasEnergyConsumedBySizeHistoricalValues,
			});
		}

		/// <summary>
		/// Initialize this instance. (Overrides should call base.Initialize() first.)
		/// </summary>
		protected override void Initialize()
		{
			// The base setup runs before CreateCollections, following the order that the summary
			// asks for.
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
			// This assignment goes through UpdateValue, and it needs the list key to be in the
			// allowed set.
			AreasEnergyConsumedBySizeHistoricalValues = new List<AreaEnergyConsumedBySizeHistoricalValues>();
		}

		#endregion
	}
}
