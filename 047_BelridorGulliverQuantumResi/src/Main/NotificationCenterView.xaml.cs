/*
 * Code-behind for the notification center view, which only loads its XAML layout.
 */
using System.Windows.Controls;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Main;

public partial class NotificationCenterView : UserControl, IView
{
    public NotificationCenterView()
    {
        InitializeComponent();
    }
} // NotificationCenterView
