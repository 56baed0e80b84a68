/*
 * Adds nothing to ViewModelBase; the security-mode composer is built on it.
 */
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    public class SecurityModeViewModel :
      ViewModelBase
    {

    }
}
