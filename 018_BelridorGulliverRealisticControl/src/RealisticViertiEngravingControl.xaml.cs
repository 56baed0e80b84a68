/*
 * Code-behind for a user control whose template shows two spell-highlighting engraving text boxes,
 * tagged 0 and 1, with their height and text brush bound to this control's TextBoxHeight and
 * EngravingTextColor. Focus, text-change and paste events from either box are routed here and
 * forwarded to EngravingHelper, together with the box and the control's EngravingData context. For
 * text changes, a flag also tells the second box from the first. Double-clicking a box is the only
 * place the control changes its own Mode, switching it from ReadOnly to Editable.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.ModelViews;

namespace Belridor.Gulliver.RealisticControls
{
    /// <summary>
    /// Interaction logic for RealisticViertiEngravingControl.xaml
    /// </summary>
    public partial class RealisticViertiEngravingControl : UserControl
    {
        public static readonly DependencyProperty IsEditingProperty =
            DependencyProperty.Register("IsEditing", typeof(bool), typeof(RealisticViertiEngravingControl), new UIPropertyMetadata(false));

        public static readonly DependencyProperty AlwaysEditableProperty =
            DependencyProperty.Register("AlwaysEditable", typeof(bool), typeof(RealisticViertiEngravingControl), new UIPropertyMetadata(false));

        public static readonly DependencyProperty UseEngravingPositionMarginsProperty =
            DependencyProperty.Register("UseEngravingPositionMargins", typeof(bool), typeof(RealisticViertiEngravingControl), new UIPropertyMetadata(true));

        public static readonly DependencyProperty EngravingTextColorProperty =
            DependencyProperty.Register("EngravingTextColor", typeof(System.Windows.Media.Brush), typeof(RealisticViertiEngravingControl),
            new UIPropertyMetadata(new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Black), EngravingTextColorChanged));

        /// <summary>
        /// Runs on each change of EngravingTextColor, but not for the default black brush at
        /// construction. It passes the control and the new brush, read back through the property,
        /// to EngravingHelper.
        /// </summary>
        private static void EngravingTextColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var realisticViertiEngravingControl = (RealisticViertiEngravingControl)d;
            EngravingHelper.OnEngravingTextColorChanged(realisticViertiEngravingControl, realisticViertiEngravingControl.EngravingTextColor);
        }

        public static readonly DependencyProperty TextBoxHeightProperty =
            DependencyProperty.Register("TextBoxHeight", typeof(double), typeof(RealisticViertiEngravingControl), new UIPropertyMetadata(20D));

        /// <summary>
        /// A plain CLR property, so assigning it raises no change notification and bindings on Mode
        /// do not see the double-click switch.
        /// </summary>
        public EngravingData.EngravingControlModes Mode { get; set; }

        public RealisticViertiEngravingControl()
        {
            InitializeComponent();
        }

        public bool IsEditing
        {
            get { return ((bool)(GetValue(IsEditingProperty))); }
            set { SetValue(IsEditingProperty, value); }
        }

        public bool AlwaysEditable
        {
            get { return ((bool)(GetValue(AlwaysEditableProperty))); }
            set { SetValue(AlwaysEditableProperty, value); }
        }

        public bool UseEngravingPositionMargins
        {
            get { return ((bool)(GetValue(UseEngravingPositionMarginsProperty))); }
            set { SetValue(UseEngravingPositionMarginsProperty, value); }
        }

        public System.Windows.Media.Brush EngravingTextColor
        {
            get { return ((System.Windows.Media.Brush)(GetValue(EngravingTextColorProperty))); }
            set { SetValue(EngravingTextColorProperty, value); }
        }

        public double TextBoxHeight
        {
            get { return ((double)(GetValue(TextBoxHeightProperty))); }
            set { SetValue(TextBoxHeightProperty, value); }
        }

        private void ViertiEngravingTextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            // TemplatedParent is non-null only when this control is built by a template. If that
            // parent is not a RadioButton, null is passed on.
            EngravingHelper.OnEngravingTextBoxGotFocus(this.TemplatedParent as RadioButton, sender as TextBox, e);
        }

        private void ViertiEngravingTextBoxControl_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Only View is promoted to Edit; any other mode is left as it is.
            if (this.Mode == EngravingData.EngravingControlModes.View)
            {
                this.Mode = EngravingData.EngravingControlModes.Edit;
            }
        }

        private void ViertiEngravingTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // False marks the first box (Tag 0), while the second box's handler passes true. The
            // data argument is null whenever DataContext is not an EngravingData.
            EngravingHelper.OnEngravingTextChanged(sender as TextBox, this.DataContext as EngravingData, false);
        }

        private void ViertiSecondEngravingTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            EngravingHelper.OnEngravingTextChanged(sender as TextBox, this.DataContext as EngravingData, true);
        }

        private void CanOnPaste(object sender, CanExecuteRoutedEventArgs e)
        {
            // Both boxes' paste bindings come here, so paste permission and pasted text are
            // handled by EngravingHelper with the same box and data as text changes.
            EngravingHelper.CanPaste(sender as TextBox, this.DataContext as EngravingData, e);
        }

        private void OnPaste(object sender, ExecutedRoutedEventArgs e)
        {
            EngravingHelper.OnPaste(sender as TextBox, this.DataContext as EngravingData);
        }
    }
}
