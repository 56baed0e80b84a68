/*
 * Wraps one white tuning level assignment reference under its own property key for XML and JSON.
 * Both formats name the member WhiteTuningLevelAssignment. JSON drops the member when the
 * reference is null or reports no data. Unlike the definition wrappers, this class does not
 * implement ICommuniqueBody.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using Belridor.Services.Protocol.ProtocolDataContract.ZoneResourceRepresentation;

namespace Belridor.Services.Protocol.ProtocolDataContract.ColorTuningResourceRepresentation
{
    [XmlType(TypeName = "OneWhiteTuningLevelAssignmentHyperReference")]
    [DataContract(Name = "OneWhiteTuningLevelAssignmentHyperReference")]
    public class OneWhiteTuningLevelAssignmentHyperReference : PropertyValueObjectBase
    {
        #region - Constructors -

        public OneWhiteTuningLevelAssignmentHyperReference() : base()
        {
        }

        public OneWhiteTuningLevelAssignmentHyperReference(PropertyValueDictionary values) : base(values)
        {
        }

        public OneWhiteTuningLevelAssignmentHyperReference(WhiteTuningLevelAssignmentHyperReference whiteTuningLevelAssignmentHyperReference)
        {
            // Runs the parameterless base constructor, then the setter stores the reference in the
            // property store.
            WhiteTuningLevelAssignment = whiteTuningLevelAssignmentHyperReference;
        }

        #endregion

        #region - Properties -
        /// <summary>
        /// Declared as the reference type, but it can also hold a
        /// WhiteTuningLevelAssignmentDefinition, since that class derives from it.
        /// </summary>
        [XmlElement(ElementName = "WhiteTuningLevelAssignment")]
        public WhiteTuningLevelAssignmentHyperReference WhiteTuningLevelAssignment { get { return GetValue<WhiteTuningLevelAssignmentHyperReference>(PropertyType.WhiteTuningLevelAssignmentHyperReference); } set { UpdateValue(PropertyType.WhiteTuningLevelAssignmentHyperReference, value); } }
        [XmlIgnore]
        public bool WhiteTuningLevelAssignmentSpecified { get { return WhiteTuningLevelAssignment != null && WhiteTuningLevelAssignment.HasData; } }
        [XmlIgnore]
        [DataMember(Name = "WhiteTuningLevelAssignment", EmitDefaultValue = false)]
        public WhiteTuningLevelAssignmentHyperReference WhiteTuningLevelAssignmentForJsonSerializer
        {
            get
            {
                // Null lets EmitDefaultValue = false omit the member from JSON.
                return WhiteTuningLevelAssignmentSpecified ? this.WhiteTuningLevelAssignment : null;
            }
            set { this.WhiteTuningLevelAssignment = value; }
        }
        public override bool HasData => base.HasData || WhiteTuningLevelAssignmentSpecified;

        #endregion

        #region - Methods -

        #region - Clonable -

        /// <summary>
        /// The nested Clone is virtual, so a definition held here is copied as a definition. A null
        /// value stays null.
        /// </summary>
        public override object Clone() => new OneWhiteTuningLevelAssignmentHyperReference(WhiteTuningLevelAssignment == null ? null : (WhiteTuningLevelAssignmentHyperReference)this.WhiteTuningLevelAssignment.Clone());

        #endregion

        #region - PropertyValueObjectBase -

        /// <summary>
        /// The single property key this wrapper uses.
        /// </summary>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes() => new PropertyType[1] { PropertyType.WhiteTuningLevelAssignmentHyperReference };

        #endregion

        #endregion
    }
}
