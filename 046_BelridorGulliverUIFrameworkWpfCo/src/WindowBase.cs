/*
 * Makes a window maximize to the work area of the monitor it sits on and resize through named edge
 * and corner elements. Once the native handle exists, it hooks the window procedure. On
 * WM_GETMINMAXINFO it rewrites the maximized position, size and track limits from that monitor's
 * work area, then trims two pixels on the taskbar edge when the taskbar on that monitor
 * auto-hides. ResizeMouseDown starts the system sizing loop for the pressed edge and sets a flag,
 * so the next min/max query uses the combined width of all screens.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Shapes;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Forms = System.Windows.Forms;

namespace Belridor.Gulliver.UIFramework.WpfCore
{
    /// <summary>
    /// This class is a wrapper for the Window class, this allows us to support both the sizing of the windows
    /// the way it should be by adjusting for screens with varying resolutions, also supporting taskbar auto-hide.
    /// API is managed based on the sample project mentioned here:
    /// http://blogs.msdn.com/b/llobo/archive/2006/08/01/maximizing-window-_2800_with-windowstyle_003d_22_0027_27_002200_2f00__0027_2-_0029__002c00__0022__0027_gt-_002800_considering_002d00_multiple_002d00_monitors_002800-and_002900_taskbar_0027_s-auto_00_2d00_hide_behavior_0029_.aspx
    /// </summary>
    public class WindowBase : Window
    {
        //For detecting MONITOR_DEFAULTTONEAREST, the monitor that is nearest to the passed value.
        private const int MONITOR_DEFAULTTONEAREST = 2;
        //For detecting WM_GETMINMAXINFO, the minimum or maximum traxk size of a window is about to be set.
        private const int WM_GETMINMAXINFO = 0x0024;    /* 36 */
        //For detecting WM_MOVE, the window has been moved.
        private const int WM_MOVE = 0x0003;    /* 3 */
        //For detecting WM_WINDOWPOSCHANGING, please refer to the following link:
        //https://learn.microsoft.com/en-us/windows/win32/winmsg/wm-windowposchanging.
        private const int WM_WINDOWPOSCHANGING = 0x0046; /* 70 */
        /// <summary>
        /// WM_SYSCOMMAND with SC_SIZE starts the system sizing loop; ResizeMouseDown adds a WMSZ
        /// edge code from 1 to 8 to SC_SIZE.
        /// </summary>
        private const int WM_SYSCOMMAND = 0x0112;
        private const int WM_LBUTTONUP = 0x0202;
        private const int SC_SIZE = 0xF000;

        /// <summary>
        /// Set when a resize drag starts and cleared by the next WM_GETMINMAXINFO, so only that one
        /// query uses the all-screens width.
        /// </summary>
        private bool isScreenResized;
        /// <summary>
        /// Assigned in the SourceInitialized handler; ResizeMouseDown sends its sizing messages to
        /// this handle.
        /// </summary>
        private IntPtr applicationHandle;
        private HwndSource applicationHwndSource;

        /// <summary>
        /// Intializes the base wrapper.
        /// </summary>
        protected WindowBase()
        {
            // The native handle does not exist until SourceInitialized, so the hook is attached
            // from that handler rather than here.
            this.SourceInitialized += new EventHandler(MainWindow_SourceInitialized);
        }

        protected void MainWindow_SourceInitialized(object sender, EventArgs e)
        {
            applicationHandle = new WindowInteropHelper(this).Handle;
            applicationHwndSource = HwndSource.FromHwnd(applicationHandle);
            // Once this hook is added, every message to the window passes through WindowProc
            // before WPF's own handling.
            applicationHwndSource.AddHook(new HwndSourceHook(WindowProc));
        }

        private IntPtr WindowProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            switch (msg)
            {
                case WM_GETMINMAXINFO:
                    WmGetMinMaxInfo(hwnd, lParam);
                    // The structure has already been rewritten in place, so handled stays false
                    // and WPF's processing continues.
                    handled = false;
                    break;
                case WM_WINDOWPOSCHANGING:
                    handled = false;
                    break;
                case WM_MOVE:
                    // WM_MOVE is left unhandled, so later hooks and WPF's own handling of it still
                    // run. Zero is returned for every message.
                    handled = false;
                    break;
                default:
                    break;
            }

            return IntPtr.Zero;
        }

        private void WmGetMinMaxInfo(IntPtr hwnd, IntPtr lParam)
        {
            // lParam points to the MINMAXINFO the system will use. It is copied out here, edited,
            // and copied back at the end.
            MINMAXINFO mmi = (MINMAXINFO)Marshal.PtrToStructure(lParam, typeof(MINMAXINFO));

            // Adjust the maximized size and position to fit the work area of the correct monitor.
            IntPtr monitorContainingWindow = UtilityFunctions.MonitorFromWindow(hwnd, MONITOR_DEFAULTTONEAREST);
            IntPtr monitorContainingApplication = UtilityFunctions.MonitorFromWindow(hwnd, MONITOR_DEFAULTTONEAREST);

            // If no monitor is found, the structure is written back unchanged.
            if (monitorContainingApplication != IntPtr.Zero)
            {
                MONITORINFO monitorInfo = new MONITORINFO();
                UtilityFunctions.GetMonitorInfo(monitorContainingApplication, monitorInfo);
                RECT rcWorkArea = monitorInfo.rcWork;
                RECT rcMonitorArea = monitorInfo.rcMonitor;
                int uEdge = -1;
                bool isAutoHide = IsAutoHide(monitorContainingWindow, out uEdge);
                int primaryScreenWidth = 0;
                // Example: after a drag across two screens that are 1920 and 1280 pixels wide,
                // this gives 3200. Without a drag it stays 0 and the work-area width below is used
                // instead.
                if (isScreenResized)  //calculate width when dragging has occurred.
                {
                    foreach (Forms.Screen s in Forms.Screen.AllScreens)
                    {
                        System.Drawing.Rectangle bounds = s.Bounds;
                        primaryScreenWidth = primaryScreenWidth + bounds.Width; //get the entire width of all the screen combined.
                    }
                }

                if (primaryScreenWidth == 0)
                {
                    // Example: a work area from left 0 to right 1920 gives 1920.
                    primaryScreenWidth = Math.Abs(rcWorkArea.right - rcWorkArea.left); //get primary screen width.
                }

                isScreenResized = false;

                // Example: on a 1920x1080 monitor with a 40-pixel bottom taskbar, the work area is
                // 1040 high, so the limits are rewritten. The result is position (0,0), maximum
                // size 1920x1040, the same track maximum, and a track minimum from MinWidth and
                // MinHeight. A work area that fills the whole monitor, with no auto-hide taskbar
                // and no combined width, leaves the structure untouched.
                if (rcWorkArea.Height != rcMonitorArea.Height ||
                    rcWorkArea.Width != primaryScreenWidth || isAutoHide)
                {
                    mmi.ptMaxPosition.x = Math.Abs(rcWorkArea.left - rcMonitorArea.left);
                    mmi.ptMaxPosition.y = Math.Abs(rcWorkArea.top - rcMonitorArea.top);
                    mmi.ptMaxSize.x = primaryScreenWidth; // Set window width to primary screen only.
                    mmi.ptMaxSize.y = Math.Abs(rcWorkArea.bottom - rcWorkArea.top);
                    mmi.ptMinTrackSize.x = (int)MinWidth;
                    mmi.ptMinTrackSize.y = (int)MinHeight;
                    mmi.ptMaxTrackSize.x = mmi.ptMaxSize.x;
                    mmi.ptMaxTrackSize.y = mmi.ptMaxSize.y;
                    mmi = AdjustWorkingAreaForAutoHide(monitorContainingApplication, mmi);
                }
            }

            // Writes the possibly modified structure back over the old contents so the system
            // reads the new limits.
            Marshal.StructureToPtr(mmi, lParam, true);
        }

        #region [Dependency Properties]

        /// <summary>
        /// Defaults to true. When false, ResizeMouseDown ignores presses on the sizing elements.
        /// </summary>
        public static readonly DependencyProperty ResizeableProperty =
            DependencyProperty.Register(nameof(Resizeable), typeof(bool), typeof(WindowBase), new UIPropertyMetadata(true));
        public bool Resizeable
        {
            get { return (bool)GetValue(ResizeableProperty); }
            set { SetValue(ResizeableProperty, value); }
        }
        #endregion Dependency Properties]

        protected void ResizeMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (!Resizeable)
            {
                return;
            }

            int wParam = 0;
            // Only Rectangle and Line senders are mapped, by element name. Corners map to WMSZ
            // codes 4, 5, 7 and 8, and edges to 3, 6, 1 and 2. An unknown sender or name leaves
            // wParam at 0, so plain SC_SIZE is sent.
            if (sender.GetType() == typeof(Rectangle))
            {
                switch (((Rectangle)sender).Name)
                {
                    case "rectSizeNorthWest":
                        wParam = 4;
                        break;
                    case "rectSizeNorthEast":
                        wParam = 5;
                        break;
                    case "rectSizeSouthWest":
                        wParam = 7;
                        break;
                    case "rectSizeSouthEast":
                        wParam = 8;
                        break;
                }
            }
            else if (sender.GetType() == typeof(Line))
            {
                switch (((Line)sender).Name)
                {
                    case "lnSizeNorth":
                        wParam = 3;
                        break;
                    case "lnSizeSouth":
                        wParam = 6;
                        break;
                    case "lnSizeWest":
                        wParam = 1;
                        break;
                    case "lnSizeEast":
                        wParam = 2;
                        break;
                }
            }

            if (e.LeftButton == MouseButtonState.Pressed)
            {
                // The flag is set before the sizing loop starts, so the first WM_GETMINMAXINFO
                // raised for this drag sees it.
                this.isScreenResized = true;
                // SendMessage does not return until the sizing loop ends, so the left-button-up
                // message is sent only after the drag has finished.
                UtilityFunctions.SendMessage(this.applicationHandle, WM_SYSCOMMAND, SC_SIZE + wParam, IntPtr.Zero);
                UtilityFunctions.SendMessage(this.applicationHandle, WM_LBUTTONUP, IntPtr.Zero, IntPtr.Zero);
            }
        }

        private static bool IsAutoHide(IntPtr monitorContainingApplication, out int uEdge)
        {
            // uEdge stays -1 whenever the taskbar is on a different monitor.
            uEdge = -1;

            // First, see if the AutoHide option is enabled.
            // NOTE: The "Shell_TrayWnd" string is a Windows class name, that represents the Taskbar container window.
            // To find this name, I started Spy++ and followed the steps in this MSDN walkthrough:
            // <http://msdn.microsoft.com/library/aa284241.aspx>
            IntPtr trayWnd = UtilityFunctions.FindWindow("Shell_TrayWnd", null);
            IntPtr monitorContainingTaskbar = UtilityFunctions.MonitorFromWindow(trayWnd, MONITOR_DEFAULTTONEAREST);
            // Compares the taskbar window's nearest monitor with the given one; on a different
            // monitor, auto-hide is reported as false.
            if (!monitorContainingApplication.Equals(monitorContainingTaskbar))
            {
                return false;
            }

            // If the taskbar is on the same monitor as the app, check to see if the taskbar is set to “Auto Hide”.
            APPBARDATA appBarData = new APPBARDATA();
            appBarData.cbSize = Marshal.SizeOf(appBarData);
            appBarData.hWnd = trayWnd;
            UtilityFunctions.SHAppBarMessage((int)ABMsg.ABM_GETTASKBARPOS, ref appBarData);
            // GetTaskBarPosition fills appBarData.rc with the taskbar rectangle, which GetEdge
            // turns into an edge value once it is made relative to its monitor's origin.
            MONITORINFO taskbarMonitorInfo = new MONITORINFO();
            UtilityFunctions.GetMonitorInfo(monitorContainingTaskbar, taskbarMonitorInfo);
            RECT rcTaskbar = appBarData.rc;
            rcTaskbar.left -= taskbarMonitorInfo.rcMonitor.left;
            rcTaskbar.right -= taskbarMonitorInfo.rcMonitor.left;
            rcTaskbar.top -= taskbarMonitorInfo.rcMonitor.top;
            rcTaskbar.bottom -= taskbarMonitorInfo.rcMonitor.top;
            uEdge = GetEdge(rcTaskbar);

            // Lookup TaskBar Appbar data.If return true then set window as pop-up to prevent maximize 
            // window over the TaskBar.
            int state = UtilityFunctions.SHAppBarMessage((int)ABMsg.ABM_GETSTATE, ref appBarData);
            bool result = false;

            // Check OS version; not suppose to find for winXP.
            if (Environment.OSVersion.Version.Major == 5 && Environment.OSVersion.Version.Minor == 1)
            {
                // On version 5.1, only a positive state other than AlwaysOnTop counts. On every
                // other version, any nonzero state counts as auto-hide.
                if (state > 0 && state != (int)AppBarStates.AlwaysOnTop)
                {
                    result = true;
                }
            }
            else
            {
                result = Convert.ToBoolean(state);
            }

            return result;
        }

        private static MINMAXINFO AdjustWorkingAreaForAutoHide(IntPtr monitorContainingApplication, MINMAXINFO mmi)
        {
            // IsAutoHide is asked again here, so the edge comes from a fresh taskbar query.
            int uEdge = 0;
            if (!IsAutoHide(monitorContainingApplication, out uEdge))
            {
                return mmi;
            }

            // Shrinks the maximized window by 2 pixels on the taskbar's edge, leaving that strip
            // uncovered. Example: with a bottom taskbar, a 1080-high maximum becomes 1078; with a
            // left taskbar, x moves from 0 to 2 and the width drops from 1920 to 1918. An unknown
            // edge leaves the structure unchanged.
            switch (uEdge)
            {
                case (int)ABEdge.ABE_LEFT:
                    mmi.ptMaxPosition.x += 2;
                    mmi.ptMaxTrackSize.x -= 2;
                    mmi.ptMaxSize.x -= 2;
                    break;
                case (int)ABEdge.ABE_RIGHT:
                    mmi.ptMaxSize.x -= 2;
                    mmi.ptMaxTrackSize.x -= 2;
                    break;
                case (int)ABEdge.ABE_TOP:
                    mmi.ptMaxPosition.y += 2;
                    mmi.ptMaxTrackSize.y -= 2;
                    mmi.ptMaxSize.y -= 2;
                    break;
                case (int)ABEdge.ABE_BOTTOM:
                    mmi.ptMaxSize.y -= 2;
                    mmi.ptMaxTrackSize.y -= 2;
                    break;
                default:
                    return mmi;
            }

            return mmi;
        }

        private static int GetEdge(RECT rc)
        {
            int uEdge = -1;
            // Classifies the edge from coordinates only. For example, (left 0, top 0, right 62,
            // bottom 1080) is Left and (0, 0, 1920, 40) is Top. (0, 1040, 1920, 1080) is Bottom
            // because top exceeds left, and (1858, 0, 1920, 1080) falls through to Right.
            if (rc.top == rc.left && rc.bottom > rc.right)
            {
                uEdge = (int)ABEdge.ABE_LEFT;
            }
            else if (rc.top == rc.left && rc.bottom < rc.right)
            {
                uEdge = (int)ABEdge.ABE_TOP;
            }
            else if (rc.top > rc.left)
            {
                uEdge = (int)ABEdge.ABE_BOTTOM;
            }
            else
            {
                uEdge = (int)ABEdge.ABE_RIGHT;
            }

            return uEdge;
        }

        #region [Automation Peer]
        /// <summary>
        /// This Method is used for creating Automation Peer Class for this WindowBase Class.
        /// </summary>
        /// <returns>Automation Peer Class for this WindowBase Class.</returns>
        protected override AutomationPeer OnCreateAutomationPeer()
        {
            // If the Automation frame work is not registering the automation objects so we can 
            // decide to return a Mock API Class.
            if (!GulliverConfiguration.Instance.IsAutomationRequired)
            {
                return new MockAutomationPeer(this);
            }

            return base.OnCreateAutomationPeer();
        }

        #endregion
    }
}
