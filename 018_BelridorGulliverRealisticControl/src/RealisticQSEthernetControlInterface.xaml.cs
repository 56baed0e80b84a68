/*
 * Creates the network interface picture: its resource dictionary path goes to the base constructor
 * before InitializeComponent loads the XAML layout.
 */
using System.Windows;

namespace Belridor.Gulliver.RealisticControls
{
    public partial class RealisticQSEthernetControlInterface
    {
        private const string ResourceDictionaryName = "QSEthernetControlInterface/QSEthernetControlInterfaceResources.xaml";

        public RealisticQSEthernetControlInterface()
            : base(ResourceDictionaryName)
        {
            InitializeComponent();
        }
        
    }
}
