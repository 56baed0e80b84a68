/*
 * Binds an HVAC output-zone option to an enclosure rather than a control station; it defines no
 * data columns.
 */
namespace Belridor.Gulliver.ModelViews
{
    public class HVACOutputZoneAccessor : InputOutputAccessor
    {
        #region Constructors
        /// <summary>
        /// Constructor for HVACOutputZoneAccessor.
        /// </summary>
        /// <param name="enclosure">Enclosure</param>
        /// <param name="optionType">Option type</param>
        public HVACOutputZoneAccessor(EnclosureModelView enclosure, InputOutputOptionType optionType) : base(optionType)
        {
            // The enclosure is the only state kept here; the option type is handed to the base
            // constructor.
            this.Data = enclosure;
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
