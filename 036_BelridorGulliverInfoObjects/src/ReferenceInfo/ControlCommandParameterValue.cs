/*
 * Holds one parameter setting for a command: the control type, command type, parameter type and a
 * nullable int value. Instances come either from the reference class's validating factory or from
 * the two-argument constructor used by the default level lists. That constructor leaves control
 * and command as ControlType.Unknown and AssignmentCommandType.Unknown. Control and command can be
 * changed only inside the assembly. Parameter type and value are publicly settable, so an instance
 * may be edited after it is created.
 */
using System;
using Microsoft.Extensions.Logging;
using Belridor.Gulliver.CoreInfrastructure.Logging;

namespace Belridor.Gulliver.InfoObjects.ReferenceInfo
{
    /** @brief Represents a Command Parameter value. \nNote This class is a reference type. */

    [BelridorLogging]
    public class ControlCommandParameterValue
    {
        private Infrastructure.DomainObjectFramework.ControlType controlType;
        private AssignmentCommandType commandType;
        private AssignmentCommandParameterType parameterType;
        /// <summary>
        /// Nullable, so a setting can exist without a value. Nothing in this class checks the
        /// value's range.
        /// </summary>
        private int? parameterValue;


        /**
        public ControlType ControlType()
        @brief \n Gets the ControlType.
        @return Gets the Control Type.
        */
        public Infrastructure.DomainObjectFramework.ControlType ControlType
        {
            get { return controlType; }
            // The setter is internal, so code outside the assembly cannot move a value to another
            // control type.
            internal set { controlType = value; }
        }

        /**
        * \fn public AssignmentCommandType CommandType()
        * @brief \n Gets the CommandType.
        * @return Gets the  assignment command type.
        */
        public AssignmentCommandType CommandType
        {
            get { return commandType; }
            internal set { commandType = value; }
        }


        /**
        * \fn public AssignmentCommandParameterType ParameterType()
        * @brief \n Gets ParameterType.
        * @return Gets the   assignment command parameter type.
        */
        public AssignmentCommandParameterType ParameterType
        {
            get { return parameterType; }
            set { parameterType = value; }
        }

        /**
        * \fn public int? ParameterValue()
        * @brief \n Gets ParameterValue.
        * @return Gets the       parameter value.
        */
        public int? ParameterValue
        {
            get { return parameterValue; }
            set { parameterValue = value; }
        }

        /**
        * \fn public void SetParameterValue(int? newValue)
        * @brief \n Method to Set the parameter value.
        * @param[in] newValue is new value.
        */
        public void SetParameterValue(int? newValue)
        {
            // Goes through the public property, so calling this is the same as assigning
            // ParameterValue.
            this.ParameterValue = newValue;
        }
        /**
        * \fn public ControlCommandParameterValue( AssignmentCommandParameterType parameterType,int? parameterValue)
        * @brief \n Method to Initializes parameter value instance with parameter type and parameter value as specified.
        * @param[in] parameterType is type of parameter.
        * @param[in] parameterValue is value of the parameter.
        */
        public ControlCommandParameterValue(AssignmentCommandParameterType parameterType, int? parameterValue)
            : this(Infrastructure.DomainObjectFramework.ControlType.Unknown, AssignmentCommandType.Unknown,
                parameterType, parameterValue)
        {

        }



        /**
        * \fn public ControlCommandParameterValue(ControlType controlType ,AssignmentCommandType commandType,AssignmentCommandParameterType parameterType,int? parameterValue )
        * @brief \n Method to Initializes parameter value instance with control type, command type, parameter type and parameter value as specified.
        * @param[in] controlType The control type.
        * @param[in] commandType Type of the command.
        * @param[in] parameterType Type of the parameter.
        * @param[in] parameterValue The parameter value.
        */
        public ControlCommandParameterValue(Infrastructure.DomainObjectFramework.ControlType controlType,
            AssignmentCommandType commandType, AssignmentCommandParameterType parameterType, int? parameterValue)
        {
            #region Code

            // All four values are copied as given, with no checks, so any combination is accepted.
            // The reference class's factory is where a combination is checked against the command
            // map.
            this.controlType = controlType;
            this.commandType = commandType;
            this.parameterType = parameterType;
            this.parameterValue = parameterValue;

            #endregion
        }
    }
}
