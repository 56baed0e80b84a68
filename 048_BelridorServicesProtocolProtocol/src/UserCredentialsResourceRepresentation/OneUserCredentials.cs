/*
 * Wraps one UserCredentials value as a message body, storing it in the base property store under
 * PropertyType.UserCredentials. The XML type and the JSON contract are both named
 * OneUserCredentials explicitly. XmlSerializer uses UserCredentialsSpecified to decide whether to
 * write the element. The JSON serializer goes through UserCredentialsForJsonSerializer, which
 * returns null in the same case, so EmitDefaultValue = false leaves the member out. HasData and
 * Clone reuse the same specified check and strong-typed property.
 */
using System.Collections.Generic;

using System.Xml.Serialization;

using System.Runtime.Serialization;

using Belridor.Services.Protocol.ProtocolDataContract;

namespace Belridor.Services.Protocol.ProtocolDataContract.UserCredentialsResourceRepresentation
{
    
    /// <summary>
    /// Class OneUserCredentials.
    /// </summary>
    [XmlType("OneUserCredentials")]
    [DataContract(Name = "OneUserCredentials")]
    public class OneUserCredentials : PropertyValueObjectBase, ICommuniqueBody
    {
        /// <summary>
        /// Initialize a new instance of OneUserCredentials.
        /// </summary>
        public OneUserCredentials()
        {
            
        }
        
        
        /// <summary>
        /// Initialize a new instance of OneUserCredentials by using a PropertyValueDictionary instance.
        /// </summary>
        /// <param name="values">A PropertyValueDictionary instance contains the initial values.</param>
        public OneUserCredentials(PropertyValueDictionary values)
			: base(values)
        {
            
        }
        
        
        
        /// <summary>
        /// Initialize a new instance of OneUserCredentials with strong types.
        /// </summary>
        /// <param name="userCredentials">The userCredentials value.</param>
        public OneUserCredentials(UserCredentials userCredentials)
         : this()
        {
            
            // The setter stores the argument through UpdateValue under
            // PropertyType.UserCredentials, the same path used by deserialization.
            this.UserCredentials = userCredentials;
            
        }
        
        /// <summary>
        /// UserCredentials: 
        /// </summary>
        [XmlElement]
        public UserCredentials UserCredentials
        {
            get
            {
                // Reads from the property store under PropertyType.UserCredentials; there is no
                // backing field.
                return GetValue<UserCredentials>(PropertyType.UserCredentials);
            }
            set
            {
                UpdateValue(PropertyType.UserCredentials, value);
            }
        }
        /// <summary>
        /// Gets a value indicating whether 'UserCredentials' has concrete value.
        /// </summary>
        /// <remarks>
        /// This property is only for XmlSerializer. So the serialize action can ignore this property if not specified.
        /// </remarks>
        [XmlIgnore]
        public bool UserCredentialsSpecified
        {
            get
            {
                 // Specified requires both a non-null value and the nested object's own HasData.
                 // For example, credentials with nothing set give false, and XmlSerializer then
                 // omits the UserCredentials element.
                 return this.UserCredentials != null && this.UserCredentials.HasData;
            }
        }
        
        
        /// <summary>
        /// UserCredentials: 
        /// </summary>
        /// <remarks>
        /// This property is only for DataContractJsonSerializer. So the serialize action can ignore this property if not specified.
        /// </remarks>
        [XmlIgnore]
        [DataMember(Name = "UserCredentials", EmitDefaultValue = false)]
        public UserCredentials UserCredentialsForJsonSerializer
        {
            get
            {
                // A null result for unspecified credentials is what makes EmitDefaultValue = false
                // drop the UserCredentials JSON member. The XML and JSON outputs therefore agree
                // on when the credentials appear.
                return UserCredentialsSpecified ? this.UserCredentials : null;
            }
            set
            {
                // The value is stored unchanged; any emptiness is judged later by
                // UserCredentialsSpecified.
                this.UserCredentials = value;
            }
        }
        
        /// <summary>
        /// Gets a value indicating whether current instance has any value.
        /// This property is for library internal usage.
        /// </summary>
        public override bool HasData
        {
            // Credentials count toward this result only when they are non-null and carry data
            // themselves.
            get { return base.HasData || UserCredentialsSpecified; }
        }
        
        /// <summary>
        /// Clones a exactly same instance.
        /// </summary>
        /// <returns>A cloned instance.</returns>
        public override object Clone()
        {
            // The copy is built through the strong-typed constructor with the credentials' own
            // Clone result, or null when there are none.
            return new OneUserCredentials((UserCredentials)this.UserCredentials == null ? null : (UserCredentials)((UserCredentials)this.UserCredentials).Clone()); 
        }
        
        /// <summary>
        /// Returns the PropertyTypes whose values are allowed to store in this instance.
        /// This method is for library internal usage.
        /// </summary>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            // Lists the one key that the UserCredentials property reads and writes.
            return new PropertyType[] { PropertyType.UserCredentials };
        }
    }
}
