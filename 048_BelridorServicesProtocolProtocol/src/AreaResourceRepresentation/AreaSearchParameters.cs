/*
 * Carries area search criteria: a search string and an optional limit on how many records to
 * return. Both live in the inherited value store under the SearchString and NumberOfRecordsToGet
 * keys. The nullable count is hidden from XML and exposed through a plain int wrapper whose
 * Specified flag omits the element when no limit is set, while JSON serializes the nullable
 * property directly. An empty search string counts as absent for XML, JSON and HasData alike.
 */
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.AreaResourceRepresentation
{
#region Using Declarations

#endregion

	/// <summary>
	/// Represents area search parameters.
	/// </summary>
	[XmlType]
	[DataContract]
	public class AreaSearchParameters : PropertyValueObjectBase
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="AreaSearchParameters"/> class.
		/// </summary>
		public AreaSearchParameters()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="AreaSearchParameters"/> class.
		/// </summary>
		/// <param name="values">The values.</param>
		public AreaSearchParameters( PropertyValueDictionary values )
			: base( values )
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="AreaSearchParameters"/> class.
		/// </summary>
		/// <param name="searchString">The search string.</param>
		/// <param name="numberOfRecordsToGet">The number of records to get.</param>
		public AreaSearchParameters( string searchString, int? numberOfRecordsToGet )
			: this( null )
		{
			// Chains to the values constructor with a null dictionary, then stores both arguments;
			// a null count leaves NumberOfRecordsToGet unset.
			SearchString = searchString;
			NumberOfRecordsToGet = numberOfRecordsToGet;
		}

		/// <summary>
		/// Gets or sets the limit on the number of records to retrieve.
		/// </summary>
		/// <value>The limit on the number of records to retrieve.</value>
		[XmlIgnore]
		[DataMember( EmitDefaultValue = false )]
		public int? NumberOfRecordsToGet
		{
			get
			{
				// JSON reads this nullable value directly under its own name, and EmitDefaultValue
				// = false leaves a null count out of the output.
				return GetValue<int?>( PropertyType.NumberOfRecordsToGet );
			}
			set
			{
				UpdateValue( PropertyType.NumberOfRecordsToGet, value );
			}
		}

		/// <summary>
		/// Used by the XML serializer only, do not use directly.
		/// </summary>
		[XmlElement( ElementName = "NumberOfRecordsToGet" )]
		public int NumberOfRecordsToGetForXmlSerializer
		{
			get
			{
				// .Value throws InvalidOperationException when the count is null; the
				// XmlSerializer only reads this when NumberOfRecordsToGetForXmlSerializerSpecified
				// is true, and direct callers must check the same.
				return NumberOfRecordsToGet.Value;
			}
			set
			{
				// Deserializing an element holding 25 stores 25 in the nullable property.
				NumberOfRecordsToGet = value;
			}
		}

		/// <summary>
		/// Gets the specified status of the <see cref="NumberOfRecordsToGetForXmlSerializer"/> property.
		/// </summary>
		/// <value>Specified status of the <see cref="NumberOfRecordsToGetForXmlSerializer"/> property.</value>
		[XmlIgnore]
		public bool NumberOfRecordsToGetForXmlSerializerSpecified
		{
			get
			{
				// Null gives false, so no NumberOfRecordsToGet element is written; zero is still a
				// value and is written.
				return NumberOfRecordsToGet != null;
			}
		}

		/// <summary>
		/// Gets or sets the search string.
		/// </summary>
		/// <value>The search string.</value>
		[XmlElement]
		public string SearchString
		{
			get
			{
				return GetValue<string>( PropertyType.SearchString );
			}
			set
			{
				UpdateValue( PropertyType.SearchString, value );
			}
		}

		/// <summary>
		/// Gets a value indicating whether this instance has a <see cref="SearchString"/> value associated with it.
		/// </summary>
		/// <value><c>true</c> if this instance has a <see cref="SearchString"/> property value associated with it; otherwise, <c>false</c>.</value>
		[XmlIgnore]
		public bool SearchStringSpecified
		{
			get
			{
				// Both null and the empty string give false, so a search string of "" is written
				// to neither XML nor JSON.
				return !string.IsNullOrEmpty( SearchString );
			}
		}

		/// <summary>
		/// Gets the search string for JSON serialization.
		/// </summary>
		/// <value>
		/// The search string for JSON serialization.
		/// </value>
		[XmlIgnore]
		[DataMember( Name = "SearchString", EmitDefaultValue = false )]
		public string SearchStringForJsonSerializer
		{
			get
			{
				// Returns null for an empty string so the DataMember is omitted rather than sent
				// empty.
				if ( SearchStringSpecified )
				{
					return SearchString;    
				}
				else
				{
					return null;
				}
			}
			set
			{
				SearchString = value;
			}
		}
        
        /// <summary>
        /// Gets a flag indicating whether the object contains data.
        /// </summary>
		public override bool HasData
		{
			get
			{
				// A count of zero still counts as data because HasValue is true, whereas an empty
				// search string does not.
				return base.HasData || SearchStringSpecified || NumberOfRecordsToGet.HasValue;
			}
		}
		
		/// <summary>
		/// Creates a deep copy of the protocol data contract.
		/// </summary>
		/// <returns>A deep copy of the protocol data contract.</returns>
		public override object Clone()
		{
			// A string and an int? cannot be changed in place, so passing the two values to the
			// constructor gives an independent copy.
			return new AreaSearchParameters( SearchString, NumberOfRecordsToGet );
		}

		/// <summary>
		/// Gets all of the <see cref="PropertyType"/> values that are allowed, or can have data, for the object.
		/// </summary>
		/// <returns><see cref="PropertyType"/> values that are allowed, or can have data, for the object.</returns>
		protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
		{
			// These two keys are the only ones the accessors above use.
			return new[]
			{
				PropertyType.SearchString,
				PropertyType.NumberOfRecordsToGet
			};
		}
	}
}
