/*
 * Pairs the recommendation report parameters, held by the base class, with a request id and a list
 * of HyperionRecommendation items. The list must never be null, because the Specified flag and
 * Clone call Count and ForEach on it. CreateCollections therefore runs from the
 * PropertyValueDictionary constructor and from Initialize. An empty list or an empty id is treated
 * as absent, both for serialization and for HasData. Clone deep-copies the parameters and each
 * recommendation into a new result.
 */
#region Using Directives

using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

using Belridor.Core.Utils;
using Belridor.Services.Protocol.ProtocolDataContract.ShadeGroupResourceRepresentation;

#endregion

namespace Belridor.Services.Protocol.ProtocolDataContract.ReportGeneratorResourceRepresentation
{
	/// <summary>
	/// The HyperionRecommendationReportResult
	/// </summary>
	[XmlType(TypeName = "HyperionRecommendationReportResult")]
	[System.Runtime.Serialization.DataContract]
	public class HyperionRecommendationReportResult :
		HyperionRecommendationReportResultBase
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="HyperionRecommendationReportResult"/> class.
		/// </summary>
		public HyperionRecommendationReportResult()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="HyperionRecommendationReportResult"/> class.
		/// </summary>
		/// <param name="values">The values.</param>
		public HyperionRecommendationReportResult(PropertyValueDictionary values) :
			base(values)
		{
			// This sets HyperionRecommendations to a new empty list after the base constructor has
			// finished with the given values, when those values did not supply a list.
			if (HyperionRecommendations == null)
			{
				CreateCollections();
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="HyperionRecommendationReportResult"/> class.
		/// </summary>
		/// <param name="hyperionRecommendationReportParameters">The hyperionRecommendationReportParameters.</param>
		/// <param name="recommendationRequestId">The recommendationRequestId.</param>
		public HyperionRecommendationReportResult(HyperionRecommendationReportParameters hyperionRecommendationReportParameters,
			string recommendationRequestId) :
			base(hyperionRecommendationReportParameters)
		{
			// The base constructor stores the parameters, and then the request id is added here.
			RecommendationRequestId = recommendationRequestId;
		}

		#endregion

		#region Public Properties

		/// <summary>
		/// Gets or sets the HyperionRecommendations.
		/// </summary>
		[XmlArray]
		[XmlArrayItem(ElementName = "HyperionRecommendation")]
		public List<HyperionRecommendation> HyperionRecommendations
		{
			get
			{
				// The list is kept as one value in the base store, so this returns the same list
				// instance each time and callers can add to it in place.
				return GetValue<List<HyperionRecommendation>>(PropertyType.HyperionRecommendations);
			}
			set
			{
				UpdateValue(PropertyType.HyperionRecommendations,
					value);
			}
		}

		/// <summary>
		/// Gets a value indicating whether the HyperionRecommendations property is specified.
		/// </summary>
		[XmlIgnore]
		public bool HyperionRecommendationsSpecified
		{
			get
			{
				// This flag reads Count directly, so it depends on the list already having been
				// created.
				return (HyperionRecommendations.Count != 0);
			}
		}

		/// <summary>
		/// Gets or sets the HyperionRecommendations for serialization to JSON format.
		/// </summary>
		[XmlIgnore]
		[System.Runtime.Serialization.DataMember(Name = "HyperionRecommendations",
			EmitDefaultValue = false)]
		public List<HyperionRecommendation> HyperionRecommendationsForJsonSerialization
		{
			get
			{
				// An empty list maps to null here, so EmitDefaultValue=false leaves it out of
				// JSON. XmlSerializer uses HyperionRecommendationsSpecified for the same purpose.
				if (HyperionRecommendationsSpecified)
				{
					return HyperionRecommendations;
				}
				else
				{
					return null;
				}
			}
			set
			{
				HyperionRecommendations = value;
			}
		}

		/// <summary>
		/// Gets or sets the RecommendationRequestId.
		/// </summary>
		[XmlElement]
		public string RecommendationRequestId
		{
			get
			{
				return GetValue<string>(PropertyType.RecommendationRequestId);
			}
			set
			{
				UpdateValue(PropertyType.RecommendationRequestId,
					value);
			}
		}

		/// <summary>
		/// Gets a value indicating whether the RecommendationRequestId property is specified.
		/// </summary>
		[XmlIgnore]
		public bool RecommendationRequestIdSpecified
		{
			get
			{
				return (!string.IsNullOrEmpty(RecommendationRequestId));
			}
		}

		/// <summary>
		/// Gets or sets the RecommendationRequestId for serialization to JSON format.
		/// </summary>
		[XmlIgnore]
		[System.Runtime.Serialization.DataMember(Name = "RecommendationRequestId",
			EmitDefaultValue = false)]
		public string RecommendationRequestIdForJsonSerializer
		{
			get
			{
				if (RecommendationRequestIdSpecified)
				{
					return RecommendationRequestId;
				}
				else
				{
					return null;
				}
			}
			set
			{
				RecommendationRequestId = value;
			}
		}

		/// <summary>
		/// Gets a value indicating whether this instance has data.
		/// </summary>
		public override bool HasData
		{
			get
			{
				// A result that holds only empty parameters, an empty list and an empty id counts
				// as empty.
				return (base.HasData ||
					HyperionRecommendationsSpecified ||
					RecommendationRequestIdSpecified);
			}
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Creates a copy of this instance.
		/// </summary>
		/// <returns>
		/// A copy of this <see cref="HyperionRecommendationReportResult"/>.
		/// </returns>
		public override object Clone()
		{
			// The parameters are cloned through their own Clone. Each recommendation is then
			// cloned into the new result's list, so editing one result's items leaves the other
			// result unchanged. For example, three recommendations in the source become three new
			// objects in the copy.
			HyperionRecommendationReportResult hyperionRecommendationReportResult;

			// Create a new HyperionRecommendationReportResult
			hyperionRecommendationReportResult = new HyperionRecommendationReportResult((HyperionRecommendationReportParameters == null ?
					null :
					(HyperionRecommendationReportParameters) HyperionRecommendationReportParameters.Clone()),
				(RecommendationRequestId == null ?
					null :
					(string) RecommendationRequestId.Clone()));

			// Clone the HyperionRecommendation
			HyperionRecommendations.ForEach(delegate(HyperionRecommendation hyperionRecommendation)
			{
				hyperionRecommendationReportResult.HyperionRecommendations.Add((HyperionRecommendation) hyperionRecommendation.Clone());
			});

			return hyperionRecommendationReportResult;
		}

		#endregion

		#region Protected Methods

		/// <summary>
		/// Gets the allowable property types of this instance.
		/// </summary>
		/// <returns>The allowable property types.</returns>
		protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
		{
			// The base key HyperionRecommendationReportParameters is kept, and the list and the id
			// are added to it.
			return base.GetAllowablePropertyTypes().Concat(new[] {
				PropertyType.HyperionRecommendations,
				PropertyType.RecommendationRequestId,
			});
		}

		/// <summary>
		/// Initialize this instance. (Overrides should call base.Initialize() first.)
		/// </summary>
		protected override void Initialize()
		{
			// The base setup runs first, which keeps the order that the summary asks overrides to
			// follow; the list is created afterwards.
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
			// This assignment goes through UpdateValue, so HyperionRecommendations must be in the
			// allowed key set for it to succeed.
			HyperionRecommendations = new List<HyperionRecommendation>();
		}

		#endregion
	}
}
