/*
 * Wraps a single white tuning level assignment as one message body, kept under a single property
 * key. XML writes it as an element, and JSON writes it only when the nested assignment is present
 * and has data. HasData and Clone defer to the nested assignment.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using Belridor.Services.Protocol.ProtocolDataContract.ZoneResourceRepresentation;

namespace Belridor.Services.Protocol.ProtocolDataContract.ColorTuningResourceRepresentation
{
    [XmlType(TypeName = "OneWhiteTuningLevelAssignment")]
    [DataContract(Name = "OneWhiteTuningLevelAssignment")]
    public class OneWhiteTuningLevelAssignmentDefinition : PropertyValueObjectBase, ICommuniqueBody
    {
        #region - Constructors -

        public OneWhiteTuningLevelAssignmentDefinition() : base()
        {
        }

        public OneWhiteTuningLevelAssignmentDefinition(PropertyValueDictionary values) : base(values)
        {
        }

        public OneWhiteTuningLevelAssignmentDefinition(WhiteTuningLevelAssignmentDefinition whiteTuningLevelAssignment)
        {
            // Uses the parameterless base constructor, then sets the value through the property so
            // it lands in the property store.
            WhiteTuningLevelAssignment = whiteTuningLevelAssignment;
        }

        #endregion

        #region - Properties -
        [XmlElement]
        public WhiteTuningLevelAssignmentDefinition WhiteTuningLevelAssignment { get { return GetValue<WhiteTuningLevelAssignmentDefinition>(PropertyType.WhiteTuningLevelAssignmentDefinition); } set { UpdateValue(PropertyType.WhiteTuningLevelAssignmentDefinition, value); } }
        [XmlIgnore]
        public bool WhiteTuningLevelAssignmentSpecified { get { return WhiteTuningLevelAssignment != null && WhiteTuningLevelAssignment.HasData; } }
        [XmlIgnore]
        [DataMember(Name = "WhiteTuningLevelAssignment", EmitDefaultValue = false)]
        public WhiteTuningLevelAssignmentDefinition WhiteTuningLevelAssignmentForJsonSerializer
        {
            get
            {
                // Null lets EmitDefaultValue = false leave the member out of JSON.
                return WhiteTuningLevelAssignmentSpecified ? this.WhiteTuningLevelAssignment : null;
            }
            set { this.WhiteTuningLevelAssignment = value; }
        }
        public override bool HasData => base.HasData || WhiteTuningLevelAssignmentSpecified;

        #endregion

        #region - Methods -

        #region - Clonable -

        /// <summary>
        /// Clones the nested assignment rather than sharing it, and keeps null as null.
        /// WhiteTuningLevelAssignmentDefinition.Clone returns its own type, so the cast holds.
        /// </summary>
        public override object Clone() => new OneWhiteTuningLevelAssignmentDefinition(WhiteTuningLevelAssignment == null ? null : (WhiteTuningLevelAssignmentDefinition)this.WhiteTuningLevelAssignment.Clone());

        #endregion

        #region - PropertyValueObjectBase -

        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes() => new PropertyType[1] { PropertyType.WhiteTuningLevelAssignmentDefinition };

        #endregion

        #endregion
    }
}
