/*
 * Wraps one astronomic time definition as a message body and keeps it in the base class's property
 * store under the AstronomicTime key. Reads and writes go through GetValue and UpdateValue.
 * AstronomicTimeSpecified decides whether XmlSerializer writes the element. The data-contract
 * property returns null for an empty value, so the member is left out. HasData and Clone build on
 * the same check and on the inner definition's own HasData and Clone.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Belridor.Services.Protocol.ProtocolDataContract;
using Belridor.Core.Utils;

namespace Belridor.Services.Protocol.ProtocolDataContract.SystemResourceRepresentation
{
    public class OneAstronomicTimeDefinition : PropertyValueObjectBase, ICommuniqueBody
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="OneAstronomicTimeDefinition"/> class.
        /// </summary>
        public OneAstronomicTimeDefinition() : base() { }

        /// <summary>
        /// Initializes a new instance of the <see cref="OneAstronomicTimeDefinition"/> class.
        /// </summary>
        /// <param name="values">The values.</param>
        public OneAstronomicTimeDefinition(PropertyValueDictionary values) : base(values) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="OneAstronomicTimeDefinition"/> class.
        /// </summary>
        /// <param name="astronomicTimeDefinition">The astronomic time definition.</param>
        public OneAstronomicTimeDefinition(AstronomicTimeDefinition astronomicTimeDefinition) : base()
        {
            AstronomicTime = astronomicTimeDefinition;
        }

        /// <summary>
        /// XmlSerializer writes this element only when AstronomicTimeSpecified is true, following
        /// its Specified naming convention.
        /// </summary>
        [XmlElement]
        public AstronomicTimeDefinition AstronomicTime
        {
            get { return GetValue<AstronomicTimeDefinition>(PropertyType.AstronomicTime); }
            set { UpdateValue(PropertyType.AstronomicTime, value); }
        }


        [XmlIgnore]
        public bool AstronomicTimeSpecified
        {
            // A definition that is present but holds no data counts as absent, so a wrapper around
            // an empty AstronomicTimeDefinition writes no element.
            get { return AstronomicTime != null && AstronomicTime.HasData; }
        }

        [XmlIgnore]
        [DataMember(EmitDefaultValue = false, Name = "AstronomicTime")]
        public AstronomicTimeDefinition AstronomicTimeForJsonSerializer
        {
            get
            {
                // Returning null lets EmitDefaultValue = false drop the member; the setter writes
                // straight through to AstronomicTime and so into the store.
                return AstronomicTimeSpecified ? AstronomicTime : null;
            }
            set { AstronomicTime = value; }
        }

        /// <summary>
        /// Gets a value indicating whether this instance has data.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance has data; otherwise, <c>false</c>.
        /// </value>
        public override bool HasData
        {
            // True when the store reports data or the inner definition is specified; an empty
            // inner definition alone leaves this false.
            get { return base.HasData || AstronomicTimeSpecified; }
        }

        /// <summary>
        /// Creates a new object that is a copy of the current instance.
        /// </summary>
        /// <returns>
        /// A new object that is a copy of this instance.
        /// </returns>
        public override object Clone()
        {
            // Deep copy through the inner definition's Clone, so the copy shares no definition
            // object with this one; a null definition stays null.
            return new OneAstronomicTimeDefinition(AstronomicTime == null ? null : (AstronomicTimeDefinition)AstronomicTime.Clone());
        }

        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            // Only the AstronomicTime key is declared for this type's property store.
            return new PropertyType[] { PropertyType.AstronomicTime };
        }

    }
}
