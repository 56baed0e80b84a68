/*
 * Wraps one SystemDefinition as a service input parameter, stored under the System key. XML writes
 * the System element only when SystemSpecified is true. JSON goes through SystemForSerialization,
 * which returns null for an absent or data-less definition so that the member is left out.
 * Initialize stores an empty SystemDefinition, and Clone deep-copies the wrapped definition.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.SystemResourceRepresentation
{
    /// <summary>
    /// This class represents the services input parameter system.
    /// </summary>    
    [XmlType(TypeName = "SystemParameters")]
    [DataContract(Name = "Parameter")]
    public class SystemParameters : PropertyValueObjectBase
    {
        /// <summary>
        /// Initializes an instance of <see cref="SystemParameters"/> class.
        /// </summary>
        /// <remarks>DxpXmlSerializer creates the instance of this class and initializes it using this constructor.</remarks>
        public SystemParameters()
        {
        }

        /// <summary>
        /// Initializes an instance of <see cref="SystemParameters"/> class using the specified values dictionary.
        /// </summary>
        /// <param name="values">The PropertyValueDictionary object</param>
        /// <remarks>DxpJsonSerializer creates the instance of this class and initializes it using this constructor.</remarks>
        public SystemParameters(PropertyValueDictionary values)
            : base(values)
        {
        }

        /// <summary>
        /// Initializes an instance of <see cref="SystemParameters"/> class.
        /// </summary>
        /// <param name="system">system to be added as input parameter</param>
        public SystemParameters(SystemDefinition system)
            : this((PropertyValueDictionary)null)
        {
            // Runs after the chained constructor, which is reached through
            // (PropertyValueDictionary)null. The cast is needed because a bare null would match
            // both the dictionary overload and this SystemDefinition overload.
            this.System = system;
        }

        /// <summary>
        /// Gets or sets the system input parameter to the service
        /// </summary>        
        [XmlElement]
        public SystemDefinition System
        {
            get { return GetValue<SystemDefinition>(PropertyType.System); }
            set { UpdateValue(PropertyType.System, value); }
        }

        /// <summary>
        /// Gets the boolean indicating whether the System property is set or not.
        /// </summary>
        /// <value>True if the System property is set, false otherwise</value>
        [XmlIgnore]
        public bool SystemSpecified
        {
            // A definition whose HasData is false counts as absent, so an empty SystemDefinition
            // is not serialized in either format.
            get { return this.System != null && this.System.HasData; }
        }

        /// <summary>
        /// Gets or sets the value that will be used by Json Serializer as the value or the System property
        /// </summary>        
        [XmlIgnore]
        [DataMember(Name = "System", EmitDefaultValue = false)]
        public SystemDefinition SystemForSerialization
        {
            get
            {
                // Returns null when no definition with data is present, so EmitDefaultValue =
                // false drops the System member from JSON.
                if (!this.SystemSpecified)
                {
                    return null;
                }

                return this.System;
            }

            set
            {
                this.System = value;
            }
        }

        /// <summary>
        /// Gets a boolean value indicating whether the this object contains data or not.
        /// </summary>
        /// <value>True if the object has data, False otherwise</value>
        public override bool HasData
        {
            // Depends on SystemDefinition.HasData through SystemSpecified, so any single populated
            // field of the definition is enough.
            get { return base.HasData || this.SystemSpecified; }
        }

        /// <summary>
        /// Maintains clone semantics. Clones this instance by cloning the internal properties.
        /// </summary>
        /// <returns>A clone of this instance.</returns>
        public override object Clone()
        {
            // Passes null when no definition is stored. Otherwise the definition's own Clone
            // deep-copies it before it is wrapped.
            return new SystemParameters(
                this.System == null ? null : (SystemDefinition)this.System.Clone()
            );
        }

        /// <summary>
        /// Gets IEnumerable of PropertyType representing the possible values for this instance.
        /// </summary>
        /// <returns>IEnumerable of PropertyType.</returns>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            // Lists only the System key and, unlike SystemDefinition, does not add the base keys.
            return new PropertyType[] { PropertyType.System };
        }

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();
            this.InitializeSystem();
        }

        #region Private Methods

        private void InitializeSystem()
        {
            // Stores a new empty definition, so System is non-null after Initialize while
            // SystemSpecified stays false as long as that definition's HasData is false.
            this.System = new SystemDefinition();
        }

        #endregion
    }
}
