/*
 * Constructor-only code-behind; InitializeComponent loads the XAML, which defines an empty
 * LayoutRoot grid on a RealisticControlBase.
 */
using System.Diagnostics.CodeAnalysis;

namespace Belridor.Gulliver.RealisticControls
{
    /// <summary>
    /// Interaction logic for HerculesIntegratedControlRfOnly.xaml
    /// </summary>
    public partial class HerculesIntegratedControlRfOnly
	{
        public HerculesIntegratedControlRfOnly()
        {
            InitializeComponent();
        }
	}
}
