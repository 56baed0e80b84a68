/*
 * Code-behind for a panel whose grid, add button and advanced-settings pane are driven by
 * dependency properties that a parent view sets or binds; the XAML reaches them through
 * RelativeSource ancestor bindings. The details pane shows the grid's selected item in a template
 * of text boxes and is visible only while the ShowAdvancedSettings toggle is checked. Each of
 * those boxes selects its text again when it gains focus or mouse capture. On losing focus it
 * calls UpdateTarget, so the text is replaced by the value the bound source now holds. The four
 * hour and minute boxes also reload from the source on focus, before selecting.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace Belridor.Gulliver.QuantumResi.Design
{
    public partial class SensorModeDetailView : UserControl
    {
        public SensorModeDetailView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Gets or sets the ItemsSource property.  This dependency property indicates the collection of sensormodedetailviewmodel objects.
        /// </summary>
        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        /// <summary>
        /// Registered without metadata, so the default is null and the grid shows no rows until a
        /// parent supplies a collection.
        /// </summary>
        public static readonly DependencyProperty ItemsSourceProperty =
            DependencyProperty.Register("ItemsSource", typeof(IEnumerable), typeof(SensorModeDetailView));

        /// <summary>
        /// Gets or sets the DeleteSensorModeCommand property.  This dependency property indicates the command to invoke while deleting selected sensormode.
        /// </summary>
        public ICommand DeleteSensorModeCommand
        {
            get { return (ICommand)GetValue(DeleteSensorModeCommandProperty); }
            set { SetValue(DeleteSensorModeCommandProperty, value); }
        }

        public static readonly DependencyProperty DeleteSensorModeCommandProperty =
            DependencyProperty.Register("DeleteSensorModeCommand", typeof(ICommand), typeof(SensorModeDetailView));

        /// <summary>
        /// Gets or sets the StartTimeTypeChangedCommand property.  This dependency property indicates the command to invoke when start time type radio button is checked.
        /// </summary>
        public ICommand StartTimeTypeChangedCommand
        {
            get { return (ICommand)GetValue(StartTimeTypeChangedCommandProperty); }
            set { SetValue(StartTimeTypeChangedCommandProperty, value); }
        }

        public static readonly DependencyProperty StartTimeTypeChangedCommandProperty =
            DependencyProperty.Register("StartTimeTypeChangedCommand", typeof(ICommand), typeof(SensorModeDetailView));

        /// <summary>
        /// Gets or sets the EndTimeTypeChangedCommand property.  This dependency property indicates the command to invoke when end time type radio button is checked.
        /// </summary>
        public ICommand EndTimeTypeChangedCommand
        {
            get { return (ICommand)GetValue(EndTimeTypeChangedCommandProperty); }
            set { SetValue(EndTimeTypeChangedCommandProperty, value); }
        }

        public static readonly DependencyProperty EndTimeTypeChangedCommandProperty =
            DependencyProperty.Register("EndTimeTypeChangedCommand", typeof(ICommand), typeof(SensorModeDetailView));

        /// <summary>
        /// Gets or sets the DisplayAddSensorModePopupCommand property.  This dependency property indicates the command to invoke when add new sensor mode popup is invoked.
        /// </summary>
        public ICommand DisplayAddSensorModePopupCommand
        {
            get { return (ICommand)GetValue(DisplayAddSensorModePopupCommandProperty); }
            set { SetValue(DisplayAddSensorModePopupCommandProperty, value); }
        }

        /// <summary>
        /// The add button's Command binds to this property, so while it is null the button has no
        /// command to run.
        /// </summary>
        public static readonly DependencyProperty DisplayAddSensorModePopupCommandProperty =
            DependencyProperty.Register("DisplayAddSensorModePopupCommand", typeof(ICommand), typeof(SensorModeDetailView));
 

        /// <summary>
        /// Event handler for a time TextBox receiving focus, refreshes its binding and selects its text.
        /// </summary>
        /// <param name="sender">The TextBox that invoked this event.</param>
        /// <param name="e">Arguments of the event.</param>
        private void TimeTextBox_Loaded(object sender, RoutedEventArgs e)
        {
            //refresh to get the recurring value
            ((TextBox)sender).GetBindingExpression(TextBox.TextProperty).UpdateTarget();
            // Despite its name, this handler runs on GotFocus, through the EventSetters of the
            // four hour and minute styles. The reload comes first because replacing Text after
            // selecting would drop the selection. Every box wired to these handlers binds Text.
            // Without that binding, GetBindingExpression would return null and the call would
            // throw.
            UtilityFunctions.FocusTextBoxWithSelection((TextBox)sender);
        }

        /// <summary>
        /// Wired to GotFocus only on the occupied and unoccupied level boxes. It selects the text
        /// without reloading it from the source.
        /// </summary>
        private void TextBox_Loaded(object sender, RoutedEventArgs e)
        {
            UtilityFunctions.FocusTextBoxWithSelection((TextBox)sender);
        }

        /// <summary>
        /// Refreshes the text of the textbox from its binding source.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            ((TextBox)sender).GetBindingExpression(TextBox.TextProperty).UpdateTarget();
        }

        /// <summary>
        /// IsMouseCaptureWithin changes both when a click captures the mouse and when it is
        /// released. The text is therefore selected again after the release, so a click into the
        /// box leaves the whole value selected rather than placing the caret.
        /// </summary>
        private void TextBox_IsMouseCaptureWithinChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            UtilityFunctions.FocusTextBoxWithSelection((TextBox)sender);
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded can fire again each time the control re-enters the visual tree. Each time,
            // the advanced pane is collapsed through the BooleanToVisibilityConverter on
            // DetailsGrid, whatever state the toggle was left in.
            ShowAdvancedSettings.IsChecked = false;
        }
    }
}
