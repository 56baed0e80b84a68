/*
 * Code-behind for the project information page, whose name box is read-only. Once the view is
 * loaded, it finds the box by name and focuses it with its text selected. A LostFocus handler
 * refreshes the box from its Text binding. Like the setup view, it stores its UIContext in the
 * resource dictionary before InitializeComponent.
 */
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Belridor.Gulliver.QuantumResi.ProjectWizard;

public partial class ProjectInformationView : IView, IUIContextAware
{
    public ProjectInformationView(UIContext uiContext)
    {
        UIContext = uiContext;
        InitializeComponent();
        this.Loaded += new RoutedEventHandler(ProjectInformationView_Loaded);
    }

    public UIContext UIContext
    {
        get
        {
            return Resources["UIContext"] as UIContext;
        }
        private set
        {
            this.Resources["UIContext"] = value;
        }
    }

    private void ProjectInformationView_Loaded(object sender, RoutedEventArgs e)
    {
        // If no box with that name is found, nothing receives focus.
        TextBox nameTextBox = UtilityFunctions.FindChild<TextBox>(this, "ProjectNameTextBox");
        if (nameTextBox != null)
        {
            //As we made the textbox readonly, we need to set input focus from code
            nameTextBox.FocusTextBoxWithSelection();
        }
    }

    //As already available data binding wont take effect if we make the textbox read-only. So using the lost-focus event handler
    private void TextBox_LostFocus(object sender, RoutedEventArgs e)
    {
        // The sender is cast to DependencyObject, and UpdateTarget copies the bound source value
        // back into the box. A box with no Text binding gives a null expression and is left alone.
        BindingExpression be = BindingOperations.GetBindingExpression((DependencyObject)sender, TextBox.TextProperty);
        if (be != null)
        {
            be.UpdateTarget();
        }
    }

    #region IView Members
    object IView.DataContext
    {
        get
        {
            return this.DataContext;
        }
        set
        {
            this.DataContext = value;
        }
    }
    #endregion  //IView Members
}
