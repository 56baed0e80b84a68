/*
 * Wraps a single GainGroupCommand as a message body under the Command key of the inherited
 * property dictionary. The wrapped command is written as a Command element in XML only when
 * GainGroupCommandSpecified holds. It appears as a Command member in JSON only when the twin
 * property returns it, so an empty command is left out of both formats. HasData and Clone work
 * from the same stored command.
 */
using Belridor.Services.Protocol.ProtocolDataContract.Annotation;
using Belridor.Services.Protocol.ProtocolDataContract.GainGroupResourceRepresentation;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using System.Collections.Generic;
using System;

namespace Belridor.Services.Protocol.ProtocolDataContract.GainGroupResourceRepresentation
{
    /// <summary>
    /// Object to contain a GainGroupCommand.
    /// </summary>
    [XmlType]
    [DataContract]
    public class OneGainGroupCommand : PropertyValueObjectBase, ICommuniqueBody
    {
        /// <summary>
        /// Create instance.
        /// </summary>
        public OneGainGroupCommand()
        {
        }

        /// <summary>
        /// Create instance from existing values.
        /// </summary>
        /// <param name="values"></param>
        public OneGainGroupCommand(PropertyValueDictionary values)
            : base(values)
        {
        }

        /// <summary>
        /// Create instance with the specified value.
        /// </summary>
        public OneGainGroupCommand(GainGroupCommand command)
        {
            // Stored through the property setter; passing null gives a body for which
            // GainGroupCommandSpecified is false.
            GainGroupCommand = command;
        }

        #region Documented properties

        /// <summary>
        /// Command to update a gain group's gain.
        /// </summary>
        [XmlElement]
        public GainGroupCommand GainGroupCommand
        {
            get
            {
                return GetValue<GainGroupCommand>(PropertyType.Command);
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
        public bool GainGroupCommandSpecified
        {
            get
            {
                // A command that exists but reports no data counts as absent, so XmlSerializer
                // writes no Command element for it.
                return GainGroupCommand != null && GainGroupCommand.HasData;
            }
        }

        /// <summary>
        /// Serialization info for DataContractJsonSerializer.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "Command", EmitDefaultValue = false)]
        public GainGroupCommand GainGroupCommandForJsonSerializer
        {
            get
            {
                // Null here plus EmitDefaultValue = false keeps an empty command out of JSON; the
                // setter assigns straight through to GainGroupCommand.
                if (GainGroupCommandSpecified)
                {
                    return GainGroupCommand;
                }
                else
                {
                    return null;
                }
            }
            set 
            {
                GainGroupCommand = value;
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
                return base.HasData || GainGroupCommandSpecified;
            }
        }
        
        /// <summary>
        /// Create a copy of this object.
        /// </summary>
        public override object Clone()
        {
            // Deep copy through GainGroupCommand.Clone, which also copies its parameters and child
            // objects; a null command stays null.
            return new Belridor.Services.Protocol.ProtocolDataContract.GainGroupResourceRepresentation.OneGainGroupCommand((this.GainGroupCommand == null) ? null : ((Belridor.Services.Protocol.ProtocolDataContract.GainGroupResourceRepresentation.GainGroupCommand)(this.GainGroupCommand.Clone())));
        }

        /// <summary>
        /// Return the allowable properties for this PropertyValueObjectBase type.
        /// </summary>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            // Uses the same Command key as OneGatewayCommand, here holding a GainGroupCommand.
            return new PropertyType[] {
                    PropertyType.Command};
        }
    }
}
