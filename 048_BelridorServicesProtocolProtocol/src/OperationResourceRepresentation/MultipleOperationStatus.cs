/*
 * Carries a list of OperationStatus entries as one communique body, for a grouped command in which
 * each part reports its own progress. The list lives in the base property store under the
 * OperationStatuses key. Both constructors end in CreateCollections, and Initialize calls it
 * again, so the list exists before OperationStatusesSpecified, HasData or Clone reads it. XML
 * writes each entry as an OperationStatus element inside OperationStatuses. JSON writes the list
 * only when it has at least one entry. Clone builds a new empty instance and appends a clone of
 * every entry in order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.OperationResourceRepresentation
{
    /// <summary>
    /// Represents a top-level multiple operation status object of the system.
    /// This class is used when multiple operation status are returned from a grouped command as an async process
    /// </summary>
    [XmlType( TypeName = "MultipleOperationStatus" )]
    [DataContract( Name = "MultipleOperationStatus" )]
    public class MultipleOperationStatus : PropertyValueObjectBase, ICommuniqueBody
    {
        /// <summary>
        /// Initializes a new instance of <see cref="MultipleOperationStatus"/>.
        /// This constructor is required for deserialization.
        /// </summary>
        public MultipleOperationStatus()
            : this( (PropertyValueDictionary) null )
        {
        }

        /// <summary>
        /// Initializes a new instance of <see cref="MultipleOperationStatus"/> with the specified property values.
        /// </summary>
        /// <param name="values">The property value dictionary.</param>
        public MultipleOperationStatus( PropertyValueDictionary values )
            : base( values )
        {
            // Runs after the base constructor and assigns a new empty list to OperationStatuses.
            // Every instance built by either constructor therefore starts with a non-null list.
            CreateCollections();
        }

        /// <summary>
        /// The lis of <see cref="OperationStatus"/> in this object.
        /// </summary>
        [XmlArray]
        [XmlArrayItem( ElementName = "OperationStatus" )]
        public List<OperationStatus> OperationStatuses
        {
            // Each entry is written to XML as an OperationStatus element inside the
            // OperationStatuses array.
            get { return GetValue<List<OperationStatus>>( PropertyType.OperationStatuses ); }
            set { UpdateValue( PropertyType.OperationStatuses, value ); }
        }

        /// <summary>
        /// Indicates whether the <see cref="OperationStatuses"/> has been specified.
        /// </summary>
        [XmlIgnore]
        public bool OperationStatusesSpecified
        {
            // This reads Count without a null check, relying on CreateCollections. Zero entries
            // count as not specified, so XmlSerializer skips the array.
            get { return OperationStatuses.Count != 0; }
        }

        /// <summary>
        /// Used only for JSON seriailzation. Holds the <see cref="OperationStatuses"/> values.
        /// </summary>
        [XmlIgnore]
        [DataMember( Name = "OperationStatuses", EmitDefaultValue = false )]
        public List<OperationStatus> OperationStatusesForJsonSerialization
        {
            // An empty list turns into null, so EmitDefaultValue false drops the member from JSON.
            // A list read through the setter replaces the current one.
            get { return OperationStatusesSpecified ? OperationStatuses : null; }
            set { OperationStatuses = value; }
        }

        /// <summary>
        /// Indicates whether the object has any data, including the object itself.
        /// If false, the object has no data specified and should be ignored.
        /// </summary>
        public override bool HasData
        {
            get
            {
                // An instance with an empty list and nothing in the base reports false and should
                // be ignored.
                return base.HasData || OperationStatusesSpecified;
            }
        }

        /// <summary>
        /// Creates a deep copy of this object.
        /// </summary>
        /// <returns>A copy of this object containing the same data (but is no longer the same object).</returns>
        public override Object Clone()
        {
            // The parameterless constructor chains to the dictionary constructor, which creates
            // the empty list that the loop below fills.
            MultipleOperationStatus multipleOperationStatuses = new MultipleOperationStatus();

            // Each entry is cloned and appended in order. For example, three statuses here give
            // the copy three new OperationStatus objects.
            OperationStatuses.ForEach( ( OperationStatus operationStatus ) =>
                multipleOperationStatuses.OperationStatuses.Add( (OperationStatus) operationStatus.Clone() ) );

            return multipleOperationStatuses;
        }

        /// <summary>
        /// Gets the allowable property types (list of PropertyType values) for this object.
        /// </summary>
        /// <returns>An enumerable list of PropertyType values.</returns>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            // This is the only accepted key, so the object holds nothing besides the list.
            return new PropertyType[]
                {
                    PropertyType.OperationStatuses
                };
        }

        /// <summary>
        /// Applies any newly initialized values after this object has been deserialized.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();
            // CreateCollections assigns a new empty list, so OperationStatuses is non-null and
            // empty when this method returns.
            CreateCollections();
        }

        /// <summary>
        /// Intializes all collections used in this object.
        /// </summary>
        private void CreateCollections()
        {
            OperationStatuses = new List<OperationStatus>();
        }
    }
}
