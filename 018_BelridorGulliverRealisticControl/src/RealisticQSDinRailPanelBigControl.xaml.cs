/*
 * Shows the big DIN-rail panel control from XAML alone, with a Rectangle declared after the
 * Viewbox so it draws on top.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Automation;

namespace Belridor.Gulliver.RealisticControls
{
    /// <summary>
    /// Interaction logic for RealisticQSDinRailPanelBigControl.xaml
    /// </summary>
    public partial class RealisticQSDinRailPanelBigControl : RealisticControlBase
    {
        public RealisticQSDinRailPanelBigControl()
        {
            // Loads that layout and fills the named element fields.
            InitializeComponent();
        }
    }
}
