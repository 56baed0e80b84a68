/*
 * Models one tuning recommendation: the object type it concerns, a parameter type, its current and
 * recommended integer values, and a weight. Every value is nullable and kept in the base class's
 * keyed store. Each enum has one string form shared by XML (as an attribute) and JSON, converted
 * with ToIntegrationString and ParseIntegrationString. Each integer is exposed directly to the
 * DataContract serializer and through a non-nullable twin for XmlSerializer. That twin is guarded
 * by a Specified flag, so an unset value is never read through it.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

using Belridor.Core.Utils;

#endregion

namespace Belridor.Services.Protocol.ProtocolDataContract.ReportGeneratorResourceRepresentation
{
	/// <summary>
	/// The HyperionRecommendation
	/// </summary>
	[XmlType]
	[DataContract]
	public class HyperionRecommendation :
		PropertyValueObjectBase
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="HyperionRecommendation"/> class.
		/// </summary>
		public HyperionRecommendation()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="HyperionRecommendation"/> class.
		/// </summary>
		/// <param name="values">The values.</param>
		public HyperionRecommendation(PropertyValueDictionary values) :
			base(values)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="HyperionRecommendation"/> class.
		/// </summary>
		/// <param name="associatedObjectType">Type of the associated object.</param>
		/// <param name="currentValue">The currentValue.</param>
		/// <param name="hyperionParameterType">Type of the hyperionParameter.</param>
		/// <param name="recommendedValue">The recommendedValue.</param>
		/// <param name="weight">The weight.</param>
		public HyperionRecommendation(ProtocolObjectType? associatedObjectType,
			int? currentValue,
			HyperionParameterType? hyperionParameterType,
			int? recommendedValue,
			int? weight)
		{
			// Nullable values are passed straight to the setters, so a null argument leaves that
			// key holding null.
			AssociatedObjectType = associatedObjectType;
			CurrentValue = currentValue;
			HyperionParameterType = hyperionParameterType;
			RecommendedValue = recommendedValue;
			Weight = weight;
		}

		#endregion

		#region Public Properties

		/// <summary>
		/// Gets or sets the AssociatedObjectType.
		/// </summary>
		[XmlIgnore]
		public ProtocolObjectType? AssociatedObjectType
		{
			get
			{
				// Marked XmlIgnore because XmlSerializer reaches this value only through the
				// string property below.
				return GetValue<ProtocolObjectType?>(PropertyType.AssociatedObjectType);
			}
			set
			{
				UpdateValue(PropertyType.AssociatedObjectType,
					value);
			}
		}

		/// <summary>
		/// Gets or sets the AssociatedObjectType for serialization.
		/// </summary>
		[XmlAttribute(AttributeName = "AssociatedObjectType")]
		[DataMember(Name = "AssociatedObjectType",
			EmitDefaultValue = false)]
		public string AssociatedObjectTypeForSerialization
		{
			get
			{
				// With no value the string is null. XmlSerializer then writes no attribute, and
				// EmitDefaultValue=false writes no JSON member.
				if (!AssociatedObjectType.HasValue)
				{
					return null;
				}
				else
				{
					return AssociatedObjectType.Value.ToIntegrationString();
				}
			}
			set
			{
				// An empty or missing attribute reads back as null, so a null value survives a
				// serialize and deserialize round trip.
				if (string.IsNullOrEmpty(value))
				{
					AssociatedObjectType = null;
				}
				else
				{
					AssociatedObjectType = value.ParseIntegrationString<ProtocolObjectType>();
				}
			}
		}

		/// <summary>
		/// Gets or sets the CurrentValue.
		/// </summary>
		[XmlIgnore]
		[DataMember(EmitDefaultValue = false)]
		public int? CurrentValue
		{
			get
			{
				// The DataContract serializer handles the nullable directly;
				// EmitDefaultValue=false skips it when it is null.
				return GetValue<int?>(PropertyType.CurrentValue);
			}
			set
			{
				UpdateValue(PropertyType.CurrentValue,
					value);
			}
		}

		/// <summary>
		/// Gets or sets the CurrentValue for XmlSerializer.
		/// </summary>
		[XmlAttribute(AttributeName = "CurrentValue")]
		public int CurrentValueForXmlSerializer
		{
			get
			{
				// XmlSerializer reads this getter only when CurrentValueForXmlSerializerSpecified
				// is true, which guarantees that .Value has something to return.
				return CurrentValue.Value;
			}
			set
			{
				// On deserialization an attribute value such as 40 becomes CurrentValue = 40, and
				// the Specified flag turns true.
				CurrentValue = value;
			}
		}

		/// <summary>
		/// Gets a value indicating whether the CurrentValueForXmlSerializer property is specified.
		/// </summary>
		[XmlIgnore]
		public bool CurrentValueForXmlSerializerSpecified
		{
			get
			{
				// This flag follows the naming XmlSerializer looks for, so the CurrentValue
				// attribute is written only when a value is set.
				return CurrentValue.HasValue;
			}
		}

		/// <summary>
		/// Gets or sets the HyperionParameterType.
		/// </summary>
		[XmlIgnore]
		public HyperionParameterType? HyperionParameterType
		{
			get
			{
				return GetValue<HyperionParameterType?>(PropertyType.HyperionParameterType);
			}
			set
			{
				UpdateValue(PropertyType.HyperionParameterType,
					value);
			}
		}

		/// <summary>
		/// Gets or sets the HyperionParameterType for serialization.
		/// </summary>
		[XmlAttribute(AttributeName = "HyperionParameterType")]
		[DataMember(Name = "HyperionParameterType",
			EmitDefaultValue = false)]
		public string HyperionParameterTypeForSerialization
		{
			get
			{
				if (!HyperionParameterType.HasValue)
				{
					return null;
				}
				else
				{
					return HyperionParameterType.Value.ToIntegrationString();
				}
			}
			set
			{
				// This conversion mirrors AssociatedObjectTypeForSerialization, both in how the
				// enum becomes a string and in how an empty input becomes null.
				if (string.IsNullOrEmpty(value))
				{
					HyperionParameterType = null;
				}
				else
				{
					HyperionParameterType = value.ParseIntegrationString<HyperionParameterType>();
				}
			}
		}

		/// <summary>
		/// Gets or sets the RecommendedValue.
		/// </summary>
		[XmlIgnore]
		[DataMember(EmitDefaultValue = false)]
		public int? RecommendedValue
		{
			get
			{
				return GetValue<int?>(PropertyType.RecommendedValue);
			}
			set
			{
				UpdateValue(PropertyType.RecommendedValue,
					value);
			}
		}

		/// <summary>
		/// Gets or sets the RecommendedValue for XmlSerializer.
		/// </summary>
		[XmlAttribute(AttributeName = "RecommendedValue")]
		public int RecommendedValueForXmlSerializer
		{
			get
			{
				// This getter has the same Specified guard as CurrentValueForXmlSerializer.
				return RecommendedValue.Value;
			}
			set
			{
				RecommendedValue = value;
			}
		}

		/// <summary>
		/// Gets a value indicating whether the RecommendedValueForXmlSerializer property is specified.
		/// </summary>
		[XmlIgnore]
		public bool RecommendedValueForXmlSerializerSpecified
		{
			get
			{
				return RecommendedValue.HasValue;
			}
		}

		/// <summary>
		/// Gets or sets the Weight.
		/// </summary>
		[XmlIgnore]
		[DataMember(EmitDefaultValue = false)]
		public int? Weight
		{
			get
			{
				return GetValue<int?>(PropertyType.Weight);
			}
			set
			{
				UpdateValue(PropertyType.Weight,
					value);
			}
		}

		/// <summary>
		/// Gets or sets the Weight for XmlSerializer.
		/// </summary>
		[XmlAttribute(AttributeName = "Weight")]
		public int WeightForXmlSerializer
		{
			get
			{
				// This getter has the same Specified guard as CurrentValueForXmlSerializer.
				return Weight.Value;
			}
			set
			{
				Weight = value;
			}
		}

		/// <summary>
		/// Gets a value indicating whether the WeightForXmlSerializer property is specified.
		/// </summary>
		[XmlIgnore]
		public bool WeightForXmlSerializerSpecified
		{
			get
			{
				return Weight.HasValue;
			}
		}

		/// <summary>
		/// Gets a value indicating whether this instance has data.
		/// </summary>
		public override bool HasData
		{
			get
			{
				// A recommendation with every value null counts as empty. A weight of 0 still
				// counts as data, because the test is HasValue and not the number itself.
				return (base.HasData ||
					AssociatedObjectType.HasValue ||
					CurrentValue.HasValue ||
					HyperionParameterType.HasValue ||
					RecommendedValue.HasValue ||
					Weight.HasValue);
			}
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Creates a copy of this instance.
		/// </summary>
		/// <returns>
		/// A copy of this <see cref="HyperionRecommendation"/>.
		/// </returns>
		public override object Clone()
		{
			// Every value is an enum or an int, so passing the values to the constructor copies
			// them fully.
			return new HyperionRecommendation(AssociatedObjectType,
				CurrentValue,
				HyperionParameterType,
				RecommendedValue,
				Weight);
		}

		#endregion

		#region Protected Methods

		/// <summary>
		/// Gets the allowable property types of this instance.
		/// </summary>
		/// <returns>The allowable property types.</returns>
		protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
		{
			// These are the five keys that the properties above read and write.
			return new[] {
				PropertyType.AssociatedObjectType,
				PropertyType.CurrentValue,
				PropertyType.HyperionParameterType,
				PropertyType.RecommendedValue,
				PropertyType.Weight,
			};
		}

		#endregion
	}
}
