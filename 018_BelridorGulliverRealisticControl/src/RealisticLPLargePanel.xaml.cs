/*
 * Code-behind for the large power-panel control, pairing the base setup with XAML that holds a
 * highlight rectangle and the selection states.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Belridor.Gulliver.RealisticControls
{
    /// <summary>
    /// Represents a realistic large LP power panel.
    /// </summary>
    public partial class RealisticLPLargePanel : RealisticControlBase
    {
        private const string ResourceDictionaryName = "PowerPanel/PowerPanelResources.xaml";

        public RealisticLPLargePanel()
            : base(ResourceDictionaryName)
        {
            // C# runs the base constructor with the path before this call creates the XAML tree.
            this.InitializeComponent();
        }
    }
}
