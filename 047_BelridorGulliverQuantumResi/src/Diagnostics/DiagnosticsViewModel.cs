/*
 * Empty view model for the diagnostics screen; it adds nothing to ViewModelBase.
 */
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Diagnostics
{
    public class DiagnosticsViewModel :ViewModelBase
    {
    }
}
