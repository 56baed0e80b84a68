/*
 * Abstract base for recommendation report results. It holds the
 * HyperionRecommendationReportParameters object under its own key and marks results as
 * ICommuniqueBody. A parameters object that is null or holds no data counts as unspecified. It is
 * then left out of both XML and JSON and does not contribute to HasData. Derived results extend
 * the allowed key set and add their own data.
 */
#region Using Directives

using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

#endregion

namespace Belridor.Services.Protocol.ProtocolDataContract.ReportGeneratorResourceRepresentation
{
	/// <summary>
	/// The HyperionRecommendationReportResultBase
	/// </summary>
	[XmlType]
	[DataContract]
	public abstract class HyperionRecommendationReportResultBase :
		PropertyValueObjectBase,
		ICommuniqueBody
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="HyperionRecommendationReportResultBase"/> class.
		/// </summary>
		public HyperionRecommendationReportResultBase()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="HyperionRecommendationReportResultBase"/> class.
		/// </summary>
		/// <param name="values">The values.</param>
		public HyperionRecommendationReportResultBase(PropertyValueDictionary values) :
			base(values)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="HyperionRecommendationReportResultBase"/> class.
		/// </summary>
		/// <param name="hyperionRecommendationReportParameters">The hyperionRecommendationReportParameters.</param>
		public HyperionRecommendationReportResultBase(HyperionRecommendationReportParameters hyperionRecommendationReportParameters)
		{
			// The parameters object is stored by reference, and derived Clone methods pass in a
			// clone rather than the original.
			HyperionRecommendationReportParameters = hyperionRecommendationReportParameters;
		}

		#endregion

		#region Public Properties

		/// <summary>
		/// Gets or sets the HyperionRecommendationReportParameters.
		/// </summary>
		[XmlElement]
		public HyperionRecommendationReportParameters HyperionRecommendationReportParameters
		{
			get
			{
				return GetValue<HyperionRecommendationReportParameters>(PropertyType.HyperionRecommendationReportParameters);
			}
			set
			{
				UpdateValue(PropertyType.HyperionRecommendationReportParameters,
					value);
			}
		}

		/// <summary>
		/// Gets a value indicating whether the HyperionRecommendationReportParameters property is specified.
		/// </summary>
		[XmlIgnore]
		public bool HyperionRecommendationReportParametersSpecified
		{
			get
			{
				// This checks the nested object's own HasData, so a parameters object with no
				// values set is treated the same as null.
				return (HyperionRecommendationReportParameters != null &&
					HyperionRecommendationReportParameters.HasData);
			}
		}

		/// <summary>
		/// Gets or sets the HyperionRecommendationReportParameters for serialization to JSON format.
		/// </summary>
		[XmlIgnore]
		[DataMember(Name = "HyperionRecommendationReportParameters",
			EmitDefaultValue = false)]
		public HyperionRecommendationReportParameters HyperionRecommendationReportParametersForJsonSerialization
		{
			get
			{
				// Returning null for unspecified parameters lets EmitDefaultValue=false drop the
				// member from JSON.
				if (HyperionRecommendationReportParametersSpecified)
				{
					return HyperionRecommendationReportParameters;
				}
				else
				{
					return null;
				}
			}
			set
			{
				HyperionRecommendationReportParameters = value;
			}
		}

		/// <summary>
		/// Gets a value indicating whether this instance has data.
		/// </summary>
		public override bool HasData
		{
			get
			{
				// A result carries data if the base reports some or if its parameters hold data.
				return (base.HasData ||
					HyperionRecommendationReportParametersSpecified);
			}
		}

		#endregion

		#region Protected Methods

		/// <summary>
		/// Gets the allowable property types of this instance.
		/// </summary>
		/// <returns>The allowable property types.</returns>
		protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
		{
			// This builds a fresh array without consulting any base key set, and derived classes
			// append their own keys to it.
			return new[] {
				PropertyType.HyperionRecommendationReportParameters,
			};
		}

		#endregion
	}
}
