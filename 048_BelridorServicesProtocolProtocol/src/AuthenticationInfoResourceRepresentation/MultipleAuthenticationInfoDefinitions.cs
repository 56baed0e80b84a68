/*
 * Holds a list of AuthenticationInfoDefinition objects as one message body. The list is created
 * empty in the constructor and again in Initialize. AuthenticationInfosSpecified reads the list's
 * Count with no null check, so the code expects the list to be non-null. XML writes it as an array
 * of AuthenticationInfo elements, and JSON gets the list only when it has items.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.AuthenticationInfoResourceRepresentation
{
    [XmlType(TypeName = "MultipleAuthenticationInfos")]
    [DataContract(Name = "MultipleAuthenticationInfos")]
    public class MultipleAuthenticationInfoDefinitions : PropertyValueObjectBase, ICommuniqueBody
    {
        #region Constructors
        /// <summary>
        /// Chains to the values constructor with null, so the default constructor also gets the
        /// empty list.
        /// </summary>
        public MultipleAuthenticationInfoDefinitions()
            : this(null)
        {
        }

        public MultipleAuthenticationInfoDefinitions(PropertyValueDictionary values)
            : base(values)
        {
            // Runs after base(values) and assigns a new empty list through the setter when none was supplied.
            if (AuthenticationInfos == null)
            {
                CreateCollections();
            }
        }
        #endregion

        #region Properties
        [XmlArray]
        [XmlArrayItem(ElementName = "AuthenticationInfo")]
        public List<AuthenticationInfoDefinition> AuthenticationInfos
        {
            get
            {
                return GetValue<List<AuthenticationInfoDefinition>>(PropertyType.AuthenticationInfoDefinitions);
            }

            set
            {
                UpdateValue(PropertyType.AuthenticationInfoDefinitions, value);
            }
        }

        [XmlIgnore]
        public bool AuthenticationInfosSpecified
        {
            get
            {
                return AuthenticationInfos.Count > 0;
            }
        }

        [XmlIgnore]
        [DataMember(Name = "AuthenticationInfos", EmitDefaultValue = false)]
        public List<AuthenticationInfoDefinition> AuthenticationInfosForJsonSerialization
        {
            get
            {
                return AuthenticationInfosSpecified ? AuthenticationInfos : null;
            }
            set
            {
                AuthenticationInfos = value;
            }
        }

        public override bool HasData
        {
            get
            {
                return base.HasData ||
                    AuthenticationInfosSpecified;
            }
        }
        #endregion

        #region Methods
        public override object Clone()
        {
            // The new object already has an empty list from its constructor, and each source entry
            // is cloned into it in order.
            MultipleAuthenticationInfoDefinitions returnObject = new MultipleAuthenticationInfoDefinitions();

            AuthenticationInfos.ForEach(AuthenticationInfoDefinition => returnObject.AuthenticationInfos.Add((AuthenticationInfoDefinition)AuthenticationInfoDefinition.Clone()));

            return returnObject;
        }

        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new PropertyType[] { PropertyType.AuthenticationInfoDefinitions };
        }

        /// <summary>
        /// The base runs first and then a fresh empty list is set, so AuthenticationInfos is
        /// non-null when Initialize returns.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();

            CreateCollections();
        }
        
        private void CreateCollections()
        {
            AuthenticationInfos = new List<AuthenticationInfoDefinition>();
        }
        #endregion
    }

}
