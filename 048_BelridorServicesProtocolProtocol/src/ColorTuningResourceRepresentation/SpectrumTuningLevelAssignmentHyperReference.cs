/*
 * A reference to a spectrum tuning level assignment. It adds nothing to IdHyperReferenceBase
 * except its serialized names and its own Clone, and SpectrumTuningLevelAssignmentDefinition
 * builds on it.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using Belridor.Services.Protocol.ProtocolDataContract.ZoneResourceRepresentation;

namespace Belridor.Services.Protocol.ProtocolDataContract.ColorTuningResourceRepresentation
{
    /// <summary>
    /// The data contract is named SpectrumTuningLevelAssignment, while the XML type keeps the class
    /// name.
    /// </summary>
    [XmlType]
    [DataContract(Name = "SpectrumTuningLevelAssignment")]
    public class SpectrumTuningLevelAssignmentHyperReference : IdHyperReferenceBase
    {
        #region - Constructors -

        public SpectrumTuningLevelAssignmentHyperReference() : base()
        {

        }

        public SpectrumTuningLevelAssignmentHyperReference(PropertyValueDictionary values) : base(values)
        {
        }

        /// <summary>
        /// Runs the parameterless base constructor, then sets Href.
        /// </summary>
        public SpectrumTuningLevelAssignmentHyperReference(string href)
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
        /// Copies only Href. The derived definition overrides this so its extra fields are cloned
        /// too.
        /// </summary>
        public override object Clone() => new SpectrumTuningLevelAssignmentHyperReference(Href);

        #endregion

        #region - PropertyValueObjectBase -

        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes() => base.GetAllowablePropertyTypes();

        #endregion

        #endregion
    }
}
