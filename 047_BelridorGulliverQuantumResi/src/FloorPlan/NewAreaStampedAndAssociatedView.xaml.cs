/*
 * Drives the keyboard in the new-area naming popup. Up and Down move the selection in the
 * suggestion list, Tab picks the first suggestion when none is selected, and other keys go to the
 * view model's KeyUpCommand. Every key down goes to KeyDownCommand. The controls are found by name
 * on Loaded, and key-up handling does nothing until the list box is found or while name
 * suggestions are turned off for the project. Unloading runs the view model's CloseCommand, and
 * loading the content control resizes the hosting Popup.
 */
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Belridor.Gulliver.QuantumResi.FloorPlan
{
    /// <summary>
    /// Interaction logic for NewAreaStampedAndAssociatedView.xaml
    /// </summary>
    public partial class NewAreaStampedAndAssociatedView : UserControl, IView, IUIContextAware
    {
        #region Fields

        /// <summary>
        /// These fields stay null until UserControl_Loaded finds the named children, and any lookup
        /// may still return null.
        /// </summary>
        private ListBox listBox;

        private TextBox textBox;//this is the search bar in the UI responsible for Search bar
        private TextBox cmbTextBox; //comboBox header textbox
        private const string cmbTextBoxName = "headerText"; //we need to have unique textfield name here because comboBoxTextBox and Search bar are two separate objects  
        
        #endregion Fields

        #region Constructors

        public NewAreaStampedAndAssociatedView(UIContext uiContext)
        {
            UIContext = uiContext;
            // UIContext is set before InitializeComponent so the resource entry exists before the
            // markup is loaded.
            InitializeComponent();
            this.Loaded += UserControl_Loaded;
            this.Unloaded += NewAreaStampedAndAssociatedView_Unloaded;
        }

        #endregion Constructors

        #region Public Properties

        public UIContext UIContext
        {
            // Stored in the control's resource dictionary under "UIContext", not in a field. It
            // returns null if that entry is missing or not a UIContext.
            get => Resources["UIContext"] as UIContext;
            private set => Resources["UIContext"] = value;
        }
        #endregion Public Properties

        #region Methods

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // The children are looked up by element name, so renaming them in markup breaks these
            // lookups.
            listBox = UtilityFunctions.FindChild<ListBox>(this, "AreaSuggestionListBox");
            textBox = UtilityFunctions.FindChild<TextBox>(this, "AreaNameTextBox");
            cmbTextBox = UtilityFunctions.FindChild<TextBox>(this, cmbTextBoxName);
        }

        /// <summary>
        /// The cast requires DataContext to be a NewAreaStampedAndAssociatedViewModel.
        /// </summary>
        private void NewAreaStampedAndAssociatedView_Unloaded(object sender, RoutedEventArgs e)
        {
            ((NewAreaStampedAndAssociatedViewModel)this.DataContext).CloseCommand.Execute(null);
        }
        /// <summary>
        /// Every TextBox in this control gets this handler through the style's EventSetter, so
        /// typing after focus replaces the whole text.
        /// </summary>
        private void TextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            ((TextBox)sender).SelectAll();
        }

        /// <summary>
        /// The preview (tunneling) event reaches this control before the focused child text box.
        /// </summary>
        protected override void OnPreviewKeyUp(KeyEventArgs e)
        {
            base.OnPreviewKeyUp(e);
            if (!ProjectModelView.GetInstance.IsAreaNameSuggestionsEnabled)
                return;

            if (listBox == null)
                return;

            // After any key, a selection of -1 means the name text box is active, and focus moves
            // back to it.
            switch (e.Key)
            {
                case Key.Up:
                    // From index 0, Up goes to -1, which is the text box. At -1 it stays there.
                    if (listBox.SelectedIndex != -1)
                        listBox.SelectedIndex--;
                    UtilityFunctions.SetCursorIndex(textBox);
                    UtilityFunctions.SetCursorIndex(cmbTextBox);
                    e.Handled = true;
                    break;
                case Key.Down:
                    // Down wraps around. With 3 items, index 2 goes to -1 (the text box), and the
                    // next Down goes to index 0.
                    if (listBox.SelectedIndex == listBox.Items.Count - 1)
                        listBox.SelectedIndex = -1;
                    else
                        listBox.SelectedIndex++;
                    UtilityFunctions.SetCursorIndex(textBox);
                    UtilityFunctions.SetCursorIndex(cmbTextBox);
                    e.Handled = true;
                    break;
                // Tab is not marked handled, so normal focus traversal still runs after the
                // selection is set.
                case Key.Tab:
                    if (listBox.SelectedIndex == -1)
                        listBox.SelectedIndex = 0;
                    UtilityFunctions.SetCursorIndex(textBox);
                    UtilityFunctions.SetCursorIndex(cmbTextBox);
                    break;
                // Other keys pass their event args to the view model's KeyUpCommand.
                default:
                    ((NewAreaStampedAndAssociatedViewModel)DataContext).KeyUpCommand.Execute(e);
                    break;
            }
            //we navigated to the textbox, so lets focus it
            if (listBox.SelectedIndex == -1)
                textBox?.Focus();
        }

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            // Every key down is forwarded, arrows and Tab included, before the key-up handling
            // above runs.
            base.OnPreviewKeyDown(e);
            ((NewAreaStampedAndAssociatedViewModel)DataContext).KeyDownCommand.Execute(e);
        }

        private void ContentControl_Loaded(object sender, RoutedEventArgs e)
        {
            var popup = UtilityFunctions.FindParent<Popup>(this);
            if (popup != null)
            {
                // force WPF to 'recalculate' the window size based on new visual childs size
                popup.SizeToContent = SizeToContent.Manual; // required to be to Manual, or SizeToContent can't be set to WidthAndHeight
                // Switching to Manual and then to WidthAndHeight makes the Popup size itself again
                // to the new content.
                popup.SizeToContent = SizeToContent.WidthAndHeight;
            }
        }

        #endregion Methods

    }
}
