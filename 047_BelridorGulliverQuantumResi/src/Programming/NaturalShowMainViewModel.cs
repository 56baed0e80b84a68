using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    /// <summary>
    /// Defines the <see cref="NaturalShowMainViewModel"/> class.
    /// </summary>
    public class NaturalShowMainViewModel : ViewModelBase
    {
    }
}
