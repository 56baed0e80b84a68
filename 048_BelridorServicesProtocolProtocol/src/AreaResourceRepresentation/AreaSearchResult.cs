/*
 * Pairs a matching area with its graphical region as one search hit. Both references live in the
 * inherited store under their own hyper-reference keys, and each counts as specified only when
 * present and carrying data. The XmlSerializer uses those flags to omit empty elements, and the
 * JSON wrapper properties return null in the same cases so the members are dropped. The
 * two-reference constructor stores clones of its arguments, and Clone builds its copy through that
 * constructor. Two static helpers forward to the inherited status-name lookup for this type.
 */
using System.Xml.Serialization;
using System.Collections.Generic;
using BelridorGraphicalRegion = Belridor.Services.Protocol.ProtocolDataContract.GraphicalRegionResourceRepresentation;
using System.Runtime.Serialization;
using System.Collections.ObjectModel;

namespace Belridor.Services.Protocol.ProtocolDataContract.AreaResourceRepresentation
{
#region Using Declarations

#endregion

	/// <summary>
	/// Represents an area search result.
	/// </summary>
	[XmlType]
	[DataContract]
    public class AreaSearchResult : PropertyValueObjectBase
	{

		/// <summary>
		/// Initializes a new instance of the <see cref="AreaSearchResult"/> class.
		/// </summary>
		public AreaSearchResult()
		{
		}

        /// <summary>
        /// Initializes a new instance of the <see cref="AreaSearchResult"/> class.
        /// </summary>
        /// <param name="values">The values.</param>
        public AreaSearchResult( PropertyValueDictionary values )
			: base( values )
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="AreaSearchResult"/> class.
		/// </summary>
		/// <param name="areaHyperReference">The area hyper reference.</param>
		/// <param name="graphicalRegionHyperReference">The graphical region hyper reference.</param>
		public AreaSearchResult( AreaHyperReference areaHyperReference, BelridorGraphicalRegion.GraphicalRegionHyperReference graphicalRegionHyperReference )
		{
			// Storing clones means this result holds its own reference objects rather than the
			// caller's; a null argument leaves that property null.
			Area = ( areaHyperReference == null ) ? null : (AreaHyperReference)areaHyperReference.Clone();
			GraphicalRegion = ( graphicalRegionHyperReference == null ) ? null : (BelridorGraphicalRegion.GraphicalRegionHyperReference)graphicalRegionHyperReference.Clone();
		}

		/// <summary>
		/// Gets or sets the matching area.
		/// </summary>
		/// <value>The matching area.</value>
		[XmlElement]
		public AreaHyperReference Area
		{
			get
			{
				// Read under the AreaHyperReference key, the same key AreaReportResult uses.
				return GetValue<AreaHyperReference>( PropertyType.AreaHyperReference );
			}
			set
			{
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
				// An area with no data counts as unspecified, so the XmlSerializer skips the
				// element just as for null.
				return ( Area != null ) && Area.HasData;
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
				// Null for an unspecified area lets EmitDefaultValue = false drop the JSON member;
				// Area itself has no DataMember, so this wrapper supplies the Area name.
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
				Area = value;
			}
		}

		/// <summary>
		/// Gets or sets the matching graphical region.
		/// </summary>
		/// <value>The matching graphical region.</value>
		[XmlElement]
		public BelridorGraphicalRegion.GraphicalRegionHyperReference GraphicalRegion
		{
			get
			{
				// The graphical region type comes from the aliased
				// GraphicalRegionResourceRepresentation namespace and is stored under the
				// GraphicalRegionHyperReference key.
				return GetValue<BelridorGraphicalRegion.GraphicalRegionHyperReference>( PropertyType.GraphicalRegionHyperReference );
			}
			set
			{
				UpdateValue( PropertyType.GraphicalRegionHyperReference, value );
			}
		}

		/// <summary>
		/// Gets the specified status of the <see cref="GraphicalRegion"/> property.
		/// </summary>
		/// <value>Specified status of the <see cref="GraphicalRegion"/> property.</value>
		[XmlIgnore]
		public bool GraphicalRegionSpecified
		{
			get
			{
				// A region without data is treated like a missing one for XML output and for
				// HasData.
				return (GraphicalRegion != null ) && GraphicalRegion.HasData;
			}
		}

		/// <summary>
		/// Gets the <see cref="GraphicalRegion"/> property value with no XML or JSON serialization restrictions.
		/// </summary>
		/// <value>
		/// The <see cref="GraphicalRegion"/> property value with no XML or JSON serialization restrictions.
		/// </value>
		[XmlIgnore]
		[DataMember( Name = "GraphicalRegion", EmitDefaultValue = false )]
		public BelridorGraphicalRegion.GraphicalRegionHyperReference GraphicalRegionForJsonSerializer
		{
			get
			{
				// Gives the region only when it has data, otherwise null so the JSON member is
				// omitted.
				if ( GraphicalRegionSpecified )
				{
					return GraphicalRegion;
				}
				else
				{
					return null;
				}
			}
			set
			{
				GraphicalRegion = value;
			}
		}

        /// <summary>
        /// Gets a flag indicating whether the object contains data.
        /// </summary>
		public override bool HasData
		{
			get
			{
				// base.HasData is not checked here: a result whose area and region both report no
				// data gives false, whatever else the store holds.
				return AreaSpecified || GraphicalRegionSpecified;
			}
		}
		
		/// <summary>
		/// Creates a deep copy of the protocol data contract.
		/// </summary>
		/// <returns>A deep copy of the protocol data contract.</returns>
		public override object Clone()
		{
			// Passes clones to the constructor, which clones its arguments again, so null stays
			// null and the copy holds new reference objects.
			return new AreaSearchResult( ( Area == null ) ? null : (AreaHyperReference)Area.Clone(), ( GraphicalRegion == null ) ? null : (BelridorGraphicalRegion.GraphicalRegionHyperReference)GraphicalRegion.Clone() );
		}

		/// <summary>
		/// Gets all of the <see cref="PropertyType"/> values that are allowed, or can have data, for the object.
		/// </summary>
		/// <returns><see cref="PropertyType"/> values that are allowed, or can have data, for the object.</returns>
		protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
		{
			// These are the two keys read and written by Area and GraphicalRegion.
			return new[]
			{
				PropertyType.AreaHyperReference,
				PropertyType.GraphicalRegionHyperReference
			};
		}

		/// <summary>
		/// Gets a collection of status property names.
		/// </summary>
		/// <returns>Collection of status property names.</returns>
		public static ReadOnlyCollection<string> GetStatusPropertyNames()
		{
			// Forwards to the inherited helper with this type and false; the subscription variant
			// below differs only by passing true.
			return GetStatusPropertyNames( typeof( AreaSearchResult ), false );
		}

		/// <summary>
		/// Gets a collection of status property names for subscription.
		/// </summary>
		/// <returns>Collection of status property names.</returns>
		public static ReadOnlyCollection<string> GetStatusPropertyNamesForSubscription()
		{
			// Same lookup as GetStatusPropertyNames with the flag set to true.
			return GetStatusPropertyNames( typeof( AreaSearchResult ), true );
		}
	}
}
