/*
 * Holds an area's report figures: one area reference and seven lists of EnergyConsumptionDetail
 * covering consumed, per-square-foot, saved and peak energy and power. Every property reads and
 * writes the inherited value store through GetValue and UpdateValue under its own PropertyType
 * key, so the typed properties and a dictionary passed to the values constructor address the same
 * data. Each value has a Specified flag, true only for an area with data or a non-empty list. The
 * XmlSerializer uses that flag to drop the element, and the JSON wrapper property uses it to
 * return null. HasData combines those flags with the base result, and Clone rebuilds the object by
 * cloning the area and every list element.
 */
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.AreaResourceRepresentation
{
#region Using Declarations

#endregion

	/// <summary>
	/// Represents energy reports for an area.
	/// </summary>
	[XmlType]
	[DataContract]
	public class AreaReportResult : PropertyValueObjectBase
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="AreaReportResult"/> class.
		/// </summary>
		public AreaReportResult()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="AreaReportResult"/> class.
		/// </summary>
		/// <param name="values">The values.</param>
		public AreaReportResult( PropertyValueDictionary values )
			: base( values )
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="AreaReportResult"/> class.
		/// </summary>
		/// <param name="areaHyperReference">The <see cref="AreaHyperReference"/>.</param>
		public AreaReportResult( AreaHyperReference areaHyperReference )
		{
			// The reference is stored as given, not cloned, so the caller and this object hold the
			// same AreaHyperReference; Clone passes in an already cloned area so that the copy
			// does not share it.
			Area = areaHyperReference;
		}

		/// <summary>
		/// Gets or sets the active <see cref="AreaHyperReference"/>.
		/// </summary>
		/// <value>The active <see cref="AreaHyperReference"/>.</value>
		[XmlElement]
		public AreaHyperReference Area
		{
			get
			{
				// Read from the inherited store under the AreaHyperReference key, the same key
				// AreaSearchResult uses for its own Area property.
				return GetValue<AreaHyperReference>( PropertyType.AreaHyperReference );
			}
			set
			{
				// Both XML deserialization of the Area element and the JSON wrapper setter end up
				// here.
				UpdateValue( PropertyType.AreaHyperReference, value );
			}
		}

		/// <summary>
		/// Gets the specified status of the <see cref="Area"/> property.
		/// </summary>
		/// <value>Specified status of the <see cref="Area"/> property.</value>
		[XmlIgnore]
		public bool AreaSpecified
		{
			get
			{
				// An area that is present but reports no data counts as unspecified, so the
				// XmlSerializer omits the Area element exactly as it would for null.
				return (Area != null) && Area.HasData;
			}
		}
	
		/// <summary>
		/// Gets the Area for JSON serialization.
		/// </summary>
		/// <value>
		/// The Area for JSON serialization.
		/// </value>
		[XmlIgnore]
		[DataMember( Name = "Area", EmitDefaultValue = false )]
		public AreaHyperReference AreaForJsonSerializer
		{
			get
			{
				// Returning null for an unspecified area lets EmitDefaultValue = false drop the
				// member from JSON; Area itself carries no DataMember, so this wrapper is its only
				// JSON form, named Area.
				if ( AreaSpecified )
				{
					return Area;    
				}
				else
				{
					return null;
				}
			}
			set
			{
				// JSON input is stored as-is, including null or an area without data.
				Area = value;
			}
		}

		/// <summary>
		/// Gets or sets the active energy consumed <see cref="EnergyConsumptionDetail"/> .
		/// </summary>
		/// <value>The active <see cref="EnergyConsumptionDetail"/>.</value>
		[XmlArray]
        [XmlArrayItem(ElementName = "Energy")]
		public List<EnergyConsumptionDetail> EnergyConsumed
		{
			get
			{
				// The unnamed XmlArray takes the property name, and each item is written as an
				// Energy element, e.g. two details give an EnergyConsumed element holding two
				// Energy children.
				return GetValue<List<EnergyConsumptionDetail>>( PropertyType.EnergyConsumed );
			}
			set
			{
				UpdateValue( PropertyType.EnergyConsumed, value );
			}
		}

        /// <summary>
		/// Get the energy consumed information
        /// </summary>
        [XmlIgnore]
        public bool EnergyConsumedSpecified
        {
            get
            {
                // An empty list is treated like null: Count 0 makes this false, so neither XML nor
                // JSON output carries an empty EnergyConsumed element.
                return (EnergyConsumed != null) && (EnergyConsumed.Count > 0);
            }
        }

		/// <summary>
		/// Gets the Energy Consumed for JSON serialization.
		/// </summary>
		/// <value>
		/// The Energy Consumed for JSON serialization.
		/// </value>
		[XmlIgnore]
		[DataMember( Name = "EnergyConsumed", EmitDefaultValue = false )]
		public List<EnergyConsumptionDetail> EnergyConsumedForJsonSerialization
		{
			get
			{
				// Null and an empty list both map to null, which EmitDefaultValue = false leaves
				// out of the JSON.
				if ( EnergyConsumedSpecified )
				{
					return EnergyConsumed;
				}
				else
				{
					return null;
				}
			}
			set
			{
				// Deserialized JSON writes straight through to the store under the EnergyConsumed
				// key.
				EnergyConsumed = value;
			}
		}
/// <summary>
		/// Gets or sets the energy consumed per square foot in <see cref="EnergyConsumptionDetail"/> format.
		/// </summary>
		/// <value>The active <see cref="EnergyConsumptionDetail"/>.</value>
		[XmlArray]
        [XmlArrayItem(ElementName = "Energy")]
		public List<EnergyConsumptionDetail> EnergyConsumedBySquareFoot
		{
			get
			{
				// Kept under its own EnergyConsumedBySquareFoot key but serialized with the same
				// Energy item name as EnergyConsumed, so only the wrapping element name tells the
				// two apart in XML.
				return GetValue<List<EnergyConsumptionDetail>>( PropertyType.EnergyConsumedBySquareFoot );
			}
			set
			{
				UpdateValue( PropertyType.EnergyConsumedBySquareFoot, value );
			}
		}

        /// <summary>
		/// Get the energy consumed per square foot information
        /// </summary>
        [XmlIgnore]
        public bool EnergyConsumedBySquareFootSpecified
        {
            get
            {
                // Same rule as the other lists: null or Count 0 gives false and suppresses the XML
                // array.
                return (EnergyConsumedBySquareFoot != null) && (EnergyConsumedBySquareFoot.Count > 0);
            }
        }

		/// <summary>
		/// Gets the <see cref="EnergyConsumedBySquareFoot"/> for JSON serialization.
		/// </summary>
		/// <value>
		/// The <see cref="EnergyConsumedBySquareFoot"/> for JSON serialization.
		/// </value>
		[XmlIgnore]
		[DataMember( Name = "EnergyConsumedBySquareFoot", EmitDefaultValue = false )]
		public List<EnergyConsumptionDetail> EnergyConsumedBySquareFootForJsonSerialization
		{
			get
			{
				// Example: a list with one detail is returned unchanged, while a new empty list
				// yields null and no JSON member.
				if ( EnergyConsumedBySquareFootSpecified )
				{
					return EnergyConsumedBySquareFoot;
				}
				else
				{
					return null;
				}
			}
			set
			{
				EnergyConsumedBySquareFoot = value;
			}
		}

		/// <summary>
		/// Gets or sets the active energy saved <see cref="EnergyConsumptionDetail"/> .
		/// </summary>
		/// <value>The active <see cref="EnergyConsumptionDetail"/>.</value>
		[XmlArray]
        [XmlArrayItem(ElementName = "Energy")]
		public List<EnergyConsumptionDetail> EnergySaved
		{
			get
			{
				// EnergySaved also names its items Energy.
				return GetValue<List<EnergyConsumptionDetail>>( PropertyType.EnergySaved );
			}
			set
			{
				UpdateValue( PropertyType.EnergySaved, value );
			}
		}

        /// <summary>
		/// Get the energy saved information
        /// </summary>
        [XmlIgnore]
        public bool EnergySavedSpecified
        {
            get
            {
                // False for null or an empty list, which also removes EnergySaved from the HasData
                // result.
                return (EnergySaved != null) && (EnergySaved.Count > 0);
            }
        }

		/// <summary>
		/// Gets the Energy Saved for JSON serialization.
		/// </summary>
		/// <value>
		/// The Energy Saved for JSON serialization.
		/// </value>
		[XmlIgnore]
		[DataMember( Name = "EnergySaved", EmitDefaultValue = false )]
		public List<EnergyConsumptionDetail> EnergySavedForJsonSerialization
		{
			get
			{
				// Null and empty both come out as null here, so JSON never shows an empty
				// EnergySaved array.
				if ( EnergySavedSpecified )
				{
					return EnergySaved;
				}
				else
				{
					return null;
				}
			}
			set
			{
				EnergySaved = value;
			}
		}

		/// <summary>
		/// Gets or sets the max energy <see cref="EnergyConsumptionDetail"/> .
		/// </summary>
		/// <value>The active <see cref="EnergyConsumptionDetail"/>.</value>
		[XmlArray]
        [XmlArrayItem(ElementName = "Energy")]
		public List<EnergyConsumptionDetail> MaxEnergy
		{
			get
			{
				// MaxEnergy items are still named Energy; MaxPower and the two power lists below
				// switch to Power.
				return GetValue<List<EnergyConsumptionDetail>>( PropertyType.MaxEnergy );
			}
			set
			{
				UpdateValue( PropertyType.MaxEnergy, value );
			}
		}

        /// <summary>
		/// Get the max energy information
        /// </summary>
        [XmlIgnore]
        public bool MaxEnergySpecified
        {
            get
            {
                // Only a list with at least one detail marks MaxEnergy as present for XML, JSON
                // and HasData.
                return (MaxEnergy != null) && (MaxEnergy.Count > 0);
            }
        }

		/// <summary>
		/// Gets the MaxEnergy for JSON serialization.
		/// </summary>
		/// <value>
		/// The max energy for JSON serialization.
		/// </value>
		[XmlIgnore]
		[DataMember( Name = "MaxEnergy", EmitDefaultValue = false )]
		public List<EnergyConsumptionDetail> MaxEnergyForJsonSerialization
		{
			get
			{
				if ( MaxEnergySpecified )
				{
					return MaxEnergy;
				}
				else
				{
					return null;
				}
			}
			set
			{
				MaxEnergy = value;
			}
		}

 		/// <summary>
		/// Gets or sets the max power <see cref="EnergyConsumptionDetail"/> .
		/// </summary>
		/// <value>The active <see cref="EnergyConsumptionDetail"/>.</value>
		[XmlArray]
        [XmlArrayItem(ElementName = "Power")]
		public List<EnergyConsumptionDetail> MaxPower
		{
			get
			{
				// Item elements are named Power here, e.g. a MaxPower list of three details writes
				// three Power children.
				return GetValue<List<EnergyConsumptionDetail>>( PropertyType.MaxPower );
			}
			set
			{
				UpdateValue( PropertyType.MaxPower, value );
			}
		}

        /// <summary>
		/// Get the max power information
        /// </summary>
        [XmlIgnore]
        public bool MaxPowerSpecified
        {
            get
            {
                // False for null or Count 0, so the XmlSerializer writes no MaxPower element.
                return (MaxPower != null) && (MaxPower.Count > 0);
            }
        }

		/// <summary>
		/// Gets the MaxPower for JSON serialization.
		/// </summary>
		/// <value>
		/// The max power for JSON serialization.
		/// </value>
		[XmlIgnore]
		[DataMember( Name = "MaxPower", EmitDefaultValue = false )]
		public List<EnergyConsumptionDetail> MaxPowerForJsonSerialization
		{
			get
			{
				// Gives null unless MaxPowerSpecified holds, so the DataMember is omitted for an
				// empty list.
				if ( MaxPowerSpecified )
				{
					return MaxPower;
				}
				else
				{
					return null;
				}
			}
			set
			{
				MaxPower = value;
			}
		}

		/// <summary>
		/// Gets or sets the power consumed <see cref="EnergyConsumptionDetail"/> .
		/// </summary>
		/// <value>The active <see cref="EnergyConsumptionDetail"/>.</value>
		[XmlArray]
        [XmlArrayItem(ElementName = "Power")]
		public List<EnergyConsumptionDetail> PowerConsumed
		{
			get
			{
				// Read under the PowerConsumed key; its items serialize as Power elements like
				// MaxPower.
				return GetValue<List<EnergyConsumptionDetail>>( PropertyType.PowerConsumed );
			}
			set
			{
				UpdateValue( PropertyType.PowerConsumed, value );
			}
		}

        /// <summary>
		/// Get the power consumed information
        /// </summary>
        [XmlIgnore]
        public bool PowerConsumedSpecified
        {
            get
            {
                // An empty PowerConsumed list is indistinguishable from null in both serialized
                // forms.
                return (PowerConsumed != null) && (PowerConsumed.Count > 0);
            }
        }

		/// <summary>
		/// Gets the Power Consumed for JSON serialization.
		/// </summary>
		/// <value>
		/// The Power Consumed for JSON serialization.
		/// </value>
		[XmlIgnore]
		[DataMember( Name = "PowerConsumed", EmitDefaultValue = false )]
		public List<EnergyConsumptionDetail> PowerConsumedForJsonSerialization
		{
			get
			{
				if ( PowerConsumedSpecified )
				{
					return PowerConsumed;
				}
				else
				{
					return null;
				}
			}
			set
			{
				PowerConsumed = value;
			}
		}
	
	   /// <summary>
		/// Gets or sets the power consumed per square foot <see cref="EnergyConsumptionDetail"/> .
		/// </summary>
		/// <value>The active <see cref="EnergyConsumptionDetail"/>.</value>
		[XmlArray]
        [XmlArrayItem(ElementName = "Power")]
		public List<EnergyConsumptionDetail> PowerConsumedBySquareFoot
		{
			get
			{
				// Stored under its own PowerConsumedBySquareFoot key and shares the Power item
				// name with PowerConsumed.
				return GetValue<List<EnergyConsumptionDetail>>( PropertyType.PowerConsumedBySquareFoot );
			}
			set
			{
				UpdateValue( PropertyType.PowerConsumedBySquareFoot, value );
			}
		} 

        /// <summary>
		/// Get the power consumed per square foot information
        /// </summary>
        [XmlIgnore]
        public bool PowerConsumedBySquareFootSpecified
        {
            get
            {
                // Null or an empty list gives false and keeps the element out of the XML.
                return (PowerConsumedBySquareFoot != null) && (PowerConsumedBySquareFoot.Count > 0);
            }
        }
	
        /// <summary>
		/// Gets the <see cref="PowerConsumedBySquareFoot"/> for JSON serialization.
		/// </summary>
		/// <value>
		/// The <see cref="PowerConsumedBySquareFoot"/> for JSON serialization.
		/// </value>
		[XmlIgnore]
		[DataMember( Name = "PowerConsumedBySquareFoot", EmitDefaultValue = false )]
		public List<EnergyConsumptionDetail> PowerConsumedBySquareFootForJsonSerialization
		{
			get
			{
				// Returns the stored list only when it has items, otherwise null for the JSON
				// serializer to skip.
				if ( PowerConsumedBySquareFootSpecified )
				{
					return PowerConsumedBySquareFoot;
				}
				else
				{
					return null;
				}
			}
			set
			{
				PowerConsumedBySquareFoot = value;
			}
		}
        
        /// <summary>
        /// Gets a flag indicating whether the object contains data.
        /// </summary>
		public override bool HasData
		{
			get
			{
				// True as soon as any one part carries data: an object holding only an empty
				// MaxPower list and an area without data gives false, while a single non-empty
				// list is enough for true. base.HasData is checked first and the || chain stops at
				// the first true.
				return base.HasData || AreaSpecified || EnergyConsumedSpecified || EnergyConsumedBySquareFootSpecified || EnergySavedSpecified || MaxEnergySpecified || PowerConsumedSpecified || PowerConsumedBySquareFootSpecified || MaxPowerSpecified;
			}
		}

		/// <summary>
		/// Creates a deep copy of the protocol data contract.
		/// </summary>
		/// <returns>A deep copy of the protocol data contract.</returns>
		public override object Clone()
		{
			// The area is cloned before it is passed in because that constructor stores the
			// reference it receives without copying it.
			AreaReportResult areaReportResults = new AreaReportResult( (Area == null) ? null : (AreaHyperReference)Area.Clone() );

			// A null list is left unset on the copy while an empty list becomes a new empty list,
			// so the copy keeps that difference even though both serialize the same way.
			if ( EnergyConsumed != null )
			{
			    areaReportResults.EnergyConsumed = new List<EnergyConsumptionDetail>();
				// Each element is cloned and cast back, so the copy's list holds its own detail
				// objects rather than the original's.
				EnergyConsumed.ForEach( delegate( EnergyConsumptionDetail energyConsumptionDetail )
					{
					    areaReportResults.EnergyConsumed.Add( (EnergyConsumptionDetail)energyConsumptionDetail.Clone() );
					}
					);

				
			}

			if ( EnergyConsumedBySquareFoot != null )
			{
			    areaReportResults.EnergyConsumedBySquareFoot = new List<EnergyConsumptionDetail>();
				EnergyConsumedBySquareFoot.ForEach( delegate( EnergyConsumptionDetail energyConsumptionDetail )
					{
					    areaReportResults.EnergyConsumedBySquareFoot.Add( (EnergyConsumptionDetail)energyConsumptionDetail.Clone() );
					}
					);
			}

			if ( EnergySaved != null )
			{
			    areaReportResults.EnergySaved = new List<EnergyConsumptionDetail>();
				EnergySaved.ForEach( delegate( EnergyConsumptionDetail energyConsumptionDetail )
					{
					    areaReportResults.EnergySaved.Add( (EnergyConsumptionDetail)energyConsumptionDetail.Clone() );
					}
					);

				
			}

			if ( MaxEnergy != null )
			{
			    areaReportResults.MaxEnergy = new List<EnergyConsumptionDetail>();
				MaxEnergy.ForEach( delegate( EnergyConsumptionDetail energyConsumptionDetail )
					{
					    areaReportResults.MaxEnergy.Add( (EnergyConsumptionDetail)energyConsumptionDetail.Clone() );
					}
					);

				
			}

			if ( PowerConsumed != null )
			{
			    areaReportResults.PowerConsumed = new List<EnergyConsumptionDetail>();
				PowerConsumed.ForEach( delegate( EnergyConsumptionDetail energyConsumptionDetail )
					{
					    areaReportResults.PowerConsumed.Add( (EnergyConsumptionDetail)energyConsumptionDetail.Clone() );
					}
					);

				
			}
			// The power lists follow the same pattern; the blocks are independent because each
			// writes a different key.
			if ( PowerConsumedBySquareFoot != null )
			{
			    areaReportResults.PowerConsumedBySquareFoot = new List<EnergyConsumptionDetail>();
				PowerConsumedBySquareFoot.ForEach( delegate( EnergyConsumptionDetail energyConsumptionDetail )
					{
					    areaReportResults.PowerConsumedBySquareFoot.Add( (EnergyConsumptionDetail)energyConsumptionDetail.Clone() );
					}
					);
			}
			if ( MaxPower != null )
			{
			    areaReportResults.MaxPower = new List<EnergyConsumptionDetail>();
				MaxPower.ForEach( delegate( EnergyConsumptionDetail energyConsumptionDetail )
					{
					    areaReportResults.MaxPower.Add( (EnergyConsumptionDetail)energyConsumptionDetail.Clone() );
					}
					);
			}
			
			// This method sets only the area and the seven lists on the copy.
			return areaReportResults;
		}

		/// <summary>
		/// Gets all of the <see cref="PropertyType"/> values that are allowed, or can have data, for the object.
		/// </summary>
		/// <returns><see cref="PropertyType"/> values that are allowed, or can have data, for the object.</returns>
		protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
		{
			// These eight keys match one-for-one the keys used by the property accessors above; a
			// new property needs its key added here as well.
			return new[]
			{
				PropertyType.AreaHyperReference,
				PropertyType.EnergyConsumed,
				PropertyType.EnergyConsumedBySquareFoot,
				PropertyType.EnergySaved,
				PropertyType.MaxEnergy,
				PropertyType.MaxPower,
				PropertyType.PowerConsumed,
			    PropertyType.PowerConsumedBySquareFoot
			};
		}
	}
}
