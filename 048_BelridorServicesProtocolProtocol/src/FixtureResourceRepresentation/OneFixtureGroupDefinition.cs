/*
 * Wraps a single FixtureGroupDefinition as a message body, stored under PropertyType.FixtureGroup.
 * The group counts as present only when it is non-null and reports HasData. The XML Specified
 * flag, the JSON shadow and HasData all rest on that same check. Clone rebuilds the wrapper from a
 * copy of the group.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.FixtureResourceRepresentation
{
    using Belridor.Services.Protocol.ProtocolDataContract;
    using System.Collections.Generic;
    using System.Xml.Serialization;
    using System.Runtime.Serialization;


    /// <summary>
    /// This is the type of 'FixtureGroup' that binder is waiting to get.
    /// </summary>
    [XmlType(TypeName = "OneFixtureGroup")]
    [DataContract(Name = "OneFixtureGroup")]
    public class OneFixtureGroupDefinition : PropertyValueObjectBase, ICommuniqueBody
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public OneFixtureGroupDefinition()
            : base()
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="values">The initial values.</param>
        public OneFixtureGroupDefinition(PropertyValueDictionary values)
            : base(values)
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="fixtureGroupDefinition">The fixture group</param>
        public OneFixtureGroupDefinition(FixtureGroupDefinition fixtureGroupDefinition)
            : base()
        {
            // The group is stored through the FixtureGroup setter under the FixtureGroup key.
            FixtureGroup = fixtureGroupDefinition;
        }

        /// <summary>
        /// Gets or sets the 'FixtureGroup' value.
        /// </summary>
        [XmlElement]
        public FixtureGroupDefinition FixtureGroup
        {
            get { return GetValue<FixtureGroupDefinition>(PropertyType.FixtureGroup); }
            set { UpdateValue(PropertyType.FixtureGroup, value); }
        }

        /// <summary>
        /// Gets or sets the 'FixtureGroupSpecified' value.
        /// </summary>
        [XmlIgnore]
        public bool FixtureGroupSpecified
        {
            // Non-null but empty groups read as absent, so the XML element is skipped for them.
            get { return FixtureGroup != null && FixtureGroup.HasData; }
        }

        /// <summary>
        /// JSON member named FixtureGroup. Returning null for an absent or empty group lets
        /// EmitDefaultValue = false omit it, and the setter writes straight to FixtureGroup.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "FixtureGroup", EmitDefaultValue = false)]
        public FixtureGroupDefinition FixtureGroupForJsonSerializer
        {
            get { return FixtureGroupSpecified ? FixtureGroup : null; }
            set { FixtureGroup = value; }
        }

        /// <summary>
        /// Checks if the object has some specific data; other than base object property values.
        /// </summary>
        public override bool HasData
        {
            // True only when the base reports data or the group itself carries data.
            get { return base.HasData || FixtureGroupSpecified; }
        }

        /// <summary>
        /// Create a clone instance.
        /// </summary>
        /// <returns>A clone.</returns>
        public override object Clone()
        {
            // Because the conditional has type FixtureGroupDefinition, a null group still selects
            // the FixtureGroupDefinition constructor; a null group stays null in the copy.
            return new OneFixtureGroupDefinition(FixtureGroup == null ? null : (FixtureGroupDefinition)FixtureGroup.Clone());
        }

        /// <summary>
        /// Gets a list of allowable PropertyTypes for data within this object.
        /// </summary>
        /// <returns>Enumerable of PropertyType</returns>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new PropertyType[] { PropertyType.FixtureGroup };
        }
    }
}
