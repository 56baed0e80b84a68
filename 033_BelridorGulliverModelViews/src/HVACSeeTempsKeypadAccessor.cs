/*
 * Binds an HVAC SeeTemps keypad option to an enclosure, storing only the enclosure and adding no
 * data columns.
 */
namespace Belridor.Gulliver.ModelViews
{
    public class HVACSeeTempsKeypadAccessor : InputOutputAccessor
    {
        #region Constructors
        /// <summary>
        /// Constructor for HVACSeeTempsKeypadAccessor.
        /// </summary>
        /// <param name="enclosure">Enclosure</param>
        /// <param name="optionType">Option type</param>
        public HVACSeeTempsKeypadAccessor(EnclosureModelView enclosure, InputOutputOptionType optionType) : base(optionType)
        {
            // Data is the enclosure passed in; the protected setter keeps outside callers from
            // replacing it.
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
