/*
 * View for the Processor Connection tab. It forwards the picker's opening and closing and the
 * control's load to the view model. It rebuilds the Start-all summary as text and hyperlinks
 * whenever StartAllSummaryParts changes or the data context is replaced. The UIContext passed in
 * is stored in the control's resources before InitializeComponent runs.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.FeatureFlagServiceProvider;

namespace Belridor.Gulliver.QuantumResi.NetworkDiagnostics;

public partial class ProcessorNetworkDiagnosticView : UserControl, IView, IUIContextAware
{
    public ProcessorNetworkDiagnosticView(UIContext uiContext)
    {
        UIContext = uiContext;

        InitializeComponent();

        Loaded += OnLoaded;
        DataContextChanged += OnDataContextChanged;
    }

    /// <summary>
    /// The value sits in the resource dictionary under the key UIContext, where resource lookups
    /// from the view's elements can reach it. Reading it gives null when that entry is not a
    /// UIContext.
    /// </summary>
    public UIContext? UIContext
    {
        get => Resources["UIContext"] as UIContext;
        private set => Resources["UIContext"] = value!;
    }

    object IView.DataContext
    {
        get => base.DataContext;
        set => base.DataContext = value;
    }

    /// <summary>
    /// Detaching from the old view model first stops a replaced model from still triggering
    /// rebuilds. The summary is rebuilt at once, and it is left empty when the new context is not a
    /// processor view model.
    /// </summary>
    private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
        if (e.OldValue is ProcessorNetworkDiagnosticViewModel oldViewModel)
        {
            oldViewModel.PropertyChanged -= OnViewModelPropertyChanged;
        }

        if (e.NewValue is ProcessorNetworkDiagnosticViewModel newViewModel)
        {
            newViewModel.PropertyChanged += OnViewModelPropertyChanged;
        }

        RebuildStartAllSummary();
    }

    private void OnViewModelPropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName == nameof(ProcessorNetworkDiagnosticViewModel.StartAllSummaryParts))
        {
            RebuildStartAllSummary();
        }
    }

    // The Start-all summary mixes plain text with clickable links, so it is composed as inlines
    // in code-behind rather than through a binding.
    private void RebuildStartAllSummary()
    {
        StartAllSummaryText.Inlines.Clear();

        if (DataContext is not ProcessorNetworkDiagnosticViewModel viewModel)
        {
            return;
        }

        // When the brush resource is not found, links keep the default Hyperlink foreground.
        Brush? linkBrush = TryFindResource("HyperlinkedTextBrush") as Brush;

        foreach (NetworkDiagnosticsSummaryPart part in viewModel.StartAllSummaryParts)
        {
            if (!part.IsLink)
            {
                StartAllSummaryText.Inlines.Add(new Run(part.Text));
                continue;
            }

            Run linkRun = new Run(part.Text);
            // Each link passes its own summary part as the command parameter, so the shared
            // command can tell which part was clicked.
            Hyperlink hyperlink = new Hyperlink(linkRun)
            {
                Command = viewModel.SelectStartAllSessionCommand,
                CommandParameter = part
            };

            // All links share one automation id; the name, set to the link text, tells them apart.
            AutomationProperties.SetAutomationId(hyperlink, "NetDiagStartAllSummaryLink");
            AutomationProperties.SetName(hyperlink, part.Text);

            if (linkBrush != null)
            {
                hyperlink.Foreground = linkBrush;
            }

            StartAllSummaryText.Inlines.Add(hyperlink);
        }
    }

    // Opening and closing the processor picker is passed on to the view model.
    private void OnProcessorDropDownOpened(object? sender, EventArgs e)
    {
        if (DataContext is ProcessorNetworkDiagnosticViewModel viewModel)
        {
            viewModel.OnProcessorPickerOpened();
        }
    }

    private void OnProcessorDropDownClosed(object? sender, EventArgs e)
    {
        if (DataContext is ProcessorNetworkDiagnosticViewModel viewModel)
        {
            viewModel.OnProcessorPickerClosed();
        }
    }

    /// <summary>
    /// Loaded can fire again whenever the control re-enters the visual tree, so processor addresses
    /// are refreshed each time that happens.
    /// </summary>
    private void OnLoaded(object sender, RoutedEventArgs e)
    {
        if (DataContext is ProcessorNetworkDiagnosticViewModel viewModel)
        {
            viewModel.RefreshProcessorAddresses();
        }
    }
}
