/*
 * Composes the trigger selector by pairing the view model passed to its constructor with a view
 * resolved from the service locator.
 */
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    /// <summary>
    /// The ViewComposer for the advanced conditional trigger selector view
    /// </summary>
    public class AdvancedConditionalTriggerSelectorViewComposer : ViewComposer
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public AdvancedConditionalTriggerSelectorViewComposer(AdvancedConditionalTriggerSelectorViewModel advancedConditionalTriggerSelectorViewModel):base(advancedConditionalTriggerSelectorViewModel)
        {
        }
        /// <summary>
        /// Creates the View
        /// </summary>
        /// <returns>The view for the advanced conditional trigger selector</returns>
        protected override IView CreateView()
        {
            // Resolves the view by its type and this composer's ViewName.
            return ServiceLocator.GetView(typeof(AdvancedConditionalTriggerSelectorView), ViewName);
        }
    }
}
