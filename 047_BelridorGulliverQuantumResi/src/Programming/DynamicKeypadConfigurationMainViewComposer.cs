/*
 * Composes the keypad configuration popup. The generic CompositeViewComposer creates the host view
 * from its type argument, and the main view model is passed to the base. The left-nav and detail
 * composers are each attached to a named region so that their views appear inside the host.
 */
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    /// <summary> 
    /// Represents composer for the DynamicKeypadConfigurationMainView.
    /// </summary>
    public class DynamicKeypadConfigurationMainViewComposer : CompositeViewComposer<DynamicKeypadConfigurationMainView>
    {
       #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="DynamicKeypadConfigurationMainViewComposer"/> class.        
        /// </summary>
        /// <param name="configurationMainViewModel">An instance of DynamicKeypadConfigurationMainViewModel.</param>
        /// <param name="dynamicKeypadConfDetailViewComposer">An instance of view composer for DynamicKeypadConfigurationDetailView.</param>
        /// <param name="dynamicKeypadConfLeftNavViewComposer">An instance of view composer for DynamicKeypadConfigurationLeftNavView.</param>
        public DynamicKeypadConfigurationMainViewComposer(
            DynamicKeypadConfigurationMainViewModel configurationMainViewModel,
            DynamicKeypadConfigurationDetailViewComposer dynamicKeypadConfDetailViewComposer,            
            DynamicKeypadConfigurationLeftNavViewComposer dynamicKeypadConfLeftNavViewComposer)
            : base(configurationMainViewModel)
        {
            // The string keys pair each child composer with a region of the host view, with the
            // left nav added first and the detail view second.
            this.AddViewComposerToRegion("DynamicKeypadConfigurationLeftRegion", dynamicKeypadConfLeftNavViewComposer);
            this.AddViewComposerToRegion("DynamicKeypadConfigurationDetailRegion", dynamicKeypadConfDetailViewComposer);
        }
        #endregion
    }    
}
