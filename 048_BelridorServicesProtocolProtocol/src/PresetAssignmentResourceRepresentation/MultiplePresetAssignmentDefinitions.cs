/*
 * Wraps a list of full preset assignment definitions as a message body, stored under the
 * PresetAssignmentDefinitions key. The list goes to XML unless empty, and to JSON through a twin
 * that returns null when empty. HasData and Clone both read the list. CreateCollections gives it
 * an empty instance from the constructors and from Initialize.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.PresetAssignmentResourceRepresentation
{
    [XmlType(TypeName = "MultiplePresetAssignments")]
    [DataContract(Name = "MultiplePresetAssignments")]
    public class MultiplePresetAssignmentDefinitions : PropertyValueObjectBase, ICommuniqueBody
    {
        /// <summary>
        /// Chains to the dictionary constructor with null, so the parameterless form also ends with
        /// an empty list.
        /// </summary>
        public MultiplePresetAssignmentDefinitions() : this( null ) { }

        public MultiplePresetAssignmentDefinitions( PropertyValueDictionary values ) : base( values ) { if ( PresetAssignments == null ) CreateCollections(); }
                
        #region PresetAssignments

        [XmlArray]
        [XmlArrayItem(ElementName = "PresetAssignment")]
        public List<PresetAssignmentDefinition> PresetAssignments
        {
            get { return GetValue<List<PresetAssignmentDefinition>>( PropertyType.PresetAssignmentDefinitions ); }
            set { UpdateValue( PropertyType.PresetAssignmentDefinitions, value ); }
        }

        /// <summary>
        /// Lets XmlSerializer skip the PresetAssignments wrapper when the list has no items.
        /// </summary>
        [XmlIgnore]
        public bool PresetAssignmentsSpecified { get { return PresetAssignments.Count > 0; } }

        [XmlIgnore]
        [DataMember( Name = "PresetAssignments", EmitDefaultValue = false )]
        public List<PresetAssignmentDefinition> PresetAssignmentsForJsonSerialization
        {
            get
            {
                // Null for an empty list, so with EmitDefaultValue false the JSON key is left out.
                return PresetAssignmentsSpecified ? PresetAssignments : null;
            }
            set
            {
                PresetAssignments = value;
            }
        }
        #endregion

        public override bool HasData
        {
            get
            {
                return base.HasData ||
                    PresetAssignmentsSpecified;
            }
        }

        /// <summary>
        /// Starts from the parameterless constructor, which already holds an empty list, then
        /// appends a clone of each definition in order.
        /// </summary>
        public override object Clone()
        {
            MultiplePresetAssignmentDefinitions multiplePresetAssignmentDefinitions = new MultiplePresetAssignmentDefinitions();
            
            PresetAssignments.ForEach( PresetAssignmentDefinition => multiplePresetAssignmentDefinitions.PresetAssignments.Add( (PresetAssignmentDefinition)PresetAssignmentDefinition.Clone() ) );

            return multiplePresetAssignmentDefinitions;
        }

        /// <summary>
        /// Returns only this type's key, not the base set joined with it as PresetDefinition does.
        /// </summary>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new[]
            {
                PropertyType.PresetAssignmentDefinitions
            };
        }

        protected override void Initialize()
        {
            base.Initialize();
            CreateCollections();
        }

        void CreateCollections()
        {
            PresetAssignments = new List<PresetAssignmentDefinition>();
        }
    }
}
