/*
 * View model for the loads configuration view; its command setup is empty.
 */
using System.Windows.Controls;

using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Design
{
    public class LoadsConfigurationViewModel : ViewModelBase
    {
        protected override void ConfigureCommands()
        {

        }
    }
}
