/*
 * Hosts the scenes preset-assignment grid as a view. The UIContext is kept in the control's
 * resource dictionary under "UIContext" and is set before the markup loads, and IView reads and
 * writes the control's DataContext.
 */
namespace Belridor.Gulliver.QuantumResi.Programming
{
using System.Windows;
using System.Windows.Controls;
using Belridor.Gulliver.UIFramework.WpfCore;
  public partial class ScenesPresetAssignmentGridView : UserControl, IView
  {
    public ScenesPresetAssignmentGridView(UIContext uiContext)
    {
      UIContext = uiContext;
      this.InitializeComponent();
    }

    public UIContext UIContext
    {
      get
      {
        return this.Resources["UIContext"] as UIContext;
      }

      private set
      {
        this.Resources["UIContext"] = value;
      }
    }

    object IView.DataContext
    {
      get
      {
        return this.DataContext;
      }

      set
      {
        this.DataContext = value;
      }
    }
  }
}
