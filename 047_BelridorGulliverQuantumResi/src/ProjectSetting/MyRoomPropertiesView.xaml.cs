/*
 * Code-behind for the guest-room settings panel: it keeps the UI context in the view's resource
 * dictionary, and once loaded it listens to its view model so that enabling the settings scrolls
 * the panel into view and focuses the password box, while disabling them empties the password box.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Belridor.Gulliver.UIFramework;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.ProjectSetting;

/// <summary>
/// Interaction logic for MyRoomPropertiesView.xaml
/// </summary>
public partial class MyRoomPropertiesView : IView, IUIContextAware
{
    /// <summary>
    /// The cast runs on every read, so it throws if DataContext holds another type; the Loaded
    /// handler depends on the context already being assigned.
    /// </summary>
    public MyRoomPropertiesViewModel ViewModel => (MyRoomPropertiesViewModel)DataContext;

    public MyRoomPropertiesView(UIContext uiContext)
    {
        // Stored in Resources before InitializeComponent runs, so the value is already present
        // while the XAML loads.
        UIContext = uiContext;
        InitializeComponent();
        Loaded += MyRoomPropertiesView_Loaded;
    }

    private void MyRoomPropertiesView_Loaded(object sender, RoutedEventArgs e)
    {
        // Loaded can fire again when the view re-enters the visual tree, so removing the handler
        // first stops it from being attached twice.
        ViewModel.PropertyChanged -= MyRoomPropertiesView_PropertyChanged;
        ViewModel.PropertyChanged += MyRoomPropertiesView_PropertyChanged;
    }

    private void MyRoomPropertiesView_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName == nameof(MyRoomPropertiesViewModel.IsMyRoomSettingsEnabled))
        {
            if (ViewModel.IsMyRoomSettingsEnabled)
            {
                // Navigate to password text box on clicking the "My Room Settings" tab.
                BringIntoView();
                // Focus is deferred to ContextIdle so it runs after pending layout and render
                // work, when the password box can take focus.
                Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ContextIdle, new Action(() => PasswordTextBox.Focus()));
            }
            else
            {
                // Clear password if there is any.
                PasswordTextBox.Password = string.Empty;
            }
        }
    }

    public UIContext UIContext
    {
        // The value lives in the "UIContext" resource entry, and the as cast gives null if that
        // entry holds another type.
        get { return Resources["UIContext"] as UIContext; }
        private set { Resources["UIContext"] = value; }
    }

    #region IView Implementation
    object IView.DataContext
    {
        get => DataContext;
        set => DataContext = value;
    }
    #endregion
}
