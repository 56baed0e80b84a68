/*
 * Describes an occupancy sensor by its href, its parent and the occupancy groups it belongs to;
 * the parent and each group are SharedHyperReference values. The three values sit in the base
 * property store under the Href, Parent and OccupancyGroups keys. Each one has a Specified flag
 * for XmlSerializer and a JSON twin that returns null when the value is absent, so missing parts
 * are left out of both formats. The group list is read without a null check and is created by
 * CreateCollections from Initialize. Clone copies the href, the parent and every group into a new
 * sensor.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Belridor.Services.Protocol.ProtocolDataContract.AssignmentResourceRepresentation;

namespace Belridor.Services.Protocol.ProtocolDataContract.OccupancySensorResourceRepresentation
{
    /// <summary>
    /// Holds one occupancy sensor's href, parent and group list for protocol messages. Both the XML
    /// type and the data contract use the name OccupancySensor.
    /// </summary>
    [XmlType( TypeName = "OccupancySensor" )]
    [DataContract( Name = "OccupancySensor" )]               
    public class OccupancySensorDefinition : PropertyValueObjectBase
    {
        /// <summary>
        /// Initializes a new instance of <see cref="OccupancySensorDefinition"/>.
        /// This constructor is required for deserialization.
        /// </summary>
        public OccupancySensorDefinition()
        {
        }

        /// <summary>
        /// Initializes a new instance of <see cref="OccupancySensorDefinition"/> with the specified property values.
        /// </summary>
        /// <param name="values">The property value dictionary.</param>
        public OccupancySensorDefinition( PropertyValueDictionary values )
            : base( values )
        {
        }


        /// <summary>
        /// Initializes a new instance of <see cref="OccupancySensorDefinition"/>.
        /// </summary>
        public OccupancySensorDefinition( String href,
                                          SharedHyperReference parent )
        {
            // Both values go through the property setters. This constructor does not call
            // CreateCollections; the group list is created in Initialize.
            Href = href;
            Parent = parent;
        }

        /// <summary>
        /// The href this object.
        /// </summary>
        [XmlAttribute( AttributeName = "href" )]
        public String Href
        {
            // Written as an href attribute in XML.
            get { return GetValue<String>( PropertyType.Href ); }
            set { UpdateValue( PropertyType.Href, value ); }
        }

        /// <summary>
        /// Used only for JSON deserialization. Hold the <see cref="Href"/> property.
        /// </summary>
        [XmlIgnore]
        [DataMember( Name = "href", EmitDefaultValue = false )]
        public String HrefForJsonSerializer
        {
            // The getter returns null for a null or empty href, so EmitDefaultValue false leaves
            // the href out of JSON.
            get { return HrefSpecified ? Href : null; }
            set { Href = value; }
        }

        /// <summary>
        /// XmlSerializer reads this flag to decide whether to write the href attribute. Null and
        /// empty both count as absent.
        /// </summary>
        [XmlIgnore]
        public bool HrefSpecified
        {
            get { return !String.IsNullOrEmpty( Href ); }
        }

        /// <summary>
        /// The <see cref="SharedHyperReference"/> of this occupancy sensor.
        /// </summary>
        [XmlElement]
        public SharedHyperReference Parent
        {
            // The parent is written as a Parent element in XML and as the Parent member in JSON.
            get { return GetValue<SharedHyperReference>( PropertyType.Parent ); }
            set { UpdateValue( PropertyType.Parent, value ); }
        }

        /// <summary>
        /// Indicates if the Parent property has been specified.
        /// </summary>
        [XmlIgnore]
        public bool ParentSpecified
        {
            // This only checks for null, so a parent object with no data still counts as specified
            // and is written. The references in the partition wall and operation types are checked
            // with HasData instead.
            get { return Parent != null; }
        }

        /// <summary>
        /// Used only for JSON serialization. Holds the <see cref="Parent"/> property.
        /// </summary>
        [XmlIgnore]
        [DataMember( Name = "Parent", EmitDefaultValue = false )]
        public SharedHyperReference ParentForJsonSerialization
        {
            // The getter returns null only when no parent object is set, which omits the member
            // from JSON.
            get { return ParentSpecified ? Parent : null; }
            set { Parent = value; }
        }

        ///<summary>
        /// The OccupancyGroups for this occupancy sensor instance.
        ///</summary>
        [XmlArray]
        [XmlArrayItem( ElementName = "OccupancyGroup" )]
        public List<SharedHyperReference> OccupancyGroups
        {
            // Each group is a SharedHyperReference, written in XML as an OccupancyGroup element
            // inside OccupancyGroups.
            get { return GetValue<List<SharedHyperReference>>( PropertyType.OccupancyGroups ); }
            set { UpdateValue( PropertyType.OccupancyGroups, value ); }
        }

        /// <summary>
        /// Indicates if the <see cref="OccupancyGroups"/> property has been specified.
        /// </summary>
        [XmlIgnore]
        public bool OccupancyGroupsSpecified
        {
            // This reads Count directly, so the list must already exist. Zero groups count as not
            // specified.
            get { return OccupancyGroups.Count > 0; }
        }

        /// <summary>
        /// Used only for JSON serialization. Holds the <see cref="OccupancyGroups"/> property.
        /// </summary>
        [XmlIgnore]
        [DataMember( Name = "OccupancyGroups", EmitDefaultValue = false )]
        public List<SharedHyperReference> OccupancyGroupsForJsonSerializer
        {
            // No groups gives null, and the member is dropped from JSON. A list read through the
            // setter replaces the current one.
            get { return OccupancyGroupsSpecified ? OccupancyGroups : null; }
            set { OccupancyGroups = value; }
        }
        /// <summary>
        /// Indicates whether the object has any data, including the object itself.
        /// If false, the object has no data specified and should be ignored.
        /// </summary>
        public override bool HasData
        {
            get
            {
                // Any one of these is enough: base data, a non-empty href, at least one group, or
                // a non-null parent.
                return base.HasData || HrefSpecified || OccupancyGroupsSpecified || ParentSpecified;
            }
        }

        /// <summary>
        /// Creates a deep copy of this object.
        /// </summary>
        /// <returns>A copy of this object containing the same data (but is no longer the same object).</returns>
        public override Object Clone()
        {
            // The href goes through String.Clone and the parent through its own Clone. Null values
            // stay null.
            OccupancySensorDefinition occupancySensorDefinition = new OccupancySensorDefinition( Href == null ? null : (String) Href.Clone(),
                                                                                                 Parent == null ? null : (SharedHyperReference) Parent.Clone() );
            // A clone of each group is appended to the copy's list in order. For example, two
            // groups give the copy two new SharedHyperReference objects.
            OccupancyGroups.ForEach( ( SharedHyperReference occupancyGroup ) =>
                occupancySensorDefinition.OccupancyGroups.Add( (SharedHyperReference) occupancyGroup.Clone() ) );
            return occupancySensorDefinition;
        }

        /// <summary>
        /// Gets the allowable property types (list of PropertyType values) for this object.
        /// </summary>
        /// <returns>An enumerable list of PropertyType values.</returns>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            // Lists exactly the three keys used by the Href, Parent and OccupancyGroups
            // properties.
            return new PropertyType[]
                {
                    PropertyType.OccupancyGroups,
                    PropertyType.Href,
                    PropertyType.Parent
                };
        }

        /// <summary>
        /// Applies any newly initialized values after this object has been deserialized.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();
            // A new empty group list is assigned after the base has run, so OccupancyGroups is
            // non-null and empty when this method returns.
            CreateCollections();
        }

        /// <summary>
        /// Creates all collections in this object.
        /// </summary>
        private void CreateCollections()
        {
            OccupancyGroups = new List<SharedHyperReference>();
        }
    }
}
