/*
 * Adds a nullable Count to the id-and-link reference data of IdHyperReferenceBase and serializes
 * as FixtureCount. Count is stored in the inherited property dictionary. The data-contract
 * serializer writes it when it is non-null. XmlSerializer writes it through a non-nullable
 * CountForXmlSerializer element guarded by CountForXmlSerializerSpecified. HasData reuses that
 * guard, so a count of zero counts as data while a null count does not.
 */
using Belridor.Core.Utils;
using Belridor.Services.Protocol.ProtocolDataContract.Annotation;
using Belridor.Services.Protocol.ProtocolDataContract.FixtureResourceRepresentation;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using System.Collections.Generic;
using System;
using System.Linq;
using Belridor.Services.Protocol.ProtocolDataContract;
using Belridor.Services.Protocol.ProtocolDataContract.GatewayResourceRepresentation;
using Belridor.Services.Protocol.ProtocolDataContract.DeviceResourceRepresentation;
using Belridor.Services.Protocol.ProtocolDataContract.LinkNodeResourceRepresentation;

namespace Belridor.Services.Protocol.ProtocolDataContract.FixtureResourceRepresentation
{
    /// <summary>
    /// Count of a particular fixture.
    /// </summary>
    [XmlType(TypeName = "FixtureCount")]
    [DataContract(Name="FixtureCount")]
    public class FixtureCount : IdHyperReferenceBase
    {
        /// <summary>
        /// Create instance.
        /// </summary>
        public FixtureCount() 
        {
        }

        /// <summary>
        /// Create instance from existing values.
        /// </summary>
        /// <param name="values"></param>
        public FixtureCount(PropertyValueDictionary values)
            : base(values)
        {
        }

        /// <summary>
        /// Create instance with the specified values.
        /// </summary>
        public FixtureCount(int? count)
        {
            // Only the count is set on this path; the inherited reference fields are not assigned
            // here.
            Count = count;
        }
        /// <summary>
        /// XmlSerializer class info for value set in inherited HasData implementation.
        /// </summary>
        [XmlIgnore]
        [DataMember(EmitDefaultValue=false)]
        public int? Count
        {
            get
            {
                // Stored under the Count key, which GetAllowablePropertyTypes adds to the base
                // set.
                return GetValue<int?>(PropertyType.Count);
            }
            set
            {
                UpdateValue(PropertyType.Count, value);
            }

        }

        /// <summary>
        /// XmlSerializer class info for value set in inherited HasData implementation. This is used only when DataContractSerialization is not used. XmlSerializer needs it for setting attributes as required.
        /// </summary>
        [XmlElement(ElementName="Count")]
        public int CountForXmlSerializer
        {
            get
            {
                // Reading Value throws InvalidOperationException on a null count, so XmlSerializer
                // reads this only after CountForXmlSerializerSpecified returns true.
                return Count.Value;
            }
            set
            {
                Count = value;
            }

        }

        /// <summary>
        /// Serialization info for XmlSerializer.
        /// </summary>
        [XmlIgnore]
        public bool CountForXmlSerializerSpecified
        {
            get
            {
                return Count.HasValue;
            }
        }

        /// <summary>
        /// Check if any property has data.
        /// </summary>
        public override bool HasData
        {
            get
            {
                // Reuses the XML guard; for example, new FixtureCount(0) reports data and writes a
                // Count element holding 0.
                return base.HasData || CountForXmlSerializerSpecified;
            }
        }

        /// <summary>
        /// Create a copy of this object.
        /// </summary>
        public override object Clone()
        {
            // Every allowable property, the inherited reference fields and Count, is carried over.
            var clone = new Belridor.Services.Protocol.ProtocolDataContract.FixtureResourceRepresentation.FixtureCount();
            foreach (PropertyType propertyType in GetAllowablePropertyTypes())
            {
                clone.UpdateValue(propertyType, GetValue<object>(propertyType));
            }
            return clone;
        }

        /// <summary>
        /// Return the allowable properties for this PropertyValueObjectBase type.
        /// </summary>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            // The permitted keys are the base reference keys followed by Count.
            return base.GetAllowablePropertyTypes().Concat(new PropertyType[] 
                {
                    PropertyType.Count});
        }
    }
}
