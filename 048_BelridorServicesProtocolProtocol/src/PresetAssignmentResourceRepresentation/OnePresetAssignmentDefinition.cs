/*
 * Wraps a single preset-assignment definition so it can be sent as a message body serialized to
 * XML or JSON. The inner definition is stored through the property-value base under one property
 * key, and the class accepts only that key. An inner definition that is null or holds no data is
 * treated as absent, so it is left out of both outputs and does not count toward HasData. Clone
 * copies the inner definition deeply rather than sharing it.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.PresetAssignmentResourceRepresentation
{
    [XmlType(TypeName = "OnePresetAssignment")]
    [DataContract(Name = "OnePresetAssignment")]
    public class OnePresetAssignmentDefinition : PropertyValueObjectBase, ICommuniqueBody
    {
        #region constructors
        public OnePresetAssignmentDefinition()
            : base()
        {
        }
        public OnePresetAssignmentDefinition(PropertyValueDictionary values)
            : base(values)
        {
        }
        public OnePresetAssignmentDefinition(PresetAssignmentDefinition presetAssignmentDefinition)
        {
            PresetAssignment = presetAssignmentDefinition;;
        }
        #endregion constructors

        #region properties
        [XmlElement]
        public PresetAssignmentDefinition PresetAssignment {
            get { return GetValue<PresetAssignmentDefinition>(PropertyType.PresetAssignmentDefinition); }
            set { UpdateValue(PropertyType.PresetAssignmentDefinition, value); }
        }
        /// <summary>
        /// XmlSerializer reads this XxxSpecified property to decide whether to write the element,
        /// so a present but empty definition is omitted, just as a null one is.
        /// </summary>
        [XmlIgnore]
        public bool PresetAssignmentSpecified {
            get { return ((PresetAssignment != null) && (PresetAssignment.HasData)); }
        }

        /// <summary>
        /// This is the JSON-facing surrogate. Returning null whenever the XML rule says "not
        /// specified" lets EmitDefaultValue = false drop the member, which keeps the JSON and XML
        /// outputs in step.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "PresetAssignment", EmitDefaultValue = false)]
        public PresetAssignmentDefinition PresetAssignmentForJsonSerializer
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
        /// Null stays null. Otherwise the inner definition's own Clone gives the copy its own
        /// instance.
        /// </summary>
        public override object Clone()
        {
            return new OnePresetAssignmentDefinition(PresetAssignment == null ? null : (PresetAssignmentDefinition)PresetAssignment.Clone());

        }
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new PropertyType[] { PropertyType.PresetAssignmentDefinition };
        }
        #endregion methods
    }
}
