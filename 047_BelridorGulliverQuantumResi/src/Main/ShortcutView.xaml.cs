/*
 * Hosts the shortcut panel markup; the constructor only loads the XAML and adds no behavior.
 */
using Belridor.Gulliver.UIFramework.WpfCore;
using System.Windows;
using System.Windows.Controls;

namespace Belridor.Gulliver.QuantumResi.Main
{
    /// <summary>
    /// Interaction logic for ShortcutView.xaml
    /// </summary>
    public partial class ShortcutView : UserControl, IView
    {
        public ShortcutView()
        {
            InitializeComponent();
        }
    }
}
