/*
 * Static helpers that the WPF screens call directly: they start threads and dispatcher work,
 * search visual and logical trees, handle focus, cursors and adorners, compare values for sorting,
 * check files and folders, and export to XPS or PDF. The shared IsInTestMode flag changes most
 * threading helpers so the work runs synchronously on the calling thread, with no new thread and
 * no posting to a dispatcher. The last save folder for each product version is kept in an XML
 * file. GetLastSavedLocation reads it through ReadPath and falls back on DoesUserHavePathAccess,
 * while UpdateOrSaveLastLocation writes it through AppendNode. Device hardware revisions come from
 * a firmware header XML that GetDeviceFromXML queries.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.UIFramework.WpfCore.DragDropFramework;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Microsoft.Extensions.Logging;
using Microsoft.Xaml.Behaviors;
using System;
using System.ComponentModel;
using System.Windows.Media;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.IO.Packaging;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Printing;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Forms;
using System.Windows.Input;
using System.Windows.Media.Media3D;
using System.Windows.Threading;
using System.Windows.Xps;
using System.Windows.Xps.Packaging;
using System.Xml;
using System.Xml.XPath;
using WebSupergoo.ABCpdf13;
using WebSupergoo.ABCpdf13.Objects;
using static Belridor.Gulliver.Infrastructure.I18N.BelridorI18NReader;
using static Belridor.Gulliver.Infrastructure.I18N.VisualIdManager;
using Application = System.Windows.Application;
using Binding = System.Windows.Data.Binding;
using Button = System.Windows.Controls.Button;
using CheckBox = System.Windows.Controls.CheckBox;
using Clipboard = System.Windows.Clipboard;
using ComboBox = System.Windows.Controls.ComboBox;
using ContextMenu = System.Windows.Controls.ContextMenu;
using Control = System.Windows.Controls.Control;
using Cursors = System.Windows.Input.Cursors;
using DataFormats = System.Windows.DataFormats;
using DataObject = System.Windows.DataObject;
using DependencyObject = System.Windows.DependencyObject;
using DragEventArgs = System.Windows.DragEventArgs;
using ListBox = System.Windows.Controls.ListBox;
using MenuItem = System.Windows.Controls.MenuItem;
using MessageBox = System.Windows.MessageBox;
using MessageBoxButton = System.Windows.MessageBoxButton;
using MessageBoxImage = System.Windows.MessageBoxImage;
using MessageBoxResult = System.Windows.MessageBoxResult;
using MouseButtonEventArgs = System.Windows.Input.MouseButtonEventArgs;
using ProgressBar = System.Windows.Controls.ProgressBar;
using RadioButton = System.Windows.Controls.RadioButton;
using ScrollBar = System.Windows.Controls.Primitives.ScrollBar;
using Popup = System.Windows.Controls.Primitives.Popup;
using TabControl = System.Windows.Controls.TabControl;
using TextBox = System.Windows.Controls.TextBox;
using TextDataFormat = System.Windows.Forms.TextDataFormat;
using Thread = System.Threading.Thread;
using ThreadStart = System.Threading.ThreadStart;
using TreeNode = System.Windows.Forms.TreeNode;
using TreeView = System.Windows.Controls.TreeView;
using TriggerBase = Microsoft.Xaml.Behaviors.TriggerBase;
using TriggerCollection = Microsoft.Xaml.Behaviors.TriggerCollection;
using Visibility = System.Windows.Visibility;
using Window = System.Windows.Window;

namespace Belridor.Gulliver.UIFramework.WpfCore.Utils
{
    /// <summary>
    /// Holds no instance state. The only shared data are IsInTestMode, the two pause events and two
    /// static readonly fields, which are computed once on first use of the class. Reading the
    /// configuration singleton for lastSavedPath therefore happens at that first use, whichever
    /// method triggers it.
    /// </summary>
    [BelridorLogging]
    public static class UtilityFunctions
    {    
        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
        private class LogT { }
        #region Constant and static variables for GetTempFileName

        /// <summary>
        /// Public limit on a full path. MaxPathLength's 248 is this value minus 12 characters
        /// reserved for a file name.
        /// </summary>
        public const int MAX_FILE_PATH_LENGTH = 260;

        #endregion

        #region Constant for file name filter of text file

        /// <summary>
        /// Filter in the Win32 dialog format, with display text and pattern separated by a bar.
        /// SaveTextMessage passes it to SaveMessage so the save dialog offers only .txt files.
        /// </summary>
        public const string textFilefilter = "Text file (*.txt)|*.txt";

        #endregion

        #region Constant for heading Separator

        /// <summary>
        /// Written under the report heading by GenerateRa2ToRa3Report, followed by a blank line.
        /// </summary>
        public const string headingSeparator = "================================================";

        #endregion

        #region Dll Imports

        /// <summary>
        /// Declared public so other classes can send window messages. CharSet.Auto makes the
        /// runtime bind the Unicode entry point on current Windows.
        /// </summary>
        [DllImport("user32", CharSet = CharSet.Auto)]
        public static extern IntPtr SendMessage(IntPtr hWnd, UInt32 Msg, IntPtr wParam, IntPtr lParam);

        /// <summary>
        /// MonitorFromWindow supplies the monitor handle that GetMonitorInfo expects as its first
        /// argument.
        /// </summary>
        [DllImport("user32")]
        public static extern bool GetMonitorInfo(IntPtr hMonitor, MONITORINFO lpmi);

        [DllImport("User32")]
        public static extern IntPtr MonitorFromWindow(IntPtr handle, int flags);

        /// <summary>
        /// The APPBARDATA structure is passed by ref so the shell can write its results back into
        /// the caller's copy.
        /// </summary>
        [DllImport("shell32", CallingConvention = CallingConvention.StdCall)]
        public static extern int SHAppBarMessage(int dwMessage, ref APPBARDATA pData);

        /// <summary>
        /// SetLastError lets callers read Marshal.GetLastWin32Error when the call returns
        /// IntPtr.Zero because no window matched.
        /// </summary>
        [DllImport("user32", SetLastError = true)]
        public static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        /// <summary>
        /// Takes absolute screen coordinates, not coordinates relative to any WPF element or
        /// window.
        /// </summary>
        [DllImport("User32.dll")]
        public static extern bool SetCursorPos(int X, int Y);

        #endregion

        #region Variables

        /// <summary>
        /// Path of the XML file holding the last save location for each application version.
        /// </summary>
        private static readonly string lastSavedPath = Path.Combine(Gulliver.Infrastructure.Configuration.GulliverConfiguration.Instance.ApplicationVersionIndependentFolderPathWRTMyDocuments, "LastSavedLocations.xml");

        /// <summary>
        /// Pack URI base that resolves resources relative to the entry assembly.
        /// </summary>
        private static readonly Uri entryAssemblyResourceBaseUri = new Uri(PackUriHelper.UriSchemePack + Uri.SchemeDelimiter + "application:,,,/");

        /// <summary>
        /// Static bool property use to identify running tool in test mode. 
        /// </summary>
        public static bool IsInTestMode { get; set; }

        /// <summary>
        /// Property for Double Click detected in test mode. 
        /// </summary>
        /// <param name="e">MouseButtonEventArgs</param>
        /// <returns>IsInTestMode</returns>

        public static bool IsMouseDoubleClickedInTestMode(MouseButtonEventArgs e)
        {
            // Returns false outside test mode whatever the event is. Callers can therefore add it
            // as an extra condition that has no effect in normal runs.
            return IsInTestMode && e.RoutedEvent == Control.MouseDoubleClickEvent;
        }

        /// <summary>
        /// Property to get the max file path length
        /// </summary>        
        public static int MaxPathLength
        {
            // The getter returns a fixed number and does not ask the operating system whether long
            // paths are enabled.
            [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "Proper Argument validation and exception handling is done")]
            get
            {
                // keep file name length 12
                // MAX_FILE_PATH_LENGTH - 12 = 260-12 = 248
                return 248;
            }
        }

        #endregion

        #region Events

        /// <summary>
        /// Event for Report Pause Tick
        /// </summary>
        public static event ReportPauseTickEventHandler ReportPauseTick;

        /// <summary>
        /// Event for Report Pause Complete
        /// </summary>
        public static event ReportPauseCompleteEventHandler ReportPauseComplete;

        #endregion

        #region Methods

        /// <summary>
        /// Gets the token of the given cancellationTokenSource, or CancellationToken.None if there is none or it is already cancelled
        /// </summary>
        /// <param name="cancellationTokenSource">the cancellationTokenSource</param>
        /// <returns>the cancellation token</returns>
        public static CancellationToken GetCancellationToken(this CancellationTokenSource cancellationTokenSource)
        {
            // An already cancelled source yields None and not its cancelled token. A Task.Run or
            // Task.WaitAll started with the result therefore does not fail at once with
            // cancellation. A null source is handled the same way.
            return cancellationTokenSource == null || cancellationTokenSource.IsCancellationRequested ? CancellationToken.None : cancellationTokenSource.Token;
        }

        /// <summary>
        /// To wait all tasks to finish
        /// </summary>
        /// <param name="tasks">array of tasks</param>
        /// <param name="cancellationTokenSource">the cancellationTokenSource</param>
        /// <returns>array of tasks</returns>
        public static Task WaitAll(this Task[] tasks, CancellationTokenSource cancellationTokenSource)
        {
            // Task.WaitAll blocks, so it is wrapped in Task.Run and the caller can await
            // completion without tying up its own thread. Faults from the awaited tasks are caught
            // inside and do not reach the returned task. That task can end Canceled only if the
            // token fires before the delegate starts.
            return Task.Run(() =>
            {
                try
                {
                    // The token is fetched again here. A source cancelled between scheduling and
                    // this call therefore gives None, and the wait then runs until every task has
                    // ended.
                    Task.WaitAll(tasks, GetCancellationToken(cancellationTokenSource));
                }
                catch (OperationCanceledException)
                {
                    // do nothing here
                }
                catch (Exception ex)
                {
                    // A faulted task arrives here as an AggregateException. It is logged and
                    // swallowed, so callers learn about failures only by inspecting the individual
                    // tasks.
                    Log.LogError(ex);
                }
            }, GetCancellationToken(cancellationTokenSource));
        }

        /// <summary>
        /// Executes the given <see cref="Action"/> on a background thread, optimized for performance.
        /// </summary>
        public static Thread RunOnBackgroundThread(Action action)
        {
            // use default priority for compatibility with older code.
            return RunOnSeparateThread(action, ThreadPriority.Normal, true);
        }

        /// <summary>
        /// Executes the given <see cref="Action"/> on a background thread, optimized for performance.
        /// </summary>
        public static Thread RunOnBackgroundThread(Action action, ThreadPriority priority)
        {
            // Same as the overload above, but the caller picks the priority. In test mode the
            // priority has no effect because the action runs inline on the calling thread.
            return RunOnSeparateThread(action, priority, true);
        }

        /// <summary>
        /// Executes the given <see cref="Action"/> on a background thread.
        /// </summary>
        public static Thread RunOnSeparateThread(Action action, bool isBackground)
        {
            // Uses Normal priority and passes isBackground unchanged to the thread factory.
            return RunOnSeparateThread(action, ThreadPriority.Normal, isBackground);
        }

        /// <summary>
        /// Executes the given <see cref="Action"/> on a background thread.
        /// </summary>
        public static Thread RunOnSeparateThread(Action action, bool isBackground, bool isAlsoUsedInTestMode)
        {
            // do not run the action if running in test mode and isAlsoUsedInTestMode is true
            if(IsInTestMode & isAlsoUsedInTestMode)
            {
                // Callers of this overload get null here instead of a thread, and must check for
                // it before calling Join or reading thread state.
                return null;
            }

            // With the flag false, test mode still reaches the priority overload, which then runs
            // the action inline.
            return RunOnSeparateThread(action, ThreadPriority.Normal, isBackground);
        }

        /// <summary>
        /// Executes the given <see cref="Action"/> on a specified thread priority
        /// </summary>
        public static Thread RunOnSeparateThread(Action action, ThreadPriority priority, bool isBackground)
        {
            // In test mode the action has already finished when this returns. The caller receives
            // its own current thread, and the priority and background settings are ignored.
            if (IsInTestMode)
            {
                action();
                return Thread.CurrentThread;
            }

            // Every thread is created as STA so the action can create and use WPF objects, which
            // need a single-threaded apartment.
            Thread thread = Gulliver.Infrastructure.Utilities.ThreadFactory.CreateNew(new ThreadStart(action), isBackground, ApartmentState.STA);
            thread.Priority = priority;
            // The returned thread may still be running. Callers that depend on the action's
            // effects must Join it or signal completion some other way.
            thread.Start();
            return thread;
        }

        /// <summary>
        /// Executes the given <see cref="Action"/> on a background thread.
        /// </summary>
        public static Thread RunOnSeparateThread(Action action, bool isBackground, bool isAlsoUsedInTestMode, Action<Thread> beforeThreadStartCallback)
        {
            // do not run the action if running in test mode and isAlsoUsedInTestMode is true
            if (IsInTestMode & isAlsoUsedInTestMode)
            {
                return null;
            }

            // Unlike the three-parameter overload, this one handles test mode itself. In test mode
            // the beforeThreadStartCallback is never invoked.
            if (IsInTestMode)
            {
                action();
                return Thread.CurrentThread;
            }

            Thread thread = Gulliver.Infrastructure.Utilities.ThreadFactory.CreateNew(new ThreadStart(action), isBackground, ApartmentState.STA);
            // The callback runs on the calling thread with the thread not yet started. This is the
            // point to set properties such as Name, Priority or culture before the action begins.
            // A null callback throws here, before the thread starts.
            beforeThreadStartCallback(thread);

            thread.Start();
            return thread;
        }

        /// <summary>
        /// Executes the given <see cref="Action"/> on a background thread with a given apartment state.        
        /// </summary>
        public static Thread RunOnSeparateThread(Action action, bool isBackground, bool isAlsoUsedInTestMode, Action<Thread> beforeThreadStartCallback, ApartmentState apartmentState)
        {
            // This overload does not look at isAlsoUsedInTestMode. In test mode the action always
            // runs inline, whatever the flag says.
            if (IsInTestMode)
            {
                action();
                return Thread.CurrentThread;
            }

            // Here the apartment comes from the caller, unlike the other overloads. No priority is
            // set, so the thread keeps whatever priority the factory gives it.
            Thread thread = Gulliver.Infrastructure.Utilities.ThreadFactory.CreateNew(new ThreadStart(action), isBackground, apartmentState);
            beforeThreadStartCallback(thread);

            thread.Start();
            return thread;
        }

        /// <summary>
        /// Processes all outstanding UI messages.  Equivilent to Application.DoEvents in WinForms.
        /// </summary>
        public static void DoEventsV2()
        {
            // Queues an empty delegate at Background priority and returns at once. It neither
            // pumps messages nor waits, so queued work at higher priorities is not guaranteed to
            // have run when this returns.
            if (!IsInTestMode)
            {
                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action( () => { })); 
            }
        }

        /// <summary>
        /// Renders the specified content in memory.
        /// </summary>
        /// <param name="content">The content.</param>
        public static void RenderInMemory(FrameworkElement content)
        {
            try
            {
                // The element's explicit Width and Height serve as both the measure constraint and
                // the arrange rectangle. If either is unset it is NaN, Measure then throws
                // InvalidOperationException, and that exception is rewrapped below.
                Size maxWidth = new Size(content.Width, content.Height);
                content.Measure(maxWidth);
                // Arranging at 0,0 gives an element that is not in any window a layout of its own.
                // UpdateLayout then forces the pending layout passes to finish synchronously.
                content.Arrange(new Rect(maxWidth));
                content.UpdateLayout();
            }
            catch (InvalidOperationException invalidEx)
            {
                // The original exception is kept as the inner exception. A layout error of any
                // other type propagates unchanged and skips the DoEventsV2 call.
                throw new Belridor.Gulliver.Infrastructure.ExceptionFramework.BelridorException("Invalid operation", invalidEx);
            }
            // avoiding component content was not rendering.
            DoEventsV2();
        }

        /// <summary>
        /// Scroll to selected list item within a ListBox
        /// </summary>
        /// <param name="listBox">ListBox where selected item need to be scrolled</param>
        public static void ScrollSelectedItemIntoView(this ListBox listBox)
        {
            // Contains guards against a SelectedItem that is no longer in Items. UpdateLayout runs
            // first so item containers are generated and sized before ScrollIntoView computes
            // where to scroll.
            if (listBox.SelectedItem != null && listBox.Items.Contains(listBox.SelectedItem))
            {
                listBox.UpdateLayout();
                listBox.ScrollIntoView(listBox.SelectedItem);
            }
        }


        /// <summary>
        /// Scroll to selected list item within a Tab control
        /// </summary>
        /// <param name="tabControl">TabControl where selected Tab item need to be scrolled</param>
        public static void ScrollSelectedItemIntoView(TabControl tabControl)
        {
            // Both checks are needed because SelectedIndex is -1 when nothing is selected.
            // ContainerFromIndex also returns null for a tab whose container has not been
            // generated yet, which the null check below handles.
            if ((tabControl.SelectedItem != null) && (tabControl.SelectedIndex >= 0))
            {
                TabItem item = tabControl.ItemContainerGenerator.ContainerFromIndex(tabControl.SelectedIndex) as TabItem;
                if (item != null)
                {
                    // Posted at Loaded priority, so it runs after pending data binding and render
                    // work, which have higher priorities. By then a newly added tab has a position
                    // in the strip.
                    item.Dispatcher.BeginInvoke(
                        DispatcherPriority.Loaded,
                    new ThreadStart
                    (
                            // define an anonymous method 
                            // this will scroll the newly added Tab Item into view 
                            // thus bypassing the dependency on the SelectedItem 
                            delegate()
                            {
                                item.BringIntoView();
                            }));
                }
            }
        }

        /// <summary>
        /// Add focus to UI element
        /// </summary>
        /// <param name="element">UI element</param>
        public static void Focus(UIElement element)
        {            
            // Elements that already have focus are skipped. The Focus call is posted at Loaded
            // priority, so it still takes effect on elements created in the same pass that are not
            // yet loaded.
            if (element != null && !element.IsFocused)
            {
            element.Dispatcher.BeginInvoke(DispatcherPriority.Loaded,
                new System.Threading.ThreadStart(delegate { element.Focus(); }));    
        }
       
        }

        /// <summary>
        /// Add focus with selection to text box
        /// </summary>
        /// <param name="textbox">UI element</param>
        public static void FocusTextBoxWithSelection(this TextBox textbox)
        {
            if (textbox != null)
            {
                // Focus is only queued, but the selection is applied at once, so the whole text is
                // already marked when the deferred focus arrives.
                Focus(textbox);
                textbox.SelectionStart = 0;
                textbox.SelectionLength = textbox.Text.Length;
            }
        }

        /// <summary>
        /// Bring the visual element into view
        /// </summary>
        /// <param name="frameworkElement">FrameworkElement</param>
        public static void BringIntoView(FrameworkElement frameworkElement)
        {
            if (frameworkElement != null)
            {
                frameworkElement.BringIntoView();
            }
        }

        /// <summary>
        /// To pause the application for specified milliseconds, notifying the ReportPauseTick event for every tick.
        /// And at the end notifies the ReportPauseComplete. The total time of sleep that has been done is got by multiplying
        /// the counts got in the for loop with the for loop update value
        /// </summary>
        /// <param name="totalPause">The total number of milliseconds to pause</param>
        /// <param name="tickUnits">The number of milliseconds to sleep between subsequent notifications to ReportPauseTick</param>
        public static void Pause(int totalPause, int tickUnits)
        {
            // Raising values below 1 to 1 also keeps a zero or negative tick from looping forever
            // without waitTime ever advancing. Each event is raised only when it has a handler
            // attached.
            if (tickUnits < 1)
            {
                tickUnits = 1; // default tick units
            }
            // The loop counts whole ticks, so the real pause rounds up to a multiple of tickUnits.
            // With totalPause 1000 and tickUnits 300 it sleeps four times, 1200 ms in total, and
            // raises ReportPauseTick four times. A totalPause of zero or less never sleeps but
            // still raises ReportPauseComplete.
            for (int waitTime = 0; waitTime < totalPause; waitTime += tickUnits)
            {
                // Blocks the thread that called Pause, and the tick handlers run on that same
                // thread. Called on the UI thread, the window stays frozen for the whole pause.
                System.Threading.Thread.Sleep(tickUnits);
                // Notifies of ReportPauseTick event so that progress bar can be updated
                ReportPauseTick?.Invoke();
            }
            // Notifies of pause completed
            ReportPauseComplete?.Invoke();
        }

        /// <summary>
        /// To set the current cursor to wait.
        /// </summary>
        public static void SetWaitCursor()
        {
            // OverrideCursor applies the wait cursor to the whole application, above each
            // element's own Cursor, until SetDefaultCursor clears it. UpdateCursor shows the
            // change without waiting for the next mouse move.
            Mouse.OverrideCursor = Cursors.Wait;
            Mouse.UpdateCursor();
        }

        /// <summary>
        /// To set the current cursor to default.
        /// </summary>
        public static void SetDefaultCursor()
        {
            // Setting null removes the application-wide override, so each element's own Cursor
            // property applies again.
            Mouse.OverrideCursor = null;
            Mouse.UpdateCursor();
        }

        /// <summary>
        /// Helper method to find visual child item of a DependencyObject
        /// </summary>
        /// <typeparam name="T">type of the visual child</typeparam>
        /// <param name="depObj">DependencyObject</param>
        /// <returns></returns>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "Proper Argument validation is done in caller method, binary does not throw exceptions")]
        public static IEnumerable<T> FindVisualChildren<T>(DependencyObject depObj) where T : DependencyObject
        {
            // Depth-first and pre-order: each child is yielded before its descendants. A matching
            // element is still searched below, so nested matches are all returned. The search is
            // lazy and walks only as far as the caller enumerates, which lets FindVisualChild stop
            // after the first match. A null root yields an empty sequence.
            if (depObj != null)
            {
                for (int i = 0; i < VisualTreeHelper.GetChildrenCount(depObj); i++)
                {
                    DependencyObject child = VisualTreeHelper.GetChild(depObj, i);
                    if (child != null && child is T)
                    {
                        yield return (T)child;
                    }

                    foreach (T childOfChild in FindVisualChildren<T>(child))
                    {
                        yield return childOfChild;
                    }
                }
            }
        }

        /// <summary>
        /// Helper method to find visual child item of a DependencyObject
        /// </summary>
        /// <typeparam name="T">type of the visual child</typeparam>
        /// <param name="depObj">DependencyObject</param>
        /// <returns></returns>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "Proper Argument validation is done in caller method, binary does not throw exceptions")]
        public static IEnumerable<T> FindVisibleVisualChildren<T>(DependencyObject depObj) where T : DependencyObject
        {
            // Unlike FindVisualChildren, this search does not descend into a matching child. A
            // visible match is returned, while a hidden match, or one that is not a UIElement, is
            // dropped together with its whole subtree. Children that do not match are always
            // searched, but a hidden one makes IsVisible false for everything beneath it.
            if (depObj != null)
            {
                for (int i = 0; i < VisualTreeHelper.GetChildrenCount(depObj); i++)
                {
                    DependencyObject child = VisualTreeHelper.GetChild(depObj, i);
                    if (child != null && child is T)
                    {
                        UIElement childElement = child as UIElement;
                        if (childElement != null)
                        {
                            // IsVisible is also false when an ancestor is collapsed or the element
                            // is not in a displayed tree. This therefore checks effective
                            // visibility, not just the element's Visibility property.
                            if (childElement.IsVisible)
                            {
                                yield return (T)child;
                            }
                        }
                    }
                    else
                    {
                        foreach (T childOfChild in FindVisibleVisualChildren<T>(child))
                        {
                            yield return childOfChild;
                        }
                    }          
                }
            }
        }

        /// <summary>
        /// Helper method to find visual child item of a DependencyObject
        /// </summary>
        /// <typeparam name="childItem">type of the visual child</typeparam>
        /// <param name="obj">DependencyObject</param>
        /// <returns></returns>
        public static childItem FindVisualChild<childItem>(this DependencyObject obj, bool findVisibleChild = false) where childItem : DependencyObject
        {
            IEnumerable<childItem> visualChildren;
            // Returns the first match in the order of the chosen search and stops enumerating
            // there. With findVisibleChild set, a hidden match also hides any matches nested
            // inside it. Returns null when nothing matches or obj is null.
            if (findVisibleChild)
            {
                visualChildren = FindVisibleVisualChildren<childItem>(obj);
            }
            else
            {
                visualChildren = FindVisualChildren<childItem>(obj);
            }

            foreach (var item in visualChildren)
            {
                return item;
            }
            return null;
        }

        /// <summary>
        /// Helper method to find visual child item list of a DependencyObject
        /// </summary>
        /// <typeparam name="childItem">type of the visual child</typeparam>
        /// <param name="obj">DependencyObject</param>
        /// <returns></returns>
        public static List<childItem> FindVisualChildList<childItem>(this DependencyObject obj, bool findVisibleChild = false) where childItem : DependencyObject
        {
            // Runs the whole search at once, unlike FindVisualChild. The list is a snapshot, so
            // later changes to the tree do not alter it.
            IEnumerable<childItem> visualChildren;
            if (findVisibleChild)
            {
                visualChildren = FindVisibleVisualChildren<childItem>(obj);
            }
            else
            {
                visualChildren = FindVisualChildren<childItem>(obj);
            }

            if (visualChildren != null)
            {
                return visualChildren.ToList();
            }
            return null;
        }

        /// <summary>
        /// Find Parent of child with child is dependency object.
        /// </summary>
        /// <typeparam name="Parent">Type of parent</typeparam>
        /// <param name="child">Child who is parent to find</param>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "Proper Argument validation is done, binary does not throw exceptions")]
        public static Parent FindParent<Parent>(this DependencyObject child) where Parent : DependencyObject
        {
            // Climbs in two phases. While the node is not a Visual or Visual3D, as with a Run
            // inside a TextBlock, it follows the logical Parent. Once a visual is reached, it
            // climbs VisualTreeHelper.GetParent recursively. The starting node can be returned
            // only while it is non-visual; a visual starting node is never returned itself, only
            // its ancestors.
            var parentSource = child;
            while (!(parentSource is Visual || parentSource is Visual3D))
            {
                if (parentSource is Parent || parentSource == null)
                {
                    return parentSource as Parent;
                }

                // Content elements such as Run or Paragraph are not in the visual tree. Their
                // logical parent is followed until a visual host is reached.
                parentSource = (parentSource as FrameworkContentElement).Parent;
            }

            // From here on the visual parent is used. GetParent returns null at the root, which
            // ends the search with null.
            parentSource = VisualTreeHelper.GetParent(parentSource);

            if (parentSource is Parent || parentSource == null)
            {
                return parentSource as Parent;
            }
            else
            {
                // Each call climbs one level, so the recursion depth equals the distance to the
                // match or to the root.
                return FindParent<Parent>(parentSource);
            }
        }

        /// <summary>
        /// Finds the visual child or visual parent of type visualTypeString for reference reference element
        /// </summary>
        /// <param name="referenceElement">The reference element.</param>
        /// <returns>Returns the visual child or null</returns>
        public static UIElement FindVisualElementInVisualTree<UIElement>(DependencyObject referenceElement) where UIElement : DependencyObject
        {
            // The type parameter named UIElement hides the WPF UIElement type inside this method
            // and accepts any DependencyObject type. Descendants are searched first. Only if none
            // matches does the search move up and cover the parent's subtree, which includes the
            // siblings and the reference element itself again.
            UIElement uIElement = FindVisualChild<UIElement>(referenceElement);
            if (uIElement == null)
            {
                uIElement = FindVisualElementInParentTree<UIElement>(referenceElement);
            }
            return uIElement;
        }

        /// <summary>
        /// Finds the visual parent of type visualTypeString for reference reference element
        /// </summary>
        /// <param name="referenceElement">The reference element.</param>
        /// <returns>Returns the visual child or null</returns>
        public static UIElement FindVisualElementInParentTree<UIElement>(DependencyObject referenceElement) where UIElement : DependencyObject
        {
            var uIElement = default(UIElement);
            // Each step up searches the parent's whole subtree, then recurses through
            // FindVisualElementInVisualTree on that parent, which searches the same subtree again
            // before climbing further. The two methods alternate until a match is found or the
            // root is reached, where default, null, is returned. Work grows with height, since
            // each level's subtree contains the one below.
            if (VisualTreeHelper.GetParent(referenceElement) != null)
            {
                DependencyObject visualParent = VisualTreeHelper.GetParent(referenceElement);
                uIElement = FindVisualChild<UIElement>(visualParent);
                if (uIElement == null)
                {
                    uIElement = FindVisualElementInVisualTree<UIElement>(visualParent);
                }
            }
            return uIElement;
        }

        /// <summary>
        /// Depth-first search for the first descendant of type T whose Name equals childName. With
        /// a null or empty name, the first T found is returned. A child of another type, or a T
        /// with a different name, is searched below, so a match nested under a same-type element is
        /// still found. A null parent gives null.
        /// </summary>
        public static T FindChild<T>(this DependencyObject parent, string childName) where T : DependencyObject
        {
            if (parent == null)
            {
                return null;
            }

            T foundChild = null;
            int childrenCount = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < childrenCount; i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(parent, i);               
                // A null child also fails this test and is recursed into with a null parent, and
                // that call returns null at once.
                if ((child as T) == null)
                {
                  foundChild = FindChild<T>(child, childName);                    
                    if (foundChild != null) break;
                }
                else if (!String.IsNullOrEmpty(childName))
                {
                    // Only FrameworkElement carries Name here, so a T that is not a
                    // FrameworkElement never matches by name and is searched through. The
                    // comparison is ordinal and case-sensitive.
                    FrameworkElement frameworkElement = child as FrameworkElement;
                    if (frameworkElement != null && frameworkElement.Name == childName)
                    {
                        foundChild = (T)child;
                        break;
                    }
                    else
                    {
                        foundChild = FindChild<T>(child, childName);
                        if (foundChild != null) break;
                    }
                }
                else
                {
                    foundChild = (T)child;
                    break;
                }
            }
            return foundChild;
        }

        /// <summary>
        /// GetResource
        /// </summary>
        /// <typeparam name="T">type of resources</typeparam>
        /// <param name="resourceKey">resource key</param>
        /// <returns>attribute of resource</returns>
        public static T GetResource<T>(string resourceKey)
        {
            // A null or empty key returns default(T) without any lookup. Otherwise FindResource
            // searches the application's resources and throws when the key is missing, and the
            // cast throws when the stored object is not a T. Application.Current must exist.
            var attr = default(T);

            if (!String.IsNullOrEmpty(resourceKey))
            {
                attr = (T)Application.Current.FindResource(resourceKey);
            }
            return attr;
        }

        /// <summary>
        /// Gets a ResourceDictionary URI relative to the application domain.
        /// </summary>
        /// <param name="path">Relative path to the resource.</param>
        /// <returns>A pack URI that resolves relative to the entry assembly.</returns>
        public static Uri GetEntryAssemblyResourceUri(string path)
        {
            return new Uri(entryAssemblyResourceBaseUri, path);
        }

        /// <summary>
        /// To get the string resource based on model count which is zero padded to three digits 
        /// </summary>
        /// <param name="index">model count</param>
        public static string GetModelNameSuffix(int index)
        {
            string padNumbers = string.Empty;
            // Pads by the digit count of ToString: 7 gives 007, 42 gives 042, and 123 or 1234 come
            // back unchanged. The result is never cut to three digits.
            switch (index.ToString().Length)
            {
                case 1:
                    padNumbers = "00" + index.ToString();
                    break;
                case 2:
                    padNumbers = "0" + index.ToString();
                    break;
                default:
                    padNumbers = index.ToString();
                    break;
            }
            return padNumbers;
        }

        /// <summary>
        /// Expands/Collapse all the treenodes present within the given treenode.
        /// </summary>
        /// <param name="parentContainer">The parent container.</param>
        /// <param name="isExpanded">to expand or not</param>
        public static void ExpandCollapseTreeNodes(this ItemsControl parentContainer, bool isExpanded)
        {
            // Only items whose TreeViewItem containers already exist are touched.
            // ContainerFromItem returns null for items without a generated container, and those
            // are skipped.
            foreach (var i in parentContainer.Items)
            {
                TreeViewItem currentContainer = parentContainer.ItemContainerGenerator.ContainerFromItem(i) as TreeViewItem;

                if (currentContainer != null)
                {
                    currentContainer.IsExpanded = isExpanded;

                    // Expanding a node whose children have no containers yet cannot recurse at
                    // once. A one-shot StatusChanged handler waits for ContainersGenerated,
                    // recurses, and then unsubscribes itself. Collapsing, or a node already
                    // generated, recurses immediately.
                    if (isExpanded && currentContainer.ItemContainerGenerator.Status != GeneratorStatus.ContainersGenerated)
                    {
                        // eh is declared before it is assigned so the anonymous method can refer
                        // to itself when it unsubscribes.
                        EventHandler eh = null;
                        eh = delegate
                        {
                            if (currentContainer.ItemContainerGenerator.Status == GeneratorStatus.ContainersGenerated)
                            {
                                ExpandCollapseTreeNodes(currentContainer, isExpanded);
                                currentContainer.ItemContainerGenerator.StatusChanged -= eh;
                            }
                        };

                        currentContainer.ItemContainerGenerator.StatusChanged += eh;
                    }
                    else
                    {
                        ExpandCollapseTreeNodes(currentContainer, isExpanded);
                    }
                }
            }
        }

        /// <summary>
        /// To compare two objects
        /// </summary>        
        /// <param name="objectToCompare1">First object to compare</param>
        /// <param name="objectToCompare2">Second object to compare</param>
        /// <param name="sortDirection">direction to compare</param>
        /// <returns>The integer indicates the results of comparison</returns>
        public static int CompareObjects(object objectToCompare1, object objectToCompare2, ListSortDirection sortDirection = ListSortDirection.Ascending)
        {
            int result = 0;                       

            // Descending order is produced by swapping the operands, so the same ascending
            // comparison below yields the reversed sign.
            if (sortDirection == ListSortDirection.Descending)
            {
                UtilityFunctions.SwapObjects(ref objectToCompare1, ref objectToCompare2);
            }

        // Both operands must be of the first operand's kind. Enums are replaced by the result of
        // GetValueString and type-safe enums by their Description, and the results then go through
        // the type switch like any other value.
        if (objectToCompare1 is Enum)
        {
            objectToCompare1 = (objectToCompare1 as Enum).GetValueString(null);
            objectToCompare2 = (objectToCompare2 as Enum).GetValueString(null);
        }
        else if (objectToCompare1 is TypeSafeEnum)
        {
            objectToCompare1 = (objectToCompare1 as TypeSafeEnum).Description;
            objectToCompare2 = (objectToCompare2 as TypeSafeEnum).Description;
        }

        // The type code comes from the first operand only, and the second is cast to the same
        // type. Mixed types such as an int and a long therefore throw InvalidCastException, and a
        // null first operand throws here.
        TypeCode sortObjectCode = Type.GetTypeCode(objectToCompare1.GetType());

            // Any type code not listed, such as Object or DBNull, leaves result at 0, so such
            // values compare as equal.
            switch (sortObjectCode)
            {
                case TypeCode.Int32:
                    result = ((int)objectToCompare1).CompareTo((int)objectToCompare2);
                    break;
                case TypeCode.UInt32:
                    result = ((UInt32)objectToCompare1).CompareTo((UInt32)objectToCompare2);
                    break;
                case TypeCode.Int16:
                    result = ((Int16)objectToCompare1).CompareTo((Int16)objectToCompare2);
                    break;
                case TypeCode.UInt16:
                    result = ((UInt16)objectToCompare1).CompareTo((UInt16)objectToCompare2);
                    break;
                case TypeCode.Int64:
                    result = ((Int64)objectToCompare1).CompareTo((Int64)objectToCompare2);
                    break;
                case TypeCode.UInt64:
                    result = ((UInt64)objectToCompare1).CompareTo((UInt64)objectToCompare2);
                    break;
                case TypeCode.Byte:
                    result = ((byte)objectToCompare1).CompareTo((byte)objectToCompare2);
                    break;
                case TypeCode.SByte:
                    result = ((sbyte)objectToCompare1).CompareTo((sbyte)objectToCompare2);
                    break;
                // CompareTo for float and double places NaN before every other value, including
                // negative infinity.
                case TypeCode.Single:
                    result = ((float)objectToCompare1).CompareTo((float)objectToCompare2);
                    break;
                case TypeCode.Double:
                    result = ((double)objectToCompare1).CompareTo((double)objectToCompare2);
                    break;
                case TypeCode.Char:
                    result = ((char)objectToCompare1).CompareTo((char)objectToCompare2);
                    break;
                // Boolean CompareTo orders false before true.
                case TypeCode.Boolean:
                    result = ((bool)objectToCompare1).CompareTo((bool)objectToCompare2);
                    break;
                case TypeCode.String:
                    // Strings are ordered by AlphaNumericStringComparer, not by ordinal or culture
                    // order. Its rules live in that class.
                    result = new AlphaNumericStringComparer().CompareAlphaNumericStrings((string)objectToCompare1, (string)objectToCompare2);
                    break;
                case TypeCode.Decimal:
                    result = ((decimal)objectToCompare1).CompareTo((decimal)objectToCompare2);
                    break;
                case TypeCode.DateTime:
                    result = ((DateTime)objectToCompare1).CompareTo((DateTime)objectToCompare2);
                    break;
            }

            return result;
        }

        /// <summary>
        /// Splits each string into runs of digits or non-digits and compares the strings run by
        /// run: digit runs by numeric value, other runs with string.Compare. A null first string
        /// always sorts first, even against null. Otherwise a null second string sorts first.
        /// </summary>
        public static int CompareStrings(string string1, string string2)
        {
            if (string1 == null)
            {
                return -1;
            }
            else if (string2 == null)
            {
                return 1;
            }

            int x = string1.Length;
            int y = string2.Length;
            int i = 0, j = 0;
            // i and j advance independently because matching runs in the two strings can have
            // different lengths.
            while (i < x && j < y)
            {
                char c = string1[i], d = string2[j];
                // New buffers are allocated for each pair of runs, sized to the full string
                // lengths so any run fits.
                char[] w1 = new char[x], w2 = new char[y];
                int k = 0, l = 0;
                // Collects characters while each has the same digit-or-not class as the run's
                // first character. The do-while always takes at least one character. It stops at a
                // class change, leaving i on the first character of the next run, or at the end of
                // the string.
                do
                {
                    w1[k++] = c;
                    i++;
                    if (i < x)
                        c = string1[i];
                    else
                        break;
                }
                while (char.IsDigit(c) == char.IsDigit(w1[0]));
                do
                {
                    w2[l++] = d;
                    j++;
                    if (j < y)
                        d = string2[j];
                    else
                        break;
                }
                while (char.IsDigit(d) == char.IsDigit(w2[0]));
                string sTemp1 = new string(w1);
                string sTemp2 = new string(w2);
                int result;
                // Two digit runs are compared as integers, so file9 sorts before file10. A digit
                // run beyond the int range makes Int32.Parse throw OverflowException.
                if (char.IsDigit(w1[0]) && char.IsDigit(w2[0]))
                {
                    int iTemp1 = Int32.Parse(sTemp1);
                    int iTemp2 = Int32.Parse(sTemp2);
                    result = iTemp1.CompareTo(iTemp2);
                    // Equal numbers settle the result at once by the total lengths of the whole
                    // strings when those differ. The longer string sorts first: 01 against 1
                    // returns -1. With equal lengths the next runs are compared.
                    if (result == 0)
                    {
                        if (y - x > 0)
                        {
                            return 1;
                        }
                        else if (y - x < 0)
                        {
                            return -1;
                        }
                        continue;
                    }
                }
                else
                {
                    // A digit run against a text run, or two text runs, are compared with the
                    // current culture's string.Compare.
                    result = string.Compare(sTemp1, sTemp2);
                }
                if (result != 0)
                    return result;
            }
            // Reached only after every compared pair of runs was equal. The longer string then
            // sorts after the shorter one.
            if (x - y > 0)
            {
                return 1;
            }
            else if (x - y < 0)
            {
                return -1;
            }
            return 0;
        }

        /// <summary>
        /// To swap two objects
        /// </summary>
        /// <param name="first">First object</param>
        /// <param name="second">Second object</param>
        public static void SwapObjects(ref object first, ref object second)
        {
            object temp;

            // Now we're going to make them switch
            temp = first;
            first = second;
            second = temp;
        }

        /// <summary>
        /// To get an XPathNavigator from the XMl file, which describes the device
        /// </summary>
        /// <param name="deviceFamily">device family</param>
        /// <param name="deviceProduct">product id of the device</param>
        /// <returns>device xmlnode</returns>
        private static XPathNavigator GetDeviceFromXML(DeviceFamily deviceFamily, DeviceProduct deviceProduct)
        {
            // The firmware header file in the configured firmware folder is read on every call,
            // and nothing is cached. A missing file, or any parse or query error swallowed by the
            // empty catch, gives null.
            string firmwareHeaderPath = Path.Combine(CoreInfrastructure.Configuration.GulliverCoreConfiguration.Instance.FirmwareFolderPath, Gulliver.Infrastructure.Configuration.GulliverConfiguration.Instance.FirmwareHeaderFilename);

            XPathNavigator result = null;
            if (File.Exists(firmwareHeaderPath))
            {
                try
                {
                    XPathDocument doc = new XPathDocument(firmwareHeaderPath);
                    XPathNavigator nav = doc.CreateNavigator();

                    // The file may write family and product as decimal or hex, with or without a
                    // leading zero, so the query unions each spelling. For family 5 and product 26
                    // it tries family 5, 0x5 or 0x05 against product 26, 0x1A or 0x01A. Hex
                    // letters are upper case only, so 0x1a never matches. SelectSingleNode returns
                    // the first match in document order.
                    string deviceProductAndFamilyInSpecificFormat = "/FirmwareHeaderFile/DeviceTypeFamily[@family='" + ((byte)deviceFamily).ToString() + "']/DeviceTypeProduct[@product='" + ((byte)deviceProduct).ToString() + "']" +
                                                                  " | /FirmwareHeaderFile/DeviceTypeFamily[@family='" + ((byte)deviceFamily).ToString() + "']/DeviceTypeProduct[@product='0x" + ((byte)deviceProduct).ToString("X") + "']" +
                                                                  " | /FirmwareHeaderFile/DeviceTypeFamily[@family='0x" + ((byte)deviceFamily).ToString("X") + "']/DeviceTypeProduct[@product='" + ((byte)deviceProduct).ToString() + "']" +
                                                                  " | /FirmwareHeaderFile/DeviceTypeFamily[@family='0x" + ((byte)deviceFamily).ToString("X") + "']/DeviceTypeProduct[@product='0x" + ((byte)deviceProduct).ToString("X") + "']" +
                                                                  " | /FirmwareHeaderFile/DeviceTypeFamily[@family='" + ((byte)deviceFamily).ToString() + "']/DeviceTypeProduct[@product='" + ((byte)deviceProduct).ToString() + "']" +
                                                                  " | /FirmwareHeaderFile/DeviceTypeFamily[@family='" + ((byte)deviceFamily).ToString() + "']/DeviceTypeProduct[@product='0x0" + ((byte)deviceProduct).ToString("X") + "']" +
                                                                  " | /FirmwareHeaderFile/DeviceTypeFamily[@family='0x0" + ((byte)deviceFamily).ToString("X") + "']/DeviceTypeProduct[@product='" + ((byte)deviceProduct).ToString() + "']" +
                                                                  " | /FirmwareHeaderFile/DeviceTypeFamily[@family='0x0" + ((byte)deviceFamily).ToString("X") + "']/DeviceTypeProduct[@product='0x0" + ((byte)deviceProduct).ToString("X") + "']" +
                                                                  " | /FirmwareHeaderFile/DeviceTypeFamily[@family='0x" + ((byte)deviceFamily).ToString("X") + "']/DeviceTypeProduct[@product='0x0" + ((byte)deviceProduct).ToString("X") + "']" +
                                                                  " | /FirmwareHeaderFile/DeviceTypeFamily[@family='0x0" + ((byte)deviceFamily).ToString("X") + "']/DeviceTypeProduct[@product='0x" + ((byte)deviceProduct).ToString("X") + "']" +
                                                                  " | /FirmwareHeaderFile/DeviceTypeFamily[@family='0x" + ((byte)deviceFamily).ToString("X2") + "']/DeviceProduct[@product='0x" + ((byte)deviceProduct).ToString("X2") + "']";

                    result = nav.SelectSingleNode(deviceProductAndFamilyInSpecificFormat);
                }
                catch { }
            }

            return result;
        }

        /// <summary>
        /// Returns a file SaveFileDialog's InitialDirectory
        /// </summary>
        public static string GetLastSavedLocation()
        {
            // The fallback folder is the Documents-based folder, or the user-profile folder when
            // Documents is not writable. Each access check creates and deletes a Temp folder
            // inside the candidate path.
            string defaultPath = Gulliver.Infrastructure.Configuration.GulliverConfiguration.Instance.ApplicationVersionIndependentFolderPathWRTMyDocuments;
            if (!DoesUserHavePathAccess(defaultPath))
            {
                defaultPath = Gulliver.Infrastructure.Configuration.GulliverConfiguration.Instance.ApplicationVersionIndependentFolderPathWRTUserProfile;
            }

            XmlDocument xmlDocument = new XmlDocument();

            try
            {
                if (File.Exists(lastSavedPath))
                {
                    xmlDocument.Load(lastSavedPath);
                    // ReadPath returns the Documents-based folder when this version has no entry,
                    // so a missing entry still goes through the access check below.
                    string savedPath = ReadPath(xmlDocument, System.Windows.Forms.Application.ProductVersion);
                    if (DoesUserHavePathAccess(savedPath))
                    {
                        defaultPath = savedPath;
                    }
                }
            }
            catch(Exception ex) when( ex is XmlException || ex is IOException)
            {
                // A corrupt or unreadable file is deleted and rewritten with only the current
                // fallback folder. If the delete itself throws, that exception leaves this method.
                File.Delete(lastSavedPath);
                UpdateOrSaveLastLocation(defaultPath);
            }

            return defaultPath;
        }

        /// <summary>
        /// Shows a FileDialog, handles when the specified InitialDirectory is not accessible. 
        /// </summary>
        internal static bool? ShowFileDialog(Microsoft.Win32.FileDialog fileDialog)
        {
            return ShowFileDialog(fileDialog, null);
        }

        /// <summary>
        /// Shows a FileDialog with a given owner, handles when the specified InitialDirectory is not accessible.  
        /// </summary>
        internal static bool? ShowFileDialog(Microsoft.Win32.FileDialog fileDialog, Window owner)
        {
            try
            {
                return owner != null ? fileDialog.ShowDialog(owner) : fileDialog.ShowDialog();
            }
            catch (Exception ex)
            {
                // The initial folder steps down one level per retry. A custom folder falls back to
                // the Documents-based folder, that folder falls back to the user-profile folder,
                // and a failure there rethrows, so at most three dialogs are attempted. Folders
                // are matched by exact string equality, so a difference in case or a trailing
                // separator counts as a custom folder.
                if (ex is UnauthorizedAccessException || ex is IOException || ex is Win32Exception || ex is ArgumentException)
                {
                    Log.LogError(ex);                    
                    string saveLocation = Gulliver.Infrastructure.Configuration.GulliverConfiguration.Instance.ApplicationVersionIndependentFolderPathWRTMyDocuments;

                    /// if the default location (My Documents) was last save location
                    if (fileDialog.InitialDirectory == saveLocation)
                    {
                        //  use local users documents folder as the 2nd default location
                        saveLocation = Gulliver.Infrastructure.Configuration.GulliverConfiguration.Instance.ApplicationVersionIndependentFolderPathWRTUserProfile;
                        Log.LogInformation("Default location was: {DefaultLocation} which is not accessible now.\r\nRedirecting to 2nd default location: {SecondDefaultLocation}",
                            fileDialog.InitialDirectory, saveLocation);
                    }
                    /// if the 2nd default location (User Profile) was last save location
                    else if (fileDialog.InitialDirectory == Gulliver.Infrastructure.Configuration.GulliverConfiguration.Instance.ApplicationVersionIndependentFolderPathWRTUserProfile)
                    {
                        Log.LogInformation("2nd Default location was: {SecondDefaultLocation} which is also not accessible now. Throwing error.", fileDialog.InitialDirectory);
                        // A bare throw inside the catch keeps the original stack trace of the
                        // dialog failure.
                        throw ;
                    }
                    else
                    {
                        // use the default location(wmy documents) 
                        Log.LogInformation("Last save location was: {LastSaveLocation} which is not accessible now.\r\nRedirecting to default location: {DefaultLocation}",
                            fileDialog.InitialDirectory, saveLocation);
                    }

                    // InitialDirectory is changed on the caller's dialog object, so the fallback
                    // folder is still set on it after this returns.
                    fileDialog.InitialDirectory = saveLocation;

                    return ShowFileDialog(fileDialog, owner); // recursively try with default directory
                }
                else
                {
                    throw; // ok, ignore and throw
                }
            }
        }

        /// <summary>
        /// Returns the last saved path used for dialog initialization for the correct version of the software
        /// </summary>
        /// <param name="xmlDocument"></param>
        /// <param name="productVersion"></param>
        /// <returns></returns>
        private static string ReadPath(XmlDocument xmlDocument, string productVersion)
        {
            // Selects the Application element whose Version attribute equals the running product
            // version string exactly. Entries written by other versions are ignored.
            string path = string.Format(" /Locations/Application[@Version=\"{0}\"]", productVersion);

            XmlNode node = xmlDocument.SelectSingleNode(path);

            if(node == null)
            {
                return Gulliver.Infrastructure.Configuration.GulliverConfiguration.Instance.ApplicationVersionIndependentFolderPathWRTMyDocuments;
            }

            // The path is read by attribute position, not by name. It relies on Path being the
            // second attribute, which is the order AppendNode writes them in.
            return node.Attributes[1].Value;
        }

        /// <summary>
        /// To get the hardware revision for the given device
        /// </summary>
        public static byte GetHardwareRevision(DeviceFamily deviceFamily, DeviceProduct deviceProduct)
        {
            // Returns 0 whenever the device entry, its DeviceTypeHardwareRev element, or a
            // parseable hardwarerev attribute is missing. Callers cannot tell a real revision of 0
            // from a missing one.
            byte hardwareRevision = 0x00;
            XPathNavigator xPathNavigator = GetDeviceFromXML(deviceFamily, deviceProduct);

            if (xPathNavigator != null)
            {
                XPathNavigator hardwareNavigator = xPathNavigator.SelectSingleNode("./DeviceTypeHardwareRev");
                if (hardwareNavigator != null && hardwareNavigator.HasAttributes)
                {
                    string strHardwareRevision = hardwareNavigator.GetAttribute("hardwarerev", string.Empty);
                    // The prefix is stripped because HexNumber parsing does not accept 0x. 0x1F
                    // becomes 1F and parses to 31. An upper-case 0X is not stripped and fails to
                    // parse, as does a value above FF, and both leave 0.
                    strHardwareRevision = strHardwareRevision.Replace("0x", "").Trim();
                    if (!strHardwareRevision.Equals(string.Empty))
                    {
                        byte.TryParse(strHardwareRevision, NumberStyles.HexNumber, Gulliver.Infrastructure.I18N.I18NManager.CurrentCulture, out hardwareRevision);
                    }
                }
            }

            return hardwareRevision;
        }

        /// <summary>
        /// Adds the adorner only when the element is visible and the adorner is not already there,
        /// so repeated calls do not stack copies. The opacity is set on the whole adorner layer,
        /// which all elements under the same decorator share. The element must sit under an adorner
        /// decorator, or the layer is null.
        /// </summary>
        public static void ShowingModalDialog(UIElement uiElement, Adorner modalDialogAdorner, AdornerOpacity adornerOpacity)
        {
            if (uiElement.IsVisible)
            {
                AdornerLayer layer = AdornerLayer.GetAdornerLayer(uiElement);
                // GetAdorners returns null when the element has no adorners yet, hence the
                // separate null test before Contains.
                if (layer.GetAdorners(uiElement) == null ||
                  !layer.GetAdorners(uiElement).Contains(modalDialogAdorner))
                {
                    layer.Add(modalDialogAdorner);
                    layer.Opacity = adornerOpacity.GetAdornerOpacityValue();
                }
            }
        }

        /// <summary>
        /// After removing the adorner, the layer's opacity is set from what remains on this
        /// element: 0.5 while other adorners are still attached, otherwise fully opaque 1.0.
        /// Nothing happens while the element is hidden.
        /// </summary>
        public static void ClearingModalDialog(UIElement uiElement, Adorner modalDialogAdorner)
        {
            if (uiElement.IsVisible)
            {
                AdornerLayer layer = AdornerLayer.GetAdornerLayer(uiElement);
                if (layer.GetAdorners(uiElement) == null ||
                  layer.GetAdorners(uiElement).Contains(modalDialogAdorner))
                {
                    layer.Remove(modalDialogAdorner);
                    if (layer.GetAdorners(uiElement) != null && layer.GetAdorners(uiElement).Count() > 0)
                    {
                        layer.Opacity = 0.5;
                    }
                    else
                        layer.Opacity = 1.0;
                }
            }
        }

        /// <summary>
        /// reterns the currentwindow which is active. 
        /// </summary>
        /// <returns>current window</returns>
        public static Window ActiveWindow()
        {
            // Returns null when no application window is active, for example while another program
            // has focus.
            return Application.Current.Windows.OfType<Window>().LastOrDefault(w => w.IsActive);
        }

        /// <summary>
        /// To run an external file.
        /// </summary>
        /// <param name="fileName">The file to be opened</param>
        public static void OpenFile(string fileName)
        {
            Process fileToOpen = new Process();
            fileToOpen.StartInfo.FileName = fileName;
            // With UseShellExecute the shell opens the file with its associated program. Without
            // it, Start would try to run the file as an executable.
            fileToOpen.StartInfo.UseShellExecute = true;

            try
            {
                fileToOpen.Start();
            }
            catch (Exception)
            {
                // Every start failure, including a missing file, shows this same message.
                Singleton<ServiceLocator>.Instance.GetMessageDialogService().ShowMessageBox(
                        "The file could not be opened." + Environment.NewLine +
                        "It might be that a default program associated with the exported file could not be found.", "Open exported file");
            }
        }

        /// <summary>
        /// To start a process with a URL for operating systems supporting hyperlinks as default browsers, 
        /// i.e. essentially post IE8. This method also handles the concerned exceptions in the code itself.
        /// </summary>
        /// <param name="url">The URL to be navigated as string</param>
        /// <param name="errorMessage">The error message to be shown if the process fails, provided by the caller</param>
        public static void StartProcessWithURL(string url, string errorMessage = null)
        {
            try
            {
                Process process = new Process();
                process.StartInfo.FileName = url;
                // With UseShellExecute the shell opens the URL in the user's default browser.
                process.StartInfo.UseShellExecute = true;
                process.Start();
            }
            // http://msdn.microsoft.com/en-us/library/system.diagnostics.process.start.aspx
            // Process component does not support hyperlinks from Office client applications and only pass the hyperlink to the default inbuilt browser
            // Hance HelpURI data of Lphc3 will fail in MSOffice, thus avoiding external url launch from there
            catch (Exception ex)
            {
                Log.LogError(ex);

                // Now a possible situation arises in which the default browser can be set to other than the native one and/ or the above method throws an exception
                // So we need to try with IEXPLORE process's start
                // The browser might not be an IE browser, hence it may throw an exception again
                try
                {
                    // The fallback starts the IEXPLORE process with the URL as its argument.
                    Process processForIE = new Process();
                    processForIE.StartInfo.FileName = "IEXPLORE";
                    processForIE.StartInfo.Arguments = url;
                    processForIE.StartInfo.UseShellExecute = true;
                    processForIE.Start();
                }
                // Catch any such exception and eat it up silently
                catch (Exception exeption)
                {
                    Log.LogError(exeption);
                    // The caller's message is used when it has visible text. Otherwise a localized
                    // message with the URL filled in is shown.
                    errorMessage = !string.IsNullOrWhiteSpace(errorMessage) ? errorMessage : GetReader().GetInstance().GetString(I18NStringKey.BROWSE_TO_URL_ERROR_MSG, url);
                    Singleton<ServiceLocator>.Instance.GetMessageDialogService().ShowError(errorMessage);
                }
            }

        }

        /// <summary>
        /// Embeds a supplied file into a PDF document being generated.
        /// </summary>
        /// <param name="doc">The PDF document being generated.</param>
        /// <param name="path">The path to the file to embed.</param>
        /// <param name="description">A descriptive name of the file.</param>
        /// <remarks>
        /// Adapted from http://www.websupergoo.com/helppdfnet9/source/5-abcpdf/doc-addembeddedfile.htm
        /// </remarks>
        public static void EmbedFileIntoPdf(Doc doc, string path, string description)
        {
            // The whole file is read into memory. The method then builds a stream object holding
            // the bytes, a file specification pointing at it, and an entry in the catalog's
            // EmbeddedFiles name tree.
            FileInfo fi = new FileInfo(path);
            byte[] data = File.ReadAllBytes(fi.FullName);
            // AddObject returns the new object's ID in the document's object table, and ObjectSoup
            // fetches the object by that ID.
            int docEmbeddedFile = doc.AddObject("<<>>stream\r\nendstream\r\n");
            StreamObject stmEmbeddedFile = (StreamObject)doc.ObjectSoup[docEmbeddedFile];

            try
            {

                // Set the attachment data (compression is determined by the method)
                stmEmbeddedFile.SetData(data);

                // Compress if large enough to be worthwhile
                if (data.Length > 64)
                    doc.GetInfo(docEmbeddedFile, "Compress");

                // Fill out the parameters and types
                doc.SetInfo(docEmbeddedFile, "/Type:Name", "EmbeddedFile");
                // Size and both dates come from the FileInfo, with the dates in UTC.
                doc.SetInfo(docEmbeddedFile, "/Params/Size:Num", (int)fi.Length);
                doc.SetInfo(docEmbeddedFile, "/Params/ModDate:Text", fi.LastWriteTimeUtc);
                doc.SetInfo(docEmbeddedFile, "/Params/CreationDate:Text", fi.CreationTimeUtc);

                // Create the fileSpec
                int docFileSpec = doc.AddObject("<</Type /Filespec>>");
                // The file specification stores only the bare file name, without folders. The
                // /EF/F entry points to the stream object by reference.
                doc.SetInfo(docFileSpec, "/F:Text", fi.Name);
                doc.SetInfo(docFileSpec, "/EF/F:Ref", docEmbeddedFile);
                if (description != null)
                    doc.SetInfo(docFileSpec, "/Desc:Text", description);

                // Reference the fileSpec in the EmbeddedFiles dictionary
                const string LOC = "/Names*/EmbeddedFiles:Ref";
                // GetInfoInt returns 0 when the catalog has no EmbeddedFiles tree yet. One is then
                // created with an empty Names array and linked from the root.
                int docNames = doc.GetInfoInt(doc.Root, LOC);
                if (docNames == 0)
                {
                    docNames = doc.AddObject("<</Names []>>");
                    doc.SetInfo(doc.Root, LOC, docNames);
                }
                // The Names array holds alternating name and reference entries. The [] path
                // appends, so the name and then its reference are pushed one after the other.
                doc.SetInfo(docNames, "/Names*[]:Text", fi.Name);
                doc.SetInfo(docNames, "/Names*[]:Ref", docFileSpec);

            }
            finally
            {
                stmEmbeddedFile?.Dispose();
            }
        }

        /// <summary>
        /// To create an instance of XpsDocumentWriter and then write the supplied visual to it.
        /// </summary>
        /// <param name="path">The XAML path</param>
        /// <param name="surface">The visual to be written</param>
        public static void ExportToXps(Uri path, FrameworkElement surface)
        {
            // A null path returns without writing anything. Otherwise any existing file at the
            // path is replaced, because the package is opened with FileMode.Create.
            if (path == null)
            {
                return;
            }

            // i.e. to avoid any kind of rendering scale issues
            Transform originalTransform = surface.LayoutTransform;
            // The layout transform is removed for the export and restored at the end, so scaling
            // applied to the on-screen element does not reach the XPS page.
            surface.LayoutTransform = null;

            // ActualWidth and ActualHeight come from the last layout pass, so the element must
            // already have been laid out. An element that was never shown has zero size.
            Size size = new Size(surface.ActualWidth, surface.ActualHeight);
            // Measure and Arrange the surface
            // VERY IMPORTANT
            surface.Measure(size);
            surface.Arrange(new Rect(size));

            // Create the Xps Document
            Package package = Package.Open(path.LocalPath, FileMode.Create);
            XpsDocument doc = new XpsDocument(package);
            XpsDocumentWriter writer = XpsDocument.CreateXpsDocumentWriter(doc);
            // Write the current visual to Xps Document Writer
            writer.Write(surface);
            // The XPS document is closed before its package so its content is written into the
            // package before the file is closed.
            doc.Close();
            package.Close();


            // i.e. reverting the rendering scale changes
            surface.LayoutTransform = originalTransform;
        }

        /// <summary>
        /// To get a temporary file name
        /// </summary>
        /// <param name="paths">The file path for the temp file</param>
        /// <returns>The file name</returns>
        public static string GetTempXPSFileName(IList<string> paths)
        {
            // If the chosen name already exists as a file, it is deleted so an XPS writer can
            // create it fresh. The path is added to the caller's list so the caller can remove the
            // file later.
            string file = TempFile.GetTempFileName(".xps");
            if (File.Exists(file))
            {
                File.Delete(file);
            }
            paths.Add(file);
            return file;
        }

        /// <summary>
        /// Writes the content (in XAML file) which is described by this XPS document to another XPS document.
        /// </summary>
        /// <param name="document">The file to be converted to XPS document</param>
        /// <param name="fileName">A valid unique file path to store the converted xps file</param>
        public static void WriteToXPSFile(object document, string fileName, Size pageSize)
        {
            using (XpsDocument xpsd = new XpsDocument(fileName, FileAccess.ReadWrite))
            {
                XpsDocumentWriter xpsw = XpsDocument.CreateXpsDocumentWriter(xpsd);

                // FixedPage is itself a FrameworkElement and so a Visual, which is why it is
                // tested before the Visual branch and written as a fixed page. Objects of any
                // other type write nothing. Only the Visual branch uses pageSize.
                if (document is FixedDocumentSequence)
                {
                    xpsw.Write(document as FixedDocumentSequence);
                }
                else if (document is FixedPage)
                {
                    xpsw.Write(document as FixedPage);
                }
                else if (document is FixedDocument)
                {
                    xpsw.Write(document as FixedDocument);
                }
                else if (document is Visual) // FrameworkElement extends Visual
                {
                    PrintTicket printTicket = new PrintTicket();
                    // PageMediaSize takes device-independent units of 1/96 inch, so a size of 816
                    // by 1056 gives an 8.5 by 11 inch page.
                    printTicket.PageMediaSize = new PageMediaSize(pageSize.Width, pageSize.Height);

                    xpsw.Write(document as Visual, printTicket);
                }
            }
        }

        /// <summary>
        /// Disposes only the first child, and only if it implements IDisposable, then clears all
        /// children. The same page is returned so the call can be chained.
        /// </summary>
        public static FixedPage DisposeFixedPage(FixedPage fPage)
        {
            if (fPage.Children.Count > 0)
            {
                // each page has one child only that can be disposed
                UIElement child = fPage.Children[0];
                if (child is IDisposable)
                {
                    //need to cast to IDisposable else compiles to this same method needlessly
                    ((IDisposable)child).Dispose();
                }
                fPage.Children.Clear();
            }
            return fPage;
        }

        /// <summary>
        /// Outside test mode the delegate is queued on the given dispatcher and the operation is
        /// returned at once. In test mode it runs synchronously and its return value is cast to
        /// DispatcherOperation. The delegate must therefore return null or a DispatcherOperation,
        /// and a void delegate gives null.
        /// </summary>
        // The form without a priority that 066, 030 and 047 call: the dispatcher's normal priority, as BeginInvoke gives.
        public static DispatcherOperation RunOnUIThreadAsync(this Dispatcher Dispatcher, Delegate action)
            => RunOnUIThreadAsync(Dispatcher, action, DispatcherPriority.Normal);

        public static DispatcherOperation RunOnUIThreadAsync(this Dispatcher Dispatcher, Delegate action, DispatcherPriority priority, params object[] args)
        {
            if (!IsInTestMode)
            {
                return Dispatcher.BeginInvoke(action, priority, args);
            }
            else
            {
                return (DispatcherOperation)action.DynamicInvoke(args);
            }
        }

        /// <summary>
        /// Runs the action on synchronization context thread.
        /// </summary>
        /// <param name="dispatcher">The dispatcher.</param>
        /// <param name="action">The action.</param>
        /// <param name="priority">The priority.</param>
        public static void RunOnSynchronizationContextThread( Dispatcher dispatcher, SendOrPostCallback action, DispatcherPriority priority)
        {
            // Outside test mode, Invoke blocks the caller until the callback has run on the
            // dispatcher's thread. In both modes the callback receives null as its state.
            if (IsInTestMode)
            {
                action(null);
            }
            else
            {
                dispatcher.Invoke(priority, action, null);
            }
        }

        /// <summary>
        /// Runs the code block on async await thread.
        /// </summary>
        /// <param name="actionAsync">action to call async.</param>
        /// <param name="actionAwait">The action await.</param>
        public static async Task RunCodeBlockOnAsyncAwaitThread(Action actionAsync, Action actionAwait)
        {
            // Outside test mode a thread-pool task starts a dedicated thread for actionAsync and
            // blocks on Join, holding the pool thread for the whole action. actionAwait then runs
            // after the await, on the caller's synchronization context when there is one. An
            // exception in actionAsync occurs on that dedicated thread and does not flow into the
            // returned task.
            if (IsInTestMode)
            {
                // In test mode both actions run in order on the calling thread. DynamicInvoke
                // wraps any exception in TargetInvocationException.
                actionAsync.DynamicInvoke();
                actionAwait.DynamicInvoke();
            }
            else
            {
                // The thread is created directly, not through ThreadFactory, so it starts in the
                // default MTA apartment as a foreground thread.
                await Task.Run(() => { Thread thread = new Thread(new ThreadStart(actionAsync)); 
                                        thread.Start(); 
                                        thread.Join(); 
                                        return; });

                actionAwait.DynamicInvoke();
            }
        }

        /// <summary>
        /// Runs the action on UI thread.
        /// </summary>
        /// <param name="dispatcher">The dispatcher.</param>
        /// <param name="action">The action.</param>
        public static void RunOnUIThread(Dispatcher dispatcher, Action action)
        {
            // Invoke runs the action synchronously. On the dispatcher's own thread it runs inline;
            // from another thread the caller waits until the UI thread has processed it, and
            // exceptions are rethrown to the caller.
            if (IsInTestMode)
            {
                action.DynamicInvoke();
            }
            else
            {
                dispatcher.Invoke(action);
            }
        }

        /// <summary>
        /// Runs the action on UI thread.
        /// </summary>
        /// <param name="dispatcher">The dispatcher.</param>
        /// <param name="action">The action.with parameters</param>
        public static void RunOnUIThread(Dispatcher dispatcher, Action action, DispatcherPriority dispatcherPriority)
        {
            if (IsInTestMode)
            {
                action.DynamicInvoke();
            }
            else
            {
                // The priority decides where the action waits in the dispatcher queue. The caller
                // still blocks until it has run.
                dispatcher.Invoke(action, dispatcherPriority);
            }
        }

        /// <summary>
        /// Runs the action on application dispatcher thread.
        /// </summary>
        /// <param name="action">The action.</param>
        public static void RunOnApplicationDispatcher(Action action)
        {
            // Outside test mode Application.Current's dispatcher is used, so a running WPF
            // application is required. In test mode the action runs inline and its null result is
            // cast and discarded.
            if (IsInTestMode)
            {
                // Action wrapping a delegate is used because Dispatcher has 3 methods that take DispatcherOperation.
                _ = ((System.Windows.Threading.Dispatcher)action.DynamicInvoke());
            }
            else
            {
                Application.Current.Dispatcher.Invoke(action);
            }
        }




        /// <summary>
        /// Returns the function's value from the UI thread and blocks the caller meanwhile. A null
        /// dispatcher is accepted only in test mode, where the dispatcher is never used.
        /// </summary>
        public static TResult RunOnUIThread<TResult>(Dispatcher dispatcher, Func<TResult> action)
        {
            if (IsInTestMode)
            {
                return (TResult)action.DynamicInvoke();
            }
            if (dispatcher == null)
            {
                throw new InvalidOperationException("Dispatcher is null. It should only be null when in test mode.");
            }
            return dispatcher.Invoke<TResult>(action);
        }



        /// <summary>
        /// Handles running async methods in either run mode or test mode.
        /// When running in run mode the_ awaits the function. When in test mode
        /// the_ runs the function synchronously.
        /// </summary>
        /// <remarks>
        /// This is a special method necessary because internally it is possible to. 
        /// hang the application if we use .Wait() on a background task.
        /// </remarks>
        public static async Task<T> RunAsync<T>(Task<T> asyncFunction)
        {
            T t;        
            // The caller has already started the task; this method only chooses how to wait. In
            // test mode Result blocks the calling thread and wraps a fault in AggregateException.
            // Otherwise await resumes on the caller's context and rethrows the first inner
            // exception.
            if (IsInTestMode)
            {
                t = asyncFunction.Result;
            }
            else
            {
                t = await asyncFunction;
            }
            return t;
        }

        /// <summary>
        /// Handles running async methods in either run mode or test mode.
        /// When running in run mode the_ awaits the function. When in test mode
        /// the_ runs the function synchronously.
        /// </summary>
        /// <remarks>
        /// This is a special method necessary because internally it is possible to. 
        /// hang the application if we use .Wait() on a background task.
        /// </remarks>
        public static async Task RunAsync(Task asyncFunction)
        {
            // In test mode Wait blocks the calling thread and wraps a fault in AggregateException.
            // Otherwise await rethrows the original exception.
            if (IsInTestMode)
            {
                asyncFunction.Wait();
            }
            else
            {
                await asyncFunction;
            }
        }

        /// <summary>
        /// Handles running async methods in either run mode or test mode.
        /// When running in run mode the_ starts the function without waiting. When in test mode
        /// the_ runs the function synchronously.
        /// </summary>
        /// <remarks>
        /// This is a special method necessary because internally it is possible to. 
        /// hang the application if we use .Wait() on a background task.
        /// </remarks>
        public static void RunAsyncMethod(Task asyncFunction)
        {
            // The task passed in is already running. Outside test mode Task.Run only wraps it and
            // the wrapper is not kept, so the caller is not told when it completes or faults.
            if (IsInTestMode)
            {
                asyncFunction.Wait();
            }
            else
            {
                Task.Run(() => asyncFunction);
            }
        }


        /// <summary>
        /// Create a temp file
        /// </summary>
        /// <param name="fileExtension">The File Extension</param>
        /// <param name="fileName">The File Name</param>
        /// <param name="temporaryDirectory">The Temporary Directory</param>
        /// <returns></returns>
        public static string CreateTempFile(string fileExtension, string fileName, string temporaryDirectory)
        {
            // Only builds the path and makes sure its folder exists; the file itself is not
            // created. fileExtension is appended directly and must include its dot: report with
            // .pdf gives report.pdf.
            string tempPath = Path.Combine(Gulliver.CoreInfrastructure.Configuration.GulliverCoreConfiguration.Instance.ApplicationTempDirectory, temporaryDirectory);
            string tempFile = Path.Combine(tempPath, fileName + fileExtension);
            /// create the directory only if neither the file nor the directory exists
            if (!File.Exists(tempFile) && !Directory.Exists(tempPath))
            {
                // CreateDirectory also creates any missing parent folders.
                Directory.CreateDirectory(tempPath);
            }
            return tempFile;
        }

        /// <summary>
        /// Function that deletes the directory and all contents. 
        /// Good to purge and cleanup files uses to hold various file objects to render as images.
        /// </summary>
        /// <param name="directoryPath">Directory Path.</param>
        public static void DeleteDirectoryIfExists(string directoryPath)
        {
            // Deletes only the files at the top level, then the folder. Directory.Delete without
            // recursion fails when subfolders remain or a file is locked. Every such error is
            // swallowed, leaving the folder partly cleared.
            try
            {
                if (Directory.Exists(directoryPath))
                {
                    // delete all files that weren't loaded into Image Source
                    // FIX for 024003
                    foreach (string file in Directory.GetFiles(directoryPath))
                    {
                        File.Delete(file);
                    }
                    Directory.Delete(directoryPath);
                }
            }
            catch (Exception)
            {
                // It's a ninja delete for temp directory, we don't really care.
            }
        }

        /// <summary>
        /// Deletes a directory including files/sub directories matching the path
        /// </summary>
        /// <param name="directoryPath">The path to remove</param>
        public static void DeleteDirectoryRecursive(string directoryPath)
        {
            // Subfolders are handled first by recursion. Each file's read-only flag is cleared
            // before deletion, since File.Delete refuses read-only files. The final recursive
            // Directory.Delete removes whatever remains. Each recursive call has its own try, so
            // an error is logged and stops work only on that folder.
            try
            {
                if (Directory.Exists(directoryPath))
                {
                    foreach (string dir in Directory.GetDirectories(directoryPath))
                    {
                        DeleteDirectoryRecursive(dir);
                    }

                    foreach (string file in Directory.GetFiles(directoryPath))
                    {
                        File.SetAttributes(file, File.GetAttributes(file) & ~FileAttributes.ReadOnly);
                        File.Delete(file);
                    }

                    Directory.Delete(directoryPath, true);
                }
            }
            catch (Exception ex)
            {
                Log.LogError(ex);                    
            }
        }

        /// <summary>
        /// Asks the user to select a file and returns the file path.
        /// </summary>
        /// <param name="filter">The file type filter text <see cref="Microsoft.Win32.SaveFileDialog.Filter"/>.</param>
        /// <param name="defaultFileName">Default File Name</param>
        /// <returns>The file path to the selected file or null if the user cancelled.</returns>
        public static string GetFileNameFromFileService(string filter, string defaultFileName)
        {
            return GetFileNameFromFileService(filter, defaultFileName, false, string.Empty);
        }

        /// <summary>
        /// Asks the user to select a file and returns the file path.
        /// </summary>
        /// <param name="filter">The file type filter text <see cref="Microsoft.Win32.SaveFileDialog.Filter"/>.</param>
        /// <param name="defaultFileName">Default File Name</param>
        /// <param name="doCustomFileNameValidation">Perform custom validation on file name.</param>
        /// <param name="defaultFileExtension">Default file extension.</param>
        /// <returns>The file path to the selected file or null if the user cancelled.</returns>
        public static string GetFileNameFromFileService(string filter, string defaultFileName, bool doCustomFileNameValidation, string defaultFileExtension)
        {
            return GetFileNameFromFileService(filter, defaultFileName, doCustomFileNameValidation, defaultFileExtension, true);
        }

        /// <summary>
        /// Asks the user to select a file and returns the file path.
        /// </summary>
        /// <param name="filter">The file type filter text <see cref="Microsoft.Win32.SaveFileDialog.Filter"/>.</param>
        /// <param name="defaultFileName">Default File Name</param>
        /// <param name="doCustomFileNameValidation">Perform custom validation on file name.</param>
        /// <param name="defaultFileExtension">Default file extension.</param>
        /// <returns>The file path to the selected file or null if the user cancelled.</returns>
        public static string GetFileNameFromFileService(string filter, string defaultFileName, bool doCustomFileNameValidation, string defaultFileExtension, bool setOwner)
        {
            // Loops until the user cancels or picks a file that can be opened. An existing file is
            // opened and closed at once to check that no other process holds it. On failure an
            // error is shown and the dialog reopens. Returns null only on cancel.
            var fileService = Singleton<ServiceLocator>.Instance.GetSaveFileService();
            fileService.Filter = filter;
            if(!IsInTestMode)
            { 
                // In test mode the file name is left untouched, so any name already set on the
                // service is kept.
                fileService.FileName = defaultFileName;
            }

            // Becomes true only on cancel, which ends the loop. A successful pick returns from
            // inside the loop.
            bool fileExists = false;

            while (!fileExists)
            {
                if (fileService.ShowDialog(doCustomFileNameValidation, defaultFileExtension, setOwner).GetValueOrDefault())
                {
                    try
                    {
                        if (File.Exists(fileService.FileName))
                            File.Open(fileService.FileName, FileMode.OpenOrCreate).Close();
                        return fileService.FileName;
                    }
                    catch
                    {
                        Singleton<ServiceLocator>.Instance.GetMessageDialogService().ShowError(GetManager().GetString(I18NStringKey.ERROR_FILE_IN_USE));
                    }
                }
                else
                {
                    fileExists = true;
                }
            }

            return null;
        }

        /// <summary>
        /// Validates that the full path has valid file name and folder
        /// </summary>
        /// <param name="filePath">Full file path to validate</param>
        /// <returns>Returns true if the full path has at least 1 non whitespace character otherwise false</returns>
        public static bool ValidateFileName(string filePath, bool showErrorMessage)
        {
            // Checks in order and stops at the first that applies: invalid characters in the last
            // path segment, a missing parent folder, an existing file. The first two make the
            // result false. An existing file stays valid unless the user answers No to the
            // overwrite prompt, which appears only when showErrorMessage is set.
            bool isValidFileName = true;
            MessageBoxButton buttons = MessageBoxButton.OK;
            string errorMessageText = string.Empty;

            try
            {
                // Only the platform separator splits off the name. A path using forward slashes is
                // checked as one whole name, and the slash counts as an invalid character.
                int lastBackslashIndex = filePath.LastIndexOf(Path.DirectorySeparatorChar);
                string invalidCharacters = string.Empty;
                string filename = filePath.Substring(lastBackslashIndex + 1, filePath.Length - (lastBackslashIndex + 1));

                if (filename.IndexOfAny(Path.GetInvalidFileNameChars()) != -1)
                {
                    if (showErrorMessage)
                    {
                        // Each invalid character found is formatted with a localized pattern and
                        // appended to the list.
                        foreach (char ch in Path.GetInvalidFileNameChars())
                        {
                            if (filename.IndexOf(ch) != -1)
                            {
                                invalidCharacters += GetManager().GetString(I18NStringKey.UTILFUNCTIONS_FILE_VALIDATE_FILENAME_INVALIDCHARACTERS, ch);
                            }
                        }

                        string formattedsubstring = GetManager().GetString(I18NStringKey.UTILFUNCTIONS_FORMATTEDSUBSTRING);
                        // Cuts the list from the last occurrence of the localized
                        // FORMATTEDSUBSTRING text to its end.
                        invalidCharacters = invalidCharacters.Remove(invalidCharacters.LastIndexOf(formattedsubstring));

                        errorMessageText = GetManager().GetString(I18NStringKey.UTILFUNCTIONS_FILE_VALIDATE_FILENAME, invalidCharacters);
                    }

                    isValidFileName = false;
                }
                else if (!Directory.Exists(Path.GetDirectoryName(filePath)))
                {
                    // The missing-folder message reuses the invalid-name text, with the separator
                    // character filled in as the offending character.
                    errorMessageText = GetManager().GetString(I18NStringKey.UTILFUNCTIONS_FILE_VALIDATE_FILENAME, Path.DirectorySeparatorChar);
                    isValidFileName = false;
                }
                else if (File.Exists(filePath))
                {
                    errorMessageText = GetManager().GetString(I18NStringKey.UTILFUNCTIONS_FOLDER_VALIDATE_FILENAME, filePath);
                    // Switching to Yes/No turns the message into a question. isValidFileName stays
                    // true until the user answers.
                    buttons = MessageBoxButton.YesNo;
                }
            }
            catch (ArgumentException)
            {
                // ArgumentException and PathTooLongException from the path calls above both make
                // the result false, each with its own localized message.
                errorMessageText = GetManager().GetString(I18NStringKey.UTILFUNCTIONS_VALIDATE_PATH_ARGUMENT_EXCEPTION);
                isValidFileName = false;
            }
            catch (PathTooLongException)
            {
                errorMessageText = GetManager().GetString(I18NStringKey.UTILFUNCTIONS_VALIDATE_PATH_PATHTOOLONG_EXCEPTION);
                isValidFileName = false;
            }

            if (showErrorMessage && !string.IsNullOrEmpty(errorMessageText))
            {
                if (buttons == MessageBoxButton.YesNo)
                {
                    // Yes keeps the existing file valid for overwriting; No makes the result
                    // false.
                    isValidFileName = MessageBox.Show(errorMessageText, GetManager().GetString(I18NStringKey.SAVE_CHANGES_MESSAGE_TITLE), MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes;
                }
                else
                {
                    MessageBox.Show(errorMessageText, GetManager().GetString(I18NStringKey.ERROR_MESSAGE_TITLE), MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }

            return isValidFileName;
        }

        /// <summary>
        /// Validate path, filename and file extension
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="showErrorMessage"></param>
        /// <param name="fileExtension"></param>
        /// <returns>returns valid or not</returns>
        public static bool ValidateFileName(string filePath, bool showErrorMessage, string fileExtension)
        {
            // Validates a file that must already exist: first the name characters, then existence,
            // then the extension. fileExtension is either a semicolon-separated list of
            // dot-prefixed extensions matched case-sensitively, or a single extension matched
            // case-insensitively. So .XML passes against .xml but not against .xml;.txt. Messages
            // go through the dialog service.
            IMessageDialogService messageDialogService = Singleton<ServiceLocator>.Instance.GetMessageDialogService();

            bool isValidFileName = true;
            MessageBoxButton buttons = MessageBoxButton.OK;
            string errorMessageText = string.Empty;

            try
            {
                int lastBackslashIndex = filePath.LastIndexOf(Path.DirectorySeparatorChar);
                string invalidCharacters = string.Empty;
                string filename = filePath.Substring(lastBackslashIndex + 1, filePath.Length - (lastBackslashIndex + 1));

                if (filename.IndexOfAny(Path.GetInvalidFileNameChars()) != -1)
                {
                    if (showErrorMessage)
                    {
                        foreach (char ch in Path.GetInvalidFileNameChars())
                        {
                            if (filename.IndexOf(ch) != -1)
                            {
                                invalidCharacters += GetManager().GetString(I18NStringKey.UTILFUNCTIONS_FORMATTEDSUBSTRING, ch);
                            }
                        }

                        string formattedsubstring = GetManager().GetString(I18NStringKey.UTILFUNCTIONS_FORMATTEDSUBSTRING);
                        invalidCharacters = invalidCharacters.Remove(invalidCharacters.LastIndexOf(formattedsubstring));

                        errorMessageText = GetManager().GetString(I18NStringKey.UTILFUNCTIONS_FILE_VALIDATE_FILENAME, invalidCharacters);
                    }

                    isValidFileName = false;
                }
                else if (!File.Exists(filePath))
                {
                    errorMessageText = GetManager().GetString(I18NStringKey.ERROR_DOES_NOT_EXIT);
                    isValidFileName = false;
                }
                else if (fileExtension.Contains(';'))
                {
                    if (!fileExtension.Split(';').Contains(Path.GetExtension(filePath)))
                    {
                        errorMessageText = GetManager().GetString(I18NStringKey.UTILFUNCTIONS_VALIDATE_PATH_ARGUMENT_EXCEPTION);
                        isValidFileName = false;
                    }
                }
                else if ((string.Compare(Path.GetExtension(filePath), fileExtension, true) != 0))
                {
                    errorMessageText = GetManager().GetString(I18NStringKey.UTILFUNCTIONS_VALIDATE_PATH_ARGUMENT_EXCEPTION);
                    isValidFileName = false;
                }
            }
            catch (ArgumentException)
            {
                errorMessageText = GetManager().GetString(I18NStringKey.UTILFUNCTIONS_VALIDATE_PATH_ARGUMENT_EXCEPTION);
                isValidFileName = false;
            }
            catch (PathTooLongException)
            {
                errorMessageText = GetManager().GetString(I18NStringKey.UTILFUNCTIONS_VALIDATE_PATH_PATHTOOLONG_EXCEPTION);
                isValidFileName = false;
            }

            if (showErrorMessage && !string.IsNullOrEmpty(errorMessageText))
            {
                if (buttons == MessageBoxButton.YesNo)
                {
                    isValidFileName = messageDialogService.ShowYesNo(errorMessageText, CustomDialogIcons.Question, null, true) == CustomDialogResults.Yes;
                }
                else
                {
                    messageDialogService.ShowError(errorMessageText);
                }
            }

            return isValidFileName;
        }

        /// <summary>
        /// To show the errormessage if the file does not have write access
        /// </summary>
        /// <param name="filePath">filePath</param>
        /// <returns>ActionResult object with filled HasAccess and Message values</returns>
        public static ActionResult<bool> HasWriteAccessToFolder(string filePath, bool isInPlaceFirstMode = false)
        {
            // Checks write access by opening the file. An existing file is opened for append with
            // no sharing, which fails while another process holds it, and its content is left
            // untouched. A missing file is created and deleted again, so the folder ends as it
            // started.
            try
            {
                if (File.Exists(filePath))
                {
                    using (FileStream fs = File.Open(filePath, FileMode.Append, FileAccess.Write, FileShare.None))
                    {
                    }
                }
                else
                {
                    //Do not use File.Create() it will create a portion, thus the stream will have ownership to it, so won't be able to write again
                    using (var os = File.Open(filePath, FileMode.CreateNew, FileAccess.Write, FileShare.None))
                    {
                    }
                    // IMP: Need to delete this not to handle cleanup issues
                    if (File.Exists(filePath))
                    {
                        // Deleted right away so the probe file does not remain and later code can
                        // create the real file.
                        File.Delete(filePath);
                    }
                }
                return new ActionResult<bool>(true);
            }
            catch (IOException exc)
            {
                string errorMessage;
                if (isInPlaceFirstMode)
                {
                    errorMessage = GetManager().GetString(I18NStringKey.SecureExportInPlaceWritePermissionError);
                }
                else
                {
                    errorMessage = GetManager().GetString(I18NStringKey.UTILFUNCTIONS_FOLDER_ACCESS_FILE_BEING_USED, filePath);
                }

                Log.LogError(exc);
                //If the file is being used by another process we get such exception we need to show the user that the file is being used by another process
                //Checking if the hr of the exception is sharing bad exception, which should lead us to find if the file is being used by another process

                if (Marshal.GetHRForException(exc) == -2147024864)
                {
                    return new ActionResult<bool>(false, errorMessage);
                }
                return new ActionResult<bool>(false, exc.Message);
            }
            catch (UnauthorizedAccessException)
            {
                // Raised for a read-only file or a folder without write permission. The result is
                // false with an access message that names the path.
                return new ActionResult<bool>(false, GetManager().GetString(I18NStringKey.UTILFUNCTIONS_FM_DELETE_DEVICE_ACCESS_EXCEPTION, filePath));
            }
            return new ActionResult<bool>(true);
        }

        /// <summary>
        /// To show the error message if the file does not have read access
        /// </summary>
        /// <param name="filePath">filePath</param>
        /// <returns>returns true or false if it has access to folder</returns>
        public static bool HasReadAccessToFolder(string filePath)
        {
            // A missing file counts as readable. The open uses FileShare.Read, so it fails while
            // another process has the file open for writing. That IOException shows its message
            // and returns false. UnauthorizedAccessException is not caught and reaches the caller.
            bool accessToFolder = true;
            try
            {
                if (File.Exists(filePath))
                {
                    using (FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read))
                    {
                    }
                }
            }
            catch (IOException ex)
            {
                Singleton<ServiceLocator>.Instance.GetMessageDialogService().ShowError(ex.Message);
                accessToFolder = false;
            }
            return accessToFolder;
        }

        /// <summary>
        /// It remove the Triggers and DragDrop reference of the UI Element and its child element recursively.
        /// </summary>
        /// <param name="frameworkElement">The UI element which required removal of the Triggers and DragDrop references .</param>
        public static void RemoveTriggersAndDragDropReferencesFromElementAndChildElements(FrameworkElement frameworkElement)
        {
            // Walks the logical tree, so elements created only by templates are not reached.
            // TextBlock children are skipped together with their content, and children that are
            // not FrameworkElements, such as plain strings, are ignored.
            if (frameworkElement != null)
            {
                RemoveDragAndDropBinding(frameworkElement);
                RemoveTriggers(frameworkElement);

                foreach (var child in LogicalTreeHelper.GetChildren(frameworkElement))
                {
                    FrameworkElement childElement = child as FrameworkElement;
                    if (childElement != null && !(childElement is TextBlock))
                    {
                        RemoveTriggersAndDragDropReferencesFromElementAndChildElements(childElement);
                    }
                }
            }
        }

        /// <summary>
        /// It remove the Triggers reference of the UI Element.
        /// </summary>
        /// <param name="frameworkElement">The UI element which required removal of the DragDrop references .</param>
        public static void RemoveTriggers(FrameworkElement frameworkElement)
        {
            if (frameworkElement != null)
            {
                TriggerCollection TriggerCollection = null;
                TriggerCollection = Interaction.GetTriggers(frameworkElement);
                if (TriggerCollection != null)
                {
                    // Each trigger is detached before the collection is cleared so it drops its
                    // hooks on the element.
                    foreach (TriggerBase trigger in TriggerCollection)
                    {
                        if (trigger != null)
                        {
                            trigger.Detach();
                        }
                    }
                    Interaction.GetTriggers(frameworkElement).Clear();
                }

                BehaviorCollection behaviorCollection = null;
                behaviorCollection = Interaction.GetBehaviors(frameworkElement);
                if (behaviorCollection != null)
                {
                    // Detach gives each behavior its OnDetaching cleanup before the collection is
                    // emptied.
                    foreach (Behavior behavior in behaviorCollection)
                    {
                        behavior.Detach();
                    }

                    Interaction.GetBehaviors(frameworkElement).Clear();
                }
            }
        }
        /// <summary>
        /// It remove the DragDrop reference of the UI Element.
        /// </summary>
        /// <param name="frameworkElement">The UI element which required removal of the DragDrop references .</param>
        public static void RemoveDragAndDropBinding(FrameworkElement frameworkElement)
        {
            if (frameworkElement != null)
            {
                // Drag and drop registrations sit in two separate singletons, so both are asked to
                // drop this element.
                DragManager.Instance.RemoveElementsDragBindings(frameworkElement);
                DropManager.Instance.RemoveElementsDropBindings(frameworkElement);
            }
        }

        /// <summary>
        /// Clears all binding of given menu items.
        /// </summary>
        /// <param name="menuItem"> Menu Item</param>
        public static void ClearMenuItemBinding(MenuItem menuItem)
        {
            // Clears bindings, the command, its parameter, the reevaluation flag of
            // CommandParameterBehavior and the command bindings. It then recurses into submenus
            // and finally resets the item's stored property values.
            System.Windows.Data.BindingOperations.ClearAllBindings(menuItem);
            menuItem.Command = null;
            menuItem.CommandParameter = null;
            CommandParameterBehavior.SetIsCommandReevaluatedOnChange(menuItem, false);
            if (menuItem.CommandBindings != null && menuItem.CommandBindings.Count > 0)
            {
                menuItem.CommandBindings.Clear();
            }

            if (menuItem.Items != null && menuItem.Items.Count > 0)
            {
                // Only entries that are MenuItem are visited. Separators and data items are
                // skipped.
                foreach (MenuItem subMenuItem in menuItem.Items.OfType<MenuItem>())
                {
                    ClearMenuItemBinding(subMenuItem);
                }
            }

            // Runs last, after the children, because wiping the effective values drops every
            // locally stored property on this item, including those just changed above.
            ResetEffectiveValues(menuItem);  
        }

        /// <summary>
        /// Clear the context menu internal properties which prevents effective values to clear
        /// </summary>
        /// <param name="contextMenus">List of context menus</param>
        public static void ClearContextMenuInternalItems(List<ContextMenu> contextMenus)
        {
            // Uses reflection to reach private WPF fields by name: the menu's _parentPopup is set
            // to null, and that popup's _contextStorage is cleared. If either field is absent,
            // GetField returns null and its first use throws NullReferenceException.
            var internalPopUpField = typeof(ContextMenu).GetField("_parentPopup", BindingFlags.NonPublic | BindingFlags.Instance);
            var internalContextField = typeof(Popup).GetField("_contextStorage", BindingFlags.NonPublic | BindingFlags.Instance);

            foreach (var contextMenu in contextMenus)
            {
                var popup = internalPopUpField.GetValue(contextMenu) as Popup;
                internalPopUpField.SetValue(contextMenu, null);
                if (popup != null)
                {
                    internalContextField.SetValue(popup, null);
                }                    
            }
        }

        /// <summary>
        /// Clear the context menu internal properties which prevents effective values to clear
        /// </summary>
        /// <param name="contextMenu">Context menu</param>
        public static void ClearContextMenuInternalItems(ContextMenu contextMenu)
        {
            // Wraps the single menu in a list so it goes through the same reflection path.
            UtilityFunctions.ClearContextMenuInternalItems(new List<ContextMenu>() { contextMenu });
        }

        /// <summary>
        /// Method to clear the effective vakgues
        /// </summary>
        /// <param name="dependencyObject">The dependency Object</param>
        public static void ResetEffectiveValues(DependencyObject dependencyObject)
        {
            // Uses reflection to set DependencyObject's private _effectiveValues array to null.
            // Every local value, binding and expression stored on the object is dropped at once.
            typeof(DependencyObject).GetField("_effectiveValues", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(dependencyObject, null);
        }

        /// <summary>
        /// Clears the internal values, done for releasing the references.
        /// Instead of clearing the entire element, setting the parent references to null.
        /// </summary>
        public static void ClearCheckBoxInternalValues(IList<CheckBox> checkBoxList)
        {
            // Clears both the visual parent field on Visual and the logical parent field on
            // FrameworkElement. The check boxes then no longer point to their containers, while
            // the containers' own child collections are left unchanged.
            var internalFieldVisual = typeof(Visual).GetField("_parent", BindingFlags.NonPublic | BindingFlags.Instance);
            var internalFieldFrameworkElement = typeof(FrameworkElement).GetField("_parent", BindingFlags.NonPublic | BindingFlags.Instance);

            foreach (var node in checkBoxList)
            {
                internalFieldVisual.SetValue(node, null);

                internalFieldFrameworkElement.SetValue(node, null);
            }
        }

        /// <summary>
        /// Method to replace -1 Version parts to 0
        /// </summary>
        /// <param name="versionToFix">Version Information</param>
        /// <returns>returns readable version</returns>
        public static Version ZeroUnspecifiedVersionParts(Version versionToFix)
        {
            int minor = versionToFix.Minor;
            int build = versionToFix.Build;
            int revision = versionToFix.Revision;

            // Suppressing FXC issue due to operator precedence                                    
            if(minor == -1) minor = 0;
            if(build == -1) build = 0;
            if(revision == -1) revision = 0;


            return new Version(versionToFix.Major, minor, build, revision);
        }

        /// <summary>
        /// Get Application bounds to matain bounds of above windows
        /// </summary>
        /// <returns>returns rect shape.</returns>
        public static Rect GetApplicationBounds()
        {
            Rect value;

            try
            {
                // RestoreBounds is the window's normal-state rectangle, even while it is maximized
                // or minimized. With no current application, the default empty Rect is returned.
                value = System.Windows.Application.Current?.MainWindow?.RestoreBounds ?? default;
            }
            catch (ArgumentException)
            {
                value = default;
            }

            return value;
        }

        /// <summary>
        /// To create directory with the outputpath name , if 
        /// directory exist , then next available name will be used
        /// </summary>
        /// <param name="outputPath"></param>
        /// <returns>created directory path</returns>
        public static string CreateDirectoryForNextAvailableName(string outputPath)
        {
            // Appends (1), (2) and so on directly to the given path, with no space, until a free
            // name is found. If Out and Out(1) exist, the result is Out(2). In test mode nothing
            // is checked or created and the path comes back unchanged.
            if (!IsInTestMode)
            {
                if (Directory.Exists(outputPath))
                {
                    int counter = 0;

                    string foldername;
                    do
                    {
                        counter++;
                        foldername = "(" + counter + ")";
                    } while (Directory.Exists(outputPath + foldername));

                    outputPath = outputPath + foldername;
                }
                //if not exist , create folder
                Directory.CreateDirectory(outputPath);
            }
            return outputPath;
        }

        /// <summary>
        /// To verify the user has access to the specified path
        /// </summary>
        /// <param name="outputPath">The path</param>
        /// <returns>Access flag</returns>
        public static bool DoesUserHavePathAccess(string outputPath)
        {
            if (!IsInTestMode)
            {
                // Checks access by creating a Temp folder, or Temp(1) and so on if names are
                // taken, inside the path and deleting it again. Any failure is logged and reported
                // as no access. A path that did not exist is created on the way and left in place,
                // since CreateDirectory builds missing parents. Test mode always gives true.
                string tempDirPath = Path.Combine(outputPath, "Temp");

                try
                {
                    tempDirPath = CreateDirectoryForNextAvailableName(tempDirPath);
                    Directory.Delete(tempDirPath);
                    return true;
                }
                catch (Exception ex)
                {
                    Log.LogError(ex);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Gets the next available file name
        /// </summary>
        /// <param name="fileName">The filename</param>
        /// <param name="directory">The folder containing the file</param>
        /// <param name="predicate">The predicate used to verify the next filename exists</param>
        /// <returns>The next available filename</returns>
        public static string GetNextAvailableFileName(string fileName, string directory, Predicate<string> predicate)
        {
            // The predicate returns true for a usable name. The name itself is tried first, then
            // base(1).ext, base(2).ext and so on, with the counter placed before the extension:
            // report.csv becomes report(1).csv. It loops until the predicate accepts, and only the
            // file name, without the directory, is returned.
            string extension = Path.GetExtension(fileName);
            string baseName = Path.GetFileNameWithoutExtension(fileName);

            if (!predicate(Path.Combine(directory, fileName)))
            {
                int counter = 0;

                string suffix;
                do
                {
                    counter++;
                    suffix = "(" + counter + ")";
                } while (!predicate(Path.Combine(directory, baseName + suffix + extension)));

                fileName = baseName + suffix + extension;
            }
            return fileName;
        }

        /// <summary>
        /// To focus on next UI element
        /// </summary>
        /// <param name="e">RoutedEventArgs</param>
        public static void MoveFocusToNextUIElement(RoutedEventArgs e)
        {
            // Source must be a FrameworkElement or the cast throws. The event is marked handled
            // only when focus actually moved, so at the end of the tab order it still reaches
            // other handlers.
            if (((FrameworkElement)e.Source).MoveFocus(new TraversalRequest(FocusNavigationDirection.Next)))
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// To update the last save location in the relevant XML file if that file exists or to create the XML file and save the location.
        /// </summary>
        /// <param name="initialDirectory">The path that needs to be saved</param>
        public static void UpdateOrSaveLastLocation(string initialDirectory)
        {
            // Creates the given folder and the settings folder. It then either writes a new
            // Locations file with one entry, or updates the entry for the current product version,
            // adding one if none exists. Each product version keeps a single Path. Any error is
            // logged and not rethrown.
            var xmlDocument = new XmlDocument();

            try
            {
                // The remembered folder is created if it does not exist yet, so it exists right
                // after being saved.
                CreateDirectoryIfNotPreset(initialDirectory);
                CreateDirectoryIfNotPreset(Path.GetDirectoryName(lastSavedPath));

                if (!File.Exists(lastSavedPath))
                {
                    //Creating a root node
                    XmlNode rootNode = xmlDocument.CreateElement("Locations");
                    xmlDocument.AppendChild(rootNode);

                    xmlDocument = AppendNode(initialDirectory, xmlDocument);
                }
                else
                {
                    xmlDocument.Load(lastSavedPath);

                    var applicationNodeList = xmlDocument.GetElementsByTagName("Application");
                    bool foundEntry = false;

                    for (int i = 0; i < applicationNodeList.Count; i++)
                    {
                        // Attributes are looked up by name here, while ReadPath reads Path by
                        // position. An entry without a Version attribute throws on this line, and
                        // that is caught and logged below.
                        if (applicationNodeList[i].Attributes["Version"].Value == System.Windows.Forms.Application.ProductVersion)
                        {
                            applicationNodeList[i].Attributes["Path"].Value = initialDirectory;
                            foundEntry = true;
                            break;
                        }
                    }

                    if (!foundEntry)
                    {
                        xmlDocument = AppendNode(initialDirectory, xmlDocument);
                    }
                }

                // Save writes the whole document back and replaces the file.
                xmlDocument.Save(lastSavedPath);

            }
            catch (Exception ex)
            {
                Log.LogError(ex);
            }
        }

        /// <summary>
        /// Ensures that the given directory exists before use.
        /// </summary>
        /// <param name="directory">Path of a directory to ensure exists</param>
        public static void CreateDirectoryIfNotPreset(string directory)
        {
            if (!Directory.Exists(directory))
            {
                Directory.CreateDirectory(directory);
            }
        }

        /// <summary>
        /// Sets the caret index of textbox
        /// </summary>
        /// <param name="textBox">TextBox</param>
        public static void SetCursorIndex(TextBox textBox)
        {
            if (textBox != null)
            {
                // Puts the caret after the last character without selecting anything.
                textBox.CaretIndex = textBox.Text.Length;
            }
        }

        /// <summary>
        /// Writes Version before Path, the order ReadPath relies on when it reads Attributes[1].
        /// The document must already have a root element, or DocumentElement is null.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1", Justification = "Execution is in abort with out arguments validation")]
        private static XmlDocument AppendNode(string initialDirectory, XmlDocument xmlDocument)
        {
            //Creating the Application node
            XmlElement applicationNode = xmlDocument.CreateElement("Application");

            //Appending version and path attributes to the Application node
            XmlAttribute versionAttribute = xmlDocument.CreateAttribute("Version");
            versionAttribute.Value = System.Windows.Forms.Application.ProductVersion;
            applicationNode.Attributes.Append(versionAttribute);

            XmlAttribute pathAttribute = xmlDocument.CreateAttribute("Path");
            pathAttribute.Value = initialDirectory;
            applicationNode.Attributes.Append(pathAttribute);

            // Appending the Application node to the Root node
            xmlDocument.DocumentElement.AppendChild(applicationNode);
            return xmlDocument;
        }

        /// <summary>
        /// Gets the specified point translated to the coordinate space of a sibling control.
        /// </summary>
        /// <param name="item">The item the_ point is expressed in..</param>
        /// <param name="pointToTranslate">The_ point to translate.</param>
        /// <param name="relativeTo">The_ object whose coordinate space should be translated into.</param>
        /// <returns>The <see cref="Point"/> in the coordinate system of <paramref name="relativeTo"/>.</returns>
        public static Point TranslatedPoint(UIElement item, Point pointToTranslate, UIElement relativeTo)
        {
            // If the relativeTo element is not set, we can't translate, so just return
            // the original point.
            if (relativeTo == null || item == null)
            {
                // A missing element logs the point and returns it unchanged, so callers cannot
                // tell that no translation happened.
                Log.LogInformation("Point {Point} not translated\r\nUiElement = {UiElement}\r\nRelativeTo = {RelativeTo}", pointToTranslate, item, relativeTo);
                return pointToTranslate;
            }

            // relativeTo must be a visual ancestor of item; otherwise TransformToAncestor throws
            // InvalidOperationException.
            return item.TransformToAncestor(relativeTo)  .Transform(pointToTranslate);
        }

        /// <summary>
        /// Returns time designator based on given sub part culture time designator 
        /// </summary>
        /// <param name="value">Sub Part Culture Time Designator</param>
        /// <returns>time designator string</returns>
        public static string SetTimeDesignator(string value)
        {
            // Expands a prefix of the current culture's designator to its full text, ignoring
            // case. In an English culture p or pM gives PM, and a gives AM. PM is checked first,
            // so a prefix matching both gives PM. Null, empty or unmatched input throws the
            // application's invalid-argument exception.
            if (!string.IsNullOrEmpty(value) && PMDesignator.ToLower().StartsWith(value.ToLower()))
            {
                value = PMDesignator;
            }
            else if (!string.IsNullOrEmpty(value) && AMDesignator.ToLower().StartsWith(value.ToLower()))
            {
                value = AMDesignator;
            }
            else
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.UTILFUNCTIONS_SETTIMEDESIGNATOR_ARGUMENTEXCEPTION, ExceptionSeverity.Warning);
            }
            return value;
        }

        /// <summary>
        /// Returns PM Designator based on current culture
        /// </summary>
        public static string PMDesignator
        {
            get
            {
                // Read from CurrentCulture on every access, so it follows culture changes at run
                // time.
                return CultureInfo.CurrentCulture.DateTimeFormat.PMDesignator;
            }
        }

        /// <summary>
        /// Returns AM Designator based on current culture
        /// </summary>
        public static string AMDesignator
        {
            get
            {
                return CultureInfo.CurrentCulture.DateTimeFormat.AMDesignator;
            }
        }

        /// <summary>
        /// Test if the AM/PM designator should be shown based on the current culture
        /// </summary>
        public static bool ShowAMPMDesignator => (CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern.Contains("t") || CultureInfo.CurrentCulture.DateTimeFormat.LongTimePattern.Contains("t"));

        /// <summary>
        /// Generates RA2 to RA3 Report.
        /// </summary>
        /// <param name="projectName">Name of the Project</param>
        /// <param name="errorMessage">error message to generate the report</param>
        /// <returns>A string containing the error message, with project name, time details and other headings appended to it</returns>
        public static string GenerateRa2ToRa3Report(string projectName, string errorMessage)
        {
            // Builds the heading, separator, project name and completion time, then appends
            // errorMessage unchanged. Each line ends with a space and \n, not Environment.NewLine.
            // The localized strings are fetched with a null culture.
            System.Text.StringBuilder ra2ToRa3ReportBuilder = new System.Text.StringBuilder();

            ra2ToRa3ReportBuilder.Append($"{GetReader().GetInstance().GetString(I18NStringKey.RA2_TO_RA3_REPORT_HEADING, (CultureInfo)null)} \n");
            ra2ToRa3ReportBuilder.Append($"{headingSeparator} \n\n");

            // Set current datetime in general DateTime format
            string dtNow = DateTime.Now.ToString("MM/dd/yyyy HH:mm:ss tt");

            // The timestamp pattern combines 24-hour HH with tt and uses the current culture's
            // separators and designators, so 14:05 shows as 14:05:00 PM in an English culture.
            ra2ToRa3ReportBuilder.Append($"{GetReader().GetInstance().GetString(I18NStringKey.CONV_EXPORT_VALIDATION_MSG_PROJECT_NAME_HEADING, (CultureInfo)null)}: {projectName} \n");
            ra2ToRa3ReportBuilder.Append($"{GetReader().GetInstance().GetString(I18NStringKey.CONV_EXPORT_VALIDATION_MSG_EXPORT_COMPLETED_DTTM_HEADING, (CultureInfo)null)}: {dtNow} \n\n");

            ra2ToRa3ReportBuilder.Append(errorMessage);

            return ra2ToRa3ReportBuilder.ToString();
        }

        /// <summary>
        /// To allow the message to save to Text file.
        /// </summary>
        /// <param name="defaultFileName">The default text file to be saved</param>       
        /// <param name="content">The message string</param>        
        public static void SaveTextMessage(string defaultFileName, string content)
        {
            SaveMessage(defaultFileName, content, textFilefilter);
        }

        /// <summary>
        /// To allow the message to save to custom File(Excel or Text file).
        /// </summary>
        /// <param name="defaultFileName">The default filename to be saved</param>
        /// <param name="content">The message string</param>
        /// <param name="fileFilter">The filter for the save dialog file browser</param>
        private static void SaveMessage(string defaultFileName, string content, string fileFilter)
        {
            // The save dialog comes from the service locator, but errors go through a newly
            // created MessageDialogService. After the user confirms, write access is checked
            // first, then the content plus a line break is appended. An existing file keeps its
            // content and gets the message added at its end.
            Services.ISaveFileService dialog = Singleton<ServiceLocator>.Instance.GetSaveFileService();
            Services.MessageDialogService dialogService = new Services.MessageDialogService();
            dialog.Filter = fileFilter;
            dialog.FileName = defaultFileName;
            if (dialog.ShowDialog().GetValueOrDefault())
            {
                string fileName = dialog.FileName;
                try
                {
                    ActionResult<bool> result = HasWriteAccessToFolder(fileName);
                    if (!result.Result)
                    {
                        dialogService.ShowError(result.Message);
                    }
                    else
                    {
                        using (StreamWriter wRTxtFile = new StreamWriter(fileName, true))
                        {
                            wRTxtFile.WriteLine(content);
                        }
                    }
                }
                catch (Exception ex)
                {
                    Log.LogError(ex);
                    dialogService.ShowError(ex.Message);
                }
            }

        }
        #endregion Methods

    }
}
