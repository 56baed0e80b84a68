/*
 * Holds a list of timeclock event occurrences as a protocol message body, kept in the base class's
 * property dictionary under the TimeclockEventOccurrences key. Both constructors call
 * CreateCollections when no list is supplied, and Initialize calls it too, so the list property starts as a new empty list
 * rather than absent. XML output uses the list property through XmlSerializer attributes. JSON
 * goes through a DataContract proxy that yields null for an empty list, so both formats leave out
 * an empty collection. HasData and Clone use the same emptiness test, and Clone copies each
 * occurrence through its own Clone.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.TimeClockEventResourceRepresentation
{
	/// <summary>
	/// 
	/// Multiple TimeclockEventOccurrences
	/// 
	/// Object structure for the multipleTimeclockEventsOccurrences dictionary type
	/// contains a collection of TimeClockEventOccurrences
	/// </summary>
	[XmlType(TypeName = "MultipleTimeclockEventOccurrences")]
    [DataContract(Name = "MultipleTimeclockEventOccurrences")]
    public class MultipleTimeclockEventOccurrencesDefinition : PropertyValueObjectBase, ICommuniqueBody
	{
		#region Construction

		/// <summary>
		/// Chains to the dictionary constructor with null, so the list is created by the same
		/// CreateCollections call on both construction paths.
		/// </summary>
		public MultipleTimeclockEventOccurrencesDefinition()
            : this( null )
		{
		}


        public MultipleTimeclockEventOccurrencesDefinition( PropertyValueDictionary values )
			: base( values )
		{
			if ( TimeclockEventOccurrences == null )
			{
				CreateCollections();
			}
		}

		#endregion

		#region Helper methods

		/// <summary>
		/// 
		/// Method to create a collection for all the child lists within this resource
		/// </summary>
        private void CreateCollections() 
        {	
            // Stores a new empty list through the property setter under the
            // TimeclockEventOccurrences key; it runs from construction and again from Initialize.
            TimeclockEventOccurrences = new List<TimeclockEventOccurrenceDefinition>();
        }
        
		#endregion

		#region Properties

        /// <summary>
        /// List of timeclockEventOccurrence actions
        /// </summary>
        [XmlArray]
        [XmlArrayItem( ElementName = "TimeclockEventOccurrence" )]
        public List<TimeclockEventOccurrenceDefinition> TimeclockEventOccurrences
		{
            get { return GetValue<List<TimeclockEventOccurrenceDefinition>>( PropertyType.TimeclockEventOccurrences ); }
            set { UpdateValue( PropertyType.TimeclockEventOccurrences, value ); }
		}

		/// <summary>
		/// 
		/// Specifies whether this object has a value assigned
		/// </summary>
		[XmlIgnore]
        public bool TimeclockEventOccurrencesSpecified
		{
            // An empty list counts as unspecified. The name follows XmlSerializer's Specified
            // convention for the TimeclockEventOccurrences member.
            get { return TimeclockEventOccurrences.Count != 0 ; }
		}

        /// <summary>
        /// Only this proxy carries a DataMember, so JSON sees the list through it. Returning null
        /// for an empty list lets EmitDefaultValue = false omit the member, and XmlIgnore keeps the
        /// list from being written twice in XML.
        /// </summary>
        [XmlIgnore]
        [DataMember( Name = "TimeclockEventOccurrences", EmitDefaultValue = false )]
        public List<TimeclockEventOccurrenceDefinition> TimeclockEventOccurrencesForJsonSerialization
        {
            get
            {
                return TimeclockEventOccurrencesSpecified ? TimeclockEventOccurrences : null;
            }

            set
            {
                TimeclockEventOccurrences = value;
            }

        }




        #endregion

        #region Overriden methods

        /// <summary>
        /// 
        /// Overriden to determine if this resource has any specified data
        /// </summary>
        public override bool HasData
		{
			get
			{
                // With no base data and an empty list this is false; a single occurrence in the
                // list makes it true.
                return base.HasData ||
                    TimeclockEventOccurrencesSpecified;
			} // get

		} // HasData


        /// <summary>
		/// Clone this object, including it's child objets etc.
		/// </summary>
		/// <returns>clone of this object</returns>
		public override object Clone()
		{
			MultipleTimeclockEventOccurrencesDefinition multipleTimeclockEventOccurrences = new MultipleTimeclockEventOccurrencesDefinition();
						
            // Each element is cloned and added to the new object's list, which its constructor has
            // already created empty, so the copy shares no occurrence objects with this one.
            TimeclockEventOccurrences.ForEach( delegate( TimeclockEventOccurrenceDefinition timeClockEventOccurrence )
            {
                multipleTimeclockEventOccurrences.TimeclockEventOccurrences.Add( (TimeclockEventOccurrenceDefinition)timeClockEventOccurrence.Clone() );
            } ); 
          

			return multipleTimeclockEventOccurrences;

		} // Clone


		/// <summary>
		/// 
		/// Overriden to return the collection of PropertyTypes which this object contains
		/// </summary>
		protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
		{
            return new PropertyType[]
			{
                PropertyType.TimeclockEventOccurrences
			};	// return

		}


		/// <summary>
		/// 
		/// Overriden to create collections etc. for this object after the object has been initialized
		/// </summary>
		protected override void Initialize()
		{
			base.Initialize();
			// Runs after base initialization, so the list key gets a new empty list once the base
			// has finished its own setup.
			CreateCollections();

		} // Initialize



		#endregion
	}
}
