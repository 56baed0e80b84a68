/*
 * An unchangeable dropdown row: a label, the int value stored when the row is picked, the command
 * it issues, and optionally a parameter type or a group label. The fields are set only by the
 * constructors. Equality and hashing use only the label, value and command. This lets Distinct
 * drop rows that match on all three, as the color temperature builder does. Parameter type stays
 * Unknown unless the constructor taking a parameter type is used, and the group label stays null
 * unless its own constructor is used.
 */
using Microsoft.Extensions.Logging;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using System;

namespace Belridor.Gulliver.InfoObjects.ReferenceInfo
{
    /** @brief Represents a control parameter value display.  */
    [BelridorLogging]
    public class ParameterValueDisplayObject
    {
        /**@brief Display Representation of parameter value.*/
        private string displayString;

        /** @brief \n Type of the command */
        private AssignmentCommandType displayObjectCommand;

        /** @brief \n Parameter value */
        private int displayValue;

        /** @brief \n type of the parameter */
        private AssignmentCommandParameterType parameterType;

        /// <summary>
        /// Null unless the constructor with a group label is used, and it takes no part in
        /// equality.
        /// </summary>
        private string groupDisplayString;

        /**
        * \fn public string DisplayString()
        * @brief \n String representation of the parameter display value.
        * @return Gets display string.
        */
        public string DisplayString
        {
            get { return displayString; }
        }

        /**
        * \fn public int DisplayValue()
        * @brief \n Actual value of the parameter.
        * @return Gets display value.
        */
        public int DisplayValue
        {
            get { return displayValue; }
        }

        /**
         * \fn public AssignmentCommandType DisplayObjectCommand()
         * @brief \n property of parameter of control command type.
         * @return Gets command.
         */
        public AssignmentCommandType DisplayObjectCommand
        {
            get { return displayObjectCommand; }
        }

        /**
        * \fn public AssignmentCommandParameterType ParameterType()
        * @brief \n property of parameter of control command type.
        * @return Gets the parameter type.
        */
        public AssignmentCommandParameterType ParameterType
        {
            get { return parameterType; }
        }

        /**
        * \fn public string GroupDisplayString()
        * @brief \n property of the group display string.
        * @return Gets the group display string.
        */
        public string GroupDisplayString
        {
            get { return groupDisplayString; }
        }

        /**
        * \fn public override bool Equals(object value)
        * @brief \n Determines whether the specified object is equal to the current object.
        * @param[in] value value parameter is to match with control command parameter value.
        * @return  to indicate whether specified object is equal to the current object.
        */
        public override bool Equals(object value)
        {
            if (value == null)
                return false;

            // Types must match exactly, so an instance of a derived type never equals a base
            // instance, even with the same three values.
            if (value.GetType() != this.GetType())
                return false;

            ParameterValueDisplayObject displayValue = value as ParameterValueDisplayObject;
            // Parameter type and group label are ignored, so two rows that differ only there count
            // as equal. A null label on this instance throws here.
            return (this.displayString.Equals(displayValue.DisplayString) &&
                    this.displayValue.Equals(displayValue.DisplayValue) &&
                    this.displayObjectCommand.Equals(displayValue.DisplayObjectCommand));
        }

        /**
        * \fn public override int GetHashCode()
        * @brief \n Gets the hash code of the current object.
        * @return  The hashcode value
        */
        public override int GetHashCode()
        {
            // XOR of the same three hashes keeps equal objects at equal hashes, as Distinct and
            // hashed collections need. It also requires a non-null label.
            return (this.displayString.GetHashCode() ^
                    this.displayValue.GetHashCode() ^
                    this.displayObjectCommand.GetHashCode());
        }

        /**
         * \fn public ParameterValueDisplayObject(string displayString, int displayValue, AssignmentCommandType displayCommand)
         * @brief \n Initializes a new instance of the class.
         * @param[in] displayString Display Representation of parameter value.
         * @param[in] displayValue Actual value of the parameter.
         * @param[in] displayCommand Type of the command.
         */
        public ParameterValueDisplayObject(string displayString, int displayValue, AssignmentCommandType displayCommand)
        {
            this.displayString = displayString;
            this.displayValue = displayValue;
            this.displayObjectCommand = displayCommand;
            // Unknown is the default that the other two constructors inherit through chaining;
            // only the parameter type constructor replaces it.
            this.parameterType = AssignmentCommandParameterType.Unknown;
        }
        /**
        * \fn ParameterValueDisplayObject(string displayString, int displayValue, AssignmentCommandType displayCommand, AssignmentCommandParameterType parameterType)
        * @brief \n Initializes a new instance of the class.
        * @param[in] displayString Display Representation of parameter value.
        * @param[in] displayValue Actual value of the parameter.
        * @param[in] displayCommand Type of the command.
        * @param[in] parameterType Type of the parameter.
        */
        public ParameterValueDisplayObject(string displayString, int displayValue, AssignmentCommandType displayCommand, AssignmentCommandParameterType parameterType)
            : this(displayString, displayValue, displayCommand)
        {
            this.parameterType = parameterType;
        }

        /// @brief Initializes a new instance of the ParameterValueDisplayObject class.
        public ParameterValueDisplayObject(string displayString, int displayValue, AssignmentCommandType displayCommand,
            string groupDisplayString) : this(displayString, displayValue, displayCommand)
        {
            this.groupDisplayString = groupDisplayString;
        }

        /**
        * \fn  ToString()
        * @brief \n To convert to string.
        * return The displayString.
        */
        public override string ToString()
        {
            // Returns only the label, without the value or the command.
            return this.DisplayString;
        }

    }
}
