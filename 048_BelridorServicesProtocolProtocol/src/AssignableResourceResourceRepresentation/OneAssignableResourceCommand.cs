/*
 * Wraps a single AssignableResourceCommand as a message body, stored in the inherited property
 * store under PropertyType.Command. A command that is null or reports no data is treated as
 * absent: XmlSerializer skips it, the JSON view writes it as null, and it does not count toward
 * HasData. Clone copies the command through the command's own Clone.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.AssignableResourceResourceRepresentation
{
    [XmlType]
    [DataContract]
    public class OneAssignableResourceCommand : PropertyValueObjectBase, ICommuniqueBody
    {
        #region Constructors

        public OneAssignableResourceCommand()
        {
        }

        public OneAssignableResourceCommand(PropertyValueDictionary values) : base(values)
        {
        }

        /// <summary>
        /// Stores the given command through the property setter; null is accepted.
        /// </summary>
        public OneAssignableResourceCommand(AssignableResourceCommand command)
        {
            AssignableResourceCommand = command;
        }

        #endregion

        #region Public properties

        [XmlElement]
        public AssignableResourceCommand AssignableResourceCommand
        {
            get
            {
                return GetValue<AssignableResourceCommand>(PropertyType.Command);
            }
            set
            {
                UpdateValue(PropertyType.Command, value);
            }
        }

        /// <summary>
        /// Requires both a non-null command and command.HasData, so a command with nothing set is
        /// omitted in the same way as a missing one.
        /// </summary>
        [XmlIgnore]
        public bool AssignableResourceCommandSpecified
        {
            get
            {
                return AssignableResourceCommand != null && AssignableResourceCommand.HasData;
            }
        }

        /// <summary>
        /// Written to JSON under the name Command rather than the property name, and returns null
        /// whenever the Specified check fails.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "Command", EmitDefaultValue = false)]
        public AssignableResourceCommand AssignableResourceCommandForJsonSerializer
        {
            get
            {
                return AssignableResourceCommandSpecified ? AssignableResourceCommand : null;
            }
            set
            {
                AssignableResourceCommand = value;
            }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Adds the command check to the base result; an empty command contributes nothing.
        /// </summary>
        public override bool HasData
        {
            get
            {
                return base.HasData ||
                       AssignableResourceCommandSpecified;
            }
        }

        /// <summary>
        /// Deep-copies the command when one is present; a null command stays null in the copy.
        /// </summary>
        public override object Clone()
        {
            return new OneAssignableResourceCommand
                       {
                           AssignableResourceCommand = AssignableResourceCommand != null ? (AssignableResourceCommand)AssignableResourceCommand.Clone() : null,
                       };
        }

        #endregion

        #region Protected methods

        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new[] { PropertyType.Command };
        }
        #endregion
    }
}
