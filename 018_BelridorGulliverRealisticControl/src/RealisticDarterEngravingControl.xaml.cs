/*
 * Shows a two-line engraving preview and passes all of its editing work to EngravingHelper. The
 * template stacks two spell-highlighting text boxes whose colour and height follow
 * EngravingTextColor and TextBoxHeight. Only the first box is filled from the data context's Text.
 * Every text edit, paste check, paste, focus change and colour change is forwarded to
 * EngravingHelper together with the EngravingData data context, so this class holds no trimming or
 * caret rules of its own. A double-click moves Mode from View to Edit.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Belridor.Gulliver.ModelViews;
using static Belridor.Gulliver.ModelViews.EngravingData;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.RealisticControls
{
    /// <summary>
    /// Interaction logic for RealisticDarterEngravingControl.xaml
    /// </summary>
    public partial class RealisticDarterEngravingControl : UserControl
    {
        public static readonly DependencyProperty IsEditingProperty =
            DependencyProperty.Register("IsEditing", typeof(bool), typeof(RealisticDarterEngravingControl),
                new UIPropertyMetadata(false));

        public static readonly DependencyProperty AlwaysEditableProperty =
            DependencyProperty.Register("AlwaysEditable", typeof(bool), typeof(RealisticDarterEngravingControl),
                new UIPropertyMetadata(false));

        public static readonly DependencyProperty UseEngravingPositionMarginsProperty =
            DependencyProperty.Register("UseEngravingPositionMargins", typeof(bool), typeof(RealisticDarterEngravingControl),
                new UIPropertyMetadata(true));

        /// <summary>
        /// The default is black. The change callback forwards every new brush to EngravingHelper,
        /// so a colour set from outside reaches that helper as well as the bound Foreground of both
        /// text boxes.
        /// </summary>
        public static readonly DependencyProperty EngravingTextColorProperty =
            DependencyProperty.Register("EngravingTextColor", typeof(Brush), typeof(RealisticDarterEngravingControl),
                new UIPropertyMetadata(new SolidColorBrush(Colors.Black), EngravingTextColorChanged));

        public static readonly DependencyProperty TextBoxHeightProperty =
            DependencyProperty.Register("TextBoxHeight", typeof(double), typeof(RealisticDarterEngravingControl),
                new UIPropertyMetadata(20.0));

        public RealisticDarterEngravingControl()
        {
            InitializeComponent();
        }

        public bool IsEditing
        {
            get => (bool)GetValue(IsEditingProperty);

            set => SetValue(IsEditingProperty, value);
        }

        public bool AlwaysEditable
        {
            get => (bool)GetValue(AlwaysEditableProperty);

            set => SetValue(AlwaysEditableProperty, value);
        }

        public bool UseEngravingPositionMargins
        {
            get => (bool)GetValue(UseEngravingPositionMarginsProperty);

            set => SetValue(UseEngravingPositionMarginsProperty, value);
        }

        public Brush EngravingTextColor
        {
            get => (Brush)GetValue(EngravingTextColorProperty);

            set => SetValue(EngravingTextColorProperty, value);
        }

        public double TextBoxHeight
        {
            get => (double)GetValue(TextBoxHeightProperty);

            set => SetValue(TextBoxHeightProperty, value);
        }

        private static void EngravingTextColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var engravingControl = (RealisticDarterEngravingControl)d;
            EngravingHelper.OnEngravingTextColorChanged(engravingControl, engravingControl.EngravingTextColor);
        }

        private void DarterEngravingTextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            // TemplatedParent is null when this control is not placed inside a RadioButton's
            // template, so the helper can receive a null button.
            EngravingHelper.OnEngravingTextBoxGotFocus(TemplatedParent as RadioButton, sender as TextBox, e);
        }

        /// <summary>
        /// The style's EventSetter attaches this handler to both text boxes. It only switches
        /// View to Edit; any other mode is left as it is.
        /// </summary>
        private void DarterEngravingTextBoxControl_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (this.Mode == EngravingControlModes.View)
            {
                this.Mode = EngravingControlModes.Edit;
            }
        }

        private void DarterEngravingTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // The false flag marks the first text box, which is the one bound to the data
            // context's Text.
            EngravingHelper.OnEngravingTextChanged(sender as TextBox, DataContext as EngravingData, false);
        }

        private void DarterSecondEngravingTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // The true flag marks the second text box, which has no Text binding of its own.
            EngravingHelper.OnEngravingTextChanged(sender as TextBox, DataContext as EngravingData, true);
        }

        private void CanPaste(object sender, CanExecuteRoutedEventArgs e)
        {
            // Both text boxes use this CanExecute handler and the Paste handler below, so the
            // helper tells them apart only by the TextBox it receives.
            EngravingHelper.CanPaste(sender as TextBox, DataContext as EngravingData, e);
        }

        private void Paste(object sender, ExecutedRoutedEventArgs e)
        {
            EngravingHelper.OnPaste(sender as TextBox, DataContext as EngravingData);
        }

        /// <summary>
        /// This is a plain auto-property, not a dependency property, so changing it raises no
        /// notification and cannot be bound from XAML.
        /// </summary>
        public EngravingControlModes Mode
        {
            get;
            set;
        }
    }
}
