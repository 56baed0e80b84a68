/*
 * Wraps a single spectrum tuning level assignment as one message body, kept under one property
 * key. XML writes it as an element. JSON writes it only when the nested assignment exists and
 * reports data, and otherwise leaves the member out. HasData and Clone pass straight through to
 * the nested assignment.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using Belridor.Services.Protocol.ProtocolDataContract.ZoneResourceRepresentation;

namespace Belridor.Services.Protocol.ProtocolDataContract.ColorTuningResourceRepresentation
{
    [XmlType(TypeName = "OneSpectrumTuningLevelAssignment")]
    [DataContract(Name = "OneSpectrumTuningLevelAssignment")]
    public class OneSpectrumTuningLevelAssignmentDefinition : PropertyValueObjectBase, ICommuniqueBody
    {
        #region - Constructors -

        public OneSpectrumTuningLevelAssignmentDefinition() : base()
        {
        }

        public OneSpectrumTuningLevelAssignmentDefinition(PropertyValueDictionary values) : base(values)
        {
        }

        /// <summary>
        /// Chains to the parameterless base constructor, then stores the assignment through the
        /// property setter.
        /// </summary>
        public OneSpectrumTuningLevelAssignmentDefinition(SpectrumTuningLevelAssignmentDefinition spectrumTuningLevelAssignment)
        {
            SpectrumTuningLevelAssignment = spectrumTuningLevelAssignment;
        }

        #endregion

        #region - Properties -
        [XmlElement]
        public SpectrumTuningLevelAssignmentDefinition SpectrumTuningLevelAssignment { get { return GetValue<SpectrumTuningLevelAssignmentDefinition>(PropertyType.SpectrumTuningLevelAssignmentDefinition); } set { UpdateValue(PropertyType.SpectrumTuningLevelAssignmentDefinition, value); } }
        [XmlIgnore]
        public bool SpectrumTuningLevelAssignmentSpecified { get { return SpectrumTuningLevelAssignment != null && SpectrumTuningLevelAssignment.HasData; } }
        [XmlIgnore]
        [DataMember(Name = "SpectrumTuningLevelAssignment", EmitDefaultValue = false)]
        public SpectrumTuningLevelAssignmentDefinition SpectrumTuningLevelAssignmentForJsonSerializer
        {
            get
            {
                // Null makes EmitDefaultValue = false omit the member, so an assignment with
                // nothing set never reaches JSON.
                return SpectrumTuningLevelAssignmentSpecified ? this.SpectrumTuningLevelAssignment : null;
            }
            set { this.SpectrumTuningLevelAssignment = value; }
        }
        public override bool HasData => base.HasData || SpectrumTuningLevelAssignmentSpecified;

        #endregion

        #region - Methods -

        #region - Clonable -

        /// <summary>
        /// Deep copy: the nested assignment is cloned, and a null assignment stays null. Its Clone
        /// returns a new SpectrumTuningLevelAssignmentDefinition, so the cast holds.
        /// </summary>
        public override object Clone() => new OneSpectrumTuningLevelAssignmentDefinition(SpectrumTuningLevelAssignment == null ? null : (SpectrumTuningLevelAssignmentDefinition)this.SpectrumTuningLevelAssignment.Clone());

        #endregion

        #region - PropertyValueObjectBase -

        /// <summary>
        /// The one property key this wrapper reads and writes.
        /// </summary>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes() => new PropertyType[1] { PropertyType.SpectrumTuningLevelAssignmentDefinition };

        #endregion

        #endregion
    }
}
