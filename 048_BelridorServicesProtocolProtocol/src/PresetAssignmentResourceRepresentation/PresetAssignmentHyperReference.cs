/*
 * A lightweight pointer to a preset assignment that carries only the Id and Href from its base. It
 * adds no keys, data checks or serialization surrogates of its own. Clone rebuilds the pointer
 * from those two values.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using Belridor.Core.Utils;

namespace Belridor.Services.Protocol.ProtocolDataContract.PresetAssignmentResourceRepresentation
{
    /// <summary>
    /// The DataContract name PresetAssignment is the same one PresetAssignmentDefinition uses, so
    /// both types share a contract name in DataContract-based output.
    /// </summary>
    [XmlType]
    [System.Runtime.Serialization.DataContract(Name = "PresetAssignment")]
    public class PresetAssignmentHyperReference : IdHyperReferenceBase
    {
        #region constructors
        public PresetAssignmentHyperReference() : base()
        {
        }
        public PresetAssignmentHyperReference(PropertyValueDictionary values) : base(values)
        {
            
        }
        public PresetAssignmentHyperReference(int? id, string href) : base()
        {
            Id = id;
            Href = href;
        }
        #endregion constructors

        #region methods
        public override bool HasData
        {
            get
            {
                return base.HasData;
            }
        }
        public override object Clone()
        {
            // Passes the current Id and Href to the two-argument constructor, which sets them
            // through the property setters.
            return new PresetAssignmentHyperReference(Id, Href == null ? null : (string)Href.Clone());
        }
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return base.GetAllowablePropertyTypes();
        }
        #endregion methods

    }
}
