/*
 * Holds a list of timeclock event statuses as a protocol message body, kept in the base property
 * dictionary under the TimeclockEventStatuses key. Both the dictionary constructor and Initialize
 * call CreateCollections, so the list property starts empty rather than absent. XML output uses
 * the list property directly. JSON goes through a proxy that returns null for an empty list, so
 * the member is left out. HasData treats an empty list as no data, and Clone makes a new instance
 * and fills it with clones of each status.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.TimeClockEventResourceRepresentation
{
    /// <summary>
    /// 
    /// Contains a collection of timeclock event statuses
    /// </summary>
    [XmlType(TypeName = "MultipleTimeclockEventStatus")]
    [DataContract]
    public class MultipleTimeclockEventStatus : PropertyValueObjectBase, ICommuniqueBody
    {
        #region Construction

        /// <summary>
        /// Passes null to the dictionary constructor, so CreateCollections still runs and the list
        /// exists on both construction paths.
        /// </summary>
        public MultipleTimeclockEventStatus()
            : this( null )
        {
        }


        /// <summary>
        /// After the base constructor has taken the values, CreateCollections stores a new empty
        /// list under TimeclockEventStatuses through UpdateValue unless the values already hold one.
        /// </summary>
        public MultipleTimeclockEventStatus( PropertyValueDictionary values ) : base( values )
        {
            if ( TimeclockEventStatuses == null )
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
            TimeclockEventStatuses = new List<TimeclockEventStatus>();
        }

        #endregion

        #region Properties

        /// <summary>
        /// List of timeclock event statuses
        /// </summary>
        [XmlArray]
        [XmlArrayItem( ElementName = "TimeclockEventStatus" )]
        public List<TimeclockEventStatus> TimeclockEventStatuses
        {
            get
            {
                return GetValue<List<TimeclockEventStatus>>( PropertyType.TimeclockEventStatuses );
            }
            set
            {
                UpdateValue( PropertyType.TimeclockEventStatuses, value );
            }
        }

        /// <summary>
        /// 
        /// Specifies whether this object has a value assigned
        /// </summary>
        [XmlIgnore]
        public bool TimeclockEventStatusesSpecified
        {
            get
            {
                // Zero entries means unspecified; HasData and the JSON proxy below both rely on
                // this test.
                return TimeclockEventStatuses.Count != 0;
            }
        }

        /// <summary>
        /// The list property has no DataMember, so JSON reaches the statuses only through this
        /// proxy. Null for an empty list lets EmitDefaultValue = false drop the member, and
        /// XmlIgnore keeps the proxy out of XML.
        /// </summary>
        [XmlIgnore]
        [DataMember( Name = "TimeclockEventStatuses", EmitDefaultValue = false )]
        public List<TimeclockEventStatus> TimeclockEventStatusesForJsonSerialization
        {
            get
            {
                return TimeclockEventStatusesSpecified ? TimeclockEventStatuses : null;
            }

            set
            {
                TimeclockEventStatuses = value;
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
                // With no base data and no statuses this gives false; one status in the list is
                // enough for true.
                return base.HasData ||
                    TimeclockEventStatusesSpecified;
            } // get

        } // HasData


        /// <summary>
        /// Clone this object, including it's child objets etc.
        /// </summary>
        /// <returns>clone of this object</returns>
        public override object Clone()
        {
            MultipleTimeclockEventStatus multipleTimeclockEventStatuses = new MultipleTimeclockEventStatus();

            // Each status is cloned into the list the new instance's constructor created, keeping
            // the original order and sharing no status objects with the source.
            TimeclockEventStatuses.ForEach( delegate( TimeclockEventStatus timeclockEventStatus )
            {
                multipleTimeclockEventStatuses.TimeclockEventStatuses.Add( (TimeclockEventStatus)timeclockEventStatus.Clone() );
            } );


            return multipleTimeclockEventStatuses;

        } // Clone


        /// <summary>
        /// 
        /// Overriden to return the collection of PropertyTypes which this object contains
        /// </summary>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new PropertyType[]
			{
                PropertyType.TimeclockEventStatuses
			};	// return

        }


        /// <summary>
        /// 
        /// Overriden to create collections etc. for this object after the object has been initialized
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();
            // Base initialization runs first, then the status list key gets a fresh empty list.
            CreateCollections();

        } // Initialize



        #endregion
    }
}
