/*
 * Command that tells a ControlStationDevice target to adjust itself for its split-zone
 * configuration. It does this by calling the device's internal adjustment method. All of the
 * adjustment happens inside that device method, and this class only routes execution to it and
 * supplies the command name.
 */
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.Commands
{
    #region Class Documentation

    /// <summary >
    /// Command class for adjusting Palladiom thermostat for high resolution support and setting
    /// virtual button counts corresponding to type of spit zone configuration
    /// </summary>

    #endregion

    public class AdjustThermostatForSplitZoneConfigurationCommand : CommandBase
    {
        #region Constants

        /// <summary>
        /// Returned by GetName as the command's name.
        /// </summary>
        private const string CommandName = "AdjustThermostatForSplitZoneConfigurationCommand";

        #endregion

        #region Constructor Methods and related methods

        /// <summary>
        /// Constructor to create split zone command instance
        /// </summary>
        /// <param name="palladiomThermostat">Palladiom thermostat</param> 
        public AdjustThermostatForSplitZoneConfigurationCommand(ControlStationDevice palladiomThermostat)
            : base(palladiomThermostat)
        {
        }

        #endregion

        #region Abstract methods implementation

        /// <summary>
        /// Execution/Redo of AdjustThermostatForSplitZoneConfiguration
        /// </summary>
        protected override void ExecuteDo()
        {
            // Target is the device passed to the constructor, so this cast holds for instances
            // built through it.
            ControlStationDevice palladiomThermostat = (ControlStationDevice) Target;
            palladiomThermostat.AdjustThermostatForSplitZoneConfigurationInternal();
        }

        /// <summary>
        /// Undo AdjustThermostatForSplitZoneConfiguration
        /// </summary>
        protected override void UndoDo()
        {
            throw new System.NotImplementedException();
        }

        protected override string GetName()
        {
            return CommandName;
        }

        #endregion Abstract methods implementation
    }
}
