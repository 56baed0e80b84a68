/*
 * Code-behind for the shared-scene name text box. The view's UI context is kept in the control's
 * resource dictionary under "UIContext", where the markup can look it up. When the box loads with
 * a non-blank name, the text is selected and stored in OldSceneName, and that name is handed to a
 * NotEmptyValidationRule sitting second in the Text binding's rules. When focus leaves an emptied
 * box, the binding writes its source value back into it.
 */
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Validation;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    /// <summary>
    /// View class for the ShareSceneView view.
    /// </summary>
    public partial class ShareSceneView : UserControl, IView
    {
        #region Public Fields

        //Store the value of old Scene Name
        public static string OldSceneName;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor.
        /// </summary>
        public ShareSceneView(UIContext uiContext)
        {
            // Assigned before InitializeComponent, so the resource already exists while the markup
            // loads.
            UIContext = uiContext;
            InitializeComponent();
        }

        #endregion

        #region Properties
        
        /// <summary>
        /// Property for the UI context of the view.
        /// </summary>
        public UIContext UIContext
        {
            get { return Resources["UIContext"] as UIContext; }
            private set { Resources["UIContext"] = value; }
        }

        #endregion

        #region Private Event Handlers

        private void TextBoxSharedScene_Loaded(object sender, RoutedEventArgs e)
        {
            TextBox textBox = e.Source as TextBox;
            if (textBox.Text.Trim().Length > 0)
            {
                textBox.SelectAll();
                // OldSceneName is static, so all instances of this view share it, and the last box
                // loaded sets it.
                OldSceneName = textBox.Text;
                Binding binding = (Binding)(textBox.GetBindingExpression(TextBox.TextProperty).ParentBinding);
                // Only the rule at index 1 is inspected; with fewer than two rules there is
                // nothing to update.
                if (binding.ValidationRules.Count < 2)
                    return;

                if (binding.ValidationRules[1] is NotEmptyValidationRule)
                {
                    NotEmptyValidationRule rule = binding.ValidationRules[1] as NotEmptyValidationRule;

                    if (rule == null)
                        return;

                    rule.BoundValue = OldSceneName;
                }

            }
        }

        private void TextBoxSharedScene_LostFocus(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrEmpty(((TextBox)sender).Text))
            {
                BindingExpression bindingExpression =
                    BindingOperations.GetBindingExpression((TextBox)sender, TextBox.TextProperty);
                // UpdateTarget rereads the bound source, so the empty text is replaced by the
                // stored name; a non-empty edit is left alone here.
                bindingExpression.UpdateTarget();
            }
        }

        #endregion
    }
}
