/*
 * Shows the DMX interface from a device resource dictionary and XAML declaring selection and
 * activation visual states over two rectangles.
 */
using System.Windows;
using System.Windows.Controls;

namespace Belridor.Gulliver.RealisticControls
{
    public partial class RealisticQSDMX : RealisticControlBase
    {
        private const string ResourceDictionaryName = "QSE-CI-DMX/QSE-CI-DMXResources.xaml";
        public RealisticQSDMX()
            : base(ResourceDictionaryName)
        {
            InitializeComponent();
        }
    }
}
