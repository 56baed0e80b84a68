/*
 * Shows fixed custom-limits help; holds no state, events or logic.
 */
using System.Windows.Controls;


namespace Belridor.Gulliver.QuantumResi.Common;

public partial class SawDustCustomLimitsHelp : UserControl
{
    public SawDustCustomLimitsHelp()
    {
        InitializeComponent();
    }
}
