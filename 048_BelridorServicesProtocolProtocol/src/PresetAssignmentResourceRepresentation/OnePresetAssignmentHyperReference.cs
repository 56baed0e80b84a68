/*
 * Wraps a single preset-assignment hyper reference (an Id/Href pointer rather than a full
 * definition) as one serializable value. It is stored through the property-value base under the
 * PresetAssignmentHyperReference key, which is the only key GetAllowablePropertyTypes admits. A
 * reference that is null or empty counts as unspecified, so XML, JSON and HasData all ignore it.
 * Clone duplicates the inner reference through its own Clone.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.PresetAssignmentResourceRepresentation
{
    [XmlType(TypeName = "OnePresetAssignmentHyperReference")]
    [DataContract(Name = "OnePresetAssignmentHyperReference")]
    public class OnePresetAssignmentHyperReference : PropertyValueObjectBase
    {
        #region constructors
        public OnePresetAssignmentHyperReference()
            : base()
        {
        }
        public OnePresetAssignmentHyperReference(PropertyValueDictionary values)
            : base(values)
        {
        }
        public OnePresetAssignmentHyperReference(PresetAssignmentHyperReference presetAssignmentHyperReference)
        {
            PresetAssignment = presetAssignmentHyperReference; ;
        }
        #endregion constructors

        #region properties
        /// <summary>
        /// The XML element name is PresetAssignmentHyperReference, while the JSON member below is
        /// named PresetAssignment, so the two formats use different names for the same value.
        /// </summary>
        [XmlElement(ElementName = "PresetAssignmentHyperReference")]
        public PresetAssignmentHyperReference PresetAssignment {
            get { return GetValue<PresetAssignmentHyperReference>(PropertyType.PresetAssignmentHyperReference); }
            set { UpdateValue(PropertyType.PresetAssignmentHyperReference, value); }
        }
        /// <summary>
        /// A reference whose HasData is false, for example one with neither Id nor Href, is treated
        /// the same as null and is not written.
        /// </summary>
        [XmlIgnore]
        public bool PresetAssignmentSpecified {
            get { return ((PresetAssignment != null) && (PresetAssignment.HasData)); }
        }
        /// <summary>
        /// The getter returns null unless the value is specified, so DataContract serialization
        /// drops empty references. The setter writes straight through to PresetAssignment when JSON
        /// is read.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "PresetAssignment", EmitDefaultValue = false)]
        public PresetAssignmentHyperReference PresetAssignmentForJsonSerializer
        {
            get { return (PresetAssignmentSpecified) ? PresetAssignment : null; }
            set { PresetAssignment = value; }
        }
        public override bool HasData
        {
            get
            {
                return base.HasData || PresetAssignmentSpecified;
            }
        }
        #endregion properties

        #region methods
        /// <summary>
        /// The new wrapper is built around a cloned reference, or around null when there is none.
        /// </summary>
        public override object Clone()
        {
            return new OnePresetAssignmentHyperReference(PresetAssignment == null ? null : (PresetAssignmentHyperReference)PresetAssignment.Clone()); ;

        }
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new PropertyType[] { PropertyType.PresetAssignmentHyperReference };
        }
        #endregion methods
    }
}
