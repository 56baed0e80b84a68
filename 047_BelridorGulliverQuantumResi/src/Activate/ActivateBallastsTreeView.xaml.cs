/*
 * Hosts the ballast-activation tree and intercepts mouse presses on its items so that the view
 * model can block a selection change. The UIContext is kept in the control's resource dictionary.
 * The preview handler passes the clicked item's model view to the view model and cancels the press
 * when the view model returns false.
 */
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using System.Windows;
using System.Windows.Input;

namespace Belridor.Gulliver.QuantumResi.Activate
{
    /// <summary>
    /// Interaction logic for ActivateBallastsTreeView.xaml
    /// </summary>
    public partial class ActivateBallastsTreeView : IView, IUIContextAware
    {
        public ActivateBallastsTreeView(UIContext uiContext)
        {
            // Set before InitializeComponent so the "UIContext" resource already exists when the
            // markup loads.
            UIContext = uiContext;
            InitializeComponent();
        }

        public UIContext UIContext
        {
            get
            {
                // The as cast yields null if the entry is not a UIContext.
                return Resources["UIContext"] as UIContext;
            }
            private set
            {
                Resources["UIContext"] = value;
            }
        }

        private void stretchingAreaTreeView_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // This handler runs in the tunnelling preview phase, before the tree item itself
            // reacts to the press.
            object item = UtilityFunctions.FindParent<StretchingTreeViewItem>(e.OriginalSource as DependencyObject);
            //clicked on item with onMouseDown, so we just need take care of this case.
            if (item != null && (item as FrameworkElement).DataContext is DomainObjectModelViewBase)
            {
                if (!(DataContext as ActivateBallastsTreeViewModel).VerifyIfSelectedLoopIsInAddressingModeAndUserWantsContinueWithSelectionChange((DomainObjectModelViewBase)(item as FrameworkElement).DataContext))
                {
                    // Marking the press handled stops it from reaching the item, so the current
                    // selection stays as it is.
                    e.Handled = true;
                }
            }

        }
    }
}
