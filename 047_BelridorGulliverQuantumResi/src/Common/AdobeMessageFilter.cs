/*
 * Watches Windows Forms messages sent to one window handle, the embedded PDF viewer, so keyboard
 * focus keeps moving through the WPF window that hosts it. One watched message is swallowed and
 * turned into a move to the next element after the hosting WindowsFormsHost. The other is passed
 * on and starts a 50 ms timer whose tick refocuses the element recorded in the host's focus scope
 * or an enclosing one. The host is found through the internal adapter control by reflection. The
 * filter acts only once it is registered as an application message filter.
 */
using Timer = System.Windows.Forms.Timer;
using System;
using System.Linq;
using System.Windows.Forms;
using System.Windows;
using System.Windows.Input;
using WI = System.Windows.Interop;
using WFI = System.Windows.Forms.Integration;
using WindowsEx = System.Windows.Forms;
using WFIntegration = System.Windows.Forms.Integration;
using System.Reflection;

namespace Belridor.Gulliver.QuantumResi.Common
{
    /// <summary>
    /// Class used to add an IMessageFilter to intercept events from an Acrobat AcroPDF.dll control.
    /// </summary>
    public class AdobeMessageFilter : IMessageFilter, IDisposable
    {
        #region Private data Members

        /// <summary>
        /// Message posted by the AcroPDF window that moves the focus to the next element.
        /// </summary>
        private const int AcroPdfKeyDownMessage = 5200;

        /// <summary>
        /// Message posted by the AcroPDF window after which the focus is restored.
        /// </summary>
        private const int AcroPdfKeyUpMessage = 5184;

        /// <summary>
        /// Whether or not this object has been Disposed
        /// </summary>
        private bool isDisposed;

        /// <summary>
        /// Holds the window handle for the AcroPDF Window
        /// </summary>
        private IntPtr m_Hwnd;

        /// <summary>
        /// The timer to update the focus.
        /// </summary>
        private Timer setFocusTimer;

        #endregion

        /// <summary>
        /// Only messages addressed to exactly this handle are examined; messages for its child or
        /// parent windows are ignored.
        /// </summary>
        public AdobeMessageFilter(IntPtr handle)
        {
            m_Hwnd = handle;
        }

        /// <summary>
        /// Method to intercept messages from the AcroPDF.dll
        /// </summary>
        /// <param name="m">Message called back from the ActiveX control</param>
        /// <returns>True if the message is handled, false otherwise.</returns>
        public bool PreFilterMessage(ref Message m)
        {
            // Messages for any other window are never handled here and always return false.
            if ((m.HWnd) == m_Hwnd)
            {
                if (m.Msg == AcroPdfKeyDownMessage)
                {
                    WFIntegration::WindowsFormsHost host = this.GetHost();
                    if (host != null)
                    {
                        host.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                    }
                    // Returning true stops the message from being dispatched further, even when no
                    // host was found.
                    return true;
                }

                if (m.Msg == AcroPdfKeyUpMessage)
                {
                    // The restore is deferred to a timer tick on the UI thread instead of running
                    // inside the filter, and this message is still passed on.
                    if (setFocusTimer == null)
                    {
                        setFocusTimer = new Timer();
                        setFocusTimer.Interval = 50;
                        setFocusTimer.Tick += new EventHandler(setFocusTimer_Tick);
                    }
                    setFocusTimer.Stop();
                    setFocusTimer.Start();
                }
            }

            return false;
        }

        /// <summary>
        /// Sets the focus to the WindowsFormsHost (esentially is a WPF control).
        /// </summary>
        /// <param name="sender">The sender of the timer event.</param>
        /// <param name="e">The event arguments associated with the event.</param>
        void setFocusTimer_Tick(object sender, EventArgs e)
        {
            WFIntegration::WindowsFormsHost host = this.GetHost();
            if (host != null)
            {
                // The search starts from the focus scope of the host's parent. While a scope has
                // no focused element, the scope of its logical parent is tried next. The loop ends
                // after focusing the first element found, or at a scope with no FrameworkElement
                // parent.
                DependencyObject scope = FocusManager.GetFocusScope(host.Parent);
                bool focusSet = true;

                do
                {
                    IInputElement focusedElement = FocusManager.GetFocusedElement(scope);

                    if (focusedElement == null)
                    {
                        FrameworkElement scopeAsFrameworkElement = scope as FrameworkElement;
                        if (scopeAsFrameworkElement != null && scopeAsFrameworkElement.Parent != null)
                        {
                            scope = FocusManager.GetFocusScope(scopeAsFrameworkElement.Parent);
                        }
                        else
                        {
                            focusSet = false;
                        }
                    }
                    else
                    {
                        focusSet = false;
                        focusedElement.Focus();
                    }
                }
                while (focusSet);
            }

            // The timer is stopped after a single tick, so each such message restores focus once.
            setFocusTimer.Stop();
        }

        /// <summary>
        /// Fetches the hosting WindowsFormsHost for the control.
        /// </summary>
        /// <returns>The hosting WindowsForms host.</returns>
        private WFI.WindowsFormsHost GetHost()
        {
            // Control.FromHandle returns null for a handle no Windows Forms control owns, and then
            // no host is returned.
            WindowsEx::Control c = Control.FromHandle(m_Hwnd);
            WFI.WindowsFormsHost host = null;

            if (c != null)
            {
                // WinFormsAdapter is an internal type, so we can't resolve it using "GetType".  
                // Since we really need it, we have to work around its scope.
                Type adapterType = typeof(WFI.WindowsFormsHost).Assembly.GetType("System.Windows.Forms.Integration.WinFormsAdapter");

                // Walk up the parent chain until we find a WinFormsAdapter.
                while (c != null && c.GetType() != adapterType)
                {
                    c = c.Parent;
                }

                // If the adapter type cannot be found, adapterType is null, no control matches,
                // and the walk ends at null, so no reflection call is made.
                if (c != null)
                {
                    // Use reflection to get the field value.
                    host = adapterType.InvokeMember("_host", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.GetField,
                        null, c, new object[] { }) as WindowsEx::Integration.WindowsFormsHost;
                }
            }

            return host;
        }

        #region IDisposable Members

        /// <summary>
        /// Disposes the object if it hasn't already been disposed.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Disposes this object.
        /// </summary>
        /// <param name="disposing">Whether or not this method is called as part of disposing</param>
        protected virtual void Dispose(bool disposing)
        {
            // Stops the timer, detaches the tick handler and disposes it, so no tick runs after
            // disposal.
            if (!this.isDisposed && disposing)
            {
                if (this.setFocusTimer != null)
                {
                    this.setFocusTimer.Stop();
                    this.setFocusTimer.Tick -= new EventHandler(setFocusTimer_Tick);
                    this.setFocusTimer.Dispose();
                    this.setFocusTimer = null;

                    this.isDisposed = true;
                }
            }
        }

        #endregion
    }
}
