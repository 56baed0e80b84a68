/*
 * Binds a Honeywell HVAC SeeTemps keypad option to a control station, adding no data columns of
 * its own.
 */
namespace Belridor.Gulliver.ModelViews
{
    public class HoneywellHVACSeeTempsKeypadAccessor : InputOutputAccessor
    {
        #region Constructors
        /// <summary>
        /// Input Output option - Control Station - HoneywellHVAC - SeeTemps Keypad.
        /// </summary>
        /// <param name="controlStation">ControlStation</param>
        /// <param name="optionType">Option type</param>
        public HoneywellHVACSeeTempsKeypadAccessor(ControlStationModelView controlStation, InputOutputOptionType optionType) : base(optionType)
        {
            // Data is set only here in this class; its protected setter keeps outside callers from
            // replacing the control station.
            this.Data = controlStation;
        }

        #endregion Constructors


        #region Methods
        /// <summary>
        /// Method to get Data.
        /// </summary>
        public override object Data { get; protected set; }

        /// <summary>
        /// A method used to configure InputOutputAccessor.
        /// </summary>
        protected override void InitializeInputOutputOptions()
        {
            //No options to be configured.
        }

        #endregion Methods
    }
}
