/*
 * Builds the left-nav part of the keypad configuration screen. The base ViewComposer receives the
 * DynamicKeypadConfigurationLeftNavViewModel, and CreateView resolves the view by type through
 * ServiceLocator instead of constructing it. The UIContext that the view's constructor takes is
 * therefore not given here.
 */
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    /// <summary> 
    /// This class is to create the DynamicKeypadConfigurationLeftNavView.
    /// </summary>
    public class DynamicKeypadConfigurationLeftNavViewComposer : ViewComposer
    {
        /// <summary>
        /// Initializes the new instance of the DynamicKeypadConfigurationLeftNavViewComposer class.
        /// </summary>
        /// <param name="configurationLeftNavViewModel">An instance of DynamicKeypadConfigurationLeftNavViewModel</param>
        public DynamicKeypadConfigurationLeftNavViewComposer(DynamicKeypadConfigurationLeftNavViewModel configurationLeftNavViewModel)
            : base(configurationLeftNavViewModel)
        {
        }

        /// <summary>
        /// Create and return the DynamicKeypadConfigurationLeftNavView object.
        /// </summary>
        /// <returns>DynamicKeypadConfigurationLeftNavView object.</returns>
        protected override IView CreateView()
        {
            return ServiceLocator.GetView(typeof(DynamicKeypadConfigurationLeftNavView));
        }
    }
}
