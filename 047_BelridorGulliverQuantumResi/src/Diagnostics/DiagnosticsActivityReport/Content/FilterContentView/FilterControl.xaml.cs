/*
 * Code-behind for the activity-report filter panel; it only loads the XAML. The XAML lays out two
 * DateTimeControls for the activity period, select-all and clear-all text blocks, and a tree of
 * activity types. No event handlers are wired here.
 */
using System.Windows;
using System.Windows.Controls;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.UIFramework.WpfCore;
using Microsoft.Practices.Composite.Presentation.Events;
using Belridor.Gulliver.QuantumResi.Diagnostics.DiagnosticsActivityReport.Content.GridContentView;
using Belridor.Gulliver.Infrastructure.I18N;
using Unity;
using Belridor.Gulliver.Infrastructure;
using System.Runtime.CompilerServices;
using Microsoft.Practices.Composite;

namespace Belridor.Gulliver.QuantumResi.Diagnostics.DiagnosticsActivityReport.Content.FilterContentView
{
    /// <summary>
    /// Interaction logic for FilterControl.xaml
    /// </summary>

    public partial class FilterControl : UserControl
    {
        public FilterControl()
        {
            // Creates the named elements Fromdatetime, ToDatetime and tree; they are null until
            // this call runs.
            this.InitializeComponent();
        }
    }
}
