/*
 * Code-behind for a user control that only loads its markup.
 */
using System.Windows.Controls;

namespace Belridor.Gulliver.QuantumResi.Activate;

public partial class ActivateSummary : UserControl
{
    public ActivateSummary()
    {
        InitializeComponent();
    }
}
