/*
 * Creates the input/output interface picture, passing its resource dictionary path to the base
 * constructor before loading the XAML.
 */
using System.Windows;

namespace Belridor.Gulliver.RealisticControls
{
    public partial class RealisticQSIO
    {
        private const string ResourceDictionaryName = "QSIO/QSIOResources.xaml";

        public RealisticQSIO() : base(ResourceDictionaryName)
        {
            InitializeComponent();
        }
    }
}
