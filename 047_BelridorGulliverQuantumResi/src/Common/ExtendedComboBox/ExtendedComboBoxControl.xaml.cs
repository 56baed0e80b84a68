/*
 * Extends ComboBox with a second, parallel set of bindable items-source and selection properties
 * (suffix 1 and 2), plus a caption text, a read-only flag and a ShadeType. All of these are plain
 * dependency properties with no change callbacks, so they only carry values between bindings and
 * the control's markup. The code-behind logic is three text box handlers that send every way into
 * a text box (first click, focus gain, load while focused) through
 * UtilityFunctions.FocusTextBoxWithSelection. The click handler swallows the mouse-down only when
 * the box was not yet focused, so later clicks inside a focused box still reach the text box.
 */
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using System.Collections;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Belridor.Gulliver.Infrastructure.I18N;
using static Belridor.Gulliver.Infrastructure.I18N.I18NStringKey;

namespace Belridor.Gulliver.QuantumResi.Common.ExtendedComboBox
{
    /// <summary>
    /// Interaction logic for ExtendedComboBoxControl.xaml
    /// </summary> 

    public partial class ExtendedComboBoxControl : ComboBox
    {
        /// <summary>
        /// Registered without metadata, so the default is null and no callback runs on change; the
        /// other items-source, selected item, selected value and value-path properties below behave
        /// the same.
        /// </summary>
        public static DependencyProperty ItemsSource1Property = DependencyProperty.Register(
                  "ItemsSource1", typeof(IEnumerable), typeof(ExtendedComboBoxControl));

        /// <summary>
        /// Without metadata the default index is 0, not the -1 that ComboBox.SelectedIndex uses for
        /// no selection; SelectedIndex2 has the same default.
        /// </summary>
        public static DependencyProperty SelectedIndex1Property = DependencyProperty.Register(
                  "SelectedIndex1", typeof(int), typeof(ExtendedComboBoxControl));

        public static DependencyProperty SelectedItem1Property = DependencyProperty.Register(
                 "SelectedItem1", typeof(object), typeof(ExtendedComboBoxControl));

        public static DependencyProperty SelectedValuePath1Property = DependencyProperty.Register(
                  "SelectedValuePath1", typeof(string), typeof(ExtendedComboBoxControl));

        public static DependencyProperty SelectedValue1Property = DependencyProperty.Register(
                 "SelectedValue1", typeof(object), typeof(ExtendedComboBoxControl));

        public static DependencyProperty ItemsSource2Property = DependencyProperty.Register(
                 "ItemsSource2", typeof(IEnumerable), typeof(ExtendedComboBoxControl));

        public static DependencyProperty SelectedIndex2Property = DependencyProperty.Register(
                  "SelectedIndex2", typeof(int), typeof(ExtendedComboBoxControl));

        public static DependencyProperty SelectedItem2Property = DependencyProperty.Register(
                  "SelectedItem2", typeof(object), typeof(ExtendedComboBoxControl));

        public static DependencyProperty SelectedValuePath2Property = DependencyProperty.Register(
                  "SelectedValuePath2", typeof(string), typeof(ExtendedComboBoxControl));

        public static DependencyProperty SelectedValue2Property = DependencyProperty.Register(
                 "SelectedValue2", typeof(object), typeof(ExtendedComboBoxControl));

        /// <summary>
        /// The default caption is read from the I18N reader once, when the class's static fields
        /// initialize, so every instance shares that string and a later change of language does not
        /// alter the default; a locally set or bound TextBlock2Text overrides it.
        /// </summary>
        public static DependencyProperty TextBlock2TextProperty = DependencyProperty.Register(
                  "TextBlock2Text", typeof(string), typeof(ExtendedComboBoxControl), new UIPropertyMetadata(BelridorI18NReader.GetReader().GetInstance().GetString(MosaicPelletString)));

        /// <summary>
        /// Explicit defaults (false here, ShadeType.None below) give bindings a defined value
        /// before anything is set.
        /// </summary>
        public static DependencyProperty TextBox2ReadOnlyProperty = DependencyProperty.Register(
                 "TextBox2ReadOnly", typeof(bool), typeof(ExtendedComboBoxControl), new UIPropertyMetadata(false));

        public static DependencyProperty ShadeTypeProperty = DependencyProperty.Register(
                 "ShadeType", typeof(ShadeType), typeof(ExtendedComboBoxControl), new UIPropertyMetadata(ShadeType.NONE));

        public ExtendedComboBoxControl()
        {
            // Must run before the instance is used, since it builds the content declared in the
            // companion XAML.
            InitializeComponent();
        }


        #region Public Properties
        /// <summary>
        /// The CLR wrappers here and below only call GetValue and SetValue; bindings and styles
        /// bypass them, so logic added to a setter would not run for bound changes.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(true)]
        public IEnumerable ItemsSource1
        {
            get { return (IEnumerable)GetValue(ItemsSource1Property); }
            set { SetValue(ItemsSource1Property, value); }
        }

        [Localizability(LocalizationCategory.NeverLocalize)]
        [Bindable(true)]
        [Category("Appearance")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int SelectedIndex1
        {
            get { return (int)GetValue(SelectedIndex1Property); }
            set { SetValue(SelectedIndex1Property, value); }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Category("Appearance")]
        [Bindable(true)]
        public object SelectedItem1
        {
            get { return GetValue(SelectedItem1Property); }
            set { SetValue(SelectedItem1Property, value); }
        }

        [Localizability(LocalizationCategory.NeverLocalize)]
        [Category("Appearance")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(true)]
        public object SelectedValue1
        {
            get { return GetValue(SelectedValue1Property); }
            set { SetValue(SelectedValue1Property, value); }
        }

        [Category("Appearance")]
        [Localizability(LocalizationCategory.NeverLocalize)]
        [Bindable(true)]
        public string SelectedValuePath1
        {
            get { return (string)GetValue(SelectedValuePath1Property); }
            set { SetValue(SelectedValuePath1Property, value); }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(true)]
        public IEnumerable ItemsSource2
        {
            get { return (IEnumerable)GetValue(ItemsSource2Property); }
            set { SetValue(ItemsSource2Property, value); }
        }

        [Localizability(LocalizationCategory.NeverLocalize)]
        [Bindable(true)]
        [Category("Appearance")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int SelectedIndex2
        {
            get { return (int)GetValue(SelectedIndex2Property); }
            set { SetValue(SelectedIndex2Property, value); }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Category("Appearance")]
        [Bindable(true)]
        public object SelectedItem2
        {
            get { return GetValue(SelectedItem2Property); }
            set { SetValue(SelectedItem2Property, value); }
        }

        [Localizability(LocalizationCategory.NeverLocalize)]
        [Category("Appearance")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(true)]
        public object SelectedValue2
        {
            get { return GetValue(SelectedValue2Property); }
            set { SetValue(SelectedValue2Property, value); }
        }

        [Category("Appearance")]
        [Localizability(LocalizationCategory.NeverLocalize)]
        [Bindable(true)]
        public string SelectedValuePath2
        {
            get { return (string)GetValue(SelectedValuePath2Property); }
            set { SetValue(SelectedValuePath2Property, value); }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Category("Appearance")]
        [Bindable(true)]
        public string TextBlock2Text
        {
            get { return (string)GetValue(TextBlock2TextProperty); }
            set { SetValue(TextBlock2TextProperty, value); }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Category("Appearance")]
        [Bindable(true)]
        public bool TextBox2ReadOnly
        {
            get { return (bool)GetValue(TextBox2ReadOnlyProperty); }
            set { SetValue(TextBox2ReadOnlyProperty, value); }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Category("Appearance")]
        [Bindable(true)]
        public ShadeType ShadeType
        {
            get { return (ShadeType)GetValue(ShadeTypeProperty); }
            set { SetValue(ShadeTypeProperty, value); }
        }

        #endregion

        /// <summary>
        /// Handles the first click on an unfocused text box by handing the box to
        /// FocusTextBoxWithSelection and marking the event handled, so the text box's own
        /// mouse-down handling does not run for that click. Once the box has focus, clicks pass
        /// through untouched and the user can place the caret normally. The sender is assumed to be
        /// a TextBox.
        /// </summary>
        private void SelectedItemTextBox_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            TextBox textBox = sender as TextBox;

            if (!textBox!.IsFocused)
            {
                UtilityFunctions.FocusTextBoxWithSelection(textBox);
                e.Handled = true;
            }
        }

        /// <summary>
        /// Covers a text box that already has focus at the moment it is loaded by applying the same
        /// helper as GotFocus; an unfocused box is left for the other two handlers.
        /// </summary>
        private void SelectedItemTextBox_Loaded(object sender, RoutedEventArgs e)
        {
            TextBox textBox = sender as TextBox;

            if (textBox!.IsFocused)
            {
                UtilityFunctions.FocusTextBoxWithSelection(textBox);
                e.Handled = true;
            }
        }

        /// <summary>
        /// Runs on every focus gain, including keyboard tabbing, and marks the event handled so the
        /// bubbling GotFocus route stops here instead of reaching the ComboBox and its ancestors'
        /// ordinary handlers.
        /// </summary>
        private void SelectedItemTextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            TextBox? textBox = sender as TextBox;

            UtilityFunctions.FocusTextBoxWithSelection(textBox!);
            e.Handled = true;
        }
    }
}
