/*
 * Holds the single field of a reporting server command, its command type, as a nullable enum under
 * PropertyType.CommandType. The enum property is hidden from XML. CommandTypeForSerialization
 * carries it as text in both XML and JSON, converting with ToIntegrationString when writing and
 * ParseIntegrationString when reading.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Belridor.Core.Utils;
using Belridor.Services.Protocol.ProtocolDataContract.Annotation;

namespace Belridor.Services.Protocol.ProtocolDataContract.ReportingServerResourceRepresentation
{
    /// <summary>
    ///     Contains a command for the reporting server.
    /// </summary>
    [XmlType(TypeName = "ReportingServerCommand")]
    [DataContract(Name = "Command")]
    public class ReportingServerCommand : PropertyValueObjectBase
    {
        #region 属性

        public ReportingServerCommand()
        {
        }

        public ReportingServerCommand(PropertyValueDictionary values) : base(values)
        {
        }

        public ReportingServerCommand(ReportingServerCommandType? commandType)
        {
            CommandType = commandType;
        }



        [XmlIgnore]
        public ReportingServerCommandType? CommandType
        {
            get { return GetValue<ReportingServerCommandType?>(PropertyType.CommandType); }
            set { UpdateValue(PropertyType.CommandType, value); }
        }

        [XmlElement(ElementName = "CommandType")]
        [DataMember(Name = "CommandType", EmitDefaultValue = false)]
        public string CommandTypeForSerialization
        {
            get
            {
                // Yields null when no type is set, which also keeps the JSON member out because
                // EmitDefaultValue is false.
                return CommandType.HasValue ? CommandType.Value.ToIntegrationString() : null;
            }
            set
            {
                // Null or empty text clears the type and is not parsed.
                if (string.IsNullOrEmpty(value))
                {
                    CommandType = null;
                }
                else
                {
                    CommandType = value.ParseIntegrationString<ReportingServerCommandType>();
                }
            }
        }

        #endregion

        /// <summary>
        /// Setting any CommandType is enough for the command to count as having data.
        /// </summary>
        public override bool HasData => base.HasData || CommandType.HasValue;

        /// <summary>
        /// The nullable enum is the only field stored here, so copying it gives a full copy.
        /// </summary>
        public override object Clone()
        {
            return new ReportingServerCommand
            {
                CommandType = CommandType
            };
        }

        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new[]
            {
                PropertyType.CommandType
            };
        }
    }
}
