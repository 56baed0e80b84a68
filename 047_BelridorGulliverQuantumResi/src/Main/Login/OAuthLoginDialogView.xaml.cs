/*
 * Code-behind for the web sign-in dialog. On Loaded it hands its WebViewContainer control to an
 * OAuthLoginDialogViewModel data context, and on Unloaded it calls that view model's
 * OnViewUnloaded. Both handlers do nothing when DataContext is null or of another type, and they
 * log exceptions instead of rethrowing them.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.UIFramework.WpfCore;
using Microsoft.Extensions.Logging;
using System;
using System.Windows;
using System.Windows.Controls;

namespace Belridor.Gulliver.QuantumResi.Main.Login;


[BelridorLogging]
public partial class OAuthLoginDialogView : UserControl, IView
{
    #region Properties

    /// <summary>
    /// Resolved through BelridorLogging on every access.
    /// </summary>
    private static ILogger<OAuthLoginDialogView> Log => BelridorLogging<OAuthLoginDialogView>.Log;

    #endregion
    #region Constructor

    public OAuthLoginDialogView()
    {
        InitializeComponent();

        Loaded += OAuthLoginDialog_Loaded;
        Unloaded += OAuthLoginDialog_Unloaded;
    }

    #endregion

    #region IView Implementation

    /// <summary>
    /// Explicit IView implementation that forwards to the element's own DataContext.
    /// </summary>
    object IView.DataContext
    {
        get => DataContext;
        set => DataContext = value;
    }

    #endregion

    #region Event Handlers

    private void OAuthLoginDialog_Loaded(object sender, RoutedEventArgs e)
    {
        try
        {
            // DataContext is read at load time, so it must be assigned before the view loads for
            // the container to be handed over.
            OAuthLoginDialogViewModel viewModel = DataContext as OAuthLoginDialogViewModel;
            if (viewModel == null)
            {
                return;
            }

            // Set WebView container
            viewModel.WebViewContainer = WebViewContainer;
        }
        catch (Exception ex)
        {
            // Errors are logged and swallowed so the dialog still opens.
            Log.LogError(ex, "Failed to initialize OAuth login dialog");
        }
    }

    private void OAuthLoginDialog_Unloaded(object sender, RoutedEventArgs e)
    {
        try
        {
            OAuthLoginDialogViewModel viewModel = DataContext as OAuthLoginDialogViewModel;
            if (viewModel == null)
            {
                return;
            }

            // Lets the view model release resources tied to this view; failures are logged, not
            // rethrown.
            viewModel.OnViewUnloaded();
        }
        catch (Exception ex)
        {
            Log.LogError(ex, "Failed to clean up OAuth login dialog");
        }
    }

    #endregion
}
