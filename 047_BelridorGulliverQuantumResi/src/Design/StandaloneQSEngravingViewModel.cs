/*
 * Engraving view model for standalone keypad engraving; it opens on the suggestions list instead
 * of whatever engraving type the base view model selects.
 */
namespace Belridor.Gulliver.QuantumResi.Design
{
    using Belridor.Gulliver.Engraving;
    using Belridor.Gulliver.QuantumResi.Common;
    using Microsoft.Extensions.Logging;
    using Belridor.Gulliver.UIFramework;
    using Belridor.Gulliver.CoreInfrastructure.Logging;

    /// <summary>
    /// Represents the StandaloneQSEngravingViewModel class
    /// </summary>
    internal class StandaloneQSEngravingViewModel : EngravingViewModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="StandaloneQSEngravingViewModel"/> class.
        /// </summary>
        public StandaloneQSEngravingViewModel()
        {
        }
        #region Overrides

        /// <summary>
        /// Method to initialize the Engraving View
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            // This is set after base.Initialize, so any engraving type chosen during base
            // initialization is replaced by Suggestions.
            this.SelectedEngravingType = EngravingType.Suggestions;
        }
        #endregion
    }
}
