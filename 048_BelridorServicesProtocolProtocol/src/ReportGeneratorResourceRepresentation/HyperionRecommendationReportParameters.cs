/*
 * Extends the shade-group report parameters with one optional problem type. That value is stored
 * under its own key, and XML and JSON see it as a string element. Clone deep-copies the inherited
 * parts: it clones the shade group reference, rebuilds the start time from its DateTime, copies
 * the resolution and clones each date-time period. Only then does it add the problem type. The
 * allowed key set is the inherited set plus HyperionProblemType.
 */
#region Using Directives

using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;

using Belridor.Core.Utils;
using Belridor.Services.Protocol.ProtocolDataContract.DateTimeRepresentation;
using Belridor.Services.Protocol.ProtocolDataContract.ShadeGroupResourceRepresentation;

#endregion

namespace Belridor.Services.Protocol.ProtocolDataContract.ReportGeneratorResourceRepresentation
{
	/// <summary>
	/// The HyperionRecommendationReportParameters
	/// </summary>
	[XmlType]
	[DataContract]
	public class HyperionRecommendationReportParameters :
		ShadeGroupReportParameters
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="HyperionRecommendationReportParameters"/> class.
		/// </summary>
		public HyperionRecommendationReportParameters()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="HyperionRecommendationReportParameters"/> class.
		/// </summary>
		/// <param name="values">The values.</param>
		public HyperionRecommendationReportParameters(PropertyValueDictionary values) :
			base(values)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="HyperionRecommendationReportParameters"/> class.
		/// </summary>
		/// <param name="shadeGroup">The shadeGroup.</param>
		/// <param name="reportType">Type of the report.</param>
		/// <param name="startDateTime">The startDateTime.</param>
		/// <param name="reportDuration">Duration of the report.</param>
		/// <param name="problemType">The problemType</param>
		public HyperionRecommendationReportParameters(ShadeGroupHyperReference shadeGroup,
			ReportType? reportType,
			System.DateTime? startDateTime,
			ReportDuration? reportDuration,
			HyperionProblemType? problemType) :
			base(shadeGroup,
			reportType,
			startDateTime,
			reportDuration)
		{
			// The base constructor runs first and sets the four shade-group values, and then the
			// problem type is added.
			HyperionProblemType = problemType;
		}

		#endregion

		#region Public Properties

		/// <summary>
		/// Gets or sets the HyperionProblemType.
		/// </summary>
		[XmlIgnore]
		public HyperionProblemType? HyperionProblemType
		{
			get
			{
				return GetValue<HyperionProblemType?>(PropertyType.HyperionProblemType);
			}
			set
			{
				UpdateValue(PropertyType.HyperionProblemType,
					value);
			}
		}

		/// <summary>
		/// Gets or sets the HyperionProblemType for serialization.
		/// </summary>
		[XmlElement(ElementName = "HyperionProblemType")]
		[DataMember(Name = "HyperionProblemType",
			EmitDefaultValue = false)]
		public string HyperionProblemTypeForSerialization
		{
			get
			{
				// A null value produces no XML element and no JSON member.
				if (!HyperionProblemType.HasValue)
				{
					return null;
				}
				else
				{
					return HyperionProblemType.Value.ToIntegrationString();
				}
			}
			set
			{
				// An empty string read from XML or JSON clears the value instead of being parsed.
				if (string.IsNullOrEmpty(value))
				{
					HyperionProblemType = null;
				}
				else
				{
					HyperionProblemType = value.ParseIntegrationString<HyperionProblemType>();
				}
			}
		}

		/// <summary>
		/// Gets a value indicating whether this instance has data.
		/// </summary>
		public override bool HasData
		{
			get
			{
				// Parameters that set only a problem type still count as holding data.
				return (base.HasData ||
					HyperionProblemType.HasValue);
			}
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Creates a copy of this instance.
		/// </summary>
		/// <returns>
		/// A copy of this <see cref="HyperionRecommendationReportParameters"/>.
		/// </returns>
		public override object Clone()
		{
			// The copy is built through the five-argument constructor. ReportResolution and
			// DateTimePeriods are then set on it afterwards, because that constructor takes
			// neither of them.
			ShadeGroupHyperReference shadeGroup;
			ReportType? reportType;
			System.DateTime? startDateTime;
			HyperionRecommendationReportParameters hyperionRecommendationReportParameters;

			// Clone the ShadeGroup
			shadeGroup = (ShadeGroup == null ?
				null :
				(ShadeGroupHyperReference) ShadeGroup.Clone());

			// Created a copy of the ReportType
			reportType = ReportType;

			// Created a copy of the DateTime
			startDateTime = (StartDateTime == null ?
				(System.DateTime?) null :
				StartDateTime.DateTime);

			// Create a new object combining the data
			hyperionRecommendationReportParameters = new HyperionRecommendationReportParameters(shadeGroup,
				reportType,
				startDateTime,
				ReportDuration,
				HyperionProblemType);

			// Set the resolution
			hyperionRecommendationReportParameters.ReportResolution = ReportResolution;

			// If there are DateTimePeriods
			if (DateTimePeriods != null)
			{
				// Create a new list of DateTimePeriods
				hyperionRecommendationReportParameters.DateTimePeriods = new List<DateTimePeriodForSerialization>();

				// Each period is cloned, so the two objects never share period instances. For
				// example, a source list of two periods yields two new period objects. If the
				// source list is null, the copy's DateTimePeriods is not assigned.
				DateTimePeriods.ForEach(delegate(DateTimePeriodForSerialization dateTimePeriod)
				{
					hyperionRecommendationReportParameters.DateTimePeriods.Add((DateTimePeriodForSerialization) dateTimePeriod.Clone());
				});
			}

			return hyperionRecommendationReportParameters;
		}

		#endregion

		#region Protected Methods

		/// <summary>
		/// Gets the allowable property types of this instance.
		/// </summary>
		/// <returns>The allowable property types.</returns>
		protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
		{
			// The inherited keys are kept and HyperionProblemType is appended to them, so the
			// shade-group properties remain allowed.
			return base.GetAllowablePropertyTypes().Concat(new[] {
				PropertyType.HyperionProblemType,
			});
		}

		#endregion
	}
}
