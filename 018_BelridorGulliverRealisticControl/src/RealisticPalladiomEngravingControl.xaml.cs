/*
 * Engraving editor with two lines of text whose event handlers all delegate to EngravingHelper.
 * The two boxes write to the Text and Text2 of the EngravingData in DataContext, and a bool or the
 * box's tag tells the helper which line is being handled. GotFocus and MouseDoubleClick reach
 * these handlers through EventSetters in the XAML style, so both boxes share them. Changing
 * EngravingTextColor passes the new brush to the helper so the icons are recoloured to match.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.GuiFramework;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.RealisticControls
{
    public partial class RealisticPalladiomEngravingControl : UserControl
    {
        public static readonly DependencyProperty IsEditingProperty =
            DependencyProperty.Register("IsEditing", typeof(bool), typeof(RealisticPalladiomEngravingControl), new UIPropertyMetadata(false));

        public static readonly DependencyProperty AlwaysEditableProperty =
            DependencyProperty.Register("AlwaysEditable", typeof(bool), typeof(RealisticPalladiomEngravingControl), new UIPropertyMetadata(false));

        public static readonly DependencyProperty UseEngravingPositionMarginsProperty =
            DependencyProperty.Register("UseEngravingPositionMargins", typeof(bool), typeof(RealisticPalladiomEngravingControl), new UIPropertyMetadata(true));

        /// <summary>
        /// The default black brush is one instance shared by all controls of this type, and the
        /// callback runs only when the value changes.
        /// </summary>
        public static readonly DependencyProperty EngravingTextColorProperty =
           DependencyProperty.Register("EngravingTextColor", typeof(System.Windows.Media.Brush), typeof(RealisticPalladiomEngravingControl), new UIPropertyMetadata(new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Black), EngravingTextColorChanged));

        public static readonly DependencyProperty TextBoxHeightProperty =
            DependencyProperty.Register("TextBoxHeight", typeof(double), typeof(RealisticPalladiomEngravingControl), new UIPropertyMetadata(20.0));

        public RealisticPalladiomEngravingControl()
        {
            InitializeComponent();
        }

        public bool IsEditing
        {
            get { return (bool)GetValue(IsEditingProperty); }
            set { SetValue(IsEditingProperty, value); }
        }
        
        public bool AlwaysEditable
        {
            get { return (bool)GetValue(AlwaysEditableProperty); }
            set { SetValue(AlwaysEditableProperty, value); }
        }

        public bool UseEngravingPositionMargins
        {
            get { return (bool)GetValue(UseEngravingPositionMarginsProperty); }
            set { SetValue(UseEngravingPositionMarginsProperty, value); }
        }

        public System.Windows.Media.Brush EngravingTextColor
        {
            get { return (System.Windows.Media.Brush)GetValue(EngravingTextColorProperty); }
            set { SetValue(EngravingTextColorProperty, value); }
        }

        public double TextBoxHeight
        {
            get { return (double)GetValue(TextBoxHeightProperty); }
            set { SetValue(TextBoxHeightProperty, value); }
        }

        private static void EngravingTextColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = (RealisticPalladiomEngravingControl)d;
            // The control is passed along so the helper can reach the brushes it has to recolour.
            EngravingHelper.OnEngravingTextColorChanged(control, control.EngravingTextColor);
        }

        private void EngravingTextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            // The RadioButton is null unless this control is part of a RadioButton's template; the
            // helper gets both so focusing a box can select the button and the slot.
            EngravingHelper.OnEngravingTextBoxGotFocus(TemplatedParent as RadioButton, sender as TextBox, e);
        }

        private void EngravingTextBoxControl_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Only View switches to Edit on a double-click; any other mode is left alone.
            if (Mode == EngravingData.EngravingControlModes.View)
            {
                Mode = EngravingData.EngravingControlModes.Edit;
            }
        }

        private void EngravingTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // false marks the first line (Text); the second box's handler passes true for Text2.
            EngravingHelper.OnEngravingTextChanged(sender as TextBox, DataContext as EngravingData, false);
        }

        private void SecondEngravingTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            EngravingHelper.OnEngravingTextChanged(sender as TextBox, DataContext as EngravingData, true);
        }

        private void CanPaste(object sender, CanExecuteRoutedEventArgs e)
        {
            // The helper decides whether the pasted result still fits and sets CanExecute on e.
            EngravingHelper.CanPaste(sender as TextBox, DataContext as EngravingData, e);
        }

        private void Paste(object sender, ExecutedRoutedEventArgs e)
        {
            // The helper builds the pasted text and writes it into the model, choosing the line
            // from the text box it is given.
            EngravingHelper.OnPaste(sender as TextBox, DataContext as EngravingData);
        }

        /// <summary>
        /// A plain auto-property; changing it raises no notification.
        /// </summary>
        public EngravingData.EngravingControlModes Mode { get; set; }
    }
}
