/*
 * Hosts the area tree for the emergency test screen and keeps the UIContext passed to the
 * constructor in the control's own Resources under the key "UIContext". It is stored before
 * InitializeComponent so the entry already exists while the markup loads.
 */
using System.Windows.Controls;
using Belridor.Gulliver.UIFramework.WpfCore;
using System.Windows;
using System.Diagnostics.CodeAnalysis;
using Belridor.Gulliver.QuantumResi.Programming;

namespace Belridor.Gulliver.QuantumResi.Programming;

/// <summary>
/// Interaction logic for DaliEmergencyTestRightView.xaml
/// </summary>
public partial class DaliEmergencyTestRightView : UserControl, IView
{
    /// <summary>
    /// Initializes a new instance of the <see cref="DaliEmergencyTestRightView"/> class.
    /// </summary>
    public DaliEmergencyTestRightView(UIContext uiContext)
    {
        UIContext = uiContext;

        InitializeComponent();
    }

    /// <summary>
    /// Gets or sets the context.
    /// </summary>
    /// <value>
    /// The context.
    /// </value>
    public UIContext UIContext
    {
        get
        {
            // The as-cast yields null when the resource entry is missing or holds something other
            // than a UIContext.
            return this.Resources[nameof(UIContext)] as UIContext;
        }

        private set
        {
            this.Resources[nameof(UIContext)] = (object)value;
        }
    }
}
