/*
 * Builds the load-control editor part. The base ViewComposer holds the
 * DynamicKeypadLoadControlViewModel, and CreateView resolves DynamicKeypadLoadControlView by type
 * through ServiceLocator instead of constructing it, so the UIContext its constructor takes is not
 * given here.
 */
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    /// <summary> 
    /// This class is to create the DynamicKeypadLoadControlView.
    /// </summary>
	public class DynamicKeypadLoadControlViewComposer : ViewComposer
    {
        /// <summary>
        /// Initializes the new instance of the DynamicKeypadLoadControlViewComposer class.
        /// </summary>
        /// <param name="dynamicKeypadLoadControlViewModel">An instance of DynamicKeypadLoadControlViewModel</param>
		public DynamicKeypadLoadControlViewComposer(DynamicKeypadLoadControlViewModel dynamicKeypadLoadControlViewModel)
            : base(dynamicKeypadLoadControlViewModel)
        {
        }

        /// <summary>
        /// Create and return the DynamicKeypadLoadControlView object.
        /// </summary>
        /// <returns>DynamicKeypadLoadControlView object.</returns>		
		protected override IView CreateView()
        {
            return ServiceLocator.GetView(typeof(DynamicKeypadLoadControlView));
        }
    }
}
