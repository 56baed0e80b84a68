/*
 * Code-behind for the toolbox page. It takes no UIContext and only routes IView.DataContext to the
 * control's own DataContext.
 */
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.ProjectWizard;

public partial class ProductToolBoxView : IView
{
    public ProductToolBoxView()
    {
        InitializeComponent();
    }

    #region IView Members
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
    #endregion  //IView Members
}
