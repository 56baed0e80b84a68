/*
 * Points at the parent of a shade group by wrapping a ShadeGroupHyperReference in the base class's
 * keyed store. A single property feeds both serializers, and it has no Specified flag or JSON
 * wrapper. As a result, a reference that is non-null but empty is still written to XML and JSON,
 * even though HasData reports it as no data. Clone copies the reference into a new instance.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Runtime.Serialization;


namespace Belridor.Services.Protocol.ProtocolDataContract.ShadeGroupResourceRepresentation
{
    /// <summary>
    ///     An Href referencing a parent ShadeGroup.
    /// </summary>
    [XmlType(TypeName = "ParentShadeGroup")]
    [DataContract(Name = "ParentShadeGroup")]
    public class ParentShadeGroupHyperReference : PropertyValueObjectBase
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="ParentShadeGroupHyperReference" /> class.
        /// </summary>
        public ParentShadeGroupHyperReference()
        {
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="ParentShadeGroupHyperReference" /> class.
        /// </summary>
        /// <param name="values">values for entity</param>
        public ParentShadeGroupHyperReference(PropertyValueDictionary values) : base(values)
        {
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="ParentShadeGroupHyperReference" /> class.
        /// </summary>
        /// <param name="shadeGroupHyperReference">the shadegroup hyperreference</param>
        public ParentShadeGroupHyperReference(ShadeGroupHyperReference shadeGroupHyperReference)
        {
            // A null reference is accepted and leaves the instance without data.
            this.ShadeGroup = shadeGroupHyperReference;
        }

        /// <summary>
        ///     Gets or sets the shadegroup
        /// </summary>
        [XmlElement]
        [DataMember(EmitDefaultValue = false)]
        public ShadeGroupHyperReference ShadeGroup
        {
            // Stored under the ShadeGroupHyperReference key and exchanged as ShadeGroup in both
            // XML and JSON. JSON leaves it out only when it is null.
            get { return GetValue<ShadeGroupHyperReference>(PropertyType.ShadeGroupHyperReference); }
            set { UpdateValue(PropertyType.ShadeGroupHyperReference, value); }
        }

        /// <summary>
        /// Determine if the entity has any data
        /// </summary>
        public override bool HasData
        {
            get
            {
                // A missing reference and an empty one both count as no data, unless the base
                // store reports data of its own.
                return base.HasData || (ShadeGroup != null && ShadeGroup.HasData);
            }
        }

        /// <summary>
        /// Clones the object
        /// </summary>
        public override object Clone()
        {
            // The reference is cloned rather than shared; a null reference stays null.
            return new ParentShadeGroupHyperReference(this.ShadeGroup == null ? null : (ShadeGroupHyperReference)this.ShadeGroup.Clone());
        }

        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            // The hyper reference is the only key this type holds.
            return new[] { PropertyType.ShadeGroupHyperReference };
        }
    }
}
