/*
 * Wraps one CurrentUserCommand as a message body, keeping it in the base property store under
 * PropertyType.Command through GetValue and UpdateValue. XmlSerializer writes the
 * CurrentUserCommand element only when CurrentUserCommandSpecified is true. The JSON contract
 * instead reads CurrentUserCommandForJsonSerializer, which yields null in the same case, so
 * EmitDefaultValue = false drops the Command member. Either way, a command that is null or reports
 * no data is left out of the output. HasData and Clone are built on the same check and the same
 * property.
 */
using System.Collections.Generic;

using System.Xml.Serialization;

using System.Runtime.Serialization;

using Belridor.Services.Protocol.ProtocolDataContract;

namespace Belridor.Services.Protocol.ProtocolDataContract.UserCredentialsResourceRepresentation
{
    
    /// <summary>
    /// Class OneCurrentUserCommand.
    /// </summary>
    [XmlType]
    [DataContract]
    public class OneCurrentUserCommand : PropertyValueObjectBase, ICommuniqueBody
    {
        /// <summary>
        /// Initialize a new instance of OneCurrentUserCommand.
        /// </summary>
        public OneCurrentUserCommand()
        {
            
        }
        
        
        /// <summary>
        /// Initialize a new instance of OneCurrentUserCommand by using a PropertyValueDictionary instance.
        /// </summary>
        /// <param name="values">A PropertyValueDictionary instance contains the initial values.</param>
        public OneCurrentUserCommand(PropertyValueDictionary values)
			: base(values)
        {
            
        }
        
        
        
        /// <summary>
        /// Initialize a new instance of OneCurrentUserCommand with strong types.
        /// </summary>
        /// <param name="command">The currentUserCommand value.</param>
        public OneCurrentUserCommand(CurrentUserCommand command)
         : this()
        {
            
            // Assigning through the property rather than a field routes the value through
            // UpdateValue, so it lands in the store under PropertyType.Command like any later set.
            this.CurrentUserCommand = command;
            
        }
        
        /// <summary>
        /// CurrentUserCommand: 
        /// </summary>
        [XmlElement]
        public CurrentUserCommand CurrentUserCommand
        {
            get
            {
                // The store key is PropertyType.Command, not a key named after the property; the
                // JSON member name Command follows the same key.
                return GetValue<CurrentUserCommand>(PropertyType.Command);
            }
            set
            {
                UpdateValue(PropertyType.Command, value);
            }
        }
        /// <summary>
        /// Gets a value indicating whether 'CurrentUserCommand' has concrete value.
        /// </summary>
        /// <remarks>
        /// This property is only for XmlSerializer. So the serialize action can ignore this property if not specified.
        /// </remarks>
        [XmlIgnore]
        public bool CurrentUserCommandSpecified
        {
            get
            {
                 // Null is tested first so HasData is never read on a missing command. A command
                 // object that exists but reports HasData false still counts as unspecified, so
                 // XmlSerializer skips the element entirely.
                 return this.CurrentUserCommand != null && this.CurrentUserCommand.HasData;
            }
        }
        
        
        /// <summary>
        /// CurrentUserCommand: 
        /// </summary>
        /// <remarks>
        /// This property is only for DataContractJsonSerializer. So the serialize action can ignore this property if not specified.
        /// </remarks>
        [XmlIgnore]
        [DataMember(Name = "Command", EmitDefaultValue = false)]
        public CurrentUserCommand CurrentUserCommandForJsonSerializer
        {
            get
            {
                // Returning null for an unspecified command lets EmitDefaultValue = false omit the
                // Command member. An empty nested command therefore produces no JSON member rather
                // than an empty object.
                return CurrentUserCommandSpecified ? this.CurrentUserCommand : null;
            }
            set
            {
                // Incoming JSON is stored as it arrives; the Specified filter only applies when
                // values are read back out.
                this.CurrentUserCommand = value;
            }
        }
        
        /// <summary>
        /// Gets a value indicating whether current instance has any value.
        /// This property is for library internal usage.
        /// </summary>
        public override bool HasData
        {
            // The command adds true here only when it is specified, meaning non-null with data of
            // its own. A present but empty command does not by itself make this wrapper report
            // data.
            get { return base.HasData || CurrentUserCommandSpecified; }
        }
        
        /// <summary>
        /// Clones a exactly same instance.
        /// </summary>
        /// <returns>A cloned instance.</returns>
        public override object Clone()
        {
            // The copy is built through the strong-typed constructor from the command's own Clone
            // result, so the new wrapper does not hold this instance's command reference. A null
            // command is passed on as null.
            return new OneCurrentUserCommand((CurrentUserCommand)this.CurrentUserCommand == null ? null : (CurrentUserCommand)((CurrentUserCommand)this.CurrentUserCommand).Clone()); 
        }
        
        /// <summary>
        /// Returns the PropertyTypes whose values are allowed to store in this instance.
        /// This method is for library internal usage.
        /// </summary>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            // This single key matches the one the CurrentUserCommand getter and setter use.
            return new PropertyType[] { PropertyType.Command };
        }
    }
}
