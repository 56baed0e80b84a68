/*
 * Holds three JSON text payloads (current settings, change history and other settings) in the base
 * class's keyed value store, and exposes each one to XmlSerializer as an element and to the
 * DataContract serializer through a companion property. Each payload has a Specified flag that
 * treats null and empty alike. Those flags decide whether a member is written at all, and they
 * also feed HasData. Clone rebuilds the object from the three strings through the three-argument
 * constructor.
 */
#region Using Directives

using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

using Belridor.Core.Utils;

#endregion

namespace Belridor.Services.Protocol.ProtocolDataContract.ReportGeneratorResourceRepresentation
{
	/// <summary>
	/// The HyperionChangeHistoryExport
	/// </summary>
	[XmlType]
	[DataContract]
	public class HyperionChangeHistoryExport :
		PropertyValueObjectBase
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="HyperionChangeHistoryExport"/> class.
		/// </summary>
		public HyperionChangeHistoryExport()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="HyperionChangeHistoryExport"/> class.
		/// </summary>
		/// <param name="values">The values.</param>
		public HyperionChangeHistoryExport(PropertyValueDictionary values) :
			base(values)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="HyperionChangeHistoryExport"/> class.
		/// </summary>
		/// <param name="currentHyperionSettingsJson">The currentHyperionSettingsJson.</param>
		/// <param name="hyperionChangeHistoryJson">The hyperionChangeHistoryJson.</param>
		/// <param name="otherHyperionSettingsJson">The otherHyperionSettingsJson.</param>
		public HyperionChangeHistoryExport(string currentHyperionSettingsJson,
			string hyperionChangeHistoryJson,
			string otherHyperionSettingsJson)
		{
			// Each assignment goes through the property setter and so into UpdateValue, the same
			// store that the getters read.
			CurrentHyperionSettingsJson = currentHyperionSettingsJson;
			HyperionChangeHistoryJson = hyperionChangeHistoryJson;
			OtherHyperionSettingsJson = otherHyperionSettingsJson;
		}

		#endregion

		#region Public Properties

		/// <summary>
		/// Gets or sets the CurrentHyperionSettingsJson.
		/// </summary>
		[XmlElement]
		public string CurrentHyperionSettingsJson
		{
			get
			{
				// The string lives in the base store under its PropertyType key, not in a backing
				// field.
				return GetValue<string>(PropertyType.CurrentHyperionSettingsJson);
			}
			set
			{
				UpdateValue(PropertyType.CurrentHyperionSettingsJson,
					value);
			}
		}

		/// <summary>
		/// Gets a value indicating whether the CurrentHyperionSettingsJson property is specified.
		/// </summary>
		[XmlIgnore]
		public bool CurrentHyperionSettingsJsonSpecified
		{
			get
			{
				// XmlSerializer reads this flag to decide whether to write the element, so a null
				// or empty payload is left out of XML entirely.
				return (!string.IsNullOrEmpty(CurrentHyperionSettingsJson));
			}
		}

		/// <summary>
		/// Gets or sets the CurrentHyperionSettingsJson for serialization to JSON format.
		/// </summary>
		[XmlIgnore]
		[DataMember(Name = "CurrentHyperionSettingsJson",
			EmitDefaultValue = false)]
		public string CurrentHyperionSettingsJsonForJsonSerializer
		{
			get
			{
				// Null and empty both map to null, and EmitDefaultValue=false then drops the
				// member from JSON.
				if (CurrentHyperionSettingsJsonSpecified)
				{
					return CurrentHyperionSettingsJson.ToIntegrationString();
				}
				else
				{
					return null;
				}
			}
			set
			{
				// A deserialized empty string is stored as it is, and
				// CurrentHyperionSettingsJsonSpecified still reports false for it.
				CurrentHyperionSettingsJson = value;
			}
		}

		/// <summary>
		/// Gets or sets the HyperionChangeHistoryJson.
		/// </summary>
		[XmlElement]
		public string HyperionChangeHistoryJson
		{
			get
			{
				return GetValue<string>(PropertyType.HyperionChangeHistoryJson);
			}
			set
			{
				UpdateValue(PropertyType.HyperionChangeHistoryJson,
					value);
			}
		}

		/// <summary>
		/// Gets a value indicating whether the HyperionChangeHistoryJson property is specified.
		/// </summary>
		[XmlIgnore]
		public bool HyperionChangeHistoryJsonSpecified
		{
			get
			{
				return (!string.IsNullOrEmpty(HyperionChangeHistoryJson));
			}
		}

		/// <summary>
		/// Gets or sets the HyperionChangeHistoryJson for serialization to JSON format.
		/// </summary>
		[XmlIgnore]
		[DataMember(Name = "HyperionChangeHistoryJson",
			EmitDefaultValue = false)]
		public string HyperionChangeHistoryJsonForJsonSerializer
		{
			get
			{
				// Empty history is returned as null, so the JSON output omits it rather than
				// writing an empty string.
				if (HyperionChangeHistoryJsonSpecified)
				{
					return HyperionChangeHistoryJson;
				}
				else
				{
					return null;
				}
			}
			set
			{
				// Reading JSON assigns through the public property, so the value ends up in the
				// same keyed store.
				HyperionChangeHistoryJson = value;
			}
		}

		/// <summary>
		/// Gets or sets the OtherHyperionSettingsJson.
		/// </summary>
		[XmlElement]
		public string OtherHyperionSettingsJson
		{
			get
			{
				return GetValue<string>(PropertyType.OtherHyperionSettingsJson);
			}
			set
			{
				UpdateValue(PropertyType.OtherHyperionSettingsJson,
					value);
			}
		}

		/// <summary>
		/// Gets a value indicating whether the OtherHyperionSettingsJson property is specified.
		/// </summary>
		[XmlIgnore]
		public bool OtherHyperionSettingsJsonSpecified
		{
			get
			{
				return (!string.IsNullOrEmpty(OtherHyperionSettingsJson));
			}
		}

		/// <summary>
		/// Gets or sets the OtherHyperionSettingsJson for serialization to JSON format.
		/// </summary>
		[XmlIgnore]
		[DataMember(Name = "OtherHyperionSettingsJson",
			EmitDefaultValue = false)]
		public string OtherHyperionSettingsJsonForJsonSerializer
		{
			get
			{
				// This follows the same rule as the history payload: only a non-empty string
				// reaches the JSON output.
				if (OtherHyperionSettingsJsonSpecified)
				{
					return OtherHyperionSettingsJson;
				}
				else
				{
					return null;
				}
			}
			set
			{
				OtherHyperionSettingsJson = value;
			}
		}

		/// <summary>
		/// Gets a value indicating whether this instance has data.
		/// </summary>
		public override bool HasData
		{
			get
			{
				// An instance whose three strings are all null or empty counts as holding no data,
				// unless the base reports some.
				return (base.HasData ||
					CurrentHyperionSettingsJsonSpecified ||
					HyperionChangeHistoryJsonSpecified ||
					OtherHyperionSettingsJsonSpecified);
			}
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Creates a copy of this instance.
		/// </summary>
		/// <returns>
		/// A copy of this <see cref="HyperionChangeHistoryExport"/>.
		/// </returns>
		public override object Clone()
		{
			// The copy is built from these three values alone, which are the only keys
			// GetAllowablePropertyTypes permits. A null string stays null instead of being cloned.
			return new HyperionChangeHistoryExport((CurrentHyperionSettingsJson == null ?
					null :
					(string) CurrentHyperionSettingsJson.Clone()),
				(HyperionChangeHistoryJson == null ?
					null :
					(string) HyperionChangeHistoryJson.Clone()),
				(OtherHyperionSettingsJson == null ?
					null :
					(string) OtherHyperionSettingsJson.Clone()));
		}

		#endregion

		#region Protected Methods

		/// <summary>
		/// Gets the allowable property types of this instance.
		/// </summary>
		/// <returns>The allowable property types.</returns>
		protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
		{
			// A property added to this class needs its key listed here as well.
			return new[] {
				PropertyType.CurrentHyperionSettingsJson,
				PropertyType.HyperionChangeHistoryJson,
				PropertyType.OtherHyperionSettingsJson,
			};
		}

		#endregion
	}
}
