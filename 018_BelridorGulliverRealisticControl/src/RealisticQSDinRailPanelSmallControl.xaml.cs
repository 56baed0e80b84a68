/*
 * Shows the small DIN-rail panel control from XAML alone, with a Rectangle declared after the
 * Viewbox so it draws on top.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Automation;

namespace Belridor.Gulliver.RealisticControls
{
    /// <summary>
    /// Interaction logic for RealisticQSDinRailPanelSmallControl.xaml
    /// </summary>
    public partial class RealisticQSDinRailPanelSmallControl : RealisticControlBase
    {
        public RealisticQSDinRailPanelSmallControl()
        {
            // Loads that layout and fills the named element fields.
            InitializeComponent();
        }
    }
}
