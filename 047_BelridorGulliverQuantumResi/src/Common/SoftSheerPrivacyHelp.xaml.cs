/*
 * Shows fixed privacy help whose content lives entirely in markup.
 */
using System.Windows.Controls;

namespace Belridor.Gulliver.QuantumResi.Common;

/// <summary>
/// Interaction logic for SoftSheerPrivacyHelp.xaml
/// </summary>
public partial class SoftSheerPrivacyHelp : UserControl
{
    public SoftSheerPrivacyHelp()
    {
        // Builds the visual tree from the paired XAML.
        InitializeComponent();
    }
}
