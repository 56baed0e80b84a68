/*
 * Wraps one shade group definition as a message body. The definition is stored in the base class's
 * keyed store. XML writes it as a ShadeGroup element, and JSON writes it under the same name only
 * when it holds data. HasData and Clone both rely on the same null-or-empty test.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;


namespace Belridor.Services.Protocol.ProtocolDataContract.ShadeGroupResourceRepresentation
{
    /// <summary>
    ///     Indicates a body which represents a single ShadeGroup's information.  
    ///     Used for creating new ShadeGroups.
    /// </summary>
    [XmlType(TypeName = "OneShadeGroup")]
    [DataContract(Name = "OneShadeGroup")]
    public class OneShadeGroupDefinition : PropertyValueObjectBase, ICommuniqueBody
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="OneShadeGroupDefinition" /> class.
        /// </summary>
        public OneShadeGroupDefinition()
        {
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="OneShadeGroupDefinition" /> class.
        /// </summary>
        /// <param name="values">values for entity</param>
        public OneShadeGroupDefinition(PropertyValueDictionary values) : base(values)
        {
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="OneShadeGroupDefinition" /> class.
        /// </summary>
        /// <param name="shadeGroupDefinition">the shadegroup definition</param>
        public OneShadeGroupDefinition(ShadeGroupDefinition shadeGroupDefinition)
        {
            // A null definition is accepted and leaves the body reporting no data.
            ShadeGroup = shadeGroupDefinition;
        }

        /// <summary>
        ///     Gets the shadegroup definition
        /// </summary>
        [XmlElement]
        public ShadeGroupDefinition ShadeGroup
        {
            // Stored under the ShadeGroupDefinition key but exchanged under the name ShadeGroup in
            // both XML and JSON.
            get { return GetValue<ShadeGroupDefinition>(PropertyType.ShadeGroupDefinition); }
            set { UpdateValue(PropertyType.ShadeGroupDefinition, value); }
        }

        /// <summary>
        ///     Returns whether the shadegroup definition is available
        /// </summary>
        [XmlIgnore]
        public bool ShadeGroupSpecified
        {
            get
            {
                // A definition object with no data counts as missing, so XmlSerializer skips the
                // ShadeGroup element.
                return ShadeGroup != null && ShadeGroup.HasData;
            }
        }

        /// <summary>
        ///     Used for JSON serialization of the ShadeGroup
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "ShadeGroup", EmitDefaultValue = false)]
        public ShadeGroupDefinition ShadeGroupForJsonSerializer
        {
            get
            {
                // Returning null for a missing or empty definition keeps ShadeGroup out of JSON.
                return ShadeGroupSpecified ? ShadeGroup : null;
            }
            set
            {
                ShadeGroup = value;
            }
        }

        /// <summary>
        ///     Determines if the body contains any data in it.
        /// </summary>
        public override bool HasData
        {
            get
            {
                // True when the wrapped definition holds data, or when the base store reports data
                // of its own.
                return base.HasData || ShadeGroupSpecified;
            }
        }
        
        /// <summary>
        ///     Clones the object
        /// </summary>
        public override Object Clone()
        {
            // The definition is cloned rather than shared, so edits to the copy do not reach the
            // original; null stays null.
            return new OneShadeGroupDefinition(ShadeGroup == null ? null : ((ShadeGroupDefinition)ShadeGroup.Clone()));
        }

        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            // The single key this body stores.
            return new[] { PropertyType.ShadeGroupDefinition };
        }

    }
}
