/*
 * Decides whether ReconnectSensorCommand may move a sensor from its source connection to a target
 * connection. A refused move raises PreValidationException with a specific message key; the
 * reasons are a connection type the new owner does not accept, a drop back onto the same
 * connection or onto a non-device, a target connection with several sensors, or a swap that cannot
 * be done. ValidateRule otherwise returns true, and other command types pass untouched.
 * CanSwapSensorSensors decides whether a sensor already on the chosen connection could take the
 * moving sensor's old slot.
 */
using System;
using System.Linq;

using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;

using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// Business rule class for Reconnect Sensor, but the selected
    /// sensor connection is already reconnected.
    /// </summary>
    class CanReconnectSensorOnSelectedSensorConnection : PreValidationBusinessRuleBase
    {
        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="commandType">Type of command the business rule is checked on</param>
        /// <param name="domainObjectType">Type of Domain Object the business rule is checked on</param>
        /// <param name="errorMessageStringKey">Key for error message</param>
        private CanReconnectSensorOnSelectedSensorConnection(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Creates a new Create sensor on connection business rule
        /// </summary>
        /// <param name="commandType">Type of command the business rule is checked on</param>
        /// <param name="domainObjectType">Type of Domain Object the business rule is checked on</param>
        /// <param name="errorMessageStringKey">Key for error message</param>
        /// <returns>CanReconnectSensorOnSelectedSensorConnection instance</returns>
        public static CanReconnectSensorOnSelectedSensorConnection Create(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
        {
            // The only way to build the rule, since the constructor is private.
            return new CanReconnectSensorOnSelectedSensorConnection(commandType, domainObjectType, errorMessageStringKey);
        }

        #endregion

        #region NewCommandBusinessRule Members

        /// <summary>
        /// Perform processing that validates the business rule
        /// </summary>
        /// <param name="command">Command the business rule is being executed for</param>
        /// <param name="target">Domain object that the business rule is being executed aginst</param>
        /// <returns>True if the businss rule passes, false if it fails</returns>
        /// <exception cref="BusinessRuleException">Thrown when the business rule fails</exception>
        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            // Never set to false: every refusal below throws instead.
            bool validationResult = true;
            Sensor sensorToReconnect = null;
            if(command is ReconnectSensorCommand)
            {
                // Get the sensor given in the command
                ReconnectSensorCommand reconnectSensorCommand = command as ReconnectSensorCommand;
                // Direct cast, so a SensorToReconnect that is not a Sensor throws
                // InvalidCastException before any rule check.
                sensorToReconnect = (Sensor)reconnectSensorCommand.SensorToReconnect;
                if (sensorToReconnect != null)
                {
                    // The owners of the source and target connections, used for the type check and
                    // for the names in error messages.
                    IConnectionOwner oldSensorParent =
                        reconnectSensorCommand.SourceConnection.ConnectionOwner;
                    IConnectionOwner newSensorParent =
                        reconnectSensorCommand.TargetConnection.ConnectionOwner;
                    // Only the sensor's first connection type is used; First throws if the sensor
                    // lists none.
                    ConnectionType typeOfConnection = sensorToReconnect.ConnectionTypes.First();
                    // Asks the new owner for its connections of that type; the error code on the
                    // result shows whether the type is accepted.
                    ConnectionResult connectionResultForConnType =
                        newSensorParent.GetAllConnections(typeOfConnection);
                    if (connectionResultForConnType.ConnectionErrorCode == ConnectionErrorCode.IncompatibleConnection)
                    {
                        // The exception message key comes from the connection error code itself.
                        throw new PreValidationException(BelridorEnum.GetValueStringKey(connectionResultForConnType.ConnectionErrorCode));
                    }
                    else
                    {
                        // Both connections are cast with as and then read directly, so they must
                        // be SensorConnection instances.
                        SensorConnection initialSensorConnection = reconnectSensorCommand.SourceConnection as SensorConnection;
                        SensorConnection selectedSensorConnection = reconnectSensorCommand.TargetConnection as SensorConnection;

                        // check if sensorconnections have same id, if so then do not allow the assignment, since this is visual way of saying 'dock back to what it was'
                        // the new parent must also be a device
                        if (initialSensorConnection.Id == selectedSensorConnection.Id || !(newSensorParent is DomainDeviceBase))
                        {
                            throw new PreValidationException(I18NStringKey.UC_ReconnectSensorFailed_NoChangeDetected);
                        }

                        // Group numbers of the chosen connection and of the sensor's current
                        // connection are what CanSwapSensorSensors uses to find connections.
                        uint groupNumberOfSelectedSensorConnection = selectedSensorConnection.SensorConnectionDetailInfo.GroupNumber;
                        uint currentSenConnGNumber =
                            sensorToReconnect.SensorConnectionAssignedTo.SensorConnectionDetailInfo.GroupNumber;
                        // If the new owner has exactly one connection of this type, no further
                        // checks run and the move is allowed.
                        if (newSensorParent.GetAllConnections(typeOfConnection).Connections.Count() != 1)
                        {
                            // A connection that already has more than one sensor cannot be
                            // swapped, so it is refused with its own message.
                            if (selectedSensorConnection.GetAssignedSensors().Count() > 1)
                            {
                                throw new PreValidationException(I18NStringKey.BRule_UC_ReconnectSensorFailed_AlreadyAssigned_More_Sensors);
                            }
                            // The refusal message takes the graphical object names of the new
                            // owner and then the old owner as tokens.
                            if (!CanSwapSensorSensors(connectionResultForConnType, oldSensorParent,
                                groupNumberOfSelectedSensorConnection, currentSenConnGNumber))
                            {
                                throw new PreValidationException(I18NStringKey.BRule_UC_ReconnectSensorFailed_MoreConnections,
                                    newSensorParent.GetAssignedGraphicalObject().Name,
                                    oldSensorParent.GetAssignedGraphicalObject().Name);
                            }
                        }
                    }
                }
            }
            return validationResult;
        }

        /// <summary>
        /// Method called to check if the sensor on the selected connection can be swapped onto the old device.
        /// </summary>
        /// <param name="connectionResultForConnType">Connections on the device the sensor is being reconnected to</param>
        /// <param name="oldDevice">Old device that the sensor was connected to</param>
        /// <param name="selectedSensorConnectionGroupNumber">Group number of the selected connection the sensor is trying to connect</param>
        /// <param name="oldSensorConnectionNumber">Group number of the connection the sensor is currently assigned to</param>
        /// <returns>True if the sensors can be swapped, false if not</returns>
        private bool CanSwapSensorSensors(ConnectionResult connectionResultForConnType, IConnectionOwner oldDevice, uint selectedSensorConnectionGroupNumber,  uint oldSensorConnectionNumber)
        {
            // Defaults to true, so an empty chosen connection needs no swap and passes.
            bool validationResult = true;

            //Selected connection
            Sensor sensorAssignedToSelectedConnection = (connectionResultForConnType.Connections.First(
                conn => (((SensorConnection)conn).SensorConnectionDetailInfo.GroupNumber ==
                selectedSensorConnectionGroupNumber)) as SensorConnection).GetAssignedSensors().FirstOrDefault();

            // With a sensor already on the chosen connection, it would have to move to the old
            // owner, so its connection type is checked there.
            if (sensorAssignedToSelectedConnection != null)
            {
                // As with the moving sensor, only the displaced sensor's first connection type is
                // used.
                ConnectionType connectionType = sensorAssignedToSelectedConnection.ConnectionTypes.First();

                // The old owner must accept the displaced sensor's type, or the swap is refused.
                var connectionResultForConnTypeForOldConnection = oldDevice.GetAllConnections(connectionType);
                if (connectionResultForConnTypeForOldConnection.ConnectionErrorCode == ConnectionErrorCode.IncompatibleConnection)
                {
                    validationResult = false;
                }
                else
                {
                    // Finds the connection in connectionResultForConnType whose group number
                    // equals the moving sensor's current group; First throws if none matches.
                    var oldSensorConnection = connectionResultForConnType.Connections
                                        .First(conn => (conn as SensorConnection)
                                            .SensorConnectionDetailInfo.GroupNumber == oldSensorConnectionNumber) as SensorConnection;
                    // The swap is allowed only if that connection lists the displaced sensor's
                    // connection type.
                    if (!oldSensorConnection.ConnectionTypes.Any(conType => conType == connectionType))
                    {
                        validationResult = false;
                    }
                }
            }
            // True when the swap can happen or when no sensor needs to be displaced.
            return validationResult;
        }

        #endregion
    }
}
