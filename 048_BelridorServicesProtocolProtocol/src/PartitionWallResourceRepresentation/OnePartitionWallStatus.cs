/*
 * Wraps a single PartitionWallStatus as a communique body, so that the state of one wall can
 * travel as a message on its own. The status sits in the base property store under the
 * PartitionWallStatus key, and the constructor, the property, Clone and GetAllowablePropertyTypes
 * all use that key. XML writes the status as a PartitionWallStatus element only when
 * PartitionWallStatusSpecified is true. JSON writes the same value through
 * PartitionWallStatusForJsonSerializer, and drops it when it is missing or empty. Clone hands the
 * inner status to its own Clone, so the copy and the source never share a status object.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Belridor.Services.Protocol.ProtocolDataContract;

namespace Belridor.Services.Protocol.ProtocolDataContract.PartitionWallResourceRepresentation
{
    /// <summary>
    /// Represents a top-level Partition Wall object on the system.
    /// This class is used when a single Partition Wall is manipulated or queried via the protocol.
    /// </summary>
    [XmlType]
    [DataContract]
    public class OnePartitionWallStatus : PropertyValueObjectBase, ICommuniqueBody
    {
        /// <summary>
        /// Initializes a new instance of <see cref="OnePartitionWallStatus"/>.
        /// This constructor is required for deserialization.
        /// </summary>
        public OnePartitionWallStatus()
        {
        }

        /// <summary>
        /// Initializes a new instance of <see cref="OnePartitionWallStatus"/> with the specified property values.
        /// </summary>
        /// <param name="values">The property value dictionary.</param>
        public OnePartitionWallStatus( PropertyValueDictionary values )
            : base( values )
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OnePartitionWallStatus"/> class.
        /// </summary>
        /// <param name="partitionWallStatus">The PartitionWallStatus instance.</param>
        public OnePartitionWallStatus( PartitionWallStatus partitionWallStatus )
        {
            // The argument is stored through the property setter. Null leaves the wrapper empty,
            // and HasData then depends only on the base.
            PartitionWallStatus = partitionWallStatus;
        }

        /// <summary>
        /// The Partition Wall object itself. This is a required property.
        /// </summary>
        [XmlElement]
        public PartitionWallStatus PartitionWallStatus
        {
            // Here the property name and the type name are the same, PartitionWallStatus, so the
            // XML element takes that name by default.
            get { return GetValue<PartitionWallStatus>( PropertyType.PartitionWallStatus ); }
            set { UpdateValue( PropertyType.PartitionWallStatus, value ); }
        }

        /// <summary>
        /// Indicates if the PartitionWallStatus property is specified.
        /// </summary>
        [XmlIgnore]
        public bool PartitionWallStatusSpecified
        {
            // A status object whose HasData is false counts as not specified. XmlSerializer reads
            // this flag and writes no empty element.
            get { return PartitionWallStatus != null && PartitionWallStatus.HasData; }
        }

        /// <summary>
        /// Used only for JSON serialization. Holds the <see cref="PartitionWallStatus"/> property.
        /// </summary>
        [XmlIgnore]
        [DataMember( Name = "PartitionWallStatus", EmitDefaultValue = false )]
        public PartitionWallStatus PartitionWallStatusForJsonSerializer
        {
            // The getter gives null for a missing or empty status, so EmitDefaultValue false
            // removes the member from JSON. The setter stores the read value unchanged.
            get { return PartitionWallStatusSpecified ? PartitionWallStatus : null; }
            set { PartitionWallStatus = value; }
        }

        /// <summary>
        /// Indicates whether the object has any data, including the object itself.
        /// If false, the object has no data specified and should be ignored.
        /// </summary>
        public override bool HasData
        {
            get
            {
                // A wrapper that holds a status with neither a wall nor a state still reports
                // false.
                return base.HasData || PartitionWallStatusSpecified;
            }
        }

        /// <summary>
        /// Creates a deep copy of this object.
        /// </summary>
        /// <returns>A copy of this object containing the same data (but is no longer the same object).</returns>
        public override Object Clone()
        {
            // A null status stays null. Otherwise the status's own Clone copies its wall reference
            // and its state.
            return new OnePartitionWallStatus( PartitionWallStatus == null ? null : (PartitionWallStatus) PartitionWallStatus.Clone() );
        }

        /// <summary>
        /// Gets the allowable property types (list of PropertyType values) for this object.
        /// </summary>
        /// <returns>An enumerable list of PropertyType values.</returns>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            // This is the only accepted key, so the wrapper carries exactly one status.
            return new PropertyType[]
                {
                    PropertyType.PartitionWallStatus
                };
        }
    }
}
