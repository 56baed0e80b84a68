/*
 * Code-behind for the device-properties view. It exposes the UIContext as a XAML resource and
 * focuses and selects the text of whichever name or panel-id text box loads. It also re-sizes the
 * hosting popup when the realistic panel changes size or the warning message shows or hides. An
 * isSuppressed flag stops those size handlers from re-entering the resize while it runs.
 */
using System.Windows.Controls;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using System.Windows;
using Belridor.Gulliver.UIFramework.WpfCore.Services;

namespace Belridor.Gulliver.QuantumResi
{
    /// <summary>
    /// Interaction logic for EditPropertiesView.xaml
    /// </summary>
    public partial class EditPropertiesView : UserControl, IView
    {
        /// <summary>
        /// Last text box whose Loaded event fired; only this one is unhooked on dispose.
        /// </summary>
        private TextBox lastOpendTextBox = null;
        bool disposed = false;
        bool isSuppressed = false;

        #region Dependency Property

        /// <summary>
        /// Defaults to 169 when not set.
        /// </summary>
        public static readonly DependencyProperty RealisticImageHeightProperty =
            DependencyProperty.Register(nameof(RealisticImageHeight), typeof(double), typeof(EditPropertiesView)
            , new PropertyMetadata((double)169));
        #endregion
        public EditPropertiesView(UIContext uiContext)
        {
            InitializeComponent();
            UIContext = uiContext;
        }

        /// <summary>
        /// Kept in the control's Resources under the key UIContext so that XAML can reach it as a
        /// resource. The getter returns null if that entry is missing or is not a UIContext.
        /// </summary>
        public UIContext UIContext
        {
            get
            {
                return Resources["UIContext"] as UIContext;
            }
            private set
            {
                Resources["UIContext"] = value;
            }
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    if(lastOpendTextBox != null)
                    {
                        lastOpendTextBox.Loaded -= EditableControlTextBox_Loaded;
                        lastOpendTextBox = null;
                    }
                   
                }
            }

            // Set on both paths, including when disposing is false, so any later call skips the
            // cleanup block.
            disposed = true;
        }
        #region Event Handling
        private void EditableControlTextBox_Loaded(object sender, RoutedEventArgs e)
        {
            lastOpendTextBox = sender as TextBox;
            UtilityFunctions.FocusTextBoxWithSelection(lastOpendTextBox);
        }
        #endregion

        #region Private Methods

        private void RealisticQSDinRailPanelContentControl_SizeChanged(object sender, RoutedEventArgs e)
        {
            if (!isSuppressed)
            {
                ResizePopup();
            }
        }

        private void WarningMessage_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {

            if (!isSuppressed)
            {
                ResizePopup();
            }
        }

        /// <summary>
        /// Finds the nearest parent of type Popup; outside a popup, nothing happens. Switching
        /// SizeToContent to Manual first makes the second assignment a real change, so the popup
        /// sizes itself to its content again. The handlers that call this method ignore the size
        /// events that result.
        /// </summary>
        private void ResizePopup()
        {
            Popup popup = UtilityFunctions.FindParent<Popup>(this);
            if (popup != null)
            {
                isSuppressed = true;
                popup.SizeToContent = System.Windows.SizeToContent.Manual;
                popup.SizeToContent = System.Windows.SizeToContent.WidthAndHeight;
                isSuppressed = false;
            }
        }


        #endregion

        #region Properties

        public double RealisticImageHeight
        {
            get { return (double)GetValue(RealisticImageHeightProperty); }
            set { SetValue(RealisticImageHeightProperty, value); }
        }

        #endregion

        object IView.DataContext
        {
            get
            {
                return DataContext;
            }
            set
            {
                DataContext = value;
            }
        }
    }
}
