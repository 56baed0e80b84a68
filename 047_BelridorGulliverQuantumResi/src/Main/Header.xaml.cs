/*
 * Code-behind for a custom title bar that stands in for the main window's own chrome. A left press
 * either toggles maximize on double click or starts a drag. A drag that begins near the top of a
 * maximized window restores the window under the cursor, and a drag that ends at the top edge of
 * any screen maximizes it again. The field startingTitleBarLocation carries the press height from
 * the mouse-down handler to the mouse-move handler.
 */
#region Using Directives
using System.Windows;
using System.Windows.Input;
using System.Windows.Navigation;
using System.Windows.Media;
using System.Diagnostics;
using System.Windows.Controls;
#endregion

namespace Belridor.Gulliver.QuantumResi.Main
{
    /// <summary>
    /// Interaction logic for Header.xaml
    /// </summary>
    public partial class Header
    {
        /// <summary>
        /// This will be used to move the application to a maximized position when the titlebar mouse is down
        /// top < this limit prevents the application from moving to maximized. 
        /// This allows the application to be dragged below the top of the screen without maximizing
        /// </summary>
        private double startingTitleBarLocation = 25;

        public Header()
        {
            InitializeComponent();
        }

        /// <summary>
        /// A double click toggles the state and resets the stored height. On a maximized window, a
        /// single press within the top 25 units records its Y. A press lower down leaves 25, and
        /// the mouse-move restore then never fires. DragMove returns only once the button is
        /// released, so CheckForMaximization sees where the drag ended.
        /// </summary>
        private void ApplicationTitleBar_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
            {
                if (e.ClickCount == 2)
                {
                    ToggleWindowState(null, null);
                    startingTitleBarLocation = 25;
                }
                else
                {
                    if ((Application.Current.MainWindow.WindowState == WindowState.Maximized))
                    {
                        if (e.GetPosition(this).Y < 25)
                        {
                            startingTitleBarLocation = e.GetPosition(this).Y;
                        }
                    }

                    // DragMove throws if the left button is no longer down, so the button state is
                    // checked first.
                    if (Mouse.LeftButton == MouseButtonState.Pressed)
                    {
                        DragMoveMainWindow();
                    }

                    CheckForMaximization();
                }
            }
        }

        private void ApplicationTitleBar_MouseMove(object sender, MouseEventArgs e)
        {
            if ((Mouse.LeftButton == MouseButtonState.Pressed))
            {
                // A press at Y 10 restores the window once the cursor reaches Y 15 to 24, which is
                // at least 5 units lower but still inside the top 25.
                if (e.GetPosition(this).Y - startingTitleBarLocation >= 5)
                {
                    if (e.GetPosition(this).Y < 25)
                    {
                        if (Application.Current.MainWindow.WindowState == WindowState.Maximized)
                        {
                            // The cursor is read in screen pixels and converted to
                            // device-independent units, because Top and Left use those units.
                            var mousePos = System.Windows.Forms.Control.MousePosition;
                            var appMousePos = PresentationSource.FromVisual(Application.Current.MainWindow).CompositionTarget.TransformFromDevice.Transform(new Point(mousePos.X, mousePos.Y));

                            // Cursor position as a fraction of the window width, used to keep the
                            // cursor over the same fraction of the restored window, 5 units below
                            // its top. For example, X 300 over ActualWidth 1200 gives 0.25, so Left
                            // becomes cursor X minus a quarter of the restored Width.
                            var percent = e.GetPosition(this).X / Application.Current.MainWindow.ActualWidth;

                            Application.Current.MainWindow.WindowState = WindowState.Normal;
                            Application.Current.MainWindow.Top = appMousePos.Y - 5;
                            Application.Current.MainWindow.Left = (appMousePos.X - (Application.Current.MainWindow.Width * percent));

                            DragMoveMainWindow();
                            CheckForMaximization();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Only a window in the normal state is maximized, when the cursor is within 5 pixels below
        /// a screen's top edge and between that screen's left and right edges. The cursor and
        /// Screen.Bounds are both in pixels. The first matching screen ends the search.
        /// </summary>
        private void CheckForMaximization()
        {
            //use the System.Windows.Forms screen instead of the application object             
            var mouse_position = System.Windows.Forms.Control.MousePosition;

            if (Application.Current.MainWindow.WindowState == WindowState.Normal)
            {
                foreach (var screen in System.Windows.Forms.Screen.AllScreens)
                {
                    //determine if the mouse is being dragged to the top of a screen?
                    //if so - we need to maximize the application.

                    if (mouse_position.Y > screen.Bounds.Top + 5 || mouse_position.Y < screen.Bounds.Top) continue;
                    if (mouse_position.X < screen.Bounds.Left) continue;
                    if (mouse_position.X > screen.Bounds.Right) continue;

                    Application.Current.MainWindow.WindowState = WindowState.Maximized;
                    startingTitleBarLocation = 25;
                    return;
                }
            }
        }

        /// <summary>
        /// Drag move the application while the left mouse is down
        /// </summary>
        private static void DragMoveMainWindow()
        {
            try
            {
                Application.Current.MainWindow.DragMove();
            }
            catch (System.InvalidOperationException)
            {
                // We just squash the exception, this should be safe because the move still succeeded
            }
        }

        /// <summary>
        /// Minimize the application
        /// </summary>
        /// <param name="commandArgs"></param>
        /// <param name="e"></param>
        private void MinimizeWindow(object commandArgs, RoutedEventArgs e)
        {
            Application.Current.MainWindow.WindowState = WindowState.Minimized;
        }

        /// <summary>
        /// Toggle the application window state between Maximized and Normal
        /// </summary>
        /// <param name="commandArgs">Not used</param>
        /// <param name="e"></param>
        private void ToggleWindowState(object commandArgs, RoutedEventArgs e)
        {
            // A minimized window matches neither branch and is left as it is.
            if (Application.Current.MainWindow.WindowState == WindowState.Maximized)
            {
                Application.Current.MainWindow.WindowState = WindowState.Normal;
            }
            else if (Application.Current.MainWindow.WindowState == WindowState.Normal)
            {
                Application.Current.MainWindow.WindowState = WindowState.Maximized;
            }
        }

        /// <summary>
        /// Disable DoubleClick events from propogating to the MainWindow
        /// Since this is the only place we currently use TutorialMenu, we can do this rather than "tunneling". Otherwise, we should apply this to all TutorialMenu links
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TutorialMenu_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // PreviewMouseDown tunnels before MouseDown bubbles to the title bar, so marking a
            // double click handled keeps it from toggling the window.
            if (e.ClickCount == 2)
            {
                e.Handled = true;
            }
        }

        #region HyperlinkRequestNavigate Event

        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            // UseShellExecute lets the shell open the URI with its default handler instead of
            // treating it as an executable.
            Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri) { UseShellExecute = true });
            e.Handled = true;
        }

        #endregion // HyperlinkRequestNavigate Event
    }
}
