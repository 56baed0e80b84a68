/*
 * Code-behind for the use-shared-scene pop-up content. Like the share view, it keeps its UI
 * context in the resource dictionary under "UIContext". When the content loads inside a Popup and
 * IsQuantumOrMyRoomProduct() holds, it sets a fixed pop-up width.
 */
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using System.Windows;
using System.Windows.Controls;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    /// <summary>
    /// View class for the UseSharedSceneView view.
    /// </summary>
    public partial class UseSharedSceneView : UserControl, IView
    {
        #region Constructors

        /// <summary>
        /// Constructor.
        /// </summary>
        public UseSharedSceneView(UIContext uiContext)
        {
            UIContext = uiContext;
            InitializeComponent();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Property for the UI context of the view.
        /// </summary>
        public UIContext UIContext
        {
            get { return Resources["UIContext"] as UIContext; }
            private set { Resources["UIContext"] = value; }
        }

        #endregion

        #region Private Event Handlers

        private void UseSharedSceneView_Loaded(object sender, RoutedEventArgs e)
        {
            Popup popup = UtilityFunctions.FindParent<Popup>(sender as FrameworkElement);
            
            if (popup != null && (GulliverConfiguration.Instance.ProductType.IsQuantumOrMyRoomProduct()))
            {
                // Width is set first. SizeToContent then passes through Manual before Width, so
                // the last assignment is always a change of value, even if Width was already the
                // mode.
                popup.Width = 410;

                popup.SizeToContent = SizeToContent.Manual;
                popup.SizeToContent = SizeToContent.Width;
            }
        }

        #endregion
    }
}
