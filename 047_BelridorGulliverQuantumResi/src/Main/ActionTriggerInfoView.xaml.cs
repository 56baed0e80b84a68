/*
 * Code-behind for the action trigger popup view, which only loads its XAML layout.
 */
using System.Windows.Controls;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Main;

public partial class ActionTriggerInfoView : UserControl, IView
{
    public ActionTriggerInfoView()
    {
        InitializeComponent();
    }
}
