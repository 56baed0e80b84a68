/*
 * Describes one preset assignment: which assignable resource it targets, its command group and
 * command type, and an ordered list of parameters, on top of the Id/Href from the base. Each value
 * lives in the property-value store under its own key, and GetAllowablePropertyTypes adds these
 * four keys to the base's set. The enums are not serialized directly. String surrogates convert
 * them with ToIntegrationString and ParseIntegrationString, and the same surrogate serves both XML
 * and JSON. Unset values and empty parameter lists are left out of both outputs. Clone copies the
 * resource and every parameter into new instances.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Belridor.Core.Utils;
using Belridor.Services.Protocol.ProtocolDataContract.AssignableResourceResourceRepresentation;

namespace Belridor.Services.Protocol.ProtocolDataContract.PresetAssignmentResourceRepresentation
{
    [XmlType(TypeName = "PresetAssignment")]
    [DataContract(Name = "PresetAssignment")]
    public class PresetAssignmentDefinition : IdHyperReferenceBase
    {
        #region constructors
        public PresetAssignmentDefinition() : base()
        {
        }

        /// <summary>
        /// Assigns every value through its property setter, so each one goes into the
        /// property-value store exactly as a later assignment would.
        /// </summary>
        public PresetAssignmentDefinition(int? id, string href, AssignableResourceHyperReference assignableResource, AssignmentCommandGroup? assignmentCommandGroup, AssignmentCommandType? assignmentCommandType, List<PresetAssignmentParameter> parameters)
        {
            Id = id;
            Href = href;
            AssignableResource = assignableResource;
            AssignmentCommandGroup = assignmentCommandGroup;
            AssignmentCommandType = assignmentCommandType;
            Parameters = parameters;
        }
        #endregion constructors

        #region properties
        [XmlElement]
        public AssignableResourceHyperReference AssignableResource 
        {
            get { return GetValue<AssignableResourceHyperReference>(PropertyType.AssignableResource); }
            set { UpdateValue(PropertyType.AssignableResource, value); }
        }
        /// <summary>
        /// This check only tests for null and does not consult the resource's HasData, so a
        /// non-null but empty resource is still written.
        /// </summary>
        [XmlIgnore]
        public bool AssignableResourceSpecified
        {
            get { return (AssignableResource != null); }
        }
        [XmlIgnore]
        [DataMember(Name = "AssignableResource", EmitDefaultValue = false)]
        public AssignableResourceHyperReference AssignableResourceForJsonSerialization
        {
            get { return AssignableResourceSpecified ? AssignableResource : null; }
            set { AssignableResource = value; }
        }
        /// <summary>
        /// XmlIgnore keeps the nullable enum away from XmlSerializer. The string surrogate below is
        /// what actually goes on the wire.
        /// </summary>
        [XmlIgnore]
        public AssignmentCommandGroup? AssignmentCommandGroup {
            get { return this.GetValue<AssignmentCommandGroup?>(PropertyType.AssignmentCommandGroup); }
            set { UpdateValue(PropertyType.AssignmentCommandGroup, value); }
        }
        /// <summary>
        /// When the group is unset the getter returns null. That lets XmlSerializer skip the
        /// element and EmitDefaultValue = false skip the JSON member, so there is no need for a
        /// Specified property.
        /// </summary>
        [XmlElement(ElementName = "AssignmentCommandGroup")]
        [DataMember(Name = "AssignmentCommandGroup", EmitDefaultValue = false)]
        public string AssignmentCommandGroupForSerialization {
            get { return AssignmentCommandGroup.HasValue ? AssignmentCommandGroup.Value.ToIntegrationString() : null; }
            set
            {
                // Both null and "" clear the group instead of being parsed, so an empty element
                // read from input leaves AssignmentCommandGroup null.
                if (string.IsNullOrEmpty(value))
                {
                    AssignmentCommandGroup = null;
                }
                else
                {
                    AssignmentCommandGroup = value.ParseIntegrationString<AssignmentCommandGroup>();
                }
            }
        }
        [XmlIgnore]
        public AssignmentCommandType? AssignmentCommandType {
            get { return GetValue<AssignmentCommandType?>(PropertyType.AssignmentCommandType); }
            set { UpdateValue(PropertyType.AssignmentCommandType, value); }
        }
        /// <summary>
        /// Uses the same surrogate pattern as the command group: null when unset, parsed via
        /// ParseIntegrationString otherwise, with an empty string clearing the value.
        /// </summary>
        [XmlElement(ElementName = "AssignmentCommandType")]
        [DataMember(Name = "AssignmentCommandType", EmitDefaultValue = false)]
        public string AssignmentCommandTypeForSerialization {
            get
            {
                return AssignmentCommandType.HasValue ? AssignmentCommandType.Value.ToIntegrationString() : null;
            }
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    AssignmentCommandType = null;
                }
                else
                {
                    AssignmentCommandType = value.ParseIntegrationString<AssignmentCommandType>();
                }
            }
        }
        [XmlArray]
        [XmlArrayItem(ElementName = "Parameter")]
        public List<PresetAssignmentParameter> Parameters {
            get { return GetValue<List<PresetAssignmentParameter>>(PropertyType.Parameters); }
            set { UpdateValue(PropertyType.Parameters, value); }
        }

        /// <summary>
        /// An empty list counts as unspecified. A list of 0 items is therefore omitted exactly like
        /// null, while a list of 1 item is written.
        /// </summary>
        [XmlIgnore]
        public bool ParametersSpecified
        {
            get { return ((Parameters != null) && (Parameters.Count > 0)); }
        }
        /// <summary>
        /// Returns null for null or empty lists, so the JSON output omits Parameters in the same
        /// cases where the XML output omits it.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "Parameters", EmitDefaultValue = false)]
        public List<PresetAssignmentParameter> ParametersForJsonSerialization
        {
            get { return ParametersSpecified ? Parameters : null; }
            set { Parameters = value; }
        }

        /// <summary>
        /// Any single populated value is enough. For example, with only AssignmentCommandType set
        /// and no parameters, this returns true.
        /// </summary>
        public override bool HasData
        {
            get
            {
                return base.HasData || AssignableResourceSpecified || AssignmentCommandGroup.HasValue || AssignmentCommandType.HasValue || ParametersSpecified;
            }
        }
        #endregion properties

        #region methods
        public override object Clone()
        {
            // Id and the enum values are value types, so they are copied as they are. The resource
            // and parameters get new instances, so changing the copy's list does not affect the
            // original.
            return new PresetAssignmentDefinition(Id, Href == null ? null : (string)Href.Clone(), AssignableResource == null ? null : (AssignableResourceHyperReference)AssignableResource.Clone(), AssignmentCommandGroup, AssignmentCommandType, CloneParameters());
        }
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            // This extends the base's allowed keys rather than replacing them, which keeps Id and
            // Href accepted alongside the four assignment keys.
            return base.GetAllowablePropertyTypes().Concat(new PropertyType[] { PropertyType.AssignableResource, PropertyType.AssignmentCommandGroup, PropertyType.AssignmentCommandType, PropertyType.Parameters });
        }

        #region private methods
        /// <summary>
        /// Null gives null, and an empty list gives a new empty list. Otherwise each parameter is
        /// cloned in turn, so the copy keeps the original order, for example [a, b] becomes [a',
        /// b'].
        /// </summary>
        private List<PresetAssignmentParameter> CloneParameters()
        {
            if (Parameters == null)
            {
                return null;
            }

            List<PresetAssignmentParameter> clonedParameters = new List<PresetAssignmentParameter>();
            foreach (PresetAssignmentParameter parameter in Parameters)
            {
                clonedParameters.Add((PresetAssignmentParameter)parameter.Clone());
            }
            return clonedParameters;
        }
        #endregion private methods
        #endregion methods
    }
}
