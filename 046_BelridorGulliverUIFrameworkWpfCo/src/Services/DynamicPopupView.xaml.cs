/*
 * Hosts caller-resolved content in a window with an optional header and close button.
 * ResolveContent fills in the title, shows or hides the close button and header, and asks the
 * supplied function for the content by resource name. CaptureMouseEvents takes mouse capture for
 * the window's subtree, so a press outside it reaches HandleClickOutsideOfControl, which releases
 * capture and runs OnClickOutside. Dispose clears the capture, the callback and the content
 * without closing the window.
 */
using System;
using System.Windows;
using System.Windows.Input;

namespace Belridor.Gulliver.UIFramework.WpfCore.Services
{
    public partial class DynamicPopupView : WindowBase, IDynamicPopupView
    {
        public DynamicPopupView()
        {
            this.InitializeComponent();
        }

        public void ResolveContent(Func<string, FrameworkElement> templateFinder, string templateResourceName, string title, bool showHeader, bool enabledCancelButton)
        {
            this.titleBar.Text = title;
            if (enabledCancelButton)
            {
                CloseButton.Visibility = Visibility.Visible;
            }
            else
            {
                // Hidden keeps the button's space in the Auto-width header column, so the title's
                // width does not change.
                CloseButton.Visibility = Visibility.Hidden;
            }
            this.ApplicationTitleBar.Visibility = showHeader ? Visibility.Visible : Visibility.Collapsed;
            if (templateFinder != null && !string.IsNullOrWhiteSpace(templateResourceName))
            {
                // When the finder is null or the name is blank, any earlier content stays in
                // place.
                this.DynamicContentPresenter.Content = templateFinder(templateResourceName);
            }
        }

        public void ClosePopup()
        {
            base.Close();
        }

        public bool? ShowDialogPopup()
        {
            return base.ShowDialog();
        }

        public Action OnClickOutside { get; set; }

        public void Dispose()
        {
            base.ReleaseMouseCapture();
            this.OnClickOutside = null;
            if (this.DynamicContentPresenter.Content != null)
            {
                this.DynamicContentPresenter.Content = null;
            }
        }

        private void CaptureMouseEvents()
        {
            base.ReleaseMouseCapture();
            Mouse.Capture(this, CaptureMode.SubTree);
            // handledEventsToo is true, so this handler runs even if another handler has already
            // marked the event handled.
            this.AddHandler(Mouse.PreviewMouseDownOutsideCapturedElementEvent, (MouseButtonEventHandler)this.HandleClickOutsideOfControl, true);
        }

        void HandleClickOutsideOfControl(object sender, MouseButtonEventArgs e)
        {
            // Capture is released first, so a single outside press runs the callback only once.
            base.ReleaseMouseCapture();
            if (this.OnClickOutside != null)
            {
                this.OnClickOutside();
            }
        }


        private void UserControl_Loaded( object sender, RoutedEventArgs e )
        {
            this.CaptureMouseEvents();
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            base.Close();
        }
    }
}
