/*
 * Code-behind for the schedule override side panel: it stores its UIContext in its own resource
 * dictionary and handles focus and mouse events for the text boxes and list in its markup. Text
 * boxes get focus with their text selected when they load, gain focus or gain or lose mouse
 * capture. On focus loss their text is re-read from the binding, which drops typing never sent to
 * the source. Some mouse events are marked handled so they stop routing: button-up on an element
 * inside a popup, and certain double-clicks in the list.
 */
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;

namespace Belridor.Gulliver.QuantumResi.Programming
{
/// <summary>
    /// View class that represents user interface CalendarLeftNavView to manage CalendarViewModel
    /// </summary>
    public partial class CalendarLeftNavView : UserControl, IView, IUIContextAware
    {
        /// <summary>
        /// Initializes a new instance of the CalendarLeftNavView class.
        /// </summary>
        /// <param name="uiContext">The UIContext</param>
        public CalendarLeftNavView(UIContext uiContext)
        {
            // Stored before InitializeComponent, so the UIContext resource already exists while
            // the markup that may refer to it is loaded.
            UIContext = uiContext;
            InitializeComponent();
        }

        /// <summary>
        /// Gets the UIContext.
        /// </summary>
        /// <value>The UIContext</value>
        public UIContext UIContext
        {
            get
            {
                // The as cast gives null if the entry is missing or has another type.
                return Resources["UIContext"] as UIContext;
            }

            private set
            {
                Resources["UIContext"] = value;
            }
        }

        /// <summary>
        /// Event handler for EditableOverrideScheduleTextBox_Loaded
        /// </summary>
        /// <param name="sender">The event sender</param>
        /// <param name="e">The RoutedEventArgs</param>
        private void EditableOverrideScheduleTextBox_Loaded(object sender, RoutedEventArgs e)
        {
            UtilityFunctions.FocusTextBoxWithSelection((TextBox)sender);
        }

        /// <summary>
        /// Handles the PreviewMouseLeftButtonUp event of the PopupContainer control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="args">The RoutedEventArgs.</param>
        private void PopupContainer_PreviewMouseLeftButtonUp(object sender, RoutedEventArgs args)
        {
            FrameworkElement element = args.OriginalSource as FrameworkElement;
            // Only button-ups whose source element's logical parent is a Popup are stopped;
            // marking the preview event handled keeps it from reaching later handlers.
            if (element != null && (element.Parent is Popup))
            {
                args.Handled = true;
            }
        }

        /// <summary>
        /// Handles the Loaded event of the TextBox control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The RoutedEventArgs.</param>
        private void TextBox_Loaded(object sender, RoutedEventArgs e)
        {
            // Wired in the markup to both Loaded and GotFocus, despite its name.
            UtilityFunctions.FocusTextBoxWithSelection((TextBox)sender);
        }

        /// <summary>
        /// Handles the Loaded event of the TimeTextBox control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The RoutedEventArgs.</param>
        private void TimeTextBox_Loaded(object sender, RoutedEventArgs e)
        {
            // Refresh the text from the bound source.
            BindingOperations.GetBindingExpression((DependencyObject)sender, TextBox.TextProperty).UpdateTarget();
            // The markup hooks this handler to GotFocus, so each focus reloads the text from the
            // source and then selects it. The sender must have a binding on Text; otherwise
            // GetBindingExpression returns null and the call throws.
            UtilityFunctions.FocusTextBoxWithSelection((TextBox)sender);
        }

        /// <summary>
        /// Handles the LostFocus event of the TextBox control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The RoutedEventArgs.</param>
        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            // Refresh the text from the bound source.
            BindingOperations.GetBindingExpression((DependencyObject)sender, TextBox.TextProperty).UpdateTarget();
        }

        /// <summary>
        /// Handles the IsMouseCaptureWithinChanged event of the TextBox control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The DependencyPropertyChangedEventArgs.</param>
        private void TextBox_IsMouseCaptureWithinChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Runs on both gaining and losing mouse capture within the box, applying focus and
            // selection again each time.
            UtilityFunctions.FocusTextBoxWithSelection((TextBox)sender);
        }

        /// <summary>
        /// Event handler for MouseDoubleClick Event on ListBox control
        /// </summary>
        /// <param name="sender">The event sender</param>
        /// <param name="e">The MouseButtonEventArgs</param>
        private void ListBox_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // A double-click is marked handled, so it stops bubbling past the list, when a
            // ListBoxItem is found from its source or the source lies inside a ComboBoxItem; other
            // double-clicks keep routing.
            if (UtilityFunctions.FindVisualChild<ListBoxItem>(e.OriginalSource as DependencyObject) != null)
            {
                e.Handled = true;
            }
            else if (UtilityFunctions.FindParent<ComboBoxItem>(e.OriginalSource as DependencyObject) != null)
            {
                e.Handled = true;
            }
        }
    }
}
