/*
 * Stops daylight photocell sensors from being placed on connections that do not support them.
 * Command validation covers assigning a sensor and reconnecting one, and property validation
 * covers changing a sensor's ModelInfo. Both ask IsCCODaylightPackage whether a model is such a
 * sensor, then read the connection's IsPhotoCellSensorSupported. Anything else passes.
 */
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System;
using System.Linq;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    internal class PhotoCellCompatibleWithDevice : PreValidationBusinessRuleBase
    {
        #region Constructor

        /// <summary>
        /// Constructor for rules where strings are preloaded into these fields.
        /// </summary>
        private PhotoCellCompatibleWithDevice(Type commandType, Type domainObjectType,
            I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
            this.businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.PhotoCellCompatibility;
        }

        /// <summary>
        /// Constructor for rules where strings are preloaded into these fields.
        /// </summary>
        private PhotoCellCompatibleWithDevice(Type domainObjectType, string propertyName,
            I18NStringKey errorMessageStringKey)
            : base(domainObjectType, propertyName, errorMessageStringKey)
        {
            this.businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.PhotoCellCompatibility;
        }
        #endregion

        #region Methods

        /// <summary>
        /// Create a PhotoCellCompatibleWithDevice for rules where strings may or may not be preloaded into this.
        /// </summary>
        public static PhotoCellCompatibleWithDevice Create(Type commandType, Type domainObjectType,
            I18NStringKey errorMessageStringKey)
        {
            return new PhotoCellCompatibleWithDevice(commandType, domainObjectType, errorMessageStringKey);
        }

        /// <summary>
        /// Create a PhotoCellCompatibleWithDevice with all the strings preloaded into these fields..
        /// </summary>
        public static PhotoCellCompatibleWithDevice Create(Type domainObjectType, string propertyName,
            I18NStringKey errorMessageStringKey)
        {
            return new PhotoCellCompatibleWithDevice(domainObjectType, propertyName, errorMessageStringKey);
        }

        /// <summary>
        /// Only AssignSensorCommand and ReconnectSensorCommand are checked; any other command
        /// passes.
        /// </summary>
        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            var isCompatibleForDevice = true;
            if (command is AssignSensorCommand)
            {
                var daylightCommand = command as AssignSensorCommand;
                isCompatibleForDevice = CanAssignSensor(daylightCommand.SensorConnection, daylightCommand.SensorBase);
            }
            else if (command is ReconnectSensorCommand)
            {
                var daylightCommand = command as ReconnectSensorCommand;
                var targetConn = daylightCommand.TargetConnection;
                var sourceConn = daylightCommand.SourceConnection;
                var sb = daylightCommand.SensorToReconnect;
                // The sensor being moved must suit the target connection first.
                isCompatibleForDevice = CanAssignSensor(targetConn, sb);
                // sb now holds the first sensor already assigned to the target connection, and it
                // is then checked against the source connection. If the target has no sensor, only
                // the first check counts.
                sb = targetConn.GetAssignedSensors().FirstOrDefault();

                if(isCompatibleForDevice)
                {
                    if (sb != null)
                    {
                        isCompatibleForDevice = CanAssignSensor(sourceConn, sb);
                    }
                }
            }
            return isCompatibleForDevice;
        }

        /// <summary>
        /// Sensor groups always pass, and a null connection passes. Otherwise, a sensor whose model
        /// is the daylight package fails on a connection without photocell support.
        /// </summary>
        private bool CanAssignSensor(SensorConnection sensorConnection, SensorBase sensorBase)
        {
            var isCompatibleForDevice = true;
            if (sensorBase is SensorGroup)
            {
                //Method should skip group sensor validation
                return isCompatibleForDevice;
            }
            var sb = (Sensor)sensorBase;
            //ELAN-7343
            //a photocell sensor is only allowed on a connection that supports photocell sensors
            if (sensorConnection != null && IsCCODaylightPackage(sb.ModelInfo) && !sensorConnection.IsPhotoCellSensorSupported)
            {
                isCompatibleForDevice = false;
            }
            return isCompatibleForDevice;
        }

        /// <summary>
        /// Only a change of the ModelInfo property is checked, and the property value is the new
        /// model.
        /// </summary>
        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {
            var isCompatibleForDevice = true;
            var sensor = (Sensor)target;
            var modelInfo = propertyValue as ModelInfo;

            if (this.PropertyName.Equals("ModelInfo"))
            {
                // A sensor not on a connection, or a new model without sensor info, passes.
                if (sensor.SensorConnectionAssignedTo != null && modelInfo.FirstSensorInfo != null)
                {
                    //ELAN-7171: 
                    //Current modelInfo of Sensor is checked for !photocell and PropertyValue is checked to have photocell support
                    //The SensorConnection (control connection) is checked to support photocell. 
                    if (!IsCCODaylightPackage(sensor.ModelInfo) && IsCCODaylightPackage(modelInfo) && !sensor.SensorConnectionAssignedTo.IsPhotoCellSensorSupported)
                    {
                        isCompatibleForDevice = false;
                    }
                }
            }
            return isCompatibleForDevice;
        }
        /// <summary>
        /// True only when the model has sensor info whose SensorTypes flags include PhotoCell and
        /// whose first family category is DESIGNER_DAYLIGHT_SENSOR. A photocell from any other
        /// family does not count.
        /// </summary>
        private bool IsCCODaylightPackage(ModelInfo modelInfo)
        {
            return modelInfo.FirstSensorInfo != null &&
                    ((modelInfo.FirstSensorInfo.SensorTypes & SensorTypes.Photocell) > 0 &&
                     modelInfo.FamilyCategoryInfoList[0].FamilyCategoryType ==
                     FamilyCategoryType.DESIGNER_DAYLIGHT_SENSOR);
        }

        #endregion
    }
}
