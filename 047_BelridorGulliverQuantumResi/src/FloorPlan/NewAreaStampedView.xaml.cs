/*
 * Code-behind for the room-naming pop-up. After loading, it looks up the name box, suggestion
 * list, template combo and count box inside the content template. It then drives the suggestion
 * list from the arrow and Tab keys and passes other keys to the view model's key commands. It
 * commits the typed count when the owning pop-up closes, runs CloseCommand on unload, and refits
 * the pop-up height once content appears.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Markup;

using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;


namespace Belridor.Gulliver.QuantumResi.FloorPlan
{
    public partial class NewAreaStampedView : UserControl, IView, IComponentConnector, IStyleConnector
    {
        /// <summary>
        /// These are filled in by UserControl_Loaded and are null until then, which is why
        /// OnPreviewKeyUp checks listBox.
        /// </summary>
        private TextBox countTextBox;
        private ComboBox comboBox;
        private ListBox listBox;
        private TextBox textBox;
        public NewAreaStampedView(UIContext uiContext)
        {
            // Stored before InitializeComponent so the UIContext resource exists while the markup
            // loads.
            UIContext = uiContext;
            InitializeComponent();
            Loaded += UserControl_Loaded;
            Unloaded += NewAreaStampedView_Unloaded;

        }

        /// <summary>
        /// Assumes DataContext is a NewGraphicalObjectStampedViewModel; any other type makes the
        /// cast throw.
        /// </summary>
        private void NewAreaStampedView_Unloaded(object sender, RoutedEventArgs e)
        {
            ((NewGraphicalObjectStampedViewModel)this.DataContext).CloseCommand.Execute(null);
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            Window parentWindow = Window.GetWindow(this);

            parentWindow.Closing += window_Closing;
            // The controls sit inside the NewAreaTemplate DataTemplate, so x:Name gives no fields
            // and they must be found by name after loading.
            countTextBox = UtilityFunctions.FindChild<TextBox>(this, "multiplierCountTextBox");
            comboBox = UtilityFunctions.FindChild<ComboBox>(this, "AreaTemplateCombobox");
            listBox = UtilityFunctions.FindChild<ListBox>(this, "AreaSuggestionListBox");
            textBox = UtilityFunctions.FindChild<TextBox>(this, "AreaNameTextBox");
            comboBox.IsEnabled = true;



        }

        void window_Closing(object sender, CancelEventArgs e)
        {
            // Acts only when the closing window is a Popup that owns no other windows.
            Popup popup = sender as Popup;
            if (popup != null && popup.OwnedWindows.Count == 0)
            {
                BindingExpression be = BindingOperations.GetBindingExpression(countTextBox, TextBox.TextProperty);
                if (be != null)
                {
                    // A TextBox Text binding by default writes back only when focus leaves, so
                    // this pushes a count still being typed before the window closes.
                    be.UpdateSource();
                }

                if (popup.Owner != null)
                {
                    popup.Owner.Activate();
                }
            }
        }
        /// <summary>
        /// Kept in Resources under the key "UIContext" so markup can reach it; the getter yields
        /// null if that entry holds another type.
        /// </summary>
        public UIContext UIContext
        {
            get
            {
                return this.Resources["UIContext"] as UIContext;
            }
            private set
            {
                this.Resources["UIContext"] = value;
            }
        }

        private void AreaNameTextBox_Loaded(object sender, RoutedEventArgs e)
        {
            TextBox tb = (TextBox)sender;
            tb.Focus();
            tb.SelectAll();

        }

        protected override void OnPreviewKeyUp(KeyEventArgs e)
        {
            base.OnPreviewKeyUp(e);

            // With suggestions off, or before Loaded has found the list, no key reaches
            // KeyUpCommand.
            if (!ProjectModelView.GetInstance.IsAreaNameSuggestionsEnabled)
                return;

            if (listBox is null)
                return;

            switch (e.Key)
            {
                // Index -1 means nothing selected. With three items, Up goes 2→1→0→-1 and then
                // stays at -1. Arrow keys are marked handled, so the view model never sees them.
                case Key.Up:
                    if (listBox.SelectedIndex != -1)
                    {
                        listBox.SelectedIndex--;
                    }

                    UtilityFunctions.SetCursorIndex(textBox);
                    e.Handled = true;
                    break;

                case Key.Down:
                    // Down wraps past the end: with three items it goes -1→0→1→2→-1.
                    if (listBox.SelectedIndex == (listBox.Items.Count - 1))
                    {
                        listBox.SelectedIndex = -1;
                    }
                    else
                    {
                        listBox.SelectedIndex++;
                    }

                    UtilityFunctions.SetCursorIndex(textBox);
                    e.Handled = true;
                    break;


                case Key.Tab:
                    // Tab on the list with nothing selected takes the first suggestion, then
                    // returns focus to the name box. Tab is not marked handled.
                    if (listBox.IsFocused)
                    {
                        if (listBox.SelectedIndex == -1)
                        {
                            listBox.SelectedIndex = 0;
                        }
                        textBox?.Focus();
                    }

                    UtilityFunctions.SetCursorIndex(textBox);
                    break;

                default:
                    ((NewGraphicalObjectStampedViewModel)this.DataContext).KeyUpCommand.Execute(e);
                    break;
            }
             
        }
        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            base.OnPreviewKeyDown(e);

            ((NewGraphicalObjectStampedViewModel)this.DataContext).KeyDownCommand.Execute(e);
        }

        /// <summary>
        /// A riser chosen from the list goes to SetSelectedRiserCommand as [sender, the selection's event args], the
        /// form it reads the chosen name from.
        /// </summary>
        private void RiserComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ((NewGraphicalObjectStampedViewModel)this.DataContext).SetSelectedRiserCommand.Execute(new object[] { sender, e });
        }

        private void ContentControl_Loaded(object sender, RoutedEventArgs e)
        {
            Popup window = UtilityFunctions.FindParent<Popup>(this);
            if (window != null)
            {
                // Switching to Manual and back makes SizeToContent actually change, so the pop-up
                // refits its height to the loaded content.
                window.SizeToContent = SizeToContent.Manual;

                window.SizeToContent = SizeToContent.Height;
            }
        }
    }

}
