/*
 * Creates the RealisticQSM picture, handing its resource dictionary path to the base constructor
 * before loading the XAML.
 */
using System.Windows;

namespace Belridor.Gulliver.RealisticControls
{
    public partial class RealisticQSM
    {
        private const string ResourceDictionaryName = "QSM/QSMResources.xaml";

        public RealisticQSM() : base(ResourceDictionaryName)
        {
            InitializeComponent();
        }
    }
}
