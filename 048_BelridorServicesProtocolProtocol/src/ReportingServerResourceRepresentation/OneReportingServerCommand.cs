/*
 * Wraps one reporting server command as a message body, held under PropertyType.Command in the
 * base property dictionary. The XML element and the JSON member named Command are written only
 * when the command is present and has data. The Specified flag controls the XML element and the
 * ForJsonSerializer twin controls the JSON member. Clone deep-copies the command.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Belridor.Services.Protocol.ProtocolDataContract.Annotation;

namespace Belridor.Services.Protocol.ProtocolDataContract.ReportingServerResourceRepresentation
{
    /// <summary>
    ///     Command a ReportingServer to perform an action.
    /// </summary>
    /// <example>
    ///     <Command>
    ///         <CommandType>Error</CommandType>
    ///     </Command>
    /// </example>
    [XmlType]
    [DataContract]
    public class OneReportingServerCommand : PropertyValueObjectBase, ICommuniqueBody
    {
        #region 属性

        public OneReportingServerCommand()
        {
        }

        public OneReportingServerCommand(PropertyValueDictionary values) : base(values)
        {
        }

        /// <summary>
        /// The command is stored through the setter as given, null included.
        /// </summary>
        public OneReportingServerCommand(ReportingServerCommand command)
        {
            ReportingServerCommand = command;
        }

        [XmlElement]
        public ReportingServerCommand ReportingServerCommand
        {
            get { return GetValue<ReportingServerCommand>(PropertyType.Command); }
            set { UpdateValue(PropertyType.Command, value); }
        }

        /// <summary>
        /// A command whose CommandType is unset has no data, so it counts as absent here and is not
        /// serialized.
        /// </summary>
        [XmlIgnore]
        public bool ReportingServerCommandSpecified =>
            ReportingServerCommand != null && ReportingServerCommand.HasData;

        /// <summary>
        ///     Gets or sets the ReportingServerCommand as a JSON serializer.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "Command", EmitDefaultValue = false)]
        public ReportingServerCommand ReportingServerCommandForJsonSerializer
        {
            get { return ReportingServerCommandSpecified ? ReportingServerCommand : null; }
            set { ReportingServerCommand = value; }
        }

        #endregion

        /// <summary>
        /// True when the base or a command with data supplies something.
        /// </summary>
        public override bool HasData => base.HasData || ReportingServerCommandSpecified;

        /// <summary>
        /// Deep-copies the command through its own Clone; a missing command gives a wrapper built
        /// with null.
        /// </summary>
        public override object Clone()
        {
            return new OneReportingServerCommand(ReportingServerCommand == null
                ? null
                : (ReportingServerCommand)ReportingServerCommand.Clone());
        }

        /// <summary>
        /// Command is the only key this wrapper accepts.
        /// </summary>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new[] {PropertyType.Command};
        }
    }
}
