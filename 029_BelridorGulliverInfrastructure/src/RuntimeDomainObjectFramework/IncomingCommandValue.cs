/*
 * Holds one incoming command: its identifier plus a dictionary of typed parameters filled by the
 * code that parses the message. Callers add each parameter once with AddParameters and may test
 * for one with ContainsParameter. GetParameterValue reads a parameter back, and logs and throws a
 * BelridorException when it was never added. Values are stored as object, so callers cast them to
 * the type they expect.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using System;
using System.Collections.Generic;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework
{
    /// <summary> Prosessing of incoming data to command translation from Design through Gulliver.AppServer </summary>
    [Serializable]
    [BelridorLogging]
    public class IncomingCommandValue
    {
        #region Member variable declaration

        private IncomingCommandIdentifier incomingCommandIdentifier;
        /// <summary>
        /// Keyed by parameter type, so a command holds at most one value per parameter type. Values
        /// themselves may be null.
        /// </summary>
        private Dictionary<ParameterTypeInIncomingCommandParametersDictionary, object> parametersAndValues;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructs an instance of IncomingCommandValue.
        /// </summary>
        /// <param name="incomingCommandIdentifier">Incoming command identifier.</param>
        public IncomingCommandValue(IncomingCommandIdentifier incomingCommandIdentifier)
        {
            this.incomingCommandIdentifier = incomingCommandIdentifier;
            // Starts empty; a parameter exists only after AddParameters has been called for it.
            this.parametersAndValues = new Dictionary<ParameterTypeInIncomingCommandParametersDictionary, object>();
        }

        #endregion

        #region Logging

        /// <summary>
        /// Static accessor for the shared logger of this class, resolved through BelridorLogging on
        /// each access.
        /// </summary>
        private static ILogger<IncomingCommandValue> Log
        {
            get
            {
                return BelridorLogging<IncomingCommandValue>.Log;
            }
        }

        #endregion

        #region Property declaration

        /// <summary> Incoming command identifier </summary>
        public IncomingCommandIdentifier IncomingCommandIdentifier
        {
            get
            {
                return incomingCommandIdentifier;
            }
            set
            {
                if (incomingCommandIdentifier != value)
                {
                    incomingCommandIdentifier = value;
                }
            }
        }

        #endregion

        #region Method declaration

        /// <summary>
        /// Adds parameters
        /// Throws BelridorInvalidArgumentException if the specified parameter type already exists.
        /// </summary>
        /// <param name="parameterType">The type of the Parameter.</param>
        /// <param name="parameterValue">The Object Value of the Parameter</param>
        /// <exception cref="BelridorInvalidArgumentException">If parameter already exixts</exception>
        public void AddParameters(ParameterTypeInIncomingCommandParametersDictionary parameterType, object parameterValue)
        {
            // Duplicates are rejected, not overwritten. Adding the same parameter type twice
            // throws BelridorInvalidArgumentException and leaves the first value in place.
            if (!parametersAndValues.ContainsKey(parameterType))
            {
                parametersAndValues.Add(parameterType, parameterValue);
            }
            else
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.ParameterWithThisNameAlreadyExistsKey);
            }
        }

        /// <summary>
        /// Checks whether the collection contains a Parameter of the specifed type
        /// </summary>
        /// <param name="parameterType">The type of the Parameter</param>
        /// <returns>True if the collection contains a Parameter of the specifed type else false</returns>
        public bool ContainsParameter(ParameterTypeInIncomingCommandParametersDictionary parameterType)
        {
            return parametersAndValues.ContainsKey(parameterType);
        }

        /// <summary>
        /// Returns the Value of the Parameter of the specified type
        /// </summary>
        /// <param name="parameterType">Type of the Parameter</param>
        /// <returns>Value of the parameter</returns>
        /// <exception cref="BelridorException">PARAMETER_NOT_FOUND_ERROR</exception>
        public object GetParameterValue(ParameterTypeInIncomingCommandParametersDictionary parameterType)
        {
            try
            {
                // The dictionary indexer throws KeyNotFoundException for a missing key, and the
                // catch below turns that into the project's own exception.
                return parametersAndValues[parameterType];
            }
            catch
            {
                // The missing parameter is logged at information level with the command type. The
                // full stack trace is logged only at debug level, before the exception is thrown.
                Log.LogInformation("IncomingCommandParameterType: {ParameterType} is missing for IncomingCommandType: {IncomingCommandType}", parameterType, incomingCommandIdentifier.IncomingCommandType);
                Log.LogDebug("Stack trace for IncomingCommandParameterType: {ParameterType} is missing for IncomingCommandType: {IncomingCommandType}\r\n{StackTrace}", parameterType, incomingCommandIdentifier.IncomingCommandType, Environment.StackTrace);
                // Any failure in the lookup ends here, not only a missing key. The original
                // exception is not attached as an inner exception.
                throw new BelridorException(I18NStringKey.ParameterNotFoundError_IncomingCommandHandling);
            }
        }

        #endregion

    }
}
