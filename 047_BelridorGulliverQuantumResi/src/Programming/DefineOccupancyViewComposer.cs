/*
 * Builds the occupancy programming screen around DefineOccupancyViewModel and registers the
 * dependent area editor as a popup, which its view model later closes by the same name.
 */
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    /// <summary>
    /// DefineOccupancy view composer
    /// </summary>
    public class DefineOccupancyViewComposer : CompositeViewComposer
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="defineOccupancyViewModel"></param>
        public DefineOccupancyViewComposer(DefineOccupancyViewModel defineOccupancyViewModel)
            : base(defineOccupancyViewModel)
        {
            // Pairs the view model with its view under this key;
            // DefineDependentAreaViewModel.CloseView closes the popup by the same key.
            RegisterViewAsPopUp<DefineDependentAreaViewModel, DefineDependentAreaView>("DefineDependentAreaView");
        }

        protected override IView CreateView()
        {
            // The main view is resolved by type through the service locator instead of being
            // constructed here.
            return ServiceLocator.GetView(typeof(DefineOccupancyView));
        }
    }
}
