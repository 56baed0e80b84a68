/*
 * Wraps a list of preset assignment references, rather than full definitions, as a message body,
 * stored under the PresetAssignmentHrefs key. XML writes the list as PresetAssignments with
 * PresetAssignment items only when it is non-empty, and JSON gets it through a twin that returns
 * null when empty. CreateCollections supplies the empty list from the constructors and from
 * Initialize.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.PresetAssignmentResourceRepresentation
{
    [XmlType(TypeName = "MultiplePresetAssignmentHyperReferences")]
    [DataContract(Name = "MultiplePresetAssignmentHyperReferences")]
    public class MultiplePresetAssignmentHyperReferences : PropertyValueObjectBase, ICommuniqueBody
    {
        /// <summary>
        /// Passes null to the dictionary constructor, which still runs CreateCollections, so the
        /// list is never left unset here.
        /// </summary>
        public MultiplePresetAssignmentHyperReferences() : this( null ) { }

        public MultiplePresetAssignmentHyperReferences( PropertyValueDictionary values ) : base( values ) { if ( PresetAssignments == null ) CreateCollections(); }
        
        #region PresetAssignments

        [XmlArray]
        [XmlArrayItem(ElementName = "PresetAssignment")]
        public List<PresetAssignmentHyperReference> PresetAssignments
        {
            get { return GetValue<List<PresetAssignmentHyperReference>>( PropertyType.PresetAssignmentHrefs ); }
            set { UpdateValue( PropertyType.PresetAssignmentHrefs, value ); }
        }

        /// <summary>
        /// Count greater than zero drives whether XmlSerializer writes the wrapper element.
        /// </summary>
        [XmlIgnore]
        public bool PresetAssignmentsSpecified { get { return PresetAssignments.Count > 0; } }

        [XmlIgnore]
        [DataMember( Name = "PresetAssignments", EmitDefaultValue = false )]
        public List<PresetAssignmentHyperReference> PresetAssignmentsForJsonSerialization
        {
            get
            {
                // Example: two references give a two-element PresetAssignments array, and none
                // give no key.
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
        /// Builds a fresh instance and adds a clone of each reference in order, so the copy shares
        /// no element objects with the original.
        /// </summary>
        public override object Clone()
        {
            MultiplePresetAssignmentHyperReferences multiplePresetAssignmentHyperReferences = new MultiplePresetAssignmentHyperReferences();
            
            PresetAssignments.ForEach( PresetAssignmentHyperReference => multiplePresetAssignmentHyperReferences.PresetAssignments.Add( (PresetAssignmentHyperReference)PresetAssignmentHyperReference.Clone() ) );

            return multiplePresetAssignmentHyperReferences;
        }

        /// <summary>
        /// Only the PresetAssignmentHrefs key is listed; no base keys are joined in.
        /// </summary>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new[]
            {
                PropertyType.PresetAssignmentHrefs
            };
        }

        protected override void Initialize()
        {
            base.Initialize();
            CreateCollections();
        }

        void CreateCollections()
        {
            PresetAssignments = new List<PresetAssignmentHyperReference>();
        }
    }
}
