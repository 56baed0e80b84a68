/*
 * Wraps a single PartitionWallDefinition as a communique body, so that one partition wall can be
 * sent or received on its own. The wall is kept in the base class's property store under the
 * PartitionWallDefinition key, and the constructor, the property, Clone and
 * GetAllowablePropertyTypes all use that one slot. XML writes the wall through the PartitionWall
 * element, guarded by PartitionWallSpecified. JSON writes it through
 * PartitionWallForJsonSerializer. Both formats leave out a wall that is missing or holds no data.
 * Clone makes the copy through the wall's own Clone, so the copy shares no wall object with the
 * source.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.PartitionWallResourceRepresentation
{
    /// <summary>
    /// Represents a top-level Partition Wall object on the system.
    /// This class is used when a single partition wall is manipulated or queried via the protocol.
    /// </summary>
    [XmlType(TypeName = "OnePartitionWall")]
    [DataContract(Name = "OnePartitionWall")]
    public class OnePartitionWallDefinition : PropertyValueObjectBase, ICommuniqueBody
    {
        /// <summary>
        /// Initializes a new instance of <see cref="OnePartitionWallDefinition"/>.
        /// This constructor is required for deserialization.
        /// </summary>
        public OnePartitionWallDefinition()
        {
        }

        /// <summary>
        /// Initializes a new instance of <see cref="OnePartitionWallDefinition"/> with the specified property values.
        /// </summary>
        /// <param name="values">The property value dictionary.</param>
        public OnePartitionWallDefinition( PropertyValueDictionary values )
            : base( values )
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OnePartitionWallDefinition"/> class.
        /// </summary>
        /// <param name="partitionWallDefinition">The PartitionWallDefinition instance.</param>
        public OnePartitionWallDefinition( PartitionWallDefinition partitionWallDefinition )
        {
            // The value goes through the property setter, so it lands in the single slot listed by
            // GetAllowablePropertyTypes. Passing null leaves the wrapper without a wall, and
            // HasData then depends on the base alone.
            PartitionWall = partitionWallDefinition;
        }

        /// <summary>
        /// The partition wall definition object itself. This is an optional property.
        /// </summary>
        [XmlElement]
        public PartitionWallDefinition PartitionWall
        {
            get { return GetValue<PartitionWallDefinition>( PropertyType.PartitionWallDefinition ); }
            set { UpdateValue( PropertyType.PartitionWallDefinition, value ); }
        }

        /// <summary>
        /// Indicates if the PartitionWall property is specified.
        /// </summary>
        [XmlIgnore]
        public bool PartitionWallSpecified
        {
            // A wall object that exists but reports HasData false counts as unspecified.
            // XmlSerializer reads this Specified flag, so it writes no empty PartitionWall
            // element.
            get { return PartitionWall != null && PartitionWall.HasData; }
        }

        /// <summary>
        /// Used only for JSON serialization. Holds the <see cref="PartitionWall"/> property.
        /// </summary>
        [XmlIgnore]
        [DataMember( Name = "PartitionWall", EmitDefaultValue = false )]
        public PartitionWallDefinition PartitionWallForJsonSerializer
        {
            // Returning null for a missing or empty wall, together with EmitDefaultValue false,
            // drops the member from JSON. The setter stores whatever the reader supplies,
            // including null.
            get { return PartitionWallSpecified ? PartitionWall : null; }
            set { PartitionWall = value; }
        }

        /// <summary>
        /// Indicates whether the object has any data, including the object itself.
        /// If false, the object has no data specified and should be ignored.
        /// </summary>
        public override bool HasData
        {
            get
            {
                // A wrapper that holds a wall object with no data still reports false here, so
                // callers treat it as empty.
                return base.HasData || PartitionWallSpecified;
            }
        }

        /// <summary>
        /// Creates a deep copy of this object.
        /// </summary>
        /// <returns>A copy of this object containing the same data (but is no longer the same object).</returns>
        public override Object Clone()
        {
            // A null wall stays null in the copy. Otherwise the wall's own Clone builds the new
            // one, so changing the copy's wall never touches this object's wall.
            return new OnePartitionWallDefinition( PartitionWall == null ? null : (PartitionWallDefinition) PartitionWall.Clone() );
        }

        /// <summary>
        /// Gets the allowable property types (list of PropertyType values) for this object.
        /// </summary>
        /// <returns>An enumerable list of PropertyType values.</returns>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            // This is the only key the wrapper accepts, so it carries the wall and nothing else.
            return new PropertyType[]
                {
                    PropertyType.PartitionWallDefinition
                };
        }
    }
}
