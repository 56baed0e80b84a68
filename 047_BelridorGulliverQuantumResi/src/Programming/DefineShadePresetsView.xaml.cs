/*
 * Hosts the shade preset editor, keeping its UI context in the control's resources and focusing
 * each shade text box with its text selected as it loads.
 */
using System.Windows;
using System.Windows.Controls;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    /// <summary>
    /// Interaction logic for DefineShadePresetsView.xaml
    /// </summary>
    public partial class DefineShadePresetsView : UserControl, IView
    {
        public DefineShadePresetsView(UIContext uiContext)
        {
            // The context is stored before InitializeComponent so the resource exists while the
            // markup loads.
            this.UIContext = uiContext;
            InitializeComponent();
        }

        public UIContext UIContext
        {
            get { return (Resources["UIContext"] as UIContext); }
            private set { Resources["UIContext"] = value; }
        }

        private void ShadeTextBox_Loaded(object sender, RoutedEventArgs e)
        {
            UtilityFunctions.FocusTextBoxWithSelection(sender as TextBox);
        }

    }
}
