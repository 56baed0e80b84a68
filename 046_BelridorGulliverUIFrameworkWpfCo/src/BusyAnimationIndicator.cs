/*
 * Keeps one app-wide busy overlay open while any caller holds it. The overlay runs on its own STA
 * thread with its own dispatcher, so it keeps animating while the main UI thread is blocked. The
 * first read of Instance creates the overlay and waits until it is shown; each later read raises a
 * count, and each Dispose lowers it or, at zero, closes the window and clears the singleton.
 * Offset and popup sizing are passed in through static fields that only the creating read uses,
 * and closing resets them.
 */
using System;
using System.Windows;
using System.Threading;
using System.Windows.Threading;
using System.Windows.Media;
using Microsoft.Extensions.Logging;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Belridor.Gulliver.CoreInfrastructure.Logging;

namespace Belridor.Gulliver.UIFramework.WpfCore
{
	[BelridorLoggingAttribute]
	public sealed class BusyAnimationIndicator : IDisposable
	{
		private static BusyAnimationIndicator instance;
		private int callCount;
		private BusyAnimationWindow busyAnimationWindow;
		/// <summary>
		/// Set by the overlay thread after Show, so the creating caller does not return before
		/// busyAnimationWindow is assigned.
		/// </summary>
		private AutoResetEvent syncState = new AutoResetEvent(false);
		private static string busyText = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.CommonWindowBusyMessage, I18NManager.CurrentCulture);
		static bool setShowForPopup;
		static Thickness offsetPassedToGetInstance;

		public Thickness Offset { get; private set; }

		public bool ShowForPopup { get; private set; }

		private BusyAnimationIndicator()
		{
			this.Offset = new Thickness();
		}

		public static BusyAnimationIndicator Instance
		{
			get
			{
				// In test mode nothing is created or counted, and the current instance is returned
				// as it is, possibly null.
				if (UtilityFunctions.IsInTestMode)
				{
					return instance;
				}

				if (instance != null)
				{
					// Two reads need two Disposes: the first read leaves callCount at 0 and the
					// second raises it to 1. The first Dispose brings it back to 0, and the second
					// closes the window.
					instance.callCount++;
					return instance;
				}
				else
				{
					instance = new BusyAnimationIndicator();
					instance.Offset = offsetPassedToGetInstance;
					instance.ShowForPopup = setShowForPopup;
					instance.ShowBusyAnimationWindow();
					instance.syncState.WaitOne();
					
					return instance;
				}
			}
		}
		/// <summary>
		/// Changing busy indicator text when application is busy.
		/// </summary>
		public static string BusyText
		{
			get
			{
				return busyText;
			}
			set
			{
				busyText = value;
				UpdateBusyAnimationWindow();
			}
		}
		/// <summary>
		/// Updates window busy text. 
		/// </summary>
		static void UpdateBusyAnimationWindow()
		{
			if(instance != null && instance.busyAnimationWindow != null)
			{
				instance.busyAnimationWindow.BusyText = busyText;
			}
		}
		public static BusyAnimationIndicator GetCurrentInstance()
		{
			return instance;
		}

		public static BusyAnimationIndicator GetInstanceWithOffset(Thickness offset)
		{
			// The offset applies only if this read creates the overlay; an overlay that is already
			// shown keeps its margin.
			offsetPassedToGetInstance = offset;
			return Instance;
		}

		public static BusyAnimationIndicator GetInstanceForPopUpWindow()
		{
			setShowForPopup = true;
			return Instance;
		}

		public void Dispose()
		{
			if (instance != null)
			{
				if (instance.callCount == 0)
				{
					instance.CloseBusyAnimationWindow();
					instance.syncState.Dispose();
					instance = null;
				}
				else
				{
					instance.callCount--;
				}

				// Every Dispose, including one that only lowers the count, restores the default
				// localized message and pushes it to any open window.
				BusyText = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.CommonWindowBusyMessage, I18NManager.CurrentCulture);
			}
		}

		private void ShowBusyAnimationWindow()
		{
			try
			{
				//Using ScreenBounds to fetch BusyAnimationWindow Dimension/Location
				Rect boundary = UtilityFunctions.GetApplicationBounds();

				//If main window state is Maximized then it contains the three monitor Width and height.But by any chance if we need to set to each screen
				// than we need to use ScreenBounds function.
				if (Application.Current.MainWindow.WindowState == WindowState.Maximized)
				{
					// For the main window, position comes from the screen holding it and size from
					// the main window itself; for a popup, the restore bounds of the last window
					// in Application.Current.Windows are used.
					if (!ShowForPopup)
					{
						System.Drawing.Rectangle screenBoundary = WindowExtensionMethods.GetScreenBounds(Application.Current.MainWindow);
						boundary = new Rect(screenBoundary.Left, screenBoundary.Top, Application.Current.MainWindow.ActualWidth, Application.Current.MainWindow.ActualHeight);
					}
					else
					{
						Window window = Application.Current.Windows[Application.Current.Windows.Count - 1];
						boundary = new Rect(window.RestoreBounds.Left, window.RestoreBounds.Top, window.RestoreBounds.Width, window.RestoreBounds.Height);
					}
				}
				// Starting the BusyAnimationWindow instance in a different thread
				// This would help to gain the reactivity of the main thread while showing busy indicator
				Thread busyAnimationIndicatoWindowThread = new Thread(() =>
				{
					SynchronizationContext.SetSynchronizationContext(new DispatcherSynchronizationContext(Dispatcher.CurrentDispatcher));
					instance.busyAnimationWindow = new BusyAnimationWindow(BusyText);
					// Closing the window shuts down this thread's dispatcher, so Dispatcher.Run
					// returns and the thread ends.
					instance.busyAnimationWindow.Closed += (s, e) => Dispatcher.CurrentDispatcher.BeginInvokeShutdown(DispatcherPriority.Background);
					instance.busyAnimationWindow.Top = boundary.Top;
					instance.busyAnimationWindow.Left = boundary.Left;
					instance.busyAnimationWindow.Width = boundary.Width;
					instance.busyAnimationWindow.Height = boundary.Height;
					instance.busyAnimationWindow.Margin = instance.Offset;
					instance.busyAnimationWindow.Show();
					instance.syncState.Set();
					Dispatcher.Run();
				});

				busyAnimationIndicatoWindowThread.SetApartmentState(ApartmentState.STA);
				// As a background thread, it does not keep the process alive at exit.
				busyAnimationIndicatoWindowThread.IsBackground = true;
				busyAnimationIndicatoWindowThread.Start();
			}
			catch (Exception e)
			{
				Log.LogError(e);
				syncState.Set();
			}
		}
		/// <summary>
		/// Closing busy indicator
		/// </summary>
		void CloseBusyAnimationWindow()
		{
			offsetPassedToGetInstance = new Thickness();
			setShowForPopup = false;
			// Close is run on the overlay's own thread through its dispatcher, since a WPF window
			// can only be used from the thread that created it.
			busyAnimationWindow?.Dispatcher.Invoke(new Action(() => busyAnimationWindow.Close()));
		}
		/// <summary>
		/// Logger Name.
		/// </summary>
		private static ILogger<BusyAnimationIndicator> Log => BelridorLogging<BusyAnimationIndicator>.Log;
	}
}
