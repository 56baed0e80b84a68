/*
 * Represents a command on an assignable resource by closing the generic CommandBase over the
 * assignable resource command type, parameter type and parameter class. The protected overrides
 * give the base a way to turn the command type to and from its integration string through the
 * extension methods of Belridor.Core.Utils, and a way to ask whether any parameter holds data.
 * GetParameter and the HasData check run LINQ over the Parameter collection. Clone builds a new
 * command with the same type and a cloned copy of each parameter.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.AssignableResourceResourceRepresentation
{
    using Belridor.Core.Utils;

    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;

    /// <summary>
    ///     Definition for a Command.
    /// </summary>
    [DataContract(Name = "Command")]
    [XmlType(TypeName = "AssignableResourceCommand")]
    public class AssignableResourceCommand : CommandBase
        <AssignableResourceCommandType, AssignableResourceCommandParameterType, AssignableResourceCommandParameter>
    {
        #region Constructors and Destructors

        public AssignableResourceCommand()
        {
        }

        public AssignableResourceCommand(PropertyValueDictionary values)
            : base(values)
        {
        }

        /// <summary>
        /// A null commandType is accepted and handed to the base unchanged.
        /// </summary>
        public AssignableResourceCommand(AssignableResourceCommandType? commandType)
            : base(commandType)
        {
        }

        public AssignableResourceCommand(
            AssignableResourceCommandType? commandType, 
            IEnumerable<AssignableResourceCommandParameter> parameters)
            : base(commandType, parameters)
        {
        }

        #endregion

        /// <summary>
        /// Returns false for an empty parameter list and true as soon as one parameter reports
        /// HasData.
        /// </summary>
        protected override bool AtLeastOneParameterHasValue()
        {
            return this.Parameter.Any(parameter => parameter.HasData);
        }

        /// <summary>
        /// The copy starts with only the command type, then receives a clone of each parameter in
        /// the source's order, so no parameter object is shared between the two.
        /// </summary>
        public override object Clone()
        {
            var clonedCommand = new AssignableResourceCommand(this.CommandType);

            this.Parameter.ForEach(
                assignableResourceCommandParameter =>
                    {
                        clonedCommand.Parameter.Add(
                            (AssignableResourceCommandParameter)assignableResourceCommandParameter.Clone());
                    });

            return clonedCommand;
        }

        /// <summary>
        /// Delegates to the ToIntegrationString extension for this enum.
        /// </summary>
        protected override string CommandTypeToIntegrationString(AssignableResourceCommandType commandType)
        {
            return commandType.ToIntegrationString();
        }

        /// <summary>
        ///     Returns the first instance of a parameter with the given type. Can return null.
        /// </summary>
        /// <param name="parameterType">Type of parameter to retreive.</param>
        /// <returns>
        ///     The parameter with the given type or null if none exists.
        /// </returns>
        public override AssignableResourceCommandParameter GetParameter(
            AssignableResourceCommandParameterType parameterType)
        {
            // Linear scan: when two parameters have the same type, the one earlier in the list is
            // returned.
            return
                this.Parameter.Where(parameter => parameter.ParameterType == parameterType).
                    FirstOrDefault();
        }

        /// <summary>
        /// Inverse of CommandTypeToIntegrationString, parsing through the ParseIntegrationString
        /// extension.
        /// </summary>
        protected override AssignableResourceCommandType ParseCommandTypeIntegrationstring(string integrationString)
        {
            return integrationString.ParseIntegrationString<AssignableResourceCommandType>();
        }
    }
}
