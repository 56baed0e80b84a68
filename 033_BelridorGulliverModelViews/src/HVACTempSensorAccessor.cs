/*
 * Binds an HVAC temperature sensor option to an enclosure, with no data columns and the
 * customize-column link hidden.
 */
namespace Belridor.Gulliver.ModelViews
{
    public class HVACTempSensorAccessor : InputOutputAccessor
    {
        #region Constructors
        /// <summary>
        /// Constructor for HVACTempSensorAccessor.
        /// </summary>
        /// <param name="enclosure">Enclosure</param>
        /// <param name="optionType">Option type</param>
        public HVACTempSensorAccessor(EnclosureModelView enclosure, InputOutputOptionType optionType) : base(optionType)
        {
            this.Data = enclosure;
            // Unlike EnclosureSwitchLegControllerAccessor, which hides the link only for CCO
            // options, this accessor hides it for every option type.
            this.CanShowCustomizeColumnLink = false;
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Gets or sets data.
        /// </summary>
        public override object Data { get; protected set; }

        /// <summary>
        /// A marker method for initializing needed options.
        /// </summary>
        protected override void InitializeInputOutputOptions()
        {
            //No options to be configured.
        }

        #endregion Methods
    }
}
