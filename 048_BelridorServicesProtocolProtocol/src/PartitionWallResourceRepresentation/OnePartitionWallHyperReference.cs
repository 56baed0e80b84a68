/*
 * Wraps a single PartitionWallHyperReference, the short link form of a wall that holds only its
 * id, name, href and sort order. Unlike the definition wrapper and the status wrapper, this class
 * does not implement ICommuniqueBody. The reference lives in the base property store under the
 * PartitionWallHyperReference key, and the XML path and the JSON path both read that slot. The
 * same value has a different name in each format: the XML element is PartitionWallHyperReference,
 * while the JSON member is PartitionWall. Both formats skip a reference that is null or has no
 * data.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.PartitionWallResourceRepresentation
{
    /// <summary>
    /// Represents a top-level Partition Wall object on the system.
    /// This class is used when a single Partition Wall is manipulated or queried via the protocol.
    /// </summary>
    [XmlType(TypeName = "OnePartitionWallHyperReference")]
    [DataContract(Name = "OnePartitionWallHyperReference")]
    public class OnePartitionWallHyperReference : PropertyValueObjectBase
    {
        /// <summary>
        /// Initializes a new instance of <see cref="OnePartitionWallHyperReference"/>.
        /// This constructor is required for deserialization.
        /// </summary>
        public OnePartitionWallHyperReference()
        {
        }

        /// <summary>
        /// Initializes a new instance of <see cref="OnePartitionWallHyperReference"/> with the specified property values.
        /// </summary>
        /// <param name="values">The property value dictionary.</param>
        public OnePartitionWallHyperReference( PropertyValueDictionary values )
            : base( values )
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OnePartitionWallHyperReference"/> class.
        /// </summary>
        /// <param name="partitionWallHyperReference">The PartitionWall instance.</param>
        public OnePartitionWallHyperReference( PartitionWallHyperReference partitionWallHyperReference )
        {
            // Assigning through the property puts the reference in the store slot. A null argument
            // leaves the slot empty, so HasData falls back to the base.
            PartitionWall = partitionWallHyperReference;
        }

        /// <summary>
        /// The Partition Wall object itself. This is a required property.
        /// </summary>
        [XmlElement( ElementName = "PartitionWallHyperReference" )]
        public PartitionWallHyperReference PartitionWall
        {
            // The element name is set explicitly. It differs from the JSON member name
            // PartitionWall, which is declared on PartitionWallForJsonSerializer.
            get { return GetValue<PartitionWallHyperReference>( PropertyType.PartitionWallHyperReference ); }
            set { UpdateValue( PropertyType.PartitionWallHyperReference, value ); }
        }

        /// <summary>
        /// Indicates if the PartitionWall property is specified.
        /// </summary>
        [XmlIgnore]
        public bool PartitionWallSpecified
        {
            // This is true only for a non-null reference whose own HasData is true. XmlSerializer
            // uses it to skip writing an empty reference element.
            get { return PartitionWall != null && PartitionWall.HasData; }
        }

        /// <summary>
        /// Used only for JSON serialization. Holds the <see cref="PartitionWall"/> property.
        /// </summary>
        [XmlIgnore]
        [DataMember( Name = "PartitionWall", EmitDefaultValue = false )]
        public PartitionWallHyperReference PartitionWallForJsonSerializer
        {
            // A missing or empty reference returns null, so with EmitDefaultValue false the JSON
            // member is left out. The setter stores the value it reads, including null.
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
                // A wrapper around an empty reference object reports false, so callers ignore it.
                return base.HasData || PartitionWallSpecified;
            }
        }

        /// <summary>
        /// Creates a deep copy of this object.
        /// </summary>
        /// <returns>A copy of this object containing the same data (but is no longer the same object).</returns>
        public override Object Clone()
        {
            // The reference is copied through its own Clone, so a derived reference keeps its own
            // copy logic. A null reference stays null.
            return new OnePartitionWallHyperReference( PartitionWall == null ? null : (PartitionWallHyperReference) PartitionWall.Clone() );
        }

        /// <summary>
        /// Gets the allowable property types (list of PropertyType values) for this object.
        /// </summary>
        /// <returns>An enumerable list of PropertyType values.</returns>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            // This is the only accepted key, so the wrapper holds nothing besides the reference.
            return new PropertyType[]
                {
                    PropertyType.PartitionWallHyperReference
                };
        }
    }
}
