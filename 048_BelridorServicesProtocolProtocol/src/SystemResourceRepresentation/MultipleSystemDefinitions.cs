/*
 * Carries a list of system definitions as a communique body, stored under the Systems key of the
 * base property dictionary and written as repeated System elements in XML. Initialize assigns an
 * empty list, so the collection is present even when a message leaves it out. The specified check
 * reads Count directly and relies on that list being non-null. The JSON twin returns the list only
 * when it has entries, and Clone deep-copies every system into a fresh instance.
 */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Linq;

namespace Belridor.Services.Protocol.ProtocolDataContract.SystemResourceRepresentation
{
    [XmlType(TypeName = "MultipleSystems")]
    [DataContract(Name = "MultipleSystems")]
    public class MultipleSystemDefinitions : PropertyValueObjectBase, ICommuniqueBody
    {
        #region Constructors

        /// <summary>
        /// Chains to the dictionary constructor with null, so both constructors run the same base
        /// setup.
        /// </summary>
        public MultipleSystemDefinitions() : this((PropertyValueDictionary)null) { }

        public MultipleSystemDefinitions(PropertyValueDictionary values)
            : base(values){ }

        #endregion Constructors

        #region Public Properties

        [XmlArray]
        [XmlArrayItem(ElementName = "System")]
        public List<SystemDefinition> Systems
        {
            get { return GetValue<List<SystemDefinition>>(PropertyType.Systems); }
            set { UpdateValue(PropertyType.Systems, value); }
        }

        /// <summary>
        /// Used by the json serializer to determine if this object contains specified data.
        /// When using the JavaScriptDataContractJsonSerializer, we have to return null in order
        /// to prevent the serialization of unused properties.
        /// </summary>
        [XmlIgnore]
        public Boolean SystemsSpecified
        {
            // An empty list gives false, so an empty collection reports no data and is omitted
            // from JSON.
            get { return Systems.Count != 0; }
        }

        /// <summary>
        /// Used by the json serializer to serialize this member only if it has data
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "Systems", EmitDefaultValue = false)]
        public List<SystemDefinition> SystemsForJsonSerialization
        {
            get { return SystemsSpecified ? Systems : null; }
            // A deserialized list replaces the one that Initialize created.
            set { Systems = value; }
        }

        public override Boolean HasData
        {
            get
            {
                return base.HasData || SystemsSpecified;
            }
        }

        #endregion

        #region Overrides

        public override object Clone()
        {
            MultipleSystemDefinitions multipleSystemDefinitions = new MultipleSystemDefinitions();

            // Each system is cloned into the new instance's own list; three systems in the source
            // give three new system objects in the same order.
            Systems.ForEach((systemDefinition) =>
            {
                multipleSystemDefinitions.Systems.Add((SystemDefinition)systemDefinition.Clone());
            });

            return multipleSystemDefinitions;
        }

        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            PropertyType[] allowableTypes =
			{
                PropertyType.Systems
            };

            return allowableTypes;
        }

        /// <summary>
        /// This method is called first in the constructor.  Any actions taken during
        /// this method will be undone by the belridor properties infrasctructure.  Only modify this
        /// method to create new types or collections and explicitly assign them to your properties.
        /// 
        /// This will prevent a null reference exception from being thrown if, when deserializing
        /// data, the local or remote client does not transmit the property data.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();

            // Create collections of the appropriate type and explicitly assign them to the defined properties.
            // This will prevent the collection from being null if the property data is not transmitted.
            CreateCollections();
        }

        private void CreateCollections()
        {
            // A new list for every instance, so instances never share the collection.
            Systems = new List<SystemDefinition>();
        }

        #endregion Overrides
    }
}
