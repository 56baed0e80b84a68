/*
 * Hosts the load-control editor. The UIContext passed to the constructor is stored as a resource
 * before InitializeComponent so the XAML can look it up when it loads. Each editable text box
 * receives focus with its text selected as soon as it loads.
 */
using System.Windows;
using System.Windows.Controls;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    /// <summary>
    /// Interaction logic for DynamicKeypadLoadControlView.xaml
    /// </summary>
    public partial class DynamicKeypadLoadControlView : UserControl, IView, IUIContextAware
    {
        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="uiContext">UIContext for this view.</param>
        public DynamicKeypadLoadControlView(UIContext uiContext)
        {
            this.UIContext = uiContext;
            this.InitializeComponent();
        }
        #endregion

        #region Properties

        public UIContext UIContext
        {
            get
            {
                return this.Resources["UIContext"] as UIContext;
            }
            private set
            {
                // Unlike the left-nav view, this view merges no extra resource dictionary; the
                // resource entry is the only storage for UIContext.
                this.Resources["UIContext"] = value;
            }
        }
        #endregion

        #region Event Handler Methods

        /// <summary>
        /// Handles Loaded event for EditableTextBox.
        /// </summary>
        private void EditableTextBox_Loaded(object sender, RoutedEventArgs e)
        {
            UtilityFunctions.FocusTextBoxWithSelection(sender as TextBox);
        }
        #endregion
    }
}
