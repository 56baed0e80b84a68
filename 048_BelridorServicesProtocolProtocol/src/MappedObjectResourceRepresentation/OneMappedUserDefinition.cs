/*
 * Holds one mapped user definition as a communique body, stored under the MappedUserDefinition key
 * of the base property dictionary. XML writes the MappedUser element directly, while JSON goes
 * through a twin that returns null until the user has data. HasData and Clone reuse the same
 * specified check.
 */
using System.Xml.Serialization;
using System.Collections.Generic;
using System;
using System.Runtime.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.MappedObjectResourceRepresentation
{
    [XmlType(TypeName = "OneMappedUser")]
    [DataContract(Name = "OneMappedUser")]
    public class OneMappedUserDefinition : PropertyValueObjectBase, ICommuniqueBody
    {
        #region Constructors

        public OneMappedUserDefinition() { }

        public OneMappedUserDefinition(PropertyValueDictionary values)
            : base(values) { }

        public OneMappedUserDefinition(MappedUserDefinition
            mappedUserDefinition)
        {
            // Routed through the property setter, so the value lands in the dictionary entry that
            // the getter reads back.
            MappedUser = mappedUserDefinition;
        }

        #endregion

        #region Public Properties

        [XmlElement]
        public MappedUserDefinition MappedUser
        {
            get { return GetValue<MappedUserDefinition>(PropertyType.MappedUserDefinition); }
            set { UpdateValue(PropertyType.MappedUserDefinition, value); }
        }

        /// <summary>
        /// Used by the json serializer to determine if this object contains specified data.
        /// When using the JavaScriptDataContractJsonSerializer, we have to return null in order
        /// to prevent the serialization of unused properties.
        /// </summary>
        [XmlIgnore]
        public Boolean MappedUserSpecified
        {
            // A non-null user with no data counts as unspecified, so it is neither emitted to JSON
            // nor counted by HasData.
            get { return MappedUser != null && MappedUser.HasData; }
        }

        /// <summary>
        /// Used by the json serializer to serialize this member only if it has data
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "MappedUser", EmitDefaultValue = false)]
        public MappedUserDefinition MappedUserForJsonSerializer
        {
            get { return MappedUserSpecified ? MappedUser : null; }
            set { MappedUser = value; }
        }

        public override Boolean HasData
        {
            get
            {
                // True if the base reports data or the user does; an empty wrapper around an empty
                // user reports false.
                return base.HasData || MappedUserSpecified;
            }
        }

        #endregion

        #region Overrides

        public override object Clone()
        {
            // The copy gets a cloned user, never the same instance, and a null user stays null.
            return new OneMappedUserDefinition(
                MappedUser == null ? null : ((MappedUserDefinition)MappedUser.Clone()));
        }

        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            PropertyType[] allowableTypes =
			{
                PropertyType.MappedUserDefinition
            };

            return allowableTypes;
        }

        #endregion
    }
}
