/*
 * Extends the wall hyper reference (id, name, href, sort order) with the wall's parent area and
 * the list of adjacent areas the wall connects. Both extra values live in the base property store:
 * the parent under ParentArea and the adjacent list under AreaHyperReference.
 * GetAllowablePropertyTypes adds these two keys to the inherited ones. The adjacent list must
 * exist before it is read, so both the full constructor and Initialize call CreateCollections.
 * Each member has a Specified flag for XmlSerializer and a ForJsonSerialization twin that returns
 * null when the member is empty, so neither format writes empty parts. Clone rebuilds the wall
 * through the full constructor and then copies each adjacent area.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Belridor.Services.Protocol.ProtocolDataContract;
using Belridor.Services.Protocol.ProtocolDataContract.AreaResourceRepresentation;

namespace Belridor.Services.Protocol.ProtocolDataContract.PartitionWallResourceRepresentation
{
    /// <summary>
    /// Represents a Partition Wall definition on the system.
    /// </summary>
    [XmlType( TypeName = "PartitionWall" )]
    [DataContract( Name = "PartitionWall" )]
    public class PartitionWallDefinition : PartitionWallHyperReference
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PartitionWallDefinition"/> class.
        /// </summary>
        public PartitionWallDefinition()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PartitionWallDefinition"/> class.
        /// </summary>
        public PartitionWallDefinition( int? id,
                                        string name,
                                        string href,
                                        int? sortOrder,
                                        AreaHyperReference parentArea )
            : base( id, name, href, sortOrder )
        {
            // The given area is wrapped in a ParentAreaHyperReference. Clone later reads it back
            // through ParentArea.Area.
            ParentArea = new ParentAreaHyperReference( parentArea );
            // Assigns a new empty AdjacentAreas list, so after this constructor the list is
            // non-null and Clone can add to it at once.
            CreateCollections();
        }

        /// <summary>
        /// The parent area of this partition wall.
        /// </summary>
        [XmlElement]
        public ParentAreaHyperReference ParentArea
        {
            // Stored under the ParentArea key, which GetAllowablePropertyTypes appends to the
            // inherited keys.
            get { return GetValue<ParentAreaHyperReference>( PropertyType.ParentArea ); }
            set { UpdateValue( PropertyType.ParentArea, value ); }
        }

        /// <summary>
        /// Indicates if the ParentArea property is specified.
        /// </summary>
        [XmlIgnore]
        public bool ParentAreaSpecified
        {
            // A parent wrapper with no data counts as unspecified, so XmlSerializer skips the
            // element.
            get { return ParentArea != null && ParentArea.HasData; }
        }

        /// <summary>
        /// Used only for JSON serialization. Holds the <see cref="ParentArea"/> property.
        /// </summary>
        [XmlIgnore]
        [DataMember( Name = "ParentArea", EmitDefaultValue = false )]
        public ParentAreaHyperReference ParentAreaForJsonSerialization
        {
            // The getter gives null when no parent with data is present, so EmitDefaultValue false
            // omits ParentArea from JSON.
            get { return ParentAreaSpecified ? ParentArea : null; }
            set { ParentArea = value; }
        }

        /// <summary>
        /// The list of adjacent areas that this partition wall is connected to.
        /// </summary>
        [XmlArray]
        [XmlArrayItem( ElementName = "AdjacentArea" )]
        public List<AreaHyperReference> AdjacentAreas
        {
            // The list is stored under the AreaHyperReference key. In XML each entry is written as
            // an AdjacentArea element inside AdjacentAreas.
            get { return GetValue<List<AreaHyperReference>>( PropertyType.AreaHyperReference ); }
            set { UpdateValue( PropertyType.AreaHyperReference, value ); }
        }

        /// <summary>
        /// Indicates if the <see cref="AdjacentAreas"/> property has been specified.
        /// </summary>
        [XmlIgnore]
        public bool AdjacentAreasSpecified
        {
            // This reads Count directly, so it relies on the list having been created by
            // CreateCollections. An empty list counts as not specified.
            get { return AdjacentAreas.Count != 0; }
        }

        /// <summary>
        /// Used only for JSON serialization. Holds the <see cref="AdjacentAreas"/> property.
        /// </summary>
        [XmlIgnore]
        [DataMember( Name = "AdjacentAreas", EmitDefaultValue = false )]
        public List<AreaHyperReference> AdjacentAreasForJsonSerialization
        {
            // An empty list becomes null, so EmitDefaultValue false leaves AdjacentAreas out of
            // JSON. A list assigned through the setter replaces the one CreateCollections made.
            get { return AdjacentAreasSpecified ? AdjacentAreas : null; }
            set { AdjacentAreas = value; }
        }

        /// <summary>
        /// Indicates whether the object has any data, including the object itself.
        /// If false, the object has no data specified and should be ignored.
        /// </summary>
        public override bool HasData
        {
            get
            {
                // Any one of these is enough: inherited identity data, a parent area with data, or
                // at least one adjacent area.
                return base.HasData || ParentAreaSpecified || AdjacentAreasSpecified;
            }
        }

        /// <summary>
        /// Creates a deep copy of this object.
        /// </summary>
        /// <returns>A copy of this object containing the same data (but is no longer the same object).</returns>
        public override Object Clone()
        {
            // Name and href go through String.Clone. The parent area is cloned only when both the
            // wrapper and its inner Area are present; otherwise null is passed, and the
            // constructor wraps that null.
            PartitionWallDefinition partitionWallDefinition = new PartitionWallDefinition( Id,
                                                                                           Name == null ? null : (String) Name.Clone(),
                                                                                           Href == null ? null : (String) Href.Clone(),
                                                                                           SortOrder,
                                                                                           ParentArea == null || ParentArea.Area == null ? null : (AreaHyperReference) ParentArea.Area.Clone() );

            // The constructor has just given the copy an empty list, so each adjacent area is
            // cloned and appended in order. For example, two areas here give the copy two new
            // AreaHyperReference objects.
            AdjacentAreas.ForEach( ( AreaHyperReference areaHyperReference ) =>
                partitionWallDefinition.AdjacentAreas.Add( (AreaHyperReference) areaHyperReference.Clone() ) );

            // The copy keeps the runtime type PartitionWallDefinition, so callers can cast it
            // back.
            return partitionWallDefinition;
        }

        /// <summary>
        /// Gets the allowable property types (list of PropertyType values) for this object.
        /// </summary>
        /// <returns>An enumerable list of PropertyType values.</returns>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            // Keeps the keys from the hyper reference base and appends ParentArea and
            // AreaHyperReference. The wall therefore accepts its identity fields plus its own two
            // members.
            return base.GetAllowablePropertyTypes().Concat( new PropertyType[]
                {
                    PropertyType.ParentArea,
                    PropertyType.AreaHyperReference
                } );
        }

        /// <summary>
        /// Applies any newly initialized values after this object has been deserialized.
        /// </summary>
        protected override void Initialize()
        {
            // The base initialization runs first. CreateCollections then assigns a fresh empty
            // list, so AdjacentAreas is non-null and empty when this method returns.
            base.Initialize();
            CreateCollections();
        }

        /// <summary>
        /// Creates all collections in this object.
        /// </summary>
        private void CreateCollections()
        {
            AdjacentAreas = new List<AreaHyperReference>();
        }
    }
}
