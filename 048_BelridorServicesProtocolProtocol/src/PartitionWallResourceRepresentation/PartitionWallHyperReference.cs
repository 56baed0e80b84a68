/*
 * Holds the identity of a partition wall — its id, name, href and sort order — as a lightweight
 * reference that other messages point to. The four values are stored by members of
 * IdHyperReferenceBase. This class only sets them in its constructor and copies them in Clone.
 * PartitionWallDefinition derives from it and adds its own members on top. The XML type name is
 * taken from the class, while the data contract name is PartitionWall, the same contract name
 * PartitionWallDefinition uses.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Belridor.Services.Protocol.ProtocolDataContract;

namespace Belridor.Services.Protocol.ProtocolDataContract.PartitionWallResourceRepresentation
{
    /// <summary>
    /// Represents a hyperlink to a PartitionWall object.
    /// </summary>
    [XmlType]
    [DataContract( Name = "PartitionWall" )]
    public class PartitionWallHyperReference : IdHyperReferenceBase
    {
        /// <summary>
        /// Initializes a new instance of <see cref="PartitionWallHyperReference"/>.
        /// This constructor is required for deserialization.
        /// </summary>
        public PartitionWallHyperReference()
        {
        }

        /// <summary>
        /// Initializes a new instance of <see cref="PartitionWallHyperReference"/> with the specified property values.
        /// </summary>
        /// <param name="values">The property value dictionary.</param>
        public PartitionWallHyperReference( PropertyValueDictionary values )
            : base( values )
        {
        }

        /// <summary>
        /// Initializes a new instance of <see cref="PartitionWallHyperReference"/>
        /// </summary>
        public PartitionWallHyperReference( int? id,
                                            string name,
                                            string href,
                                            int? sortOrder )
        {
            // The four assignments go through the inherited properties. Every argument may be
            // null: the id and the sort order are nullable ints, and the strings are stored as
            // given.
            Id = id;
            Name = name;
            Href = href;
            SortOrder = sortOrder;
        }

        /// <summary>
        /// Creates a deep copy of this object.
        /// </summary>
        /// <returns>A copy of this object containing the same data (but is no longer the same object).</returns>
        public override Object Clone()
        {
            // The strings go through String.Clone, and a null string stays null. The nullable ints
            // are value types, so they are copied by value.
            return new PartitionWallHyperReference( Id,
                                                    Name == null ? null : (String) Name.Clone(),
                                                    Href == null ? null : (String) Href.Clone(),
                                                    SortOrder );
        }

        /// <summary>
        /// Gets the allowable property types (list of PropertyType values) for this object.
        /// </summary>
        /// <returns>An enumerable list of PropertyType values.</returns>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            // Adds no keys of its own, so the accepted property types are exactly those of
            // IdHyperReferenceBase.
            return base.GetAllowablePropertyTypes();
        }
    }
}
