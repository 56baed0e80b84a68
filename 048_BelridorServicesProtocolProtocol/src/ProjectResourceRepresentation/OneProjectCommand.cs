/*
 * Wraps a single project command as a message body, stored under the Command key of the base
 * property dictionary. The command is written only when it is non-null and reports data. XML skips
 * it through the Specified pattern, and JSON reads a wrapper that yields null otherwise, which the
 * data contract omits.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.ProjectResourceRepresentation
{
    [XmlType]
    [DataContract]
    public class OneProjectCommand : PropertyValueObjectBase, ICommuniqueBody
    {
        public OneProjectCommand()
        {   
        }

        public OneProjectCommand(PropertyValueDictionary values)
            : base(values)
        {
        }

        public OneProjectCommand(ProjectCommand command)
        {
            ProjectCommand = command;
        }

        [XmlElement]
        public ProjectCommand ProjectCommand
        {
            get { return GetValue<ProjectCommand>(PropertyType.Command); }
            set { UpdateValue(PropertyType.Command, value); }
        }

        [XmlIgnore]
        public bool ProjectCommandSpecified
        {
            get { return ProjectCommand != null && ProjectCommand.HasData; }
        }

        /// <summary>
        /// The JSON member is named Command, matching the Command data contract name of the
        /// ProjectCommand type.
        /// </summary>
        [XmlIgnore, DataMember(Name = "Command", EmitDefaultValue = false)]
        public ProjectCommand ProjectCommandForJsonSerializer
        {
            get
            {
                if (ProjectCommandSpecified)
                {
                    return ProjectCommand;
                }
                return null;
            }
            set { ProjectCommand = value; }
        }
        
        public override bool HasData
        {
            get
            {
                return base.HasData || ProjectCommandSpecified;
            }
        }

        /// <summary>
        /// Copies the command through ProjectCommand.Clone, which also clones each of its
        /// parameters.
        /// </summary>
        public override object Clone()
        {
            return new OneProjectCommand(ProjectCommand == null ? null : (ProjectCommand)ProjectCommand.Clone());
        }

        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new PropertyType[] {PropertyType.Command};
        }
    }
}
