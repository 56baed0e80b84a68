/*
 * Binds a Honeywell HVAC output-zone option to a control station; it adds no data columns and
 * carries only the station and its option type.
 */
namespace Belridor.Gulliver.ModelViews
{
    public class HoneywellHVACOutputZoneAccessor : InputOutputAccessor
    {
        #region Constructors
        /// <summary>
        /// Input Output option - Control Station - HoneywellHVAC - Output Zone.
        /// </summary>
        /// <param name="controlStation">ControlStation</param>
        /// <param name="optionType">Option type</param>
        public HoneywellHVACOutputZoneAccessor(ControlStationModelView controlStation, InputOutputOptionType optionType) : base(optionType)
        {
            // The control station becomes Data, the object this option exposes; unlike the
            // enclosure-based HVAC accessors, this one is built on a control station.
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
