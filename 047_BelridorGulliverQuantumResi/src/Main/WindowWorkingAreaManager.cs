/*
 * Hooks a WPF window's message loop so that when Windows asks for its size limits, a maximized
 * window fills exactly the work area of its monitor and never shrinks below a configured minimum.
 * ManageWindowWorkingArea wraps the window's native handle in an HwndSource and adds WindowProc as
 * a hook. The minimum size lives in static fields shared by every hooked window, so the last call
 * sets the limits for all of them. When the taskbar on the same monitor auto-hides, the maximized
 * bounds are pulled in by two pixels on the taskbar's edge so the pointer can still reach it.
 */
using System.Runtime.InteropServices;
using System.Windows.Interop;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;

namespace Belridor.Gulliver.QuantumResi.Main
{
	public static class WindowWorkingAreaManager
	{
		private const int MONITOR_DEFAULTTONEAREST = 0x00000002;
		private const int WM_GETMINMAXINFO = 0x0024;

		/// <summary>
		/// These defaults apply until ManageWindowWorkingArea overwrites them, and they are shared
		/// across all hooked windows.
		/// </summary>
		private static int minWidth = 1024;
		private static int minHeight = 600;

		#region Public Interface

		/// <summary>
		/// The window's handle must already exist, for example after SourceInitialized. Before
		/// that, FromHwnd has no source to hook.
		/// </summary>
		public static void ManageWindowWorkingArea(System.Windows.Window window, int minWidth, int minHeight)
		{
			var winInteropHelper = new WindowInteropHelper(window);
			var windowForWindowMinimizing = HwndSource.FromHwnd(winInteropHelper.Handle);
			windowForWindowMinimizing.AddHook(WindowProc);

			WindowWorkingAreaManager.minWidth = minWidth;
			WindowWorkingAreaManager.minHeight = minHeight;
		}

		#endregion


		#region Private Interface

		/// <summary>
		/// Returns mmi unchanged unless the taskbar is on the same monitor as the window and is set
		/// to auto-hide.
		/// </summary>
		private static MINMAXINFO AdjustWorkingAreaForAutoHide(IntPtr monitorContainingApplication, MINMAXINFO mmi)
		{
			// Find taskbar window
			IntPtr taskbarWindow = UtilityFunctions.FindWindow("Shell_TrayWnd", null);

			// Find monitor that contains taskbar window
			IntPtr monitorContainingTaskbar = UtilityFunctions.MonitorFromWindow(taskbarWindow, MONITOR_DEFAULTTONEAREST);

			if (monitorContainingApplication.Equals(monitorContainingTaskbar) == false)
			{
				return mmi;
			}

			// Set up structure
			var taskbarData = new APPBARDATA();

			// Initialize structure size
			taskbarData.cbSize = Marshal.SizeOf(taskbarData);

			// Set window handle
			taskbarData.hWnd = taskbarWindow;

			// Populate the structure using the Shell API
			UtilityFunctions.SHAppBarMessage((int)ABMsg.ABM_GETTASKBARPOS, ref taskbarData);

			// Get screen edge the taskbar is docked on, using the rectangle relative to its monitor's origin
			var taskbarMonitorData = new MONITORINFO();
			UtilityFunctions.GetMonitorInfo(monitorContainingTaskbar, taskbarMonitorData);
			RECT rcTaskbar = taskbarData.rc;
			rcTaskbar.left -= taskbarMonitorData.rcMonitor.left;
			rcTaskbar.right -= taskbarMonitorData.rcMonitor.left;
			rcTaskbar.top -= taskbarMonitorData.rcMonitor.top;
			rcTaskbar.bottom -= taskbarMonitorData.rcMonitor.top;
			int edge = GetEdge(rcTaskbar);

			// Get state of auto-hide for this taskbar
			bool autoHide = Convert.ToBoolean(UtilityFunctions.SHAppBarMessage((int)ABMsg.ABM_GETSTATE, ref taskbarData));

			if (autoHide == false)
			{
				return mmi;
			}

			// Each case trims two pixels from the taskbar's side. For left and top, the origin
			// also moves in by two so the far edge stays put; for right and bottom, only the size
			// shrinks. Example: a 1920-wide work area with a left taskbar maximizes at x = 2 with
			// width 1918.
			switch (edge)
			{
				// Left
				case (int)ABEdge.ABE_LEFT:
					mmi.ptMaxPosition.x += 2;
					mmi.ptMaxTrackSize.x -= 2;
					mmi.ptMaxSize.x -= 2;
					break;
				
				// Right
				case (int)ABEdge.ABE_RIGHT:
					mmi.ptMaxSize.x -= 2;
					mmi.ptMaxTrackSize.x -= 2;
					break;
				
				// Top
				case (int)ABEdge.ABE_TOP:
					mmi.ptMaxPosition.y += 2;
					mmi.ptMaxTrackSize.y -= 2;
					mmi.ptMaxSize.y -= 2;
					break;

				// Bottom
				case (int)ABEdge.ABE_BOTTOM:
					mmi.ptMaxSize.y -= 2;
					mmi.ptMaxTrackSize.y -= 2;
					break;

				// Default monitor doesn't have taskbar
				default:
					return mmi;
			}

			return mmi;
		}

		/// <summary>
		/// Infers the docked edge from the taskbar rectangle alone, on a 1920x1080 monitor. Bottom
		/// bar (0,1040)-(1920,1080): top 1040 &gt; left 0, so bottom. Left bar (0,0)-(48,1080): top
		/// equals left and bottom &gt; right, so left. Top bar (0,0)-(1920,40): bottom &lt; right,
		/// so top. Right bar (1872,0)-(1920,1080) falls through to right.
		/// </summary>
		private static int GetEdge(RECT rc)
		{
			int uEdge = -1;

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

		/// <summary>
		/// Acts only on WM_GETMINMAXINFO. The structure is rewritten in place, and handled stays
		/// false so WPF and default processing still see the message.
		/// </summary>
		private static IntPtr WindowProc(
			  IntPtr hwnd,
			  int msg,
			  IntPtr wParam,
			  IntPtr lParam,
			  ref bool handled)
		{
			switch (msg)
			{
				case WM_GETMINMAXINFO:
					{
						WmGetMinMaxInfo(hwnd, lParam);
						handled = false;
						break;
					}
			}

			return (IntPtr)0;
		}

		/// <summary>
		/// Reads the MINMAXINFO that lParam points to, replaces the maximize position and size with
		/// the work area, sets the minimum tracking size, then writes the structure back. If no
		/// monitor is found, it is written back unchanged.
		/// </summary>
		private static void WmGetMinMaxInfo(IntPtr hwnd, IntPtr lParam)
		{
			var mmi = (MINMAXINFO)Marshal.PtrToStructure(lParam, typeof(MINMAXINFO));

			// Adjust the maximized size and position to fit the work area of the correct monitor
			
			IntPtr monitor = UtilityFunctions.MonitorFromWindow(hwnd, MONITOR_DEFAULTTONEAREST);

			if (monitor != IntPtr.Zero)
			{
				var monitorData = new MONITORINFO();
				UtilityFunctions.GetMonitorInfo(monitor, monitorData);
				RECT rcWorkArea = monitorData.rcWork;
				RECT rcMonitorArea = monitorData.rcMonitor;

				// The position is relative to the monitor's origin. Example: a 40-pixel left
				// taskbar on a monitor starting at x = 1920 gives work-area left 1960 and
				// ptMaxPosition.x 40.
				mmi.ptMaxPosition.x = Math.Abs(rcWorkArea.left - rcMonitorArea.left);
				mmi.ptMaxPosition.y = Math.Abs(rcWorkArea.top - rcMonitorArea.top);
				mmi.ptMaxSize.x = Math.Abs(rcWorkArea.right - rcWorkArea.left);
				mmi.ptMaxSize.y = Math.Abs(rcWorkArea.bottom - rcWorkArea.top);

				// Setting the maximum tracking size equal to the maximized size stops the window
				// being dragged larger than the work area.
				mmi.ptMaxTrackSize.x = mmi.ptMaxSize.x;
				mmi.ptMaxTrackSize.y = mmi.ptMaxSize.y;

				mmi.ptMinTrackSize.x = minWidth;
				mmi.ptMinTrackSize.y = minHeight;

				// Keep an auto-hidden taskbar reachable when maximized
				mmi = AdjustWorkingAreaForAutoHide(monitor, mmi);
			}

			Marshal.StructureToPtr(mmi, lParam, true);
		}
		#endregion
	}
}
