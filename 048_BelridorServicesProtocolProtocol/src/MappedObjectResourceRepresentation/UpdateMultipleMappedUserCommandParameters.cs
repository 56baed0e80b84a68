/*
 * Batches several update-mapped-user parameter objects into one communique body, holding them as a
 * list under a single dictionary key. Initialize assigns an empty list, so code that adds items,
 * Clone included, finds a collection even when the data was not transmitted. The list counts as
 * specified only when it holds at least one entry. In that case the JSON twin returns it;
 * otherwise it returns null and the member is omitted. Clone fills a fresh instance with deep
 * copies of each entry.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.MappedObjectResourceRepresentation
{
    [XmlType(TypeName = "UpdateMultipleMappedUserCommandParameters")]
    [DataContract(Name = "UpdateMultipleMappedUserCommandParameters")]
    public class UpdateMultipleMappedUserCommandParameters : PropertyValueObjectBase, ICommuniqueBody
    {
        #region Constructors ~

        public UpdateMultipleMappedUserCommandParameters()
            : base() { }

        public UpdateMultipleMappedUserCommandParameters(PropertyValueDictionary values)
            : base(values) { }

        #endregion Constructors ~

        #region Public Properties

        [XmlArray]
        [XmlArrayItem(ElementName = "UpdateMappedUserCommandParameters")]
        public List<UpdateMappedUserCommandParameters> UpdateMappedUsersCommandParameters
        {
            get { return GetValue<List<UpdateMappedUserCommandParameters>>(PropertyType.UpdateMappedUsersCommandParameters); }
            set { UpdateValue(PropertyType.UpdateMappedUsersCommandParameters, value); }
        }

        /// <summary>
        /// Used by the json serializer to determine if this object contains specified data.
        /// When using the JavaScriptDataContractJsonSerializer, we have to return null in order
        /// to prevent the serialization of unused properties.
        /// </summary>
        [XmlIgnore]
        public Boolean UpdateMappedUsersCommandParametersSpecified
        {
            // Both null and an empty list give false, so an empty batch reports no data and is not
            // written to JSON.
            get { return UpdateMappedUsersCommandParameters != null && UpdateMappedUsersCommandParameters.Count > 0; }
        }

        /// <summary>
        /// Used by the json serializer to serialize this member only if it has data
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "UpdateMappedUsersCommandParameters", EmitDefaultValue = false)]
        public List<UpdateMappedUserCommandParameters> UpdateMappedUsersCommandParametersForJsonSerialization
        {
            get { return UpdateMappedUsersCommandParametersSpecified ? UpdateMappedUsersCommandParameters : null; }
            // Deserialization can replace the list created in Initialize, including with null,
            // which the specified check above tolerates.
            set { UpdateMappedUsersCommandParameters = value; }
        }

        public override Boolean HasData
        {
            get
            {
                return base.HasData || UpdateMappedUsersCommandParametersSpecified;
            }
        }

        #endregion

        #region Overrides

        public override object Clone()
        {
            // The new instance gets its own empty list from Initialize, and the loop below adds to
            // that list.
            UpdateMultipleMappedUserCommandParameters multipleUpdateUserCommandParameters = new UpdateMultipleMappedUserCommandParameters();

            // Skipped for an empty or null source list, which leaves the copy with an empty list;
            // a source of three entries gives a copy with three separately cloned entries in the
            // same order.
            if (UpdateMappedUsersCommandParametersSpecified)
            {
                UpdateMappedUsersCommandParameters.ForEach((updateMappedUserCommandParameters) =>
                {
                    multipleUpdateUserCommandParameters.UpdateMappedUsersCommandParameters.Add((UpdateMappedUserCommandParameters)updateMappedUserCommandParameters.Clone());
                });
            }

            return multipleUpdateUserCommandParameters;
        }

        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            PropertyType[] allowableTypes =
			{
                PropertyType.UpdateMappedUsersCommandParameters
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
            // A fresh list for each instance, so clones and deserialized objects never share one
            // collection.
            UpdateMappedUsersCommandParameters = new List<UpdateMappedUserCommandParameters>();
        }

        #endregion Overrides
    }
}
