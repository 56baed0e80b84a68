/*
 * Represents a lightweight reference to a system: the identity fields from IdHyperReferenceBase
 * plus an optional SystemType, kept in the same keyed property storage as the other contracts.
 * SystemType is hidden from XML and travels as a string through SystemTypeForSerialization, which
 * is both an XML attribute and a JSON member. SystemDefinition keeps a list of these as its
 * sub-systems, and SystemStatus holds one to name the system it reports on.
 */
using Belridor.Core.Utils;
using Belridor.Services.Protocol.ProtocolDataContract.Annotation;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.SystemResourceRepresentation
{
    /// <summary>
    /// SystemHyperReference class represents hyper reference to a system object.
    /// </summary>
    /// <remarks>Primarily xml serialization of SystemHyperReference does not have namespace</remarks>
    [XmlType]
    [DataContract(Name = "System")]
    public class SystemHyperReference : IdHyperReferenceBase
    {
        /// <summary>
        /// Initializes an instance of <see cref="SystemHyperReference"/> class.
        /// </summary>
        /// <remarks>Used by DxpXmlSerializer to create the instance of this class during desrialization.</remarks>
        public SystemHyperReference()
            : base()
        {
        }

        /// <summary>
        /// Initializes an instance of <see cref="SystemHyperReference"/> class.
        /// </summary>
        /// <param name="values">The PropertyValueDictionary object</param>
        /// <remarks>Used by DxpJsonSerializer to create the instance of this class during desrialization.</remarks>
        public SystemHyperReference(PropertyValueDictionary values)
            : base(values)
        {
        }

        /// <summary>
        /// Initializes an instance of <see cref="SystemHyperReference"/> class.
        /// </summary>
        /// <param name="id">Integration ID of the system. Primarily used in Integrator Service.</param>
        /// <param name="href">Hierarchical representation URI to the system.</param>
        /// <param name="name">The system name.</param>
        /// <param name="systemType">The system type.</param>
        public SystemHyperReference(int? id, string href, string name, SystemType? systemType)
            : base()
        {
            // Assigns through the property setters so each value lands in the keyed store under
            // its own key.
            this.Id = id;
            this.Href = href;
            this.Name = name;
            this.SystemType = systemType;
        }

        /// <summary>
        /// Gets a boolean value indicating whether the this object contains data or not.
        /// </summary>
        /// <value>True if the object has data, False otherwise</value>
        public override bool HasData
        {
            get
            {
                // Only the base fields count. A reference that holds nothing but a SystemType
                // reports no data, which also makes SystemStatus.SystemSpecified false for it.
                return base.HasData;
            }
        }

        /// <summary>
        /// Gets or sets the SystemType
        /// </summary>        
        [XmlIgnore]
        public SystemType? SystemType
        {
            get { return GetValue<SystemType?>(PropertyType.SystemType); }
            set { UpdateValue(PropertyType.SystemType, value); }
        }

        /// <summary>
        /// Gets or sets the system type for serialization and deserialization.
        /// </summary>
        [XmlAttribute(AttributeName = "SystemType")]
        [DataMember(Name = "SystemType", EmitDefaultValue = false)]
        public string SystemTypeForSerialization
        {
            // A null type yields null, so JSON drops the member and XmlSerializer writes no
            // attribute.
            get { return this.SystemType.HasValue ? this.SystemType.Value.ToIntegrationString() : null; }
            set
            {
                // Null or empty text clears the type rather than reaching ParseIntegrationString.
                if (string.IsNullOrEmpty(value))
                {
                    this.SystemType = null;
                    return;
                }

                this.SystemType = value.ParseIntegrationString<SystemType>();
            }
        }

        /// <summary>
        /// Maintains clone semantics. Clones this instance by cloning the internal properties.
        /// </summary>
        /// <returns>A clone of this instance.</returns>
        public override object Clone()
        {
            // SystemType is a nullable enum and copies by value. Href and Name are cloned behind
            // null guards, and the clone goes through the full constructor.
            return new SystemHyperReference(this.Id,
                this.Href == null ? null : (string)this.Href.Clone(),
                this.Name == null ? null : (string)this.Name.Clone(),
                this.SystemType);
        }

        /// <summary>
        /// Gets IEnumerable of PropertyType representing the possible values for this instance.
        /// </summary>
        /// <returns>IEnumerable of PropertyType.</returns>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            // Adds only the SystemType key to the base list, since that is the one key this class
            // reads and writes itself.
            return base.GetAllowablePropertyTypes().Concat(new[] { PropertyType.SystemType });
        }
    }
}
