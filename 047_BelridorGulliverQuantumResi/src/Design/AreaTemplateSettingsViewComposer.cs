/*
 * Builds the area template settings panel for the Quantum, QuantumHW and CastleDesign product
 * types. The injected view model is handed to the base ViewComposer, and CreateView supplies the
 * matching view.
 */
namespace Belridor.Gulliver.QuantumResi.Design
{
    using Belridor.Gulliver.Infrastructure.Configuration;
    using Belridor.Gulliver.Infrastructure.Utilities;
    using Belridor.Gulliver.UIFramework.WpfCore;

    /// <summary>
    ///     Area Template Settings view composer class
    /// </summary>
    [ValidProductTypes(ProductTypes = new[] { ProductType.Quantum, ProductType.QuantumHW, ProductType.CastleDesign })]
    public class AreaTemplateSettingsViewComposer : ViewComposer
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="AreaTemplateSettingsViewComposer" /> class.
        /// </summary>
        /// <param name="areaTemplateSettingsViewModel">
        ///     The area template settings view model.
        /// </param>
        public AreaTemplateSettingsViewComposer(AreaTemplateSettingsViewModel areaTemplateSettingsViewModel)
            : base(areaTemplateSettingsViewModel) { }

        /// <summary>
        ///     Creates the view.
        /// </summary>
        /// <returns>AreaTemplateSettingsView</returns>
        protected override IView CreateView()
        {
            // The view instance is resolved through the service locator rather than constructed
            // here, so whatever the locator registers for AreaTemplateSettingsView is what gets
            // paired with the view model.
            return ServiceLocator.GetView(typeof(AreaTemplateSettingsView));
        }
    }
}
