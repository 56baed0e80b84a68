/*
 * Adds nothing to WhereProgrammedAwareViewModelBase; it only gives the left optimizer view its own
 * view model type.
 */
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common;
using System.Windows;
using System.Windows.Controls;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    public class NaturalLightOptimizationLeftViewModel : WhereProgrammedAwareViewModelBase
    {
        public NaturalLightOptimizationLeftViewModel() { }
    }
}
