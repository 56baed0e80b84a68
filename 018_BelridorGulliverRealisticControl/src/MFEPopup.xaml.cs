/*
 * Shows web content in a bubble-shaped popup whose IsOpen is bound in XAML to IsPopUpOpen, so
 * every open and close goes through that property. Open anchors the popup to a caller-supplied
 * element and subscribes to PropertyChanged on the DataContext, read as
 * IMicroWebControlDataProvider. The popup closes again when the close button is pressed or when
 * the view model reports a change to EngravingResponseData. DataContext must be set before Open is
 * called; otherwise Open leaves the popup closed.
 */
#region Belridor Controls Includes
using Belridor.Gulliver.CommonWpfControls;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media.Animation;
using Belridor.Gulliver.CoreInfrastructure.MicroWebControls;
using Belridor.Gulliver.UIFramework.WpfCore;
#endregion

namespace Belridor.Gulliver.RealisticControls
{
    /// <summary>
    /// Popup hosting web content
    /// </summary>
    public partial class MFEPopup
    {
        #region DependencyProperties

        /// <summary>
        /// IsPopUpOpen Dependency Property
        /// </summary>
        public static readonly DependencyProperty IsPopUpOpenProperty =
            DependencyProperty.Register("IsPopUpOpen", typeof (bool), typeof (MFEPopup),
                new PropertyMetadata(false));

        /// <summary>
        /// ErrorMessageWhenNoInternet Dependency Property
        /// </summary>
        public static readonly DependencyProperty ErrorMessageWhenNoInternetProperty =
            DependencyProperty.Register("ErrorMessageWhenNoInternet", typeof (string), typeof (MFEPopup),
                new PropertyMetadata(string.Empty));

        /// <summary>
        /// Bound by ElementName to the browser control's Width in XAML. It defaults to 0.0 and has
        /// no change callback, so the browser resizes only through that binding.
        /// </summary>
        public static readonly DependencyProperty WebBrowserControlWidthProperty = DependencyProperty.Register("WebBrowserControlWidth", typeof(double), typeof(MFEPopup),
           new PropertyMetadata(0.0, null));

        /// <summary>
        /// The height counterpart of WebBrowserControlWidthProperty, likewise 0.0 by default and
        /// without a callback.
        /// </summary>
        public static readonly DependencyProperty WebBrowserControlHeightProperty = DependencyProperty.Register("WebBrowserControlHeight", typeof(double), typeof(MFEPopup),
           new PropertyMetadata(0.0, null));

        #endregion

        #region Properties
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2214: DoNotCallOverridableMethodsInConstructors")]
        public MFEPopup()
        {
            // Loads the XAML, which creates CloseButton and WebBrowserUserControl and wires the
            // IsOpen, Width and Height bindings to the properties declared here.
            this.InitializeComponent();
        }

        /// <summary>
        /// IsPopUpOpen Dependency Property
        /// </summary>
        public bool IsPopUpOpen
        {
            get { return (bool)GetValue(IsPopUpOpenProperty); }
            set { SetValue(IsPopUpOpenProperty, value); }
        }

        /// <summary>
        /// ErrorMessageWhenNoInternet Dependency Property
        /// </summary>
        public string ErrorMessageWhenNoInternet
        {
            get { return (string)GetValue(ErrorMessageWhenNoInternetProperty); }
            set { SetValue(ErrorMessageWhenNoInternetProperty, value); }
        }

        /// <summary>
        /// WebBrowserControlHeight Dependency Property
        /// </summary>
        public double WebBrowserControlHeight
        {
            get { return (double)GetValue(WebBrowserControlHeightProperty); }
            set { SetValue(WebBrowserControlHeightProperty, value); }
        }

        /// <summary>
        /// WebBrowserControlWidth Dependency Property
        /// </summary>
        public double WebBrowserControlWidth
        {
            get { return (double)GetValue(WebBrowserControlWidthProperty); }
            set { SetValue(WebBrowserControlWidthProperty, value); }
        }

        /// <summary>
        /// Read only View Model
        /// </summary>
        public IMicroWebControlDataProvider ViewModel
        {
            get
            {
                // A null DataContext yields null, which Open and the close handler check for. A
                // DataContext that does not implement the interface makes this cast throw
                // InvalidCastException.
                return (IMicroWebControlDataProvider)this.DataContext;
            }
        }

        #endregion

        #region Operations

        /// <summary>
        /// Open New Internet Popup
        /// </summary>
        public void Open(UIElement sender)
        {
            try
            {
                // The finally block calls SetDefaultCursor even when the body throws, so this
                // cursor change is always paired with its reset.
                UtilityFunctions.SetWaitCursor();
                // Without a view model, nothing is subscribed and the popup stays closed.
                if (this.ViewModel != null)
                {
                    // Removing the handler before adding it keeps a single subscription when Open
                    // is called repeatedly on the same view model.
                    ViewModel.PropertyChanged -= DataContext_PropertyChanged;
                    ViewModel.PropertyChanged += DataContext_PropertyChanged;
                    // Positions the popup relative to the element that asked for it.
                    PlacementTarget = sender;
                    IsPopUpOpen = true;
                }
            }
            finally
            {
                UtilityFunctions.SetDefaultCursor();
            }
        }
        #endregion

        #region EventHandlers

        /// <summary>
        /// Handles close button click
        /// </summary>
        private void CloseButton_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Acts only while the popup is open, so a press on a closed popup is not marked
            // handled.
            if (this.IsPopUpOpen)
            {
                this.ReleaseMouseCapture();
                this.IsPopUpOpen = false;
                // Unsubscribes so that later engraving notifications no longer reach this popup.
                if (this.ViewModel != null)
                    this.ViewModel.PropertyChanged -= DataContext_PropertyChanged;
                // Marking the preview event handled stops the mouse-down from travelling on to the
                // button itself.
                e.Handled = true;
            }
        }

        /// <summary>
        /// Compared with PropertyChangedEventArgs.PropertyName using ordinal, case-sensitive string
        /// equality, so it must match the view model's property name exactly. After a close
        /// triggered this way, the subscription remains until the next Open or close-button press.
        /// </summary>
        private const string EngravingResponseData = "EngravingResponseData";
        /// <summary>
        /// Raised when the PropertyChanged on the view model fires
        /// </summary>
        private void DataContext_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            //Will close popup if engraving response received
            if (e.PropertyName == EngravingResponseData)
                UtilityFunctions.RunOnUIThread(Application.Current.Dispatcher, () => IsPopUpOpen = false);
        }
        #endregion
    }
}
