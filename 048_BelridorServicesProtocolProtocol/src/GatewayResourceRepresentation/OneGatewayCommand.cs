/*
 * Wraps a single GatewayCommand as a message body and stores it in the inherited property
 * dictionary under the Command key. The constructor or the GatewayCommand setter fills that slot.
 * XmlSerializer then checks GatewayCommandSpecified to decide whether to write the element.
 * DataContractJsonSerializer instead reads the ForJsonSerializer twin, which turns an empty
 * command into null so it is left out. HasData and Clone both work from the same slot, so a body
 * whose command holds no data counts as empty and is omitted.
 */
using Belridor.Services.Protocol.ProtocolDataContract.Annotation;
using Belridor.Services.Protocol.ProtocolDataContract.GatewayResourceRepresentation;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using System.Collections.Generic;
using System;

namespace Belridor.Services.Protocol.ProtocolDataContract.GatewayResourceRepresentation
{
    /// <summary>
    /// Object to contain a GatewayCommand.
    /// </summary>
    [XmlType]
    [DataContract]
    public class OneGatewayCommand : PropertyValueObjectBase, ICommuniqueBody
    {
        /// <summary>
        /// Create instance.
        /// </summary>
        public OneGatewayCommand()
        {
        }

        /// <summary>
        /// Create instance from existing values.
        /// </summary>
        /// <param name="values"></param>
        public OneGatewayCommand(PropertyValueDictionary values)
            : base(values)
        {
        }

        /// <summary>
        /// Create instance with the specified value.
        /// </summary>
        public OneGatewayCommand(GatewayCommand command)
        {
            // Goes through the property setter, so the value lands in the dictionary slot rather
            // than in a field; passing null makes GatewayCommandSpecified false.
            GatewayCommand = command;
        }

        #region Documented properties

        /// <summary>
        /// Command to set this gateway object into a requested state.
        /// </summary>
        [XmlElement]
        public GatewayCommand GatewayCommand
        {
            get
            {
                return GetValue<GatewayCommand>(PropertyType.Command);
            }

            set
            {
                UpdateValue(PropertyType.Command, value);
            }
        }

        /// <summary>
        /// Serialization info for XmlSerializer.
        /// </summary>
        [XmlIgnore]
        public bool GatewayCommandSpecified
        {
            get
            {
                // XmlSerializer reads a public bool named after a member plus Specified to decide
                // whether to emit that member; a command that exists but has no data counts as
                // unspecified, so no empty element is written.
                return GatewayCommand != null && GatewayCommand.HasData;
            }
        }

        /// <summary>
        /// Serialization info for DataContractJsonSerializer.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "Command", EmitDefaultValue = false)]
        public GatewayCommand GatewayCommandForJsonSerializer
        {
            get
            {
                // Returning null for an unspecified command lets EmitDefaultValue = false drop the
                // Command member from the JSON output entirely.
                if (GatewayCommandSpecified)
                {
                    return GatewayCommand;
                }
                else
                {
                    return null;
                }
            }
            set 
            {
                GatewayCommand = value;
            }
        }
        #endregion

        /// <summary>
        /// Check if any property has data.
        /// </summary>
        public override bool HasData
        {
            get
            {
                // True if the inherited check finds data or the wrapped command does.
                return base.HasData || GatewayCommandSpecified;
            }
        }
        
        /// <summary>
        /// Create a copy of this object.
        /// </summary>
        public override object Clone()
        {
            // Deep-copies the command through its own Clone; a null command stays null in the
            // copy.
            return new Belridor.Services.Protocol.ProtocolDataContract.GatewayResourceRepresentation.OneGatewayCommand((this.GatewayCommand == null) ? null : ((Belridor.Services.Protocol.ProtocolDataContract.GatewayResourceRepresentation.GatewayCommand)(this.GatewayCommand.Clone())));
        }

        /// <summary>
        /// Return the allowable properties for this PropertyValueObjectBase type.
        /// </summary>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new PropertyType[] {
                    PropertyType.Command};
        }
    }
}
