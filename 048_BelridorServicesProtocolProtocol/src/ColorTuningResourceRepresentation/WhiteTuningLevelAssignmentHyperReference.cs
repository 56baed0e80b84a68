/*
 * A reference to a white tuning level assignment. It adds to IdHyperReferenceBase only its
 * serialized names and a Clone that copies Href. WhiteTuningLevelAssignmentDefinition and the list
 * and single-item wrappers build on it.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.ColorTuningResourceRepresentation
{
    /// <summary>
    /// The data contract is named WhiteTuningLevelAssignment, while the XML type keeps the class
    /// name.
    /// </summary>
    [XmlType]
    [DataContract(Name = "WhiteTuningLevelAssignment")]
    public class WhiteTuningLevelAssignmentHyperReference : IdHyperReferenceBase
    {
        #region - Constructors -

        public WhiteTuningLevelAssignmentHyperReference() : base()
        {

        }

        public WhiteTuningLevelAssignmentHyperReference(PropertyValueDictionary values) : base(values)
        {
        }

        /// <summary>
        /// The parameterless base constructor runs first, then Href is set.
        /// </summary>
        public WhiteTuningLevelAssignmentHyperReference(string href)
        {
            Href = href;
        }

        #endregion

        #region - Properties -
        public override bool HasData => base.HasData;

        #endregion

        #region - Methods -

        #region - Clonable -

        /// <summary>
        /// Copies only Href. The definition overrides this to copy its own fields.
        /// </summary>
        public override object Clone() => new WhiteTuningLevelAssignmentHyperReference(Href);

        #endregion

        #region - PropertyValueObjectBase -

        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes() => base.GetAllowablePropertyTypes();

        #endregion

        #endregion
    }
}
