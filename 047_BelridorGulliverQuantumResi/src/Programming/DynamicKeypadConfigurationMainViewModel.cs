/*
 * Gives the keypad configuration popup its close command. The command closes the popup registered
 * under the DynamicKeypadConfigurationView name through the base class's ClosePopupView.
 */
using System.Windows.Input;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    /// <summary> 
    /// This class contains all properties and properties changed methods of the DynamicKeypadConfigurationMainView.
    /// </summary>
    public class DynamicKeypadConfigurationMainViewModel : ViewModelBase
    {        
        /// <summary>
        /// Configures the commands.
        /// </summary>
        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();

            // No CanExecute is supplied, so closing is always allowed, and the command parameter
            // is never read.
            CloseDynamicKeypadConfigurationViewCommand = new DelegateCommand<object>(CloseDynamicKeypadConfigurationView);            
        }

        #region Ui Internal Commands

        /// <summary>
        /// Gets the CloseDynamicKeypadConfigurationViewCommand command.
        /// </summary>
        public ICommand CloseDynamicKeypadConfigurationViewCommand { private set; get; }
        
        #endregion


        /// <summary>
        /// Closes the dynamic keypad configuration view.
        /// </summary>
        private void CloseDynamicKeypadConfigurationView(object parameter)
        {
            this.ClosePopupView("DynamicKeypadConfigurationView");
        }
    }    
}
