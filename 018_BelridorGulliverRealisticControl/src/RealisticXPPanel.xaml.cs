/*
 * Code-behind for a power-panel control whose XAML adds a SelectionHighlight rectangle and a
 * SelectionStates group with Selected and NotSelected.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Belridor.Gulliver.RealisticControls
{
    /// <summary>
    /// Represents a realistic XP power panel.
    /// </summary>
    public partial class RealisticXPPanel : RealisticControlBase
    {
        private const string ResourceDictionaryName = "PowerPanel/PowerPanelResources.xaml";

        public RealisticXPPanel()
            : base(ResourceDictionaryName)
        {
            // The base constructor receives the dictionary path first, so its setup is done before
            // this builds the grid and states.
            this.InitializeComponent();
        }
    }
}
