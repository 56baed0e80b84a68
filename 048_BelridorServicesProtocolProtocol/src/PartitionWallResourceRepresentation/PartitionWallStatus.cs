/*
 * Reports the state of one partition wall together with a reference to that wall. The reference
 * and the state live in the base property store under PartitionWallHyperReference and
 * PartitionWallState. The state is a nullable enum that neither serializer writes directly.
 * Instead, StateForSerialization turns it into a string for XML and JSON and parses it back on
 * read. State carries a StatusProperty attribute, and the two static helpers hand this type to the
 * base lookup to get lists of status property names, one plain and one for subscriptions.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Belridor.Core.Utils;
using Belridor.Services.Protocol.ProtocolDataContract.Annotation;

namespace Belridor.Services.Protocol.ProtocolDataContract.PartitionWallResourceRepresentation
{
    /// <summary>
    /// Represents the status of a <see cref="PartitionWall"/> in the system.
    /// </summary>
    [XmlType]
    [DataContract]
    public class PartitionWallStatus : PropertyValueObjectBase
    {
        /// <summary>
        /// Initializes a new instance of <see cref="PartitionWallStatus"/>.
        /// This constructor is required for deserialization.
        /// </summary>
        public PartitionWallStatus()
        {
        }

        /// <summary>
        /// Initializes a new instance of <see cref="PartitionWallStatus"/> with the specified property values.
        /// </summary>
        /// <param name="values">The property value dictionary.</param>
        public PartitionWallStatus( PropertyValueDictionary values )
            : base( values )
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PartitionWallStatus"/> class.
        /// </summary>
        public PartitionWallStatus( PartitionWallHyperReference partitionWall,
                                    PartitionWallState? partitionWallState )
        {
            // Either argument may be null. A null state leaves State unset, and HasData then rests
            // on the wall reference alone.
            PartitionWall = partitionWall;
            State = partitionWallState;
        }
                                             
        /// <summary>
        /// The <see cref="PartitionWallHyperReference"/> id, name, href and sort order of this object.
        /// </summary>
        [XmlElement]
        public PartitionWallHyperReference PartitionWall
        {
            // Stored under the same key that OnePartitionWallHyperReference uses for its
            // reference.
            get { return GetValue<PartitionWallHyperReference>( PropertyType.PartitionWallHyperReference ); }
            set { UpdateValue( PropertyType.PartitionWallHyperReference, value ); }
        }

        /// <summary>
        /// Indicates whether the <see cref="PartitionWall"/> property has been specified.
        /// </summary>
        [XmlIgnore]
        public bool PartitionWallSpecified
        {
            // This is true only for a non-null reference that has data. XmlSerializer uses it to
            // decide whether to write the PartitionWall element.
            get { return PartitionWall != null && PartitionWall.HasData; }
        }

        /// <summary>
        /// This is the JSON twin of PartitionWall. It returns null for a missing or empty
        /// reference, so EmitDefaultValue false leaves the member out, and its setter stores the
        /// read value unchanged.
        /// </summary>
        [XmlIgnore]
        [DataMember( Name = "PartitionWall", EmitDefaultValue = false )]
        public PartitionWallHyperReference PartitionWallForJsonSerializer
        {
            get { return PartitionWallSpecified ? PartitionWall : null; }
            set { PartitionWall = value; }
        }

        /// <summary>
        /// The state of this partition wall.
        /// </summary>
        [StatusProperty( true )]
        [XmlIgnore]  // This property will be serialized manually
        public PartitionWallState? State
        {
            // XmlIgnore keeps XmlSerializer away from the nullable enum, and no DataMember is
            // declared here. StateForSerialization carries the value in both formats.
            get { return GetValue<PartitionWallState?>( PropertyType.PartitionWallState ); }
            set { UpdateValue( PropertyType.PartitionWallState, value ); }
        }

        /// <summary>
        /// Serialized only; use the <see cref="State"/> property instead.
        /// </summary>
        [XmlElement( ElementName = "State" )]
        [DataMember( Name = "State", EmitDefaultValue = false )]
        public string StateForSerialization
        {
            // The getter returns the enum member's ToString text, or null when no state is set.
            // Null also keeps the member out of JSON.
            get { return State == null ? null : State.Value.ToString(); }
            // Null or empty text clears State. Any other text goes through
            // EnumExtensions.ParseIntegrationString to become a PartitionWallState.
            set { State = String.IsNullOrEmpty( value ) ? (PartitionWallState?) null : EnumExtensions.ParseIntegrationString<PartitionWallState>( value ); }
        }

        /// <summary>
        /// Indicates whether the object has any data, including the object itself.
        /// If false, the object has no data specified and should be ignored.
        /// </summary>
        public override bool HasData
        {
            get
            {
                // A status that has a state but no wall reference still counts as having data.
                return base.HasData || PartitionWallSpecified || State != null;
            }
        }

        /// <summary>
        /// Creates a deep copy of this object.
        /// </summary>
        /// <returns>A copy of this object containing the same data (but is no longer the same object).</returns>
        public override Object Clone()
        {
            // The wall reference is cloned. The state is a nullable enum, so it is copied by
            // value.
            return new PartitionWallStatus( PartitionWall == null ? null : (PartitionWallHyperReference) PartitionWall.Clone(),
                                            State );
        }

        /// <summary>
        /// Gets the allowable property types (list of PropertyType values) for this object.
        /// </summary>
        /// <returns>An enumerable list of PropertyType values.</returns>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            // Returns only this class's two keys. Base keys are not merged in, which differs from
            // PartitionWallDefinition.
            return new PropertyType[]
                {
                    PropertyType.PartitionWallHyperReference,
                    PropertyType.PartitionWallState
                };
        }

        /// <summary>
        /// Returns a collection of all of the status property names for this type.
        /// </summary>
        public static ReadOnlyCollection<String> GetStatusPropertyNames()
        {
            // Passes false to the shared base helper for this type.
            // GetStatusPropertyNamesForSubscription differs only by passing true.
            return GetStatusPropertyNames( typeof( PartitionWallStatus ), false );
        }

        /// <summary>
        /// Returns a collection of all of the status property names for this type.
        /// </summary>
        public static ReadOnlyCollection<String> GetStatusPropertyNamesForSubscription()
        {
            // This is the same lookup as GetStatusPropertyNames, with the flag set to true.
            return GetStatusPropertyNames( typeof( PartitionWallStatus ), true );
        }
    }
}
