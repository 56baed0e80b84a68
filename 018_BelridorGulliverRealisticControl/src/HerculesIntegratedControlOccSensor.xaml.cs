/*
 * Constructor-only code-behind; InitializeComponent builds the XAML tree, an empty LayoutRoot grid
 * on a RealisticControlBase.
 */
using System.Diagnostics.CodeAnalysis;

namespace Belridor.Gulliver.RealisticControls
{
    /// <summary>
    /// Interaction logic for HerculesIntegratedControlOccSensor.xaml
    /// </summary>
    public partial class HerculesIntegratedControlOccSensor
	{
        public HerculesIntegratedControlOccSensor()
        {
            InitializeComponent();
        }
	}
}
