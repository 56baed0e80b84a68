/*
 * An empty view model for shade configuration, adding nothing to ViewModelBase.
 */
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Design
{
    public class ShadeConfigurationViewModel : ViewModelBase
    {
        #region Constructor
        public ShadeConfigurationViewModel()
        {

        }
        #endregion

    }
}
