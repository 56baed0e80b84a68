/*
 * Hosts the device property editor. Its templates wire three handlers here: a name box that loads
 * gets focus with its text selected, and panel size changes or warning visibility changes re-fit
 * the enclosing popup. Resizing looks for the nearest Popup parent and does nothing when there is
 * none. UIContext is kept in the control's resources under its own name, so markup can look it up
 * by key.
 */
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using RoutedEventHandler = System.Windows.RoutedEventHandler;
using SizeChangedEventHandler = System.Windows.SizeChangedEventHandler;

namespace Belridor.Gulliver.QuantumResi
{
    public partial class ResiEditPropertiesView : UserControl, IView, IComponentConnector, IStyleConnector
    {
        /// <summary>
        /// Holds the most recent text box to raise Loaded, and Dispose detaches only this one.
        /// </summary>
        private TextBox lastOpendTextBox;

        private bool disposed;
        /// <summary>
        /// True while ResizePopup is changing the popup, so size events raised by that change do
        /// not start another resize.
        /// </summary>
        private bool isSuppressed;

        public ResiEditPropertiesView(UIContext uiContext)
        {
            InitializeComponent();
            UIContext = uiContext;
        }

        public UIContext UIContext
        {
            get
            {
                return Resources[nameof(UIContext)] as UIContext;
            }
            private set
            {
                Resources[nameof(UIContext)] = value;
            }
        }

        protected virtual void Dispose(bool disposing)
        {
            // The cleanup runs once. A call with disposing set to false still sets disposed, so
            // later calls unhook nothing.
            if (!disposed && disposing && lastOpendTextBox != null)
            {
                lastOpendTextBox.Loaded -= EditableControlTextBox_Loaded;
                lastOpendTextBox = null;
            }

            disposed = true;
        }

        private void EditableControlTextBox_Loaded(object sender, RoutedEventArgs e)
        {
            // A sender that is not a TextBox leaves this field null.
            lastOpendTextBox = sender as TextBox;
            UtilityFunctions.FocusTextBoxWithSelection(lastOpendTextBox);
        }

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

        private void ResizePopup()
        {
            Popup popup = UtilityFunctions.FindParent<Popup>(this);
            if (popup != null)
            {
                isSuppressed = true;
                // Switching to Manual first makes the final assignment a real change, so the popup
                // re-fits even when it was already set to WidthAndHeight.
                popup.SizeToContent = SizeToContent.Manual;
                popup.SizeToContent = SizeToContent.WidthAndHeight;
                isSuppressed = false;
            }
        }

        /// <summary>
        /// Backed by RealisticImageHeightProperty, which returns 169.0 until a value is set.
        /// </summary>
        public double RealisticImageHeight
        {
            get
            {
                return (double)GetValue(RealisticImageHeightProperty);
            }
            set
            {
                SetValue(RealisticImageHeightProperty, value);
            }
        }

        /// <summary>
        /// Gets/Sets the real dependency property that is used to control the image height.
        /// </summary> 
        public static readonly DependencyProperty RealisticImageHeightProperty = DependencyProperty.Register("RealisticImageHeight", typeof(double), typeof(ResiEditPropertiesView), new PropertyMetadata(169.0));
    }
}
